/// <summary>
/// One consumable store item (gem or gold pack): name and price as for a one-time item, and its amount.
/// </summary>
public class ShopListPremiumConsumableItem : ShopListPremiumNonConsumableItem {
	public tk2dTextMesh m_txtAmount;

	public override void updateData() {
		base.updateData();
		Util.Settk2dTextMesh(m_txtAmount, m_data.value.amount.ToString("N0"));
	}
}
