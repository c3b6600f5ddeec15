using static GlobalDefination;

// "PSD" as saved up to 2.1.1 (no ghost flag); read only to convert an old save.
public class GameDataV211
{
	public int PlayerGoldBank;
	public int PlayerGemBank;
	public PremiumRewardDoubleCoin PlayerPremiumDoubleCoin;
	public int PlayerQuestCount;
	public int PlayerMissionCount;
	public int FreeRefillCount;
}
