// Stand-in for the Unity engine: the base Object (identity, destroyed-equals-null, Destroy, Instantiate, Find), ScriptableObject, TextAsset.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		/// <summary>
		/// Ids in this stub count up from 1, while Unity's instance ids can also be negative.
		/// </summary>
		internal readonly int m_id = ++s_nextId;
		internal bool m_destroyed;
		string m_name = "";

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return m_name; }
		internal virtual void SetName(string value) { m_name = value; }

		public static bool operator ==(Object a, Object b) {
			bool an = (object)a == null, bn = (object)b == null;
			if(an && bn) {
				return true;
			}
			if(an) {
				return b.m_destroyed;
			}
			if(bn) {
				return a.m_destroyed;
			}
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && m_destroyed; }
		public override int GetHashCode() { return m_id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Engine.Destroy(obj, false); }
		public static void DestroyImmediate(Object obj) { Engine.Destroy(obj, true); }
		public static void DontDestroyOnLoad(Object target) { Engine.DontDestroyOnLoad(target); }

		public static Object Instantiate(Object original) { return Engine.Instantiate(original, true); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		public static Object[] FindObjectsOfType(Type type) {
			List<Object> _found = new List<Object>();
			foreach(GameObject _go in Engine.LiveObjects()) {
				if(!_go.activeInHierarchy) {
					continue;
				}
				if(type.IsInstanceOfType(_go)) {
					_found.Add(_go);
				}
				foreach(Component _c in _go.m_components) {
					if(type.IsInstanceOfType(_c) && !_c.m_destroyed) {
						_found.Add(_c);
					}
				}
			}
			return _found.ToArray();
		}
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type) {
			ScriptableObject _so = Engine.NewScriptableObject(type);
			Engine.Send(_so, "Awake");
			Engine.Send(_so, "OnEnable");
			return _so;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	public class TextAsset : Object
	{
		readonly byte[] m_bytes;
		internal TextAsset(byte[] bytes) { m_bytes = bytes; }
		public string text {
			get {
				bool _bom = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF;
				return _bom ? Encoding.UTF8.GetString(m_bytes, 3, m_bytes.Length - 3) : Encoding.UTF8.GetString(m_bytes);
			}
		}
		public override string ToString() { return text; }
	}
}
