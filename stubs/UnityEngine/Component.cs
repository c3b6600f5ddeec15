// Stand-in for the Unity engine: Component, Behaviour, colliders, Rigidbody, ParticleSystem.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject => m_gameObject;
		public Transform transform => m_gameObject?.m_transform;
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		internal override string GetName() { return m_gameObject != null ? m_gameObject.name : base.GetName(); }
		internal override void SetName(string value) {
			if(m_gameObject != null) {
				m_gameObject.name = value;
			} else {
				base.SetName(value);
			}
		}

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }

		public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		internal bool m_awoken, m_onEnabled, m_started;
		internal Action[] m_calls;

		public bool enabled {
			get { return m_enabled; }
			set {
				if(m_enabled != value) {
					m_enabled = value;
					Engine.RefreshBehaviour(this);
				}
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public Rigidbody attachedRigidbody {
			get {
				for(Transform _t = transform; _t != null; _t = _t.m_parent) {
					Rigidbody _r = _t.m_gameObject.GetComponent<Rigidbody>();
					if(_r != null) {
						return _r;
					}
				}
				return null;
			}
		}
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		/// <summary>
		/// Only lossyScale is applied to size, so a rotated box keeps unrotated extents; Unity's
		/// bounds enclose the rotated box.
		/// </summary>
		public override Bounds bounds {
			get {
				Vector3 _s = Vector3.Scale(size, transform.lossyScale);
				return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(_s.x), Mathf.Abs(_s.y), Mathf.Abs(_s.z)));
			}
		}
	}

	public class Rigidbody : Component { }

	public class ParticleSystem : Component
	{
		/// <summary>
		/// This stub does nothing here; Unity's Emit spawns count particles.
		/// </summary>
		public void Emit(int count) { }
	}
}
