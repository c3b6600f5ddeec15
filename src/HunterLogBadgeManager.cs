using UnityEngine;

/// <summary>
/// Collection (hunter log) button badge: the number of fish star rewards ready to claim in all zones.
/// </summary>
public class HunterLogBadgeManager : MonoBehaviour
{
	public GameObject m_badge;
	public tk2dTextMesh m_countText;

	public void updateStatus() {
		int _count = 0;
		for(int i = (int)GlobalDefination.GameMap.CORALBAY; i <= (int)GlobalDefination.GameMap.JOURNEY; i++) {
			_count += FishManager.Instance.getZoneFishRewardCount((GlobalDefination.GameMap)i);
		}
		m_badge.SetActive(_count > 0);
		m_countText.text = _count.ToString();
	}
}
