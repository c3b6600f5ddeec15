// Stand-in for the Unity engine: Resources (prefab, asset and data files under the output's Resources/ folder) and object copying.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		static readonly HashSet<string> s_loading = new HashSet<string>();
		static readonly Dictionary<(string, Type), Type> s_types = new Dictionary<(string, Type), Type>();
		static bool s_gameLoaded;

		public static Object Load(string path) {
			path = path.Replace('\\', '/').Trim('/');
			if(s_cache.TryGetValue(path, out Object _cached)) {
				return _cached;
			}
			string _full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string _folder = Path.GetDirectoryName(_full), _name = Path.GetFileName(_full);
			if(!Directory.Exists(_folder)) {
				return null;
			}
			// Any file that is neither .prefab nor .asset becomes a TextAsset of its raw bytes in
			// this stub, images and audio included. Unity instead imports images as textures and
			// audio as clips.
			string _file = Directory.GetFiles(_folder)
				.Where(f => Path.GetFileNameWithoutExtension(f) == _name && Path.GetExtension(f) != ".meta")
				.OrderBy(f => Path.GetExtension(f) == ".prefab" ? 0 : Path.GetExtension(f) == ".asset" ? 1 : 2).FirstOrDefault();
			if(_file == null || !s_loading.Add(path)) {
				return null;
			}
			try {
				Object _loaded = LoadFile(_file, path, _name);
				if(_loaded != null) {
					s_cache[path] = _loaded;
				}
				return _loaded;
			} catch(Exception e) {
				Debug.LogError("[Resources] " + path + ": " + e.Message);
				s_cache.Remove(path);
				return null;
			} finally {
				s_loading.Remove(path);
			}
		}

		static Object LoadFile(string file, string path, string name) {
			switch(Path.GetExtension(file)) {
			case ".prefab":
				JObject _json = JObject.Parse(File.ReadAllText(file));
				List<(object, JObject)> _pending = new List<(object, JObject)>();
				Engine.s_building++;
				try {
					GameObject _root = BuildNode(_json, _pending, path);
					_root.m_prefab = _json;
					_root.m_prefabPath = path;
					foreach(Transform _t in _root.GetComponentsInChildren<Transform>(true)) {
						_t.m_gameObject.m_template = true;
					}
					s_cache[path] = _root;
					Apply(_pending, _root, path);
					return _root;
				} finally {
					Engine.s_building--;
				}
			case ".asset":
				JProperty _p = JObject.Parse(File.ReadAllText(file)).Properties().FirstOrDefault();
				Type _type = _p == null ? null : FindType(_p.Name, typeof(ScriptableObject));
				if(_type == null) {
					Debug.LogWarning("[Resources] " + path + ": unknown asset type " + _p?.Name);
					return null;
				}
				ScriptableObject _so = Engine.NewScriptableObject(_type);
				_so.name = name;
				if(_p.Value is JObject _fields) {
					ApplyFields(_so, _fields, null, path);
				}
				Engine.Send(_so, "Awake");
				Engine.Send(_so, "OnEnable");
				return _so;
			default:
				return new TextAsset(File.ReadAllBytes(file)) { name = name };
			}
		}

		internal static void ClearCache() {
			foreach(Object _o in s_cache.Values) {
				_o.m_destroyed = true;
				if(_o is GameObject _go) {
					foreach(Transform _t in _go.GetComponentsInChildren<Transform>(true)) {
						_t.m_gameObject.m_destroyed = true;
						_t.m_gameObject.m_components.ForEach(c => c.m_destroyed = true);
					}
				}
			}
			s_cache.Clear();
		}

		// ---- prefab building ----

		internal static GameObject Build(JObject json, string path) {
			List<(object, JObject)> _pending = new List<(object, JObject)>();
			GameObject _root = BuildNode(json, _pending, path);
			Apply(_pending, _root, path);
			return _root;
		}

		static GameObject BuildNode(JObject node, List<(object, JObject)> pending, string path) {
			GameObject _go = new GameObject((string)node["name"] ?? Path.GetFileName(path));
			if(node["tag"] != null) {
				_go.tag = (string)node["tag"];
			}
			if(node["active"] != null) {
				_go.m_activeSelf = (bool)node["active"];
			}
			if(node["position"] != null) {
				_go.m_transform.localPosition = (Vector3)Convert(node["position"], typeof(Vector3), null, path);
			}
			if(node["scale"] != null) {
				_go.m_transform.localScale = (Vector3)Convert(node["scale"], typeof(Vector3), null, path);
			}
			if(node["components"] is JObject _components) {
				foreach(JProperty _p in _components.Properties()) {
					Type _type = FindType(_p.Name, typeof(Component));
					if(_type == null) {
						Debug.LogWarning("[Resources] " + path + ": unknown component " + _p.Name);
						continue;
					}
					Component _c = _go.m_components.FirstOrDefault(c => c.GetType() == _type) ?? Engine.AddComponent(_go, _type);
					if(_c != null && _p.Value is JObject _fields) {
						pending.Add((_c, _fields));
					}
				}
			}
			if(node["children"] is JArray _children) {
				foreach(JObject _child in _children.OfType<JObject>()) {
					Transform _t = BuildNode(_child, pending, path).m_transform;
					_t.m_parent = _go.m_transform;
					_go.m_transform.m_children.Add(_t);
				}
			}
			return _go;
		}

		static void Apply(List<(object, JObject)> pending, GameObject root, string path) {
			foreach((object _target, JObject _fields) in pending) {
				ApplyFields(_target, _fields, root, path);
			}
		}

		// Sets fields (public or private, base classes too; else a settable property) from JSON values.
		internal static void ApplyFields(object target, JObject fields, GameObject root, string path) {
			foreach(JProperty _p in fields.Properties()) {
				MemberInfo _m = FindMember(target.GetType(), _p.Name);
				try {
					if(_m is FieldInfo _f) {
						_f.SetValue(target, Convert(_p.Value, _f.FieldType, root, path));
					} else if(_m is PropertyInfo _prop) {
						_prop.SetValue(target, Convert(_p.Value, _prop.PropertyType, root, path));
					} else {
						Debug.LogWarning("[Resources] " + path + ": " + target.GetType().Name + " has no field " + _p.Name);
					}
				} catch(Exception e) {
					Debug.LogWarning("[Resources] " + path + ": " + target.GetType().Name + "." + _p.Name + ": " + (e.InnerException ?? e).Message);
				}
			}
		}

		static MemberInfo FindMember(Type type, string name) {
			for(Type t = type; t != null; t = t.BaseType) {
				FieldInfo _f = t.GetField(name, Declared);
				if(_f != null) {
					return _f;
				}
			}
			for(Type t = type; t != null; t = t.BaseType) {
				PropertyInfo _p = t.GetProperty(name, Declared);
				if(_p != null && _p.CanWrite) {
					return _p;
				}
			}
			return null;
		}

		static object Convert(JToken v, Type t, GameObject root, string path) {
			if(v.Type == JTokenType.Null) {
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			}
			if(v.Type == JTokenType.String && (typeof(Object).IsAssignableFrom(t) || t.IsInterface)) {
				string _s = (string)v;
				if(_s.StartsWith("#")) {
					string _rest = _s.Substring(1).Trim('/');
					return Ref(root == null ? null : _rest.Length == 0 ? root : root.m_transform.Find(_rest)?.m_gameObject, t, path, _s);
				}
				if(_s.StartsWith("res:")) {
					return Ref(Load(_s.Substring(4)), t, path, _s);
				}
			}
			if(t.IsEnum) {
				return v.Type == JTokenType.String ? Enum.Parse(t, (string)v, true) : Enum.ToObject(t, (long)v);
			}
			if(v is JArray _arr) {
				float F(int i) => i < _arr.Count ? (float)_arr[i] : 0f;
				if(t == typeof(Vector2)) {
					return new Vector2(F(0), F(1));
				}
				if(t == typeof(Vector3)) {
					return new Vector3(F(0), F(1), F(2));
				}
				if(t == typeof(Color)) {
					return new Color(F(0), F(1), F(2), _arr.Count > 3 ? F(3) : 1f);
				}
				if(t == typeof(Rect)) {
					return new Rect(F(0), F(1), F(2), F(3));
				}
				if(t.IsArray) {
					Type _et = t.GetElementType();
					Array _a = Array.CreateInstance(_et, _arr.Count);
					for(int i = 0; i < _arr.Count; i++) {
						_a.SetValue(Convert(_arr[i], _et, root, path), i);
					}
					return _a;
				}
				if(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
					Type _et = t.GetGenericArguments()[0];
					IList _list = (IList)Activator.CreateInstance(t);
					foreach(JToken _e in _arr) {
						_list.Add(Convert(_e, _et, root, path));
					}
					return _list;
				}
			}
			if(v is JObject _obj && !typeof(Object).IsAssignableFrom(t) && t != typeof(object) && !typeof(IDictionary).IsAssignableFrom(t)) {
				object _inst = t == typeof(Color) ? new Color(0f, 0f, 0f, 1f) : Activator.CreateInstance(t, true);
				ApplyFields(_inst, _obj, root, path);
				return _inst;
			}
			return v.ToObject(t);
		}

		static object Ref(Object o, Type t, string path, string text) {
			if(o == null) {
				Debug.LogWarning("[Resources] " + path + ": " + text + " not found");
				return null;
			}
			if(t.IsInstanceOfType(o)) {
				return o;
			}
			GameObject _go = o as GameObject ?? (o as Component)?.m_gameObject;
			if((object)_go != null && t == typeof(GameObject)) {
				return _go;
			}
			Component _c = (object)_go == null ? null : _go.GetComponent(t);
			if(_c == null) {
				Debug.LogWarning("[Resources] " + path + ": " + text + " has no " + t.Name);
			}
			return _c;
		}

		// Component types by full or simple name across the loaded assemblies that build on this one (the game's too).
		internal static Type FindType(string name, Type baseType) {
			if(s_types.TryGetValue((name, baseType), out Type _found)) {
				return _found;
			}
			if(!s_gameLoaded) {
				s_gameLoaded = true;
				try {
					Assembly.Load("Game");
				} catch(Exception) {
				}
			}
			Assembly _stubs = typeof(Object).Assembly;
			string _stubsName = _stubs.GetName().Name;
			Assembly[] _asms = AppDomain.CurrentDomain.GetAssemblies().Where(a => a == _stubs || a.GetReferencedAssemblies().Any(r => r.Name == _stubsName)).ToArray();
			Func<Type, bool> _fits = x => x != null && baseType.IsAssignableFrom(x) && !x.IsAbstract && !x.ContainsGenericParameters;
			_found = _asms.Select(a => a.GetType(name)).FirstOrDefault(_fits) ?? _asms.SelectMany(Types).FirstOrDefault(x => x.Name == name && _fits(x));
			if(_found != null) {
				s_types[(name, baseType)] = _found;
			}
			return _found;
		}

		static IEnumerable<Type> Types(Assembly a) {
			try {
				return a.GetTypes();
			} catch(ReflectionTypeLoadException e) {
				return e.Types.Where(t => t != null);
			}
		}

		// ---- copies of live objects: a member-wise copy whose references into the copied tree point into the copy ----

		internal static GameObject CloneTree(GameObject src) {
			Dictionary<Object, Object> _map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<(Component, Component)> _pairs = new List<(Component, Component)>();
			GameObject _clone = CloneNode(src, _map, _pairs);
			foreach((Component _from, Component _to) in _pairs) {
				CopyFields(_from, _to, _map);
			}
			return _clone;
		}

		static GameObject CloneNode(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs) {
			GameObject _go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			_go.m_activeSelf = src.m_activeSelf;
			_go.m_transform.localPosition = src.m_transform.localPosition;
			_go.m_transform.localRotation = src.m_transform.localRotation;
			_go.m_transform.localScale = src.m_transform.localScale;
			map[src] = _go;
			map[src.m_transform] = _go.m_transform;
			foreach(Component _c in src.m_components) {
				if(!(_c is Transform)) {
					Component _n = Engine.AddComponent(_go, _c.GetType());
					map[_c] = _n;
					pairs.Add((_c, _n));
				}
			}
			foreach(Transform _t in src.m_transform.m_children) {
				Transform _k = CloneNode(_t.m_gameObject, map, pairs).m_transform;
				_k.m_parent = _go.m_transform;
				_go.m_transform.m_children.Add(_k);
			}
			return _go;
		}

		internal static Object CloneObject(Object original) {
			Object _copy = original is ScriptableObject ? Engine.NewScriptableObject(original.GetType()) : (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, _copy, new Dictionary<Object, Object>());
			return _copy;
		}

		/// <summary>
		/// Unity's Instantiate copies only serialized fields. This stub copies every declared
		/// instance field below the engine base classes, including private fields without
		/// SerializeField, and skips only delegates and fields marked NonSerialized.
		/// </summary>
		static void CopyFields(object from, object to, Dictionary<Object, Object> map) {
			for(Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType) {
				foreach(FieldInfo _f in t.GetFields(Declared)) {
					if(!typeof(Delegate).IsAssignableFrom(_f.FieldType) && !_f.IsNotSerialized) {
						_f.SetValue(to, Remap(_f.GetValue(from), map));
					}
				}
			}
			if(from is Behaviour _b) {
				((Behaviour)to).m_enabled = _b.m_enabled;
			}
		}

		/// <summary>
		/// Arrays and List&lt;T&gt; get new containers here, but any other class instance is shared
		/// between the original and the copy. Unity's Instantiate instead clones serializable
		/// nested classes by value.
		/// </summary>
		static object Remap(object v, Dictionary<Object, Object> map) {
			switch(v) {
			case Object _o:
				return map.TryGetValue(_o, out Object _n) ? _n : _o;
			case Array _a:
				Array _copy = (Array)_a.Clone();
				for(int i = 0; !_a.GetType().GetElementType().IsValueType && i < _a.Length; i++) {
					_copy.SetValue(Remap(_a.GetValue(i), map), i);
				}
				return _copy;
			case IList _l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
				IList _list = (IList)Activator.CreateInstance(v.GetType());
				foreach(object _e in _l) {
					_list.Add(Remap(_e, map));
				}
				return _list;
			default:
				return v;
			}
		}
	}
}
