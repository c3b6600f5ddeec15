using System.Collections;
using UnityEngine;
using static GlobalDefination;

/// <summary>
/// The flying robot on the main menu: shown while a video ad is available; a tap (it sends
/// onFlyingRobotClicked) opens the VIDEO_ADS popup, whose reward randomFlyingRobotReward draws.
/// </summary>
public class FreeItemSystem : MonoSingleton<FreeItemSystem>
{
	public GameObject m_flyingRobot;

	public IEnumerator StartGame() {
		m_flyingRobot.SetActive(SSAgent.Instance.isVideoAdsAvailable("free_item"));
		yield return null;
	}

	private void onFlyingRobotClicked() {
		m_flyingRobot.SetActive(false);
		PopupVideoAds _pop = PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.VIDEO_ADS, PopInsertType.IMMEDIATE, PopUpMethod.MOVE_TOP_CENTER) as PopupVideoAds;
		_pop.setCallback(true, null);
	}

	/// <summary>
	/// Returns -1 for gems (1 to 3), 0 for gold (100 to 500) or 1 for cards (1 or 2), each a third of
	/// the time; the amount goes out.
	/// </summary>
	public int randomFlyingRobotReward(out int _amount) {
		int _type = Random.Range(-1, 2);
		if(_type < 0) {
			_amount = Random.Range(1, 4);
		} else if(_type == 0) {
			_amount = Random.Range(2, 11) * 50;
		} else {
			_amount = Random.Range(1, 3);
		}
		return _type;
	}
}
