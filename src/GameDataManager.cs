using System;
using System.Collections.Generic;
using static GlobalDefination;

/// <summary>
/// The player's live progress. GameSaveSystem copies it to and from the save; Init gives a new
/// player's state, with every object and list present.
/// </summary>
public static class GameDataManager
{
	private static int m_playerLevel;
	private static int m_goldBank;
	private static int m_gemBank;
	private static bool m_ghost;
	private static FishCollectionData m_fishKillData;
	private static List<GameMapData> m_gameMapDataList;
	private static FreeGoldData m_freeGoldData;

	public static float PlayerLevelExperience { get; set; }
	public static PremiumRewardDoubleCoin PremiumDoubleCoin { get; set; }
	public static int QuestCount { get; set; }
	public static int MissionCount { get; set; }
	public static int EnergyRefillCount { get; set; }
	public static PlayerLifeData PlayerGameLife { get; set; }
	public static PowerLevel EngineLevel { get; set; }
	public static PowerLevel BurstTankLevel { get; set; }
	public static PowerLevel FlashLightLevel { get; set; }
	public static List<MineData> MineDataList { get; set; }
	public static List<TutorialData> TutorialDataList { get; set; }
	public static LastSaveRecordData LastSaveRecord { get; set; }
	public static MissionSystem Mission { get; private set; }

	public static int PlayerLevel { get { return m_playerLevel; } }
	public static bool isGhost { get { return m_ghost; } }
	public static FreeGoldData FreeGoldSaveData { get { return m_freeGoldData; } }
	public static List<GameMapData> GameMapDataList { get { return m_gameMapDataList; } }

	/// <summary>
	/// New player: level 1, 2000 gold, 5 gems, 5 of 5 lives; the starting weapon (NONE) at level 1
	/// and every other weapon locked; engine not bought, burst tank and flash light locked; the first
	/// zone open and the others locked; no fish killed.
	/// </summary>
	public static void Init() {
		m_playerLevel = 1;
		PlayerLevelExperience = 0;
		m_goldBank = 2000;
		m_gemBank = 5;
		m_ghost = false;
		PremiumDoubleCoin = PremiumRewardDoubleCoin.NONE;
		QuestCount = 0;
		MissionCount = 0;
		EnergyRefillCount = 0;
		PlayerGameLife = new PlayerLifeData() { MaxNumberOfLife = 5, NumberOfLife = 5, LastTimerRecord = DateTime.UtcNow.ToBinary().ToString() };
		EngineLevel = PowerLevel.NONE;
		BurstTankLevel = PowerLevel.LOCKED;
		FlashLightLevel = PowerLevel.LOCKED;
		MineDataList = new List<MineData>();
		foreach(PowerType _type in Enum.GetValues(typeof(PowerType))) {
			MineDataList.Add(new MineData() { Type = _type, Level = _type == PowerType.NONE ? PowerLevel.LEVEL_1 : PowerLevel.LOCKED });
		}
		TutorialDataList = new List<TutorialData>();
		m_gameMapDataList = new List<GameMapData>();
		foreach(GameMap _map in new GameMap[] { GameMap.CORALBAY, GameMap.HAZARD, GameMap.FROZEN, GameMap.BLUEHOLE, GameMap.JOURNEY }) {
			m_gameMapDataList.Add(new GameMapData() { Map = _map, MapLevel = _map == GameMap.CORALBAY ? GameMapLevel.UNLOCKED : GameMapLevel.LOCKED });
		}
		m_fishKillData = new FishCollectionData();
		Mission = new MissionSystem();
		LastSaveRecord = new LastSaveRecordData() { LastGameMapPlayed = GameMap.CORALBAY, LastPowerTypePlayed = PowerType.NONE };
		m_freeGoldData = new FreeGoldData();
	}

	// Run at the start of each zone game. The manager keeps no per-run state.
	public static void Reset() {
	}

	public static void initPlayerLevel(int _level) {
		m_playerLevel = _level;
	}

	public static void initGoldBank(int _gold) {
		m_goldBank = _gold;
	}

	public static void initGemBank(int _gem) {
		m_gemBank = _gem;
	}

	public static int getGoldBankSaveData() {
		return m_goldBank;
	}

	public static int getGemBankSaveData() {
		return m_gemBank;
	}

	public static void addGold(int _amount) {
		m_goldBank += _amount;
	}

	public static void addGem(int _amount) {
		m_gemBank += _amount;
	}

	public static bool isEnoughGold(int _amount) {
		return m_goldBank >= _amount;
	}

	public static bool isEnoughGem(int _amount) {
		return m_gemBank >= _amount;
	}

	public static void setGhost(bool _ghost) {
		m_ghost = _ghost;
	}

	public static void setFreeGoldSaveData(FreeGoldData _data) {
		m_freeGoldData = _data;
	}

	public static bool getIsFreeGoldGive(FreeGoldType _type) {
		return m_freeGoldData.given.Contains(_type);
	}

	public static void setFreeGoldGived(FreeGoldType _type) {
		if(!m_freeGoldData.given.Contains(_type)) {
			m_freeGoldData.given.Add(_type);
		}
	}

	public static FishCollectionData getFishKillData() {
		return m_fishKillData;
	}

	public static void setFishKillData(FishCollectionData _data) {
		m_fishKillData = _data;
	}

	// The kills of one zone, keyed by fish sprite name; a zone with no kills yet gets an empty entry.
	public static Dictionary<string, FishCollection> getFishKillDataFromMap(GameMap _map) {
		string _key = _map.ToString();
		if(!m_fishKillData.Maps.ContainsKey(_key)) {
			m_fishKillData.Maps.Add(_key, new Dictionary<string, FishCollection>());
		}
		return m_fishKillData.Maps[_key];
	}

	// One more collection star claimed for a fish already in the collection.
	public static void AddFishStarCount(GameMap _map, string _fish) {
		getFishKillDataFromMap(_map)[_fish].Star++;
	}

	public static void setGameMapData(List<GameMapData> _data) {
		m_gameMapDataList = _data;
	}

	// A zone with no entry counts as locked.
	public static GameMapLevel getMapLevel(GameMap _map) {
		GameMapData _data = m_gameMapDataList.Find(ni => ni.Map == _map);
		return _data != null ? _data.MapLevel : GameMapLevel.LOCKED;
	}

	public static void setGameMapLevel(GameMap _map, GameMapLevel _level) {
		GameMapData _data = m_gameMapDataList.Find(ni => ni.Map == _map);
		if(_data == null) {
			_data = new GameMapData() { Map = _map };
			m_gameMapDataList.Add(_data);
		}
		_data.MapLevel = _level;
	}

	// Games played over all zones.
	public static int getTotalPlayCount() {
		int _count = 0;
		foreach(GameMapData _data in m_gameMapDataList) {
			_count += _data.PlayCount;
		}
		return _count;
	}
}
