using UnityEngine;

/// <summary>
/// One card pack of the card shop: icon, name, card count and price (gold or gem).
/// </summary>
public class ShopListCardItem : MonoBehaviour {
	public tk2dBaseSprite m_icon;
	public tk2dTextMesh m_txtName;
	public tk2dTextMesh m_txtAmount;
	public tk2dTextMesh m_txtPrice;
	public tk2dBaseSprite m_priceIcon;

	[System.NonSerialized]
	public ShopCardData m_data;

	public void setData(ShopCardData _data) {
		m_data = _data;
		m_icon.SetSprite(_data.sprite_name);
		Util.Settk2dTextMesh(m_txtName, Language.Get(_data.type.ToString(), "shop"));
		Util.Settk2dTextMesh(m_txtAmount, string.Format(Language.Get("UI_CARD_AMOUNT"), _data.total_card.ToString()));
		Util.Settk2dTextMesh(m_txtPrice, _data.price.amount.ToString("N0"));
		m_txtPrice.color = GameSystem.getPriceTextColorFromType(_data.price.type);
		m_priceIcon.SetSprite(GameSystem.getPriceIconNameFromType(_data.price.type));
	}
}
