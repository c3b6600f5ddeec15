/*
 * Checks the first start, the save round trip and the reset through GameDataManager's values.
 * AssertFirstRun holds the first-run values: level 1, 2000 gold, 5 gems, 5 of 5 lives, engine NONE
 * and both tools LOCKED. SaveKeys lists the keys the saved JSON under "MFSD" must contain.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;
using static GlobalDefination;

public class StartTests
{
	static readonly string[] SaveKeys = { "PLD", "PED", "PSD", "WMSD", "USD", "FCSD", "TSD", "GMAPSD", "GMISSD", "PLSD", "GLRD", "PFG", "ASD", "PCD", "PJD", "PLOD", "GVN" };

	static void AssertFirstRun() {
		Assert.Equal(1, GameDataManager.PlayerLevel);
		Assert.Equal(2000, GameDataManager.getGoldBankSaveData());
		Assert.Equal(5, GameDataManager.getGemBankSaveData());
		Assert.Equal(5, GameDataManager.PlayerGameLife.NumberOfLife);
		Assert.Equal(5, GameDataManager.PlayerGameLife.MaxNumberOfLife);
		Assert.Equal(PowerLevel.NONE, GameDataManager.EngineLevel);
		Assert.Equal(PowerLevel.LOCKED, GameDataManager.BurstTankLevel);
		Assert.Equal(PowerLevel.LOCKED, GameDataManager.FlashLightLevel);
	}

	[Fact]
	public void First_start_reaches_main_menu_with_first_run_values() {
		GameRun.Start();
		Assert.True(GameSystem.Instance.m_isDataLoaded);
		AssertFirstRun();
		// A later catalogue load answers at once.
		bool _loaded = false;
		// The callback runs before startLoadData returns.
		MonoSingleton<ShopSystem>.Instance.startLoadData(() => _loaded = true);
		Assert.True(_loaded);
		// The main menu's toolkits show them.
		string _screen = GameRun.Do("screen");
		Assert.Contains("[screen] MainMenu", _screen);
		Assert.Contains("InfoBar/Level \"1\"", _screen);
		Assert.Contains("InfoBar/Gold/Text \"2,000\"", _screen);
		Assert.Contains("InfoBar/Gem/Text \"5\"", _screen);
		Assert.Contains("InfoBar/Life/Text \"5/5\"", _screen);
	}

	[Fact]
	public void Save_writes_every_key_and_next_start_loads_it() {
		CultureInfo _culture = CultureInfo.CurrentCulture;
		try {
			GameRun.Start();
			GameSystem.AddToBank(MissionRewardType.COIN, 345);
			GameSystem.AddToBank(MissionRewardType.GEM, 7);
			GameDataManager.PlayerLevelExperience = 1234.5f;
			// Saved on a device that writes numbers as 1.234,5; loaded on one that writes 1,234.5.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			GameSystem.Instance.GameSave.SaveGame();
			Engine.Run(1f);
			// The whole save is one JSON object with string values, stored in PlayerPrefs.
			Dictionary<string, string> _saved = EvmeVanLitJson.JsonMapper.ToObject<Dictionary<string, string>>(PlayerPrefs.GetString("MFSD"));
			foreach(string _key in SaveKeys) {
				Assert.True(_saved.ContainsKey(_key), _key);
			}
			Assert.Equal("5", _saved["GVN"]);

			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			// Loading under en-US must read back what was written under de-DE: 2000 + 345 = 2345
			// gold, 5 + 7 = 12 gems, and experience 1234.5.
			GameRun.Restart();
			Assert.Equal(2345, GameDataManager.getGoldBankSaveData());
			Assert.Equal(12, GameDataManager.getGemBankSaveData());
			Assert.Equal(1234.5f, GameDataManager.PlayerLevelExperience);
		} finally {
			// The culture is restored so the change does not carry over into other tests.
			CultureInfo.CurrentCulture = _culture;
		}
	}

	[Fact]
	public void Reset_gives_first_run_values() {
		GameRun.Start();
		GameSystem.AddToBank(MissionRewardType.COIN, 500);
		GameSystem.Instance.GameSave.SaveGame();
		// A reset after a save also empties the stored save string, and two seconds later the
		// first-run values are back.
		GameSystem.Instance.GameSave.RESET_ALL_GAME_DATA();
		Engine.Run(2f);
		AssertFirstRun();
		Assert.Equal("", PlayerPrefs.GetString("MFSD"));
	}
}
