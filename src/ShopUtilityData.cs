/// <summary>
/// One utility row of the shop catalogue. price is indexed by the current level 0 to 4.
/// </summary>
public class ShopUtilityData
{
	public string identifier;
	public GlobalDefination.ShopUtility type;
	public int level;
	public MissionRewardData[] price;
	public string[] sprite_name;
}
