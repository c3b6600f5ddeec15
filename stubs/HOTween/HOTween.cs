// Stand-in for HOTween: a small tween engine that animates fields/properties over engine frames.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween.Core {
	public class TweenDelegate {
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
	}
}

namespace Holoville.HOTween {
	/// <summary>
	/// HOTween itself has many more ease types, a fourth loop type (Incremental), and LateUpdate
	/// and FixedUpdate update types. Only the values listed here exist in this stub.
	/// </summary>
	public enum EaseType { Linear, EaseOutQuad, EaseInOutQuad, EaseOutExpo, EaseInBack, EaseOutBack }
	public enum LoopType { Restart, Yoyo, YoyoInverse }
	public enum UpdateType { Update, TimeScaleIndependentUpdate }

	public class TweenEvent {
		public readonly object[] parms;

		internal TweenEvent(object[] p) {
			parms = p;
		}
	}

	public class TweenParms {
		internal class PropData {
			public string name;
			public object value;
			public bool relative;
		}

		internal List<PropData> props = new List<PropData>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal float delay, timeScale = 1f;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal UpdateType updateType = Holoville.HOTween.UpdateType.Update;
		internal TweenDelegate.TweenCallback onComplete;
		internal TweenDelegate.TweenCallbackWParms onCompleteWParms;
		internal object[] onCompleteParms;

		public TweenParms Prop(string p_propName, object p_endVal) {
			return Prop(p_propName, p_endVal, false);
		}

		public TweenParms Prop(string p_propName, object p_endVal, bool p_isRelative) {
			props.Add(new PropData { name = p_propName, value = p_endVal, relative = p_isRelative });
			return this;
		}

		public TweenParms Ease(EaseType p_easeType) { ease = p_easeType; return this; }
		public TweenParms Delay(float p_delay) { delay = p_delay; return this; }
		public TweenParms Loops(int p_loops, LoopType p_loopType) { loops = p_loops; loopType = p_loopType; return this; }
		public TweenParms UpdateType(UpdateType p_updateType) { updateType = p_updateType; return this; }
		public TweenParms TimeScale(float p_timeScale) { timeScale = p_timeScale; return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallback p_function) { onComplete = p_function; return this; }

		public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms) {
			onCompleteWParms = p_function;
			onCompleteParms = p_funcParms;
			return this;
		}
	}

	public class Tweener {
		class Prop {
			public string name;
			public Func<object> get;
			public Action<object> set;
			public object from, to, value;
			public bool relative;
		}

		internal readonly object target;
		readonly float duration;
		readonly TweenParms parms;
		readonly bool isFrom;
		readonly List<Prop> props = new List<Prop>();
		float elapsed;
		bool started;
		internal bool killed;

		public bool isComplete { get; private set; }

		internal Tweener(object p_target, float p_duration, TweenParms p_parms, bool p_isFrom) {
			target = p_target;
			duration = p_duration;
			parms = p_parms;
			isFrom = p_isFrom;
			foreach (TweenParms.PropData d in parms.props) {
				Prop p = Bind(d.name);
				if (p == null) {
					Debug.LogWarning("HOTween: " + target.GetType().Name + " has no field or property \"" + d.name + "\"");
					continue;
				}
				p.value = d.value;
				p.relative = d.relative;
				props.Add(p);
			}
			// From() jumps to the given value at once and plays back to the current one.
			if (isFrom) {
				Startup();
			}
		}

		Prop Bind(string name) {
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (Type t = target.GetType(); t != null; t = t.BaseType) {
				PropertyInfo pi = t.GetProperty(name, flags | BindingFlags.DeclaredOnly);
				if (pi != null && pi.CanRead && pi.CanWrite) {
					return new Prop { name = name, get = () => pi.GetValue(target), set = v => pi.SetValue(target, v) };
				}
				FieldInfo fi = t.GetField(name, flags | BindingFlags.DeclaredOnly);
				if (fi != null) {
					return new Prop { name = name, get = () => fi.GetValue(target), set = v => fi.SetValue(target, v) };
				}
			}
			return null;
		}

		void Startup() {
			started = true;
			foreach (Prop p in props) {
				object cur = p.get(), given = p.relative ? Lerp(cur, p.value, 1f, true) : p.value;
				p.from = isFrom ? given : cur;
				p.to = isFrom ? cur : given;
			}
			if (isFrom) {
				Apply(0f);
			}
		}

		internal bool Update(float dt) {
			if (target is UnityEngine.Object && (UnityEngine.Object)target == null) {
				Kill();
				return false;
			}
			elapsed += dt * parms.timeScale;
			if (elapsed < parms.delay) {
				return true;
			}
			if (!started) {
				Startup();
			}
			float t = elapsed - parms.delay;
			if (duration <= 0f || (parms.loops > 0 && t >= duration * parms.loops)) {
				Complete();
				return false;
			}
			Apply(t);
			return true;
		}

		// Sets every property to its value at play time t (seconds since the end of the delay).
		void Apply(float t) {
			int loop = duration > 0f ? (int)(t / duration) : 0;
			float f = duration > 0f ? t / duration - loop : 1f;
			if (parms.loops > 0 && loop >= parms.loops) {
				loop = parms.loops - 1;
				f = 1f;
			}
			bool back = loop % 2 == 1 && parms.loopType != LoopType.Restart;
			float e = !back ? Ease(parms.ease, f) : parms.loopType == LoopType.Yoyo ? Ease(parms.ease, 1f - f) : 1f - Ease(parms.ease, f);
			foreach (Prop p in props) {
				p.set(Lerp(p.from, p.to, e, false));
			}
		}

		/// <summary>
		/// Only float, Vector3, Color and Rect values can be tweened or added here. Any other type,
		/// such as int, Vector2 or Quaternion, throws NotSupportedException once the tween starts,
		/// whereas HOTween handles those through its plug-ins. A float end value may be any number
		/// that Convert.ToSingle accepts; for example, an int 5 becomes 5f.
		/// </summary>
		static object Lerp(object a, object b, float e, bool add) {
			if (a is float) {
				float fa = (float)a, fb = Convert.ToSingle(b);
				return add ? fa + fb : fa + (fb - fa) * e;
			}
			if (a is Vector3) {
				Vector3 va = (Vector3)a, vb = (Vector3)b;
				return add ? va + vb : va + (vb - va) * e;
			}
			if (a is Color) {
				Color ca = (Color)a, cb = (Color)b;
				return add ? ca + cb : ca + (cb - ca) * e;
			}
			if (a is Rect) {
				Rect ra = (Rect)a, rb = (Rect)b;
				if (add) {
					return new Rect(ra.x + rb.x, ra.y + rb.y, ra.width + rb.width, ra.height + rb.height);
				}
				return new Rect(ra.x + (rb.x - ra.x) * e, ra.y + (rb.y - ra.y) * e, ra.width + (rb.width - ra.width) * e, ra.height + (rb.height - ra.height) * e);
			}
			throw new NotSupportedException("HOTween: cannot tween a " + a.GetType().Name);
		}

		static float Ease(EaseType type, float t) {
			const float s = 1.70158f;
			switch (type) {
			case EaseType.Linear: return t;
			case EaseType.EaseInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
			case EaseType.EaseOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.EaseInBack: return t * t * ((s + 1f) * t - s);
			case EaseType.EaseOutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
			default: return -t * (t - 2f);
			}
		}

		// Jumps to the end and fires OnComplete; a tween that loops forever cannot complete.
		public void Complete() {
			if (killed || isComplete || parms.loops < 0) {
				return;
			}
			if (!started) {
				Startup();
			}
			Apply(duration * parms.loops);
			isComplete = true;
			HOTween.Remove(this);
			if (parms.onComplete != null) {
				parms.onComplete();
			}
			if (parms.onCompleteWParms != null) {
				parms.onCompleteWParms(new TweenEvent(parms.onCompleteParms));
			}
		}

		public void Kill() {
			killed = true;
			HOTween.Remove(this);
		}

		internal bool TimeScaleIndependent {
			get { return parms.updateType == UpdateType.TimeScaleIndependentUpdate; }
		}
	}

	public static class HOTween {
		static readonly List<Tweener> s_tweens = new List<Tweener>();
		static HOTweenUpdater s_updater;

		/// <summary>
		/// This stub ignores all three flags and only makes the updater object, while HOTween uses
		/// them to keep its manager object across scenes, to rename it with the tween count and to
		/// allow its overwrite manager. Here, two tweens on one field both run, and the one added
		/// later writes last each frame.
		/// </summary>
		public static void Init(bool p_permanentInstance, bool p_renameInstanceToCountTweens, bool p_allowOverwriteManager) {
			Updater();
		}

		public static Tweener To(object p_target, float p_duration, TweenParms p_parms) {
			return Add(new Tweener(p_target, p_duration, p_parms, false));
		}

		public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal) {
			return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal));
		}

		public static Tweener From(object p_target, float p_duration, TweenParms p_parms) {
			return Add(new Tweener(p_target, p_duration, p_parms, true));
		}

		public static Tweener From(object p_target, float p_duration, string p_propName, object p_fromVal) {
			return From(p_target, p_duration, new TweenParms().Prop(p_propName, p_fromVal));
		}

		public static bool IsTweening(object p_target) {
			return s_tweens.Exists(t => t.target == p_target);
		}

		public static int Complete(object p_target) {
			List<Tweener> hits = s_tweens.FindAll(t => t.target == p_target);
			hits.ForEach(t => t.Complete());
			return hits.Count;
		}

		public static int Kill(object p_target) {
			List<Tweener> hits = s_tweens.FindAll(t => t.target == p_target);
			hits.ForEach(t => t.Kill());
			return hits.Count;
		}

		public static int Kill() {
			List<Tweener> all = new List<Tweener>(s_tweens);
			all.ForEach(t => t.Kill());
			return all.Count;
		}

		static Tweener Add(Tweener t) {
			Updater();
			if (!t.killed) {
				s_tweens.Add(t);
			}
			return t;
		}

		internal static void Remove(Tweener t) {
			s_tweens.Remove(t);
		}

		static void Updater() {
			if (s_updater == null) {
				GameObject go = new GameObject("HOTween");
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_updater = go.AddComponent<HOTweenUpdater>();
			}
		}

		internal static void Step() {
			foreach (Tweener t in new List<Tweener>(s_tweens)) {
				if (!t.killed && !t.isComplete) {
					t.Update(t.TimeScaleIndependent ? Time.unscaledDeltaTime : Time.deltaTime);
				}
			}
		}
	}

	public class HOTweenUpdater : MonoBehaviour {
		void Update() {
			HOTween.Step();
		}
	}
}
