// Stand-in for the Unity engine: MonoBehaviour (coroutines, Invoke) and the yield instructions.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) {
			MethodInfo _m = Engine.FindMethod(GetType(), methodName, value != null ? 1 : 0);
			if(_m == null || !typeof(IEnumerator).IsAssignableFrom(_m.ReturnType)) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator _routine = (IEnumerator)_m.Invoke(this, _m.GetParameters().Length == 0 ? null : new[] { value });
			return Engine.StartCoroutine(this, _routine, methodName);
		}
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.m_routine == routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.m_method == methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
		public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_method;
		internal bool m_done, m_finished;
		internal Engine.Wait m_wait;
		internal double m_until;
		internal int m_frame;
		internal Coroutine m_waitOn;   // child this one waits for
		internal bool m_nested;        // started by yielding an IEnumerator: stops with its parent
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float m_until;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) {
			waitTime = time;
			m_until = Time.realtimeSinceStartup + time;
		}
		public override bool keepWaiting => Time.realtimeSinceStartup < m_until - 1E-05f;
	}

	// A web request that completes at once without I/O: it fails when the device is offline.
	public class WWW : CustomYieldInstruction, IDisposable
	{
		public WWW(string url) {
			this.url = url;
			if(Application.internetReachability == NetworkReachability.NotReachable) {
				error = "Could not resolve host: " + (Uri.TryCreate(url, UriKind.Absolute, out Uri _u) ? _u.Host : url);
			}
		}
		public string url { get; }
		public bool isDone => true;
		public string error { get; }
		public string text => "";
		public byte[] bytes => new byte[0];
		public override bool keepWaiting => !isDone;
		public void Dispose() { }
	}
}
