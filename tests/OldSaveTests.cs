/*
 * Builds saves in the shapes older game versions wrote and checks that loading upgrades each one
 * to the same current values, and that a damaged save falls back to a fresh start. OldSave picks
 * the data class for each section by version, serializes each with LitJson under its key, and
 * wraps them all in one string map. StartWithSave stores that map under MFSD before GameRun.Start
 * loads it. The values are the same for every version, so one set of asserts covers them all.
 */
using System.Collections.Generic;
using EvmeVanLitJson;
using UnityEngine;
using Xunit;
using static GlobalDefination;

public class OldSaveTests
{
	// A save as the given version wrote it: level 7, 4321 gold, 21 gems, 3 of 8 lives, engine LEVEL_2,
	// HAZARD unlocked and played 3 times, 9 kills of one CORALBAY fish, two A_s_01 cards (from 2.0.0).
	static string OldSave(string version) {
		// Version text becomes a number: "0.9.0" gives 90, "1.2.3" gives 123 and "4" gives 400.
		int _v = int.Parse(version.Length == 1 ? version + "00" : version.Replace(".", ""));
		Dictionary<string, string> _data = new Dictionary<string, string> { { "GVN", version }, { "PLD", "7" }, { "PED", "0.00" } };
		// 0.9.0 uses V090, below 110 V103, below 220 V211, anything later the current class.
		object _player = _v == 90 ? new GameDataV090 { PlayerGoldBank = 4321, PlayerGemBank = 21 }
			: _v < 110 ? new GameDataV103 { PlayerGoldBank = 4321, PlayerGemBank = 21 }
			: _v < 220 ? new GameDataV211 { PlayerGoldBank = 4321, PlayerGemBank = 21 }
			: (object)new GameData { PlayerGoldBank = 4321, PlayerGemBank = 21 };
		_data["PSD"] = JsonMapper.ToJson(_player);
		_data["USD"] = JsonMapper.ToJson(_v == 90 ? new UtilityDataV090 { EngineLevel = PowerLevel.LEVEL_2 } : (object)new UtilityData { EngineLevel = PowerLevel.LEVEL_2 });
		// Up to 124 the V124 map list, exactly 200 the V200 one, anything else, 2.0.1 included,
		// the current list.
		object _maps = _v <= 124 ? new List<GameMapDataV124> { new GameMapDataV124 { Map = GameMap.HAZARD, MapLevel = GameMapLevel.UNLOCKED, PlayCount = 3 } }
			: _v == 200 ? new List<GameMapDataV200> { new GameMapDataV200 { Map = GameMap.HAZARD, MapLevel = GameMapLevel.UNLOCKED, PlayCount = 3 } }
			: (object)new List<GameMapData> { new GameMapData { Map = GameMap.HAZARD, MapLevel = GameMapLevel.UNLOCKED, PlayCount = 3 } };
		_data["GMAPSD"] = JsonMapper.ToJson(_maps);
		Dictionary<string, int> _kills = new Dictionary<string, int> { { "z1_C_001S", 9 } };
		// Before 3.2.0 kills were plain counts; later each fish is a FishCollection object.
		_data["FCSD"] = _v < 320 ? JsonMapper.ToJson(new FishCollectionDataV310 { Maps = { { "CORALBAY", _kills } } })
			: JsonMapper.ToJson(new FishCollectionData { Maps = { { "CORALBAY", new Dictionary<string, FishCollection> { { "z1_C_001S", new FishCollection { Kill = 9 } } } } } });
		_data["PLSD"] = JsonMapper.ToJson(new PlayerLifeData { MaxNumberOfLife = 8, NumberOfLife = 3 });
		// Cards came with 2.0.0; up to 2.1.0 they were kept as id and amount arrays.
		if(_v >= 200) {
			_data["PCD"] = _v <= 210 ? JsonMapper.ToJson(new CardSaveDataV210 { ids = new[] { "A_s_01" }, amounts = new[] { 2 } })
				: JsonMapper.ToJson(new CardSaveData { cards = new Dictionary<string, int> { { "A_s_01", 2 } }, found = new List<string> { "A_s_01" } });
		}
		// Versions up to 2.3.2 had no journey; the upgrade adds the key (1.2.2 to 1.2.4 load without it).
		if(_v >= 300) {
			_data["PJD"] = "";
		}
		return JsonMapper.ToJson(_data);
	}

	static void StartWithSave(string save) {
		// Written and saved in the start callback so the save is in place when loading runs.
		GameRun.Start(_dir => { PlayerPrefs.SetString("MFSD", save); PlayerPrefs.Save(); });
	}

	[Fact]
	public void Old_saves_load_with_their_values_and_next_save_stamps_5() {
		foreach(string _version in new[] { "0.9.0", "1.0.2", "1.2.0", "1.2.3", "2.0.0", "2.0.1", "2.1.0", "2.3.1", "3.1.0", "3.4.1", "4" }) {
			StartWithSave(OldSave(_version));
			Assert.True(GameSystem.Instance.m_isDataLoaded, _version);
			Assert.Equal(7, GameDataManager.PlayerLevel);
			Assert.Equal(4321, GameDataManager.getGoldBankSaveData());
			Assert.Equal(21, GameDataManager.getGemBankSaveData());
			Assert.Equal(3, GameDataManager.PlayerGameLife.NumberOfLife);
			// Saves from before 1.2.2 had a life cap of 8, raised to 10.
			Assert.Equal(_version.CompareTo("1.2.2") < 0 ? 10 : 8, GameDataManager.PlayerGameLife.MaxNumberOfLife);
			Assert.Equal(PowerLevel.LEVEL_2, GameDataManager.EngineLevel);
			Assert.Equal(GameMapLevel.UNLOCKED, GameDataManager.getMapLevel(GameMap.HAZARD));
			Assert.Equal(9, GameDataManager.getFishKillDataFromMap(GameMap.CORALBAY)["z1_C_001S"].Kill);
			Assert.Equal(_version.CompareTo("2.0.0") < 0 ? 0 : 2, CardSystem.Instance.getCardAmount("A_s_01"));

			GameSystem.Instance.GameSave.SaveGame();
			// Whatever version was loaded, the next save stamps GVN as "5".
			Assert.Equal("5", JsonMapper.ToObject<Dictionary<string, string>>(PlayerPrefs.GetString("MFSD"))["GVN"]);
		}
	}

	[Fact]
	public void Damaged_save_is_retried_then_replaced_by_a_fresh_start() {
		// A cut-off save still ends loaded, at level 1 with 2000 gold, and MFSD is cleared to "".
		StartWithSave("{\"PLD\":\"7\",");
		Assert.True(GameSystem.Instance.m_isDataLoaded);
		Assert.Equal(1, GameDataManager.PlayerLevel);
		Assert.Equal(2000, GameDataManager.getGoldBankSaveData());
		Assert.Equal("", PlayerPrefs.GetString("MFSD"));
	}
}
