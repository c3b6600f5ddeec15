using UnityEngine;
using Holoville.HOTween;
using static GlobalDefination;

/// <summary>
/// The weapon ring: one mine per weapon (NONE, the basic mine, onwards in PowerType order) spaced evenly round
/// m_ring. The next/previous buttons send onNextMine/onPrevMine and turn the ring to the next
/// unlocked mine; m_ringStopped is false while it turns.
/// </summary>
public class WeaponSelectionRingController : MonoBehaviour
{
	public Transform m_ring;
	public WeaponSelectionMine[] m_mines;

	[HideInInspector]
	public WeaponSelectionMine m_currentMineSelected;
	[HideInInspector]
	public bool m_ringStopped = true;
	protected int m_index;

	public void Init() {
		for(int i = 0; i < m_mines.Length; i++) {
			m_mines[i].init(i, (PowerType)i, gameObject);
		}
		m_currentMineSelected = m_mines[0];
	}

	// Turns to the weapon last played, else to the first unlocked one.
	public void RotateToCurrentSelectionPowerType() {
		int _target = -1;
		for(int i = 0; i < m_mines.Length; i++) {
			if(!isLocked(i) && (_target < 0 || m_mines[i].m_powerType == GameSystem.Instance.PowerType)) {
				_target = i;
			}
		}
		rotateTo(_target < 0 ? 0 : _target);
	}

	public void updateMineDataOnRestorePurchases() {
		for(int i = 0; i < m_mines.Length; i++) {
			m_mines[i].updatePower();
		}
	}

	private void onNextMine() {
		step(1);
	}

	private void onPrevMine() {
		step(-1);
	}

	private void step(int _dir) {
		if(!m_ringStopped) {
			return;
		}
		int _i = m_index;
		do {
			_i = (_i + _dir + m_mines.Length) % m_mines.Length;
		} while(_i != m_index && isLocked(_i));
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		rotateTo(_i);
	}

	private bool isLocked(int _i) {
		PowerLevel _level = GameSystem.Instance.CheckMineSpriteUnlock(m_mines[_i].m_powerType);
		return _level == PowerLevel.LOCKED || _level == PowerLevel.NONE;
	}

	private void rotateTo(int _i) {
		m_index = _i;
		m_currentMineSelected = m_mines[_i];
		m_ringStopped = false;
		HOTween.To(m_ring, 0.3f, new TweenParms().Prop("localEulerAngles", new Vector3(0f, 0f, -360f * _i / m_mines.Length)).Ease(EaseType.EaseOutExpo).OnComplete(onRingStopped));
	}

	private void onRingStopped() {
		m_ringStopped = true;
	}
}
