/// <summary>
/// One fish of a zone. sprite_name is the fish id; type is read as the fish's rarity too
/// (collection cards cast it to FishRarity), and daily quests pick NORMAL fish.
/// </summary>
public class FishData
{
	public string sprite_name;
	public GlobalDefination.FishType type;
	public int mission_kill_amount_min;
	public int mission_kill_amount_max;
}
