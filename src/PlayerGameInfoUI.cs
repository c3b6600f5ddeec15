using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// The main menu's top bar holding the gold, gem and life toolkits. It slides between m_inPos (weapon
/// page), m_mainMenuPos (map page) and m_outPos (hidden).
/// </summary>
public class PlayerGameInfoUI : Singleton<PlayerGameInfoUI>
{
	public Vector3 m_inPos;
	public Vector3 m_mainMenuPos;
	public Vector3 m_outPos;
	public bool m_isShown = true;

	/// <summary>
	/// Shows the freshly loaded banks.
	/// </summary>
	public void StartGame() {
		GameSystem.UpdateToolkit();
	}

	public void TweenIn(float _time, float _delay = 0f) {
		tweenTo(m_inPos, _time, _delay);
		m_isShown = true;
	}

	public void TweenInMainMenu(float _time) {
		tweenTo(m_mainMenuPos, _time, 0f);
		m_isShown = true;
	}

	public void TweenOut(float _time, float _delay = 0f) {
		tweenTo(m_outPos, _time, _delay);
		m_isShown = false;
	}

	public void MoveIn() {
		HOTween.Kill(transform);
		transform.localPosition = m_inPos;
		m_isShown = true;
	}

	public void MoveOut() {
		HOTween.Kill(transform);
		transform.localPosition = m_outPos;
		m_isShown = false;
	}

	private void tweenTo(Vector3 _pos, float _time, float _delay) {
		HOTween.Kill(transform);
		HOTween.To(transform, _time, new TweenParms().Prop("localPosition", _pos).Delay(_delay).Ease(EaseType.EaseOutExpo));
	}
}
