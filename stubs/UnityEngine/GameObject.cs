// Stand-in for the Unity engine: GameObject (components, activity, tags, finding, messages).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal readonly Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_live;         // in the running scene (not a resource template, not being built)
		internal bool m_template;     // a Resources prefab template
		internal bool m_dying;        // being destroyed
		internal bool m_dontDestroy;  // root kept across scene loads
		internal JObject m_prefab;    // template root: the prefab file it was built from
		internal string m_prefabPath;
		string m_tag = "Untagged";

		public GameObject(string name, params Type[] components) {
			this.name = name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			Engine.Created(this);
			foreach(Type _t in components) {
				AddComponent(_t);
			}
		}

		public Transform transform => m_transform;
		public GameObject gameObject => this;
		public bool activeSelf => m_activeSelf;
		public bool activeInHierarchy => m_live && !m_dying && !m_destroyed && ChainActive;
		internal bool ChainActive => m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.m_gameObject.ChainActive);
		public string tag { get { return m_tag; } set { m_tag = value ?? "Untagged"; } }
		/// <summary>
		/// The stub keeps any int as the layer, while Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public void SetActive(bool value) {
			if(m_activeSelf == value) {
				return;
			}
			m_activeSelf = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) {
			Component _c = Engine.AddComponent(this, componentType);
			if(_c is Behaviour _b) {
				Engine.RefreshBehaviour(_b);
			}
			return _c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) {
			foreach(Component _c in m_components) {
				if(type.IsInstanceOfType(_c)) {
					return _c;
				}
			}
			return null;
		}
		public Component GetComponent(string type) { return m_components.FirstOrDefault(c => c.GetType().Name == type || c.GetType().FullName == type); }

		IEnumerable<GameObject> Descendants(bool includeInactive) {
			if(!includeInactive && !ChainActive) {
				yield break;
			}
			yield return this;
			foreach(Transform _child in m_transform.m_children.ToArray()) {
				foreach(GameObject _go in _child.m_gameObject.Descendants(includeInactive)) {
					yield return _go;
				}
			}
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Descendants(includeInactive).SelectMany(g => g.m_components.OfType<T>()).ToArray(); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			if(!activeInHierarchy) {
				return;
			}
			bool _found = false;
			foreach(Component _c in m_components.ToArray()) {
				if(_c is MonoBehaviour && !_c.m_destroyed && Engine.Send(_c, methodName, value, true)) {
					_found = true;
				}
			}
			if(!_found && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject Find(string name) {
			if(name.Contains("/")) {
				string _path = name.TrimStart('/');
				int _cut = _path.IndexOf('/');
				string _root = _cut < 0 ? _path : _path.Substring(0, _cut);
				foreach(GameObject _go in Engine.LiveObjects()) {
					if(_go.m_transform.m_parent == null && _go.name == _root) {
						Transform _t = _cut < 0 ? _go.m_transform : _go.m_transform.Find(_path.Substring(_cut + 1));
						if(_t != null && _t.m_gameObject.activeInHierarchy) {
							return _t.m_gameObject;
						}
					}
				}
				return null;
			}
			return Engine.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		/// <summary>
		/// An undefined tag only gives null in this stub, unlike Unity, which throws for a tag that
		/// is not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return Engine.LiveObjects().FirstOrDefault(g => g.m_tag == tag && g.activeInHierarchy); }
	}
}
