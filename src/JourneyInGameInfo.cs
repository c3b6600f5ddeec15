using UnityEngine;

/// <summary>
/// The journey level and its best score, shown on the journey pause popup.
/// </summary>
public class JourneyInGameInfo : MonoBehaviour
{
	public tk2dTextMesh m_txtLevel;
	public tk2dTextMesh m_txtBestScore;

	public void updateInfo() {
		JourneySystem _journey = MonoSingleton<JourneySystem>.Instance;
		Util.Settk2dTextMesh(m_txtLevel, string.Format(Language.Get("UI_JOURNEY_LEVEL", "in_game"), _journey.CurrentLevel.ToString("N0")));
		Util.Settk2dTextMesh(m_txtBestScore, _journey.getCurrentLevelBestScore().ToString("N0"));
	}

	public void setItIn() {
		gameObject.SetActive(true);
	}
}
