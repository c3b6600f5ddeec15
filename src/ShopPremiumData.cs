/// <summary>
/// One premium row of the shop catalogue. A value amount above 0 makes it a consumable pack that
/// adds that much to the bank.
/// </summary>
public class ShopPremiumData
{
	public string identifier;
	public ShopPremiumType type;
	public MissionRewardData value;
}
