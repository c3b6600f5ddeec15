/// <summary>
/// One weapon row of the shop catalogue. price is indexed by the weapon's current level 0 to 4; an
/// empty identifier means the weapon is not sold in the store.
/// </summary>
public class ShopWeaponData
{
	public string identifier;
	public GlobalDefination.PowerType type;
	public int level;
	public MissionRewardData[] price;
}
