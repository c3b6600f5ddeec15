using UnityEngine;

/// <summary>
/// One one-time store item (energy cap, double coin, ghost): name and store price, or the owned
/// mark once the save holds it. The popup that holds it buys it with
/// ShopSystem.startIAPProcess(ShopType.PREMIUM, IAPIndentifier, ...).
/// </summary>
public class ShopListPremiumNonConsumableItem : MonoBehaviour {
	public tk2dTextMesh m_txtName;
	public tk2dTextMesh m_txtPrice;
	public GameObject m_ownedObj;

	protected ShopPremiumData m_data;

	public string IAPIndentifier {
		get { return m_data.identifier; }
	}

	public void setData(ShopPremiumData _data) {
		m_data = _data;
	}

	public void updateData() {
		bool _owned = isOwned();
		Util.Settk2dTextMesh(m_txtName, Language.Get(m_data.type.ToString(), "shop"));
		Util.Settk2dTextMesh(m_txtPrice, ShopSystem.Instance.getPriceForIAP(ShopType.PREMIUM, m_data.identifier));
		m_txtPrice.gameObject.SetActive(!_owned);
		m_ownedObj.SetActive(_owned);
	}

	// The same tests ShopSystem uses to see whether a purchase is already in the save.
	protected bool isOwned() {
		switch(m_data.type) {
			case ShopPremiumType.ENERGY_CAP:
				return GameDataManager.PlayerGameLife.MaxNumberOfLife != 5;
			case ShopPremiumType.DOUBLE_COIN:
				return GameDataManager.PremiumDoubleCoin != GlobalDefination.PremiumRewardDoubleCoin.NONE;
			case ShopPremiumType.GHOST:
				return GameDataManager.isGhost;
			default:
				return false;
		}
	}
}
