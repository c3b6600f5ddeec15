using UnityEngine;
using Holoville.HOTween;
using static GlobalDefination;

/// <summary>
/// The main menu's background map: one button per zone (indexed by GameMap, CORALBAY to JOURNEY), a
/// lock sign on each locked zone, and the player's marker (m_mapChar) on the chosen zone. Tapping an
/// open zone chooses it and opens the weapon page.
/// </summary>
public class MainMenuBgController : MonoBehaviour
{
	public GameObject m_mapChar;
	public Transform[] m_zoneButtons;
	public GameObject[] m_zoneLocks;

	public void updateZoneButtons() {
		for(int i = 0; i < m_zoneLocks.Length; i++) {
			m_zoneLocks[i].SetActive(GameDataManager.getMapLevel((GameMap)i) == GameMapLevel.LOCKED);
		}
	}

	// Friends are not drawn on this map; nothing to refresh.
	public void onSuccessReturnFriendList() {
	}

	public void placeMapChar(bool _animation) {
		Vector3 _pos = m_zoneButtons[(int)GameSystem.Instance.m_fishMap].localPosition;
		if(_animation) {
			HOTween.To(m_mapChar.transform, 0.5f, new TweenParms().Prop("localPosition", _pos).Ease(EaseType.EaseOutExpo));
		} else {
			m_mapChar.transform.localPosition = _pos;
		}
	}

	private void selectZone(GameMap _map) {
		if(GameSystem.Instance.MenuState != MainMenuState.MAP || GameDataManager.getMapLevel(_map) == GameMapLevel.LOCKED) {
			return;
		}
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		GameSystem.Instance.m_fishMap = _map;
		placeMapChar(true);
		GameSystem.Instance.MenuState = MainMenuState.BOOST;
		MonoSingleton<MainMenuControl>.Instance.UpdateMainMenu();
	}

	private void selectCoralBay() { selectZone(GameMap.CORALBAY); }
	private void selectHazard() { selectZone(GameMap.HAZARD); }
	private void selectFrozen() { selectZone(GameMap.FROZEN); }
	private void selectBlueHole() { selectZone(GameMap.BLUEHOLE); }
	// This map stands where the journey's level map would: it opens the journey and plays its furthest open level.
	private void selectJourney() {
		JourneySystem.Instance.checkGameMapAvailability();
		JourneySystem.Instance.setCurrentLevel(JourneySystem.Instance.CurrentUnlockLevel);
		selectZone(GameMap.JOURNEY);
	}
}
