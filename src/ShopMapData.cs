/// <summary>
/// One zone row of the shop catalogue: the player level that unlocks it and its unlock logo.
/// </summary>
public class ShopMapData
{
	public string identifier;
	public GlobalDefination.GameMap type;
	public int level;
	public string unlock_sprite;
}
