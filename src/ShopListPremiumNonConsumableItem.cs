using UnityEngine;

/// <summary>
/// One one-time store item (energy cap, double coin, ghost): name and store price. The popup that
/// holds it buys it with ShopSystem.startIAPProcess(ShopType.PREMIUM, IAPIndentifier, ...).
/// </summary>
public class ShopListPremiumNonConsumableItem : MonoBehaviour {
	public tk2dTextMesh m_txtName;
	public tk2dTextMesh m_txtPrice;

	protected ShopPremiumData m_data;

	public string IAPIndentifier {
		get { return m_data.identifier; }
	}

	public void setData(ShopPremiumData _data) {
		m_data = _data;
	}

	public virtual void updateData() {
		Util.Settk2dTextMesh(m_txtName, Language.Get(m_data.type.ToString(), "shop"));
		Util.Settk2dTextMesh(m_txtPrice, ShopSystem.Instance.getPriceForIAP(ShopType.PREMIUM, m_data.identifier));
	}
}
