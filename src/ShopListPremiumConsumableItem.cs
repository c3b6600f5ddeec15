using UnityEngine;

/// <summary>
/// One consumable store item (gem or gold pack): name, amount and the store price. The popup that
/// holds it buys it with ShopSystem.startIAPProcess(ShopType.PREMIUM, IAPIndentifier, ...).
/// </summary>
public class ShopListPremiumConsumableItem : MonoBehaviour {
	public tk2dTextMesh m_txtName;
	public tk2dTextMesh m_txtAmount;
	public tk2dTextMesh m_txtPrice;

	protected ShopPremiumData m_data;

	public string IAPIndentifier {
		get { return m_data.identifier; }
	}

	public void setData(ShopPremiumData _data) {
		m_data = _data;
	}

	public void updateData() {
		Util.Settk2dTextMesh(m_txtName, Language.Get(m_data.type.ToString(), "shop"));
		Util.Settk2dTextMesh(m_txtAmount, m_data.value.amount.ToString("N0"));
		Util.Settk2dTextMesh(m_txtPrice, ShopSystem.Instance.getPriceForIAP(ShopType.PREMIUM, m_data.identifier));
	}
}
