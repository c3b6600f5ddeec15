using System;
using UnityEngine;

/// <summary>
/// The 3-2-1 shown before play resumes. The game is still paused (timeScale 0) while it runs, so
/// it counts in real time; m_onTimeUpCallback fires once at the end and the caller destroys it.
/// </summary>
public class ReadyCounter : MonoBehaviour {
	public tk2dTextMesh m_text;
	public int m_count = 3;

	public Action m_onTimeUpCallback;

	protected float m_startTime;
	protected bool m_done;

	void Start() {
		m_startTime = Time.realtimeSinceStartup;
		Util.Settk2dTextMesh(m_text, m_count.ToString());
	}

	void Update() {
		if(m_done)
			return;
		int _left = m_count - Mathf.FloorToInt(Time.realtimeSinceStartup - m_startTime);
		if(_left > 0) {
			Util.Settk2dTextMesh(m_text, _left.ToString());
		} else {
			m_done = true;
			if(m_onTimeUpCallback != null)
				m_onTimeUpCallback();
		}
	}
}
