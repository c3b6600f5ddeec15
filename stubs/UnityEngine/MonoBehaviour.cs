// Stand-in for the Unity engine: MonoBehaviour (coroutines) and the yield instructions.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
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
		public WaitForSecondsRealtime(float time) {
			m_until = Time.realtimeSinceStartup + time;
		}
		public override bool keepWaiting => Time.realtimeSinceStartup < m_until - 1E-05f;
	}

	// A web request that completes at once without I/O: it fails when the device is offline.
	public class WWW : CustomYieldInstruction, IDisposable
	{
		public WWW(string url) {
			if(Application.internetReachability == NetworkReachability.NotReachable) {
				error = "Could not resolve host: " + (Uri.TryCreate(url, UriKind.Absolute, out Uri _u) ? _u.Host : url);
			}
		}
		public bool isDone => true;
		public string error { get; }
		public override bool keepWaiting => !isDone;
		public void Dispose() { }
	}
}
