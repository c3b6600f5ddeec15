using UnityEngine;

/// <summary>
/// The badge with the number of star rewards waiting in a zone; hidden at 0.
/// </summary>
public class CollectionZoneBadgeManager : MonoBehaviour
{
	public GameObject m_badge;
	public tk2dTextMesh m_countText;

	public void setRewardCount(int _count) {
		m_badge.SetActive(_count > 0);
		Util.Settk2dTextMesh(m_countText, _count.ToString("N0"));
	}
}
