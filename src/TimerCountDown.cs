using System;

/// <summary>
/// Counts down one round of SetTimeRoundInSeconds from the UTC start given to Init. Each Update
/// reports the time left as hours, minutes and seconds, or m_OnTimeUp once the round is over.
/// </summary>
public class TimerCountDown {
	public Action<float, float, float> m_OnUpdate;
	public Action m_OnTimeUp;

	protected DateTime m_start;
	protected int m_roundSeconds;

	public void Init(DateTime _start) {
		m_start = _start;
	}

	public void SetTimeRoundInSeconds(int _seconds) {
		m_roundSeconds = _seconds;
	}

	public void Update() {
		double _left = m_roundSeconds - (DateTime.UtcNow - m_start).TotalSeconds;
		if(_left <= 0) {
			if(m_OnTimeUp != null)
				m_OnTimeUp();
		} else if(m_OnUpdate != null) {
			m_OnUpdate((float)Math.Floor(_left / 3600), (float)Math.Floor(_left % 3600 / 60), (float)(_left % 60));
		}
	}
}
