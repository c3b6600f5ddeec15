// Stand-in for the Unity engine: Transform (hierarchy, local/world position, rotation, scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		Vector3 m_localPosition;
		Quaternion m_localRotation = Quaternion.identity;
		Vector3 m_localScale = Vector3.one;

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
		public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }

		public Vector3 position {
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// This stub multiplies parent and local scales axis by axis and ignores rotation. Unity
		/// derives lossyScale from the world matrix, so the two differ under a rotated parent with
		/// non-uniform scale.
		/// </summary>
		public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 _q = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
			return m_parent == null ? _q : m_parent.TransformPoint(_q);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 _q = m_parent == null ? p : m_parent.InverseTransformPoint(p);
			return Divide(Quaternion.Inverse(m_localRotation) * (_q - m_localPosition), m_localScale);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		static Vector3 Divide(Vector3 v, Vector3 s) {
			return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
		}

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo) {
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public void SetParent(Transform p, bool worldPositionStays) {
			if(ReferenceEquals(p, m_parent)) {
				return;
			}
			for(Transform _t = p; _t != null; _t = _t.m_parent) {
				if(_t == this) {
					Debug.LogError("Cannot make " + name + " a child of itself");
					return;
				}
			}
			Vector3 _pos = position, _scale = lossyScale;
			Quaternion _rot = rotation;
			if(m_parent != null) {
				if(p == null) {
					m_gameObject.m_dontDestroy = root.m_gameObject.m_dontDestroy;
				}
				m_parent.m_children.Remove(this);
			}
			m_parent = p;
			if(p != null) {
				p.m_children.Add(this);
			}
			if(worldPositionStays) {
				position = _pos;
				rotation = _rot;
				m_localScale = p == null ? _scale : Divide(_scale, p.lossyScale);
			}
			Engine.Refresh(m_gameObject);
		}

		public Transform root {
			get {
				Transform _t = this;
				while(_t.m_parent != null) {
					_t = _t.m_parent;
				}
				return _t;
			}
		}
		public int childCount => m_children.Count;
		public Transform GetChild(int index) { return m_children[index]; }
		public Transform Find(string path) {
			Transform _t = this;
			foreach(string _name in path.Split('/')) {
				Transform _next = null;
				foreach(Transform _c in _t.m_children) {
					if(_c.name == _name) {
						_next = _c;
						break;
					}
				}
				if(_next == null) {
					return null;
				}
				_t = _next;
			}
			return _t;
		}
		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
	}
}
