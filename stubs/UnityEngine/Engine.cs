// Stand-in for the Unity engine: the player loop (virtual frames, messages, coroutines, destroy, scenes, trigger contacts) and the host's controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Each Step moves game time on by exactly this much, whatever real time passes, and each
		/// fixed step has the same length; Unity takes deltaTime from the real frame time, and its
		/// default fixed timestep is 0.02 s.
		/// </summary>
		public const float FrameTime = 1f / 60f;
		internal enum Wait { Frame, Seconds, EndOfFrame, Fixed, Child, Starting }

		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<ScriptableObject> s_assets = new List<ScriptableObject>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<Object> s_pendingDestroy = new List<Object>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly Dictionary<string, string[]> s_sceneRoots = new Dictionary<string, string[]>();
		static HashSet<long> s_contacts = new HashSet<long>();
		static string[] s_scenes = new string[0];
		static int s_pendingScene = -1;
		static bool s_inStep, s_endOfFrame;
		internal static int s_activeScene = -1;
		internal static int s_building;
		internal static double s_time, s_unscaledTime, s_fixedTime;
		internal static float s_timeScale = 1f;
		internal static int s_frameCount, s_fixedCount;
		internal static bool s_inFixed;
		internal static HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_keysPending = new HashSet<KeyCode>();
		internal static bool s_quitRequested;

		public static NetworkReachability Reachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool QuitRequested => s_quitRequested;
		public static IEnumerable<GameObject> AllObjects => LiveObjects();

		public static void Reset() {
			foreach(GameObject _go in s_objects) {
				_go.m_destroyed = true;
				_go.m_components.ForEach(c => c.m_destroyed = true);
			}
			s_assets.ForEach(a => a.m_destroyed = true);
			Resources.ClearCache();
			s_objects.Clear();
			s_assets.Clear();
			s_coroutines.Clear();
			s_pendingDestroy.Clear();
			s_contacts.Clear();
			s_sceneRoots.Clear();
			s_scenes = new string[0];
			s_pendingScene = s_activeScene = -1;
			s_time = s_unscaledTime = s_fixedTime = 0;
			s_timeScale = 1f;
			s_frameCount = s_fixedCount = 0;
			s_keysDown.Clear();
			s_keysPending.Clear();
			Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			s_quitRequested = false;
			PlayerPrefs.ClearCache();
		}

		public static void SetScenes(params string[] namesInBuildOrder) { s_scenes = namesInBuildOrder.ToArray(); }
		public static void SetSceneRoots(string sceneName, params string[] resourcePaths) { s_sceneRoots[sceneName] = resourcePaths.ToArray(); }
		public static void PressKey(KeyCode key) { s_keysPending.Add(key); }

		public static void Run(float seconds) {
			int _frames = (int)Math.Round(seconds / FrameTime);
			for(int i = 0; i < _frames; i++) {
				Step();
			}
		}

		public static void SetApplicationPause(bool paused) {
			foreach(Behaviour _b in Behaviours().Where(b => b.m_onEnabled)) {
				Send(_b, "OnApplicationPause", paused, true);
			}
		}

		public static void Quit() {
			foreach(Behaviour _b in Behaviours()) {
				Send(_b, "OnApplicationQuit");
			}
			PlayerPrefs.Save();
		}

		// One frame: scene load, Start, FixedUpdate and trigger contacts, Update, coroutines, LateUpdate, end of frame, destroys.
		public static void Step() {
			s_inStep = true;
			try {
				s_frameCount++;
				s_time += FrameTime * s_timeScale;
				s_unscaledTime += FrameTime;
				s_keysDown = s_keysPending;
				s_keysPending = new HashSet<KeyCode>();
				if(s_pendingScene >= 0) {
					LoadPendingScene();
				}
				RunStarts();
				// At most ten fixed steps run in one frame. For example, with a time scale of 20 a
				// frame adds 20/60 s, which is enough for twenty steps; ten run, and then the next
				// check moves fixed time up to game time, so the other ten are dropped rather than
				// made up later.
				for(int i = 0; i < 10 && s_fixedTime + FrameTime <= s_time + 1e-9; i++) {
					FixedStep();
				}
				if(s_fixedTime + FrameTime <= s_time) {
					s_fixedTime = s_time;
				}
				Pass(1);
				foreach(Coroutine _c in s_coroutines.ToArray()) {
					if(!_c.m_done && _c.m_frame <= s_frameCount && (_c.m_wait == Wait.Frame || _c.m_wait == Wait.Seconds && s_time + 1e-6 >= _c.m_until)) {
						Advance(_c);
					}
				}
				Pass(2);
				s_endOfFrame = true;
				foreach(Coroutine _c in s_coroutines.ToArray()) {
					if(!_c.m_done && _c.m_wait == Wait.EndOfFrame && _c.m_frame <= s_frameCount) {
						Advance(_c);
					}
				}
				s_endOfFrame = false;
				for(int i = 0; i < 100 && s_pendingDestroy.Count > 0; i++) {
					Object[] _list = s_pendingDestroy.ToArray();
					s_pendingDestroy.Clear();
					foreach(Object _o in _list) {
						DestroyNow(_o);
					}
				}
				s_keysDown = new HashSet<KeyCode>();
			} finally {
				s_inStep = s_endOfFrame = false;
			}
		}

		static void RunStarts() {
			for(int i = 0; i < 100; i++) {
				bool _any = false;
				foreach(Behaviour _b in Behaviours()) {
					if(!_b.m_started && _b.m_onEnabled && !_b.m_destroyed && !DestroyPending(_b)) {
						_b.m_started = _any = true;
						Send(_b, "Start");
					}
				}
				if(!_any) {
					return;
				}
			}
		}

		// A behaviour that is to be destroyed at the end of the frame (itself or an object above it) gets no Start.
		static bool DestroyPending(Behaviour b) {
			for(Transform _t = b.m_gameObject.m_transform; _t != null; _t = _t.m_parent) {
				if(s_pendingDestroy.Contains(_t.m_gameObject)) {
					return true;
				}
			}
			return s_pendingDestroy.Contains(b);
		}

		static void FixedStep() {
			s_fixedTime += FrameTime;
			s_fixedCount++;
			s_inFixed = true;
			try {
				Pass(0);
				Contacts();
				foreach(Coroutine _c in s_coroutines.ToArray()) {
					if(!_c.m_done && _c.m_wait == Wait.Fixed && _c.m_frame < s_fixedCount) {
						Advance(_c);
					}
				}
			} finally {
				s_inFixed = false;
			}
		}

		static readonly string[] s_frameMessages = { "FixedUpdate", "Update", "LateUpdate" };

		// Per-frame messages go through delegates bound once per behaviour.
		static void Pass(int message) {
			foreach(Behaviour _b in Behaviours()) {
				if(_b.m_started && _b.m_onEnabled && !_b.m_destroyed) {
					if(_b.m_calls == null) {
						_b.m_calls = new Action[s_frameMessages.Length];
						for(int i = 0; i < s_frameMessages.Length; i++) {
							string _name = s_frameMessages[i];
							MethodInfo _m = FindMethod(_b.GetType(), _name, 0);
							_b.m_calls[i] = _m == null ? null : _m.ReturnType == typeof(void) && _m.GetParameters().Length == 0 ? (Action)_m.CreateDelegate(typeof(Action), _b) : () => Send(_b, _name);
						}
					}
					try {
						_b.m_calls[message]?.Invoke();
					} catch(Exception e) {
						Debug.LogException(e);
					}
				}
			}
		}

		internal static GameObject[] LiveObjects() { return s_objects.Where(o => !o.m_destroyed).ToArray(); }

		static List<Behaviour> Behaviours() {
			List<Behaviour> _list = new List<Behaviour>();
			foreach(GameObject _go in s_objects.ToArray()) {
				if(_go.activeInHierarchy) {
					foreach(Component _c in _go.m_components) {
						if(_c is Behaviour _b && _b.m_awoken) {
							_list.Add(_b);
						}
					}
				}
			}
			return _list;
		}

		// ---- messages ----

		internal static MethodInfo FindMethod(Type type, string name, int argc) {
			if(s_methods.TryGetValue((type, name, argc), out MethodInfo _found)) {
				return _found;
			}
			MethodInfo _exact = null, _bare = null;
			for(Type t = type; t != null && t != typeof(Object) && _exact == null; t = t.BaseType) {
				foreach(MethodInfo _m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if(_m.Name != name || _m.IsGenericMethodDefinition) {
						continue;
					}
					int _n = _m.GetParameters().Length;
					if(_n == argc && _exact == null) {
						_exact = _m;
					} else if(_n == 0 && _bare == null) {
						_bare = _m;
					}
				}
			}
			return s_methods[(type, name, argc)] = _exact ?? _bare;
		}

		// Calls the named message if the object has it; exceptions are printed as Unity does. An IEnumerator result runs as a coroutine.
		internal static bool Send(object target, string name, object arg = null, bool hasArg = false) {
			MethodInfo _m = FindMethod(target.GetType(), name, hasArg ? 1 : 0);
			if(_m == null) {
				return false;
			}
			ParameterInfo[] _ps = _m.GetParameters();
			object[] _args = null;
			if(_ps.Length == 1) {
				Type _pt = _ps[0].ParameterType;
				_args = new[] { hasArg ? arg : _pt.IsValueType ? Activator.CreateInstance(_pt) : null };
			}
			try {
				object _r = _m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, _args, null);
				if(_r is IEnumerator _e && target is MonoBehaviour _mb) {
					_mb.StartCoroutine(_e);
				}
			} catch(Exception e) {
				Debug.LogException(e);
			}
			return true;
		}

		// Brings a whole subtree's behaviours in line with its activity: Awake, OnEnable, OnDisable; inactive objects lose their coroutines.
		internal static void Refresh(GameObject go) {
			if(go == null || !go.m_live) {
				return;
			}
			foreach(Component _c in go.m_components.ToArray()) {
				if(_c is Behaviour _b) {
					RefreshBehaviour(_b);
				}
			}
			foreach(Transform _t in go.m_transform.m_children.ToArray()) {
				Refresh(_t.m_gameObject);
			}
		}

		internal static void RefreshBehaviour(Behaviour b) {
			GameObject _go = b.m_gameObject;
			if(_go == null || !_go.m_live || b.m_destroyed) {
				return;
			}
			if(_go.activeInHierarchy && !b.m_awoken) {
				b.m_awoken = true;
				Send(b, "Awake");
			}
			bool _want = b.m_awoken && b.m_enabled && !b.m_destroyed && _go.activeInHierarchy;
			if(_want && !b.m_onEnabled) {
				b.m_onEnabled = true;
				Send(b, "OnEnable");
			} else if(!_want && b.m_onEnabled) {
				b.m_onEnabled = false;
				Send(b, "OnDisable");
			}
			if(!_go.activeInHierarchy && b is MonoBehaviour _mb) {
				StopCoroutines(_mb, c => true);
			}
		}

		// ---- objects ----

		internal static void Created(GameObject go) {
			if(s_building == 0) {
				go.m_live = true;
				s_objects.Add(go);
			}
		}

		internal static ScriptableObject NewScriptableObject(Type type) {
			ScriptableObject _so = (ScriptableObject)Activator.CreateInstance(type, true);
			s_assets.Add(_so);
			return _so;
		}

		internal static Component AddComponent(GameObject go, Type type) {
			if(type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform)) {
				Debug.LogError("AddComponent asking for invalid type " + type);
				return null;
			}
			Component _c = (Component)Activator.CreateInstance(type, true);
			_c.m_gameObject = go;
			go.m_components.Add(_c);
			return _c;
		}

		internal static void DontDestroyOnLoad(Object target) {
			GameObject _go = target as GameObject ?? (target as Component)?.m_gameObject;
			if((object)_go == null) {
				return;
			}
			if(_go.m_transform.m_parent != null) {
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			_go.m_dontDestroy = true;
		}

		internal static Object Instantiate(Object original, bool cloneName) {
			if((object)original == null || original.m_destroyed) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject _src = original as GameObject ?? (original as Component)?.m_gameObject;
			if((object)_src == null) {
				Object _copy = Resources.CloneObject(original);
				_copy.name = original.name + "(Clone)";
				return _copy;
			}
			GameObject _clone;
			s_building++;
			try {
				_clone = _src.m_prefab != null ? Resources.Build(_src.m_prefab, _src.m_prefabPath) : Resources.CloneTree(_src);
			} finally {
				s_building--;
			}
			_clone.m_activeSelf = _src.m_activeSelf;
			_clone.name = cloneName ? _src.name + "(Clone)" : _src.name;
			Transform _t = _clone.m_transform;
			if(_src.m_transform.m_parent != null) {
				_t.localPosition = _src.m_transform.position;
				_t.localRotation = _src.m_transform.rotation;
			}
			List<GameObject> _all = new List<GameObject>();
			Collect(_clone, _all);
			foreach(GameObject _go in _all) {
				_go.m_live = true;
				s_objects.Add(_go);
			}
			Refresh(_clone);
			if(original is Component _oc) {
				int _k = _src.m_components.Where(c => c.GetType() == _oc.GetType()).ToList().IndexOf(_oc);
				return _clone.m_components.Where(c => c.GetType() == _oc.GetType()).ElementAtOrDefault(_k);
			}
			return _clone;
		}

		static void Collect(GameObject go, List<GameObject> list) {
			list.Add(go);
			foreach(Transform _t in go.m_transform.m_children) {
				Collect(_t.m_gameObject, list);
			}
		}

		internal static void Destroy(Object obj, bool immediate) {
			if((object)obj == null || obj.m_destroyed) {
				return;
			}
			GameObject _go = obj as GameObject ?? (obj as Component)?.m_gameObject;
			if((object)_go != null && _go.m_template) {
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			if(immediate) {
				DestroyNow(obj);
			} else if(!s_pendingDestroy.Contains(obj)) {
				s_pendingDestroy.Add(obj);
			}
		}

		static void DestroyNow(Object obj) {
			if(obj.m_destroyed) {
				return;
			}
			switch(obj) {
			case GameObject _go:
				DestroyGameObject(_go);
				break;
			case Transform _:
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				break;
			case Component _c:
				if(_c is Behaviour _b) {
					if(_b.m_onEnabled) {
						_b.m_onEnabled = false;
						Send(_b, "OnDisable");
					}
					if(_b is MonoBehaviour _mb) {
						StopCoroutines(_mb, c => true);
					}
					if(_b.m_awoken) {
						Send(_b, "OnDestroy");
					}
				}
				_c.m_destroyed = true;
				_c.m_gameObject?.m_components.Remove(_c);
				break;
			default:
				if(obj is ScriptableObject) {
					Send(obj, "OnDisable");
					Send(obj, "OnDestroy");
				}
				obj.m_destroyed = true;
				break;
			}
		}

		static void DestroyGameObject(GameObject go) {
			if(go.m_dying) {
				return;
			}
			List<GameObject> _all = new List<GameObject>();
			Collect(go, _all);
			_all.ForEach(g => g.m_dying = true);
			Refresh(go);
			foreach(GameObject _g in _all) {
				foreach(Component _c in _g.m_components.ToArray()) {
					if(_c is Behaviour _b && _b.m_awoken && !_b.m_destroyed) {
						Send(_b, "OnDestroy");
					}
				}
			}
			go.m_transform.m_parent?.m_children.Remove(go.m_transform);
			foreach(GameObject _g in _all) {
				_g.m_destroyed = true;
				_g.m_components.ForEach(c => c.m_destroyed = true);
			}
			s_objects.RemoveAll(o => o.m_destroyed);
		}

		// ---- scenes ----

		internal static string SceneName(int index) { return index >= 0 && index < s_scenes.Length ? s_scenes[index] : ""; }

		internal static void LoadScene(int index) {
			if(index < 0 || index >= s_scenes.Length) {
				Debug.LogError("Scene with build index: " + index + " couldn't be loaded because it has not been added to the build settings");
				return;
			}
			s_pendingScene = index;
		}

		internal static void LoadScene(string name) {
			// Only an exact name passed to SetScenes matches here; Unity's LoadScene also accepts
			// a scene path.
			int _index = Array.IndexOf(s_scenes, name);
			if(_index < 0) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			s_pendingScene = _index;
		}

		static void LoadPendingScene() {
			int _index = s_pendingScene;
			s_pendingScene = -1;
			foreach(GameObject _go in s_objects.ToArray()) {
				if(!_go.m_destroyed && _go.m_transform.m_parent == null && !_go.m_dontDestroy) {
					DestroyGameObject(_go);
				}
			}
			s_activeScene = _index;
			// The contents of a scene are the Resources prefabs registered with SetSceneRoots,
			// each built as a root object without "(Clone)" in its name; a scene with none
			// registered comes up empty, unlike Unity, which loads the scene file.
			if(s_sceneRoots.TryGetValue(s_scenes[_index], out string[] _roots)) {
				foreach(string _path in _roots) {
					GameObject _prefab = Resources.Load(_path) as GameObject;
					if(_prefab == null) {
						Debug.LogWarning("[Engine] scene " + s_scenes[_index] + ": no prefab Resources/" + _path);
					} else {
						Instantiate(_prefab, false);
					}
				}
			}
		}

		// ---- trigger contacts: box colliders overlapping in world space, one side with a Rigidbody ----

		static void Contacts() {
			// Only BoxColliders take part, no isTrigger flag is checked, and only OnTriggerEnter
			// is sent when a pair starts to overlap. Unity raises trigger messages only when at
			// least one collider is a trigger, handles every collider shape and also sends
			// OnTriggerStay and OnTriggerExit. The overlap test uses the axis-aligned bounds, so
			// rotation is ignored.
			List<(BoxCollider col, Vector3 min, Vector3 max, Rigidbody body)> _cols = new List<(BoxCollider, Vector3, Vector3, Rigidbody)>();
			foreach(GameObject _go in s_objects.ToArray()) {
				if(_go.activeInHierarchy) {
					foreach(Component _c in _go.m_components) {
						if(_c is BoxCollider _bc && _bc.enabled) {
							Bounds _bounds = _bc.bounds;
							_cols.Add((_bc, _bounds.min, _bounds.max, _bc.attachedRigidbody));
						}
					}
				}
			}
			_cols.Sort((a, b) => a.min.x.CompareTo(b.min.x));
			HashSet<long> _now = new HashSet<long>();
			List<(BoxCollider, BoxCollider)> _enter = new List<(BoxCollider, BoxCollider)>();
			for(int i = 0; i < _cols.Count; i++) {
				var _a = _cols[i];
				for(int j = i + 1; j < _cols.Count && _cols[j].min.x <= _a.max.x; j++) {
					var _b = _cols[j];
					if(ReferenceEquals(_a.col.m_gameObject, _b.col.m_gameObject) || ((object)_a.body == null && (object)_b.body == null) || ReferenceEquals(_a.body, _b.body)
						|| _a.min.y > _b.max.y || _b.min.y > _a.max.y || _a.min.z > _b.max.z || _b.min.z > _a.max.z) {
						continue;
					}
					int _lo = Math.Min(_a.col.m_id, _b.col.m_id), _hi = Math.Max(_a.col.m_id, _b.col.m_id);
					// The pair key puts the smaller id in the high 32 bits and the larger one in
					// the low 32 bits, so both orders of a pair give the same key. The cast to
					// uint keeps a negative id from sign-extending over the high half.
					long _key = ((long)_lo << 32) | (uint)_hi;
					_now.Add(_key);
					if(!s_contacts.Contains(_key)) {
						_enter.Add(_a.col.m_id == _lo ? (_a.col, _b.col) : (_b.col, _a.col));
					}
				}
			}
			s_contacts = _now;
			foreach(var (_a, _b) in _enter) {
				Trigger(_a, _b);
				Trigger(_b, _a);
			}
		}

		static void Trigger(Collider self, Collider other) {
			GameObject _go = self.m_gameObject;
			if(self.m_destroyed || other.m_destroyed || !_go.activeInHierarchy) {
				return;
			}
			foreach(Component _c in _go.m_components.ToArray()) {
				if(_c is MonoBehaviour _b && _b.m_awoken && !_b.m_destroyed) {
					Send(_b, "OnTriggerEnter", other, true);
				}
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			if(routine == null) {
				Debug.LogError("Coroutine couldn't be started: the routine is null");
				return null;
			}
			if(owner.m_destroyed || !owner.m_gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine _c = new Coroutine { m_owner = owner, m_routine = routine };
			s_coroutines.Add(_c);
			Advance(_c);
			return _c;
		}

		static void Advance(Coroutine c) {
			while(!c.m_done) {
				bool _more;
				try {
					_more = c.m_routine.MoveNext();
				} catch(Exception e) {
					Debug.LogException(e);
					_more = false;
				}
				// Stopped during this step (its object deactivated): one that ran to its end still finishes, as in Unity.
				if(c.m_done && _more) {
					return;
				}
				if(!_more) {
					c.m_done = c.m_finished = true;
					s_coroutines.Remove(c);
					foreach(Coroutine _p in s_coroutines.ToArray()) {
						if(!_p.m_done && _p.m_wait == Wait.Child && _p.m_waitOn == c) {
							_p.m_waitOn = null;
							Advance(_p);
						}
					}
					return;
				}
				if(!SetWait(c, c.m_routine.Current)) {
					return;
				}
			}
		}

		// Records what the coroutine waits for; true when it goes on at once.
		static bool SetWait(Coroutine c, object y) {
			c.m_frame = s_frameCount + 1;
			c.m_waitOn = null;
			switch(y) {
			case WaitForSeconds _w:
				c.m_wait = Wait.Seconds;
				c.m_until = (s_inFixed ? s_fixedTime : s_time) + _w.m_seconds;
				return false;
			case WaitForEndOfFrame _:
				c.m_wait = Wait.EndOfFrame;
				c.m_frame = s_inStep && !s_endOfFrame ? s_frameCount : s_frameCount + 1;
				return false;
			case WaitForFixedUpdate _:
				c.m_wait = Wait.Fixed;
				c.m_frame = s_fixedCount;
				return false;
			case Coroutine _child:
				if(_child.m_finished) {
					return true;
				}
				c.m_wait = Wait.Child;
				c.m_waitOn = _child;
				return false;
			case IEnumerator _e:
				Coroutine _sub = new Coroutine { m_owner = c.m_owner, m_routine = _e, m_nested = true };
				s_coroutines.Add(_sub);
				c.m_wait = Wait.Starting;
				c.m_waitOn = _sub;
				Advance(_sub);
				if(_sub.m_finished) {
					return true;
				}
				c.m_wait = Wait.Child;
				return false;
			default:
				c.m_wait = Wait.Frame;
				return false;
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match) {
			foreach(Coroutine _c in s_coroutines.ToArray()) {
				if(ReferenceEquals(_c.m_owner, owner) && !_c.m_done && match(_c)) {
					Stop(_c);
				}
			}
		}

		static void Stop(Coroutine c) {
			c.m_done = true;
			s_coroutines.Remove(c);
			if(c.m_waitOn != null && c.m_waitOn.m_nested && !c.m_waitOn.m_done) {
				Stop(c.m_waitOn);
			}
		}
	}
}
