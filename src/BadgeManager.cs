using UnityEngine;

/// <summary>
/// Shop button badge: shown while the shop has new or affordable items, with the count of new ones.
/// m_selection is the shop page to open.
/// </summary>
public class BadgeManager : MonoBehaviour
{
	public GameObject m_badge;
	public tk2dTextMesh m_countText;
	[HideInInspector]
	public GlobalDefination.ShopSelectionPage m_selection = GlobalDefination.ShopSelectionPage.NONE;

	public void updateStatus() {
		int _newCount;
		bool _canBuy = MonoSingleton<ShopSystem>.Instance.updateShopButton(out _newCount, out m_selection);
		m_badge.SetActive(_canBuy || _newCount > 0);
		m_countText.text = _newCount > 0 ? _newCount.ToString() : "!";
	}
}
