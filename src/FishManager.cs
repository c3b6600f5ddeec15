using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Fish of each zone, the collection star targets and rewards by rarity, and each zone's power
/// item, from Resources GameData/Fish/FishData. Also notes which zone collections are complete,
/// so a newly completed one is reported once.
/// </summary>
public class FishManager
{
	public static FishManager Instance { get; private set; }

	protected Dictionary<GlobalDefination.GameMap, Dictionary<string, FishData>> m_zoneFish;
	protected Table m_table;
	protected List<GlobalDefination.GameMap> m_completedZones;

	protected class Table
	{
		public Dictionary<GlobalDefination.GameMap, FishData[]> zones;
		public Dictionary<GlobalDefination.FishRarity, int[]> killTargets;
		public Dictionary<GlobalDefination.FishRarity, int[]> rewards;
		public Dictionary<GlobalDefination.GameMap, PowerItemData> powerItems;
	}

	public static void Init()
	{
		Instance = new FishManager();
		TextAsset _textAsset = Resources.Load("GameData/Fish/FishData") as TextAsset;
		Instance.m_table = JsonConvert.DeserializeObject<Table>(_textAsset.text);
		Instance.m_zoneFish = new Dictionary<GlobalDefination.GameMap, Dictionary<string, FishData>>();
		foreach (KeyValuePair<GlobalDefination.GameMap, FishData[]> _zone in Instance.m_table.zones) {
			Dictionary<string, FishData> _fishes = new Dictionary<string, FishData>();
			foreach (FishData _fish in _zone.Value) {
				_fishes[_fish.sprite_name] = _fish;
			}
			Instance.m_zoneFish[_zone.Key] = _fishes;
		}
		Instance.m_completedZones = new List<GlobalDefination.GameMap>();
	}

	public Dictionary<string, FishData> getZoneFishData(GlobalDefination.GameMap _map)
	{
		return m_zoneFish[_map];
	}

	/// <summary>
	/// Kills needed for the star at index _star (0 to 4).
	/// </summary>
	public int getCollectionKillTarget(GlobalDefination.FishRarity _rarity, int _star)
	{
		return m_table.killTargets[_rarity][_star];
	}

	/// <summary>
	/// Gold for claiming the star at index _star (0 to 4).
	/// </summary>
	public int getCollectionReward(GlobalDefination.FishRarity _rarity, int _star)
	{
		return m_table.rewards[_rarity][_star];
	}

	/// <summary>
	/// The number of the zone's fish that have a star ready to claim.
	/// </summary>
	public int getZoneFishRewardCount(GlobalDefination.GameMap _map)
	{
		int _count = 0;
		FishData _fish;
		foreach (KeyValuePair<string, FishCollection> _pair in GameDataManager.getFishKillDataFromMap(_map)) {
			if (m_zoneFish[_map].TryGetValue(_pair.Key, out _fish) && _pair.Value.Star < 5
				&& _pair.Value.Kill >= getCollectionKillTarget((GlobalDefination.FishRarity)_fish.type, _pair.Value.Star)) {
				_count++;
			}
		}
		return _count;
	}

	public PowerItemData getPowerItemDataFromMap(GlobalDefination.GameMap _map)
	{
		return m_table.powerItems[_map];
	}

	/// <summary>
	/// Notes the zones whose collection (every fish killed at least once) is complete in the
	/// loaded data.
	/// </summary>
	public void initOnceDataLoaded()
	{
		m_completedZones.Clear();
		foreach (GlobalDefination.GameMap _map in m_zoneFish.Keys) {
			if (isZoneComplete(_map)) {
				m_completedZones.Add(_map);
			}
		}
	}

	/// <summary>
	/// True once, the first time the zone's collection is found complete since the data was
	/// loaded.
	/// </summary>
	public bool checkOnceCompleteGame(GlobalDefination.GameMap _map)
	{
		if (m_completedZones.Contains(_map) || !isZoneComplete(_map)) {
			return false;
		}
		m_completedZones.Add(_map);
		return true;
	}

	protected bool isZoneComplete(GlobalDefination.GameMap _map)
	{
		Dictionary<string, FishCollection> _kills = GameDataManager.getFishKillDataFromMap(_map);
		foreach (string _id in m_zoneFish[_map].Keys) {
			if (!_kills.ContainsKey(_id)) {
				return false;
			}
		}
		return true;
	}
}
