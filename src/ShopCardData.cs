/// <summary>
/// One card pack: how many cards, and the ranges for active cards and grade A and B cards.
/// </summary>
public class ShopCardData
{
	public string identifier;
	public ShopCardType type;
	public string sprite_name;
	public int total_card;
	public int min_active;
	public int max_active;
	public int min_A;
	public int max_A;
	public int min_B;
	public int max_B;
	public MissionRewardData price;
}
