using static GlobalDefination;

// "PSD" as saved before ghost and free refills existed; read only to convert an old save.
public class GameDataV090
{
	public int PlayerGoldBank;
	public int PlayerGemBank;
	public PremiumRewardDoubleCoin PlayerPremiumDoubleCoin;
	public int PlayerQuestCount;
	public int PlayerMissionCount;
}
