/// <summary>
/// Shared enums, delegates and constants of the game. Enum order matters where values are cast to
/// int or compared (PowerLevel steps, JourneyLevelLock steps, MissionRewardType weight index).
/// </summary>
public static class GlobalDefination
{
	public delegate void onVoidFunction();
	public delegate void onBoolFunction(bool _value);

	// Kill target multiplier per daily quest step (0 to 2).
	public static readonly float[] DAILY_MISSION_MULTIPLIER = { 1f, 1.5f, 2f };

	public enum GameScene { MAIN_MENU, SHOP, LOADING, HAZARD, FROZEN, CORALBAY, BLUEHOLE, COLLECTION, SPLASHSCREEN, SPLASHSCREEN_LOADING, CREDIT, JOURNEY, TUTORIAL, FISH_TEST, BOOST_MENU }
	public enum GameMap { CORALBAY, HAZARD, FROZEN, BLUEHOLE, JOURNEY, TUTORIAL }
	public enum GameMapLevel { LOCKED, NEW, UNLOCKED }
	public enum PowerType { NONE, SPIKE, SPIN_BLADE, SIDE_BLADE, ROLLING_GUN, ROCKET_LAUNCHER, EXPLODER, NINJA_DART, WING_BOOM, SAW }
	public enum PowerLevel { NONE, LOCKED, LEVEL_1, LEVEL_2, LEVEL_3, LEVEL_4, LEVEL_5 }
	public enum ShopUtility { ENGINE, BURST_TANK, FLASH_LIGHT, RANDOMBOX }
	public enum ShopSelectionPage { NONE, WEAPON, UTILITY, GOLD, GEM }
	public enum MissionRewardType { COIN, GEM, CARD }
	public enum FishRarity { COMMON, RARE, UNIQUE, SPECIAL }
	public enum FishType { NORMAL, RARE, UNIQUE, SPECIAL }
	public enum PremiumRewardDoubleCoin { NONE, DOUBLE }
	public enum DailyMissionType { NONE, FISH, WEAPON }
	public enum FreeGoldType { FB_LOGIN }
	public enum JourneyLevelLock { LOCK_1, LOCK_2, LOCK_3, LOCK_4, LOCK_5, LOCK_6, LOCK_7, LOCK_8, LOCK_9, LOCK_10, LOCK_11, LOCK_12 }
	// IMMEDIATE is named FIRST_COMING and IMMEDIATELY by some callers: one value under three names.
	public enum PopInsertType { QUEUE, IMMEDIATE, RIGHT_AFTER_THIS, FIRST_COMING = IMMEDIATE, IMMEDIATELY = IMMEDIATE }
	public enum PopUpMethod { DIRECT, MOVE_TOP_CENTER }
}
