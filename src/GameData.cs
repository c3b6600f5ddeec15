using static GlobalDefination;

// Player banks, premium flags and counters, saved under "PSD".
public class GameData
{
	public int PlayerGoldBank;
	public int PlayerGemBank;
	public PremiumRewardDoubleCoin PlayerPremiumDoubleCoin;
	public bool Ghost;
	public int PlayerQuestCount;
	public int PlayerMissionCount;
	public int FreeRefillCount;
}
