/*
 * Drives the main menu, shop, collection, credit and zone scenes with GameRun taps and key
 * presses, checking scene names, popups and GameSystem state. It also checks GameSystem's gear
 * values, unlock lists by level range, the blocking layer and the cross-promo rules. Scene reads
 * the active scene name, Shown looks for an active object by name, and NoLives empties the
 * player's lives. Each test begins with GameRun.Start, and where a state must carry into a new
 * session the test saves and then calls GameRun.Restart.
 */
using System;
using UnityEngine;
using Xunit;
using static GlobalDefination;

public class MenuTests
{
	static string Scene() {
		return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
	}

	static bool Shown(string name) {
		return GameHost.FindActive(name) != null;
	}

	static void NoLives() {
		GameDataManager.PlayerGameLife.NumberOfLife = 0;
		// The timer is stamped with the current UTC time as DateTime.ToBinary text, so the count
		// is still zero when Play is tapped.
		GameDataManager.PlayerGameLife.LastTimerRecord = DateTime.UtcNow.ToBinary().ToString();
	}

	[Fact]
	public void Map_buttons_open_settings_google_play_inventory_shop_and_collection() {
		GameRun.Start();
		GameRun.Do("tap Settings");
		Assert.True(PopupSystem.Instance.HasAnyPopAppear());
		Assert.True(Shown("SETTINGS(Clone)"));
		// Escape closes Settings first, so GooglePlay is tapped on the bare map.
		GameRun.Do("key escape", "tap GooglePlay");
		Assert.False(Shown("SETTINGS(Clone)"));
		Assert.True(Shown("GOOGLE_PLAY(Clone)"));
		GameRun.Do("key escape", "tap Inventory");
		Assert.True(MainMenuControl.Instance.m_cardInventory.IsShown);
		GameRun.Do("key escape");
		Assert.False(MainMenuControl.Instance.m_cardInventory.IsShown);
		// The badge's page is read before the tap so the shop can be checked to open on that same
		// page.
		ShopSelectionPage _page = MainMenuControl.Instance.m_mapMenu.m_shopBadge.m_selection;
		GameRun.Do("tap Shop", "wait 1");
		Assert.Equal("Shop", Scene());
		Assert.Equal(_page, GameSystem.ShopSelectionPaging);
		GameRun.Do("key escape", "wait 1", "tap Collection", "wait 1");
		Assert.Equal("Collection", Scene());
		// Collection records the main menu as the previous scene, which is where escape leads
		// back.
		Assert.Equal(GameScene.MAIN_MENU, GameSystem.Instance.PreviousScene);
	}

	[Fact]
	public void Journey_from_the_map_plays_the_furthest_open_level() {
		GameRun.Start();
		GameDataManager.initPlayerLevel(8);
		// Opens the journey map and wins three levels to open level 4; the save and restart make
		// Play pick level 4 from the save.
		GameDataManager.setGameMapLevel(GameMap.JOURNEY, GameMapLevel.UNLOCKED);
		JourneySystem.Instance.checkGameMapAvailability();
		for(int i = 1; i <= 3; i++) {
			JourneySystem.Instance.setCurrentLevel(i);
			JourneySystem.Instance.increaseUnlockLevel();
		}
		GameSystem.Instance.GameSave.SaveGame();
		GameRun.Restart();
		// Escape in the journey zone opens its pause popup, which shows the level being played.
		GameRun.Do("tap Journey", "tap Play", "wait 1", "key escape");
		Assert.Equal("InGameZone_Journey", Scene());
		Assert.Equal(4, JourneySystem.Instance.CurrentLevel);
		Assert.Equal("Level 4", GameRun.Text("JOURNEY_PAUSE(Clone)/Main/JourneyInfo/Level"));
	}

	[Fact]
	public void Play_with_a_life_uses_it_and_starts_the_zone() {
		GameRun.Start();
		GameRun.Do("tap CoralBay");
		Assert.Equal(MainMenuState.BOOST, GameSystem.Instance.MenuState);
		GameRun.Do("tap Play", "wait 1");
		// One Play spends exactly one life, leaving 4.
		Assert.Equal(4, GameDataManager.PlayerGameLife.NumberOfLife);
		Assert.Equal(PowerType.NONE, GameSystem.Instance.PowerType);
		Assert.Equal("InGameZone_CoralBay", Scene());
		Assert.Equal(GameMap.CORALBAY, GameSystem.Instance.m_fishMap);
		PlayerControlSystem _player = PlayerControlSystem.Instance;
		Assert.False(_player.m_mineIndicator.activeSelf);
		Assert.Equal("char_hunter", _player.m_playerChar.m_bodySprite.spriteName);
		Assert.False(GameSystem.IsPaused);
		// Starting the zone has written the save under the MFSD key, which now holds PLD.
		Assert.Contains("\"PLD\"", PlayerPrefs.GetString("MFSD"));
	}

	[Fact]
	public void Play_without_a_life_opens_buy_energy() {
		GameRun.Start();
		NoLives();
		GameRun.Do("tap CoralBay", "tap Play", "wait 1");
		Assert.True(Shown("BUY_ENERGY(Clone)"));
		Assert.Equal("MainMenu", Scene());
		Assert.Equal(MainMenuState.BOOST, GameSystem.Instance.MenuState);
	}

	[Fact]
	public void Escape_on_the_main_menu_closes_popup_inventory_weapon_page_then_quits() {
		GameRun.Start();
		GameRun.Do("tap CoralBay", "tap CardBoost");
		Assert.True(MainMenuControl.Instance.m_cardInventory.IsShown);
		// Escape steps back one layer at a time: the inventory, then boost back to the map, then
		// quitting.
		GameRun.Do("key escape");
		Assert.False(MainMenuControl.Instance.m_cardInventory.IsShown);
		Assert.Equal(MainMenuState.BOOST, GameSystem.Instance.MenuState);
		GameRun.Do("key escape");
		Assert.Equal(MainMenuState.MAP, GameSystem.Instance.MenuState);
		GameSystem.Instance.m_transition.m_transitionObject.SetActive(true);
		// With the transition object active, escape does not quit.
		GameRun.Do("key escape");
		Assert.False(Engine.QuitRequested);
		GameSystem.Instance.m_transition.m_transitionObject.SetActive(false);
		// Without a transition object back works too.
		GameSystem.Instance.m_transition = null;
		GameRun.Do("key escape");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void Escape_in_shop_collection_credit_and_zones() {
		GameRun.Start();
		GameRun.Do("tap CoralBay", "tap CustomizeShop", "wait 1");
		Assert.Equal("Shop", Scene());
		// A popup in the shop takes the first escape; the second leaves the shop for the boost
		// menu.
		PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.BUY_COIN, PopInsertType.IMMEDIATE);
		GameRun.Do("key escape");
		Assert.False(PopupSystem.Instance.HasAnyPopAppear());
		Assert.Equal("Shop", Scene());
		GameRun.Do("key escape", "wait 1");
		Assert.Equal("MainMenu", Scene());
		Assert.Equal(MainMenuState.BOOST, GameSystem.Instance.MenuState);

		// Credit and collection both return to the map state rather than to boost.
		foreach(GameScene _scene in new[] { GameScene.CREDIT, GameScene.COLLECTION }) {
			GameSystem.Instance.LoadScene(_scene);
			GameRun.Do("wait 1", "key escape", "wait 1");
			Assert.Equal("MainMenu", Scene());
			Assert.Equal(MainMenuState.MAP, GameSystem.Instance.MenuState);
		}

		GameSystem.Instance.LoadScene(GameScene.HAZARD);
		// In a zone escape pauses; the second escape closes PAUSED, and four seconds pass before
		// no popup is left.
		GameRun.Do("wait 1", "key escape");
		Assert.Equal(GameMap.HAZARD, GameSystem.Instance.m_fishMap);
		Assert.True(Shown("PAUSED(Clone)"));
		GameRun.Do("key escape", "wait 4");
		Assert.False(PopupSystem.Instance.HasAnyPopAppear());
		GameSystem.Instance.LoadScene(GameScene.JOURNEY);
		GameRun.Do("wait 1", "key escape");
		Assert.Equal("InGameZone_Journey", Scene());
		Assert.True(Shown("JOURNEY_PAUSE(Clone)"));
	}

	[Fact]
	public void Gear_values_and_level_unlock_lists_follow_the_tables() {
		GameRun.Start();
		GameSystem _game = GameSystem.Instance;
		// Base values first, then each changes with its level: burst tank 0 to 8 at LEVEL_3, tail
		// 400 to -1 at engine LEVEL_5, light 50 to 66 at LEVEL_2, and recover unlocks.
		Assert.Equal(0f, _game.GetBurstTankTimerValue);
		Assert.Equal(400f, _game.GetTailLevelValue);
		Assert.Equal(50f, _game.GetLightAreaValue);
		Assert.False(_game.CheckIsRecoverFeatureUnlock());
		_game.SetShopUtilityItem(ShopUtility.BURST_TANK, PowerLevel.LEVEL_3);
		_game.SetShopUtilityItem(ShopUtility.ENGINE, PowerLevel.LEVEL_5);
		_game.SetShopUtilityItem(ShopUtility.FLASH_LIGHT, PowerLevel.LEVEL_2);
		Assert.Equal(8f, _game.GetBurstTankTimerValue);
		Assert.Equal(-1f, _game.GetTailLevelValue);
		Assert.Equal(66f, _game.GetLightAreaValue);
		Assert.True(_game.CheckIsRecoverFeatureUnlock());

		Assert.Equal(new[] { PowerType.SPIKE, PowerType.SPIN_BLADE, PowerType.SIDE_BLADE }, _game.CheckPowerTypeUnlockByLevelRange(1, 6));
		_game.SetMineSpriteLevel(PowerType.SPIN_BLADE, PowerLevel.LEVEL_1);
		// With SPIN_BLADE owned and the range now starting at 2, only SIDE_BLADE is left.
		Assert.Equal(new[] { PowerType.SIDE_BLADE }, _game.CheckPowerTypeUnlockByLevelRange(2, 6));
		_game.SetShopUtilityItem(ShopUtility.BURST_TANK, PowerLevel.LOCKED);
		// Setting BURST_TANK back to LOCKED puts it in the 0 to 9 unlock list.
		Assert.Equal(new[] { ShopUtility.BURST_TANK }, _game.CheckShopUtilityTypeUnlockByLevelRange(0, 9));
		Assert.Equal(new[] { GameMap.HAZARD, GameMap.FROZEN, GameMap.JOURNEY }, _game.CheckGameMapTypeUnlockByLevelRange(1, 10));
		Assert.Equal(2000, _game.GetRewardByPlayerLevel(4));
		Assert.False(_game.IsDailyMissionUnlocked());
		GameDataManager.initPlayerLevel(2);
		// Daily missions stay locked at the starting level and open at level 2.
		Assert.True(_game.IsDailyMissionUnlocked());
	}

	[Fact]
	public void Processing_layer_appears_once_under_the_ui_camera_and_goes() {
		GameRun.Start();
		GameSystem.Instance.ShowUIBlockProcessingLayer(true);
		// A second show must not add a second layer, which is why only one UIBlockLayer is
		// expected.
		GameSystem.Instance.ShowUIBlockProcessingLayer(true);
		GameObject _layer = GameHost.FindActive("UIBlockLayer(Clone)");
		Assert.True(GameSystem.Instance.isUIBlockingLayerOn);
		Assert.Equal(LayerManager.tk2dUICameraTag, _layer.transform.parent.tag);
		Assert.Equal(0.5f, _layer.transform.localPosition.z);
		Assert.Single(Engine.AllObjects, o => o != null && o.name == "UIBlockLayer(Clone)");
		GameSystem.Instance.ShowUIBlockProcessingLayer(false);
		// One engine step lets the removal take effect.
		Engine.Step();
		Assert.False(GameSystem.Instance.isUIBlockingLayerOn);
		Assert.False(Shown("UIBlockLayer(Clone)"));
	}

	[Fact]
	public void Cross_promo_shows_an_interstitial_only_under_its_rules() {
		GameRun.Start();
		GameSystem _game = GameSystem.Instance;
		_game.m_gameCount = 1;
		// The game count and level rules block the ad: count 1 at the starting level, then count 0
		// at level 3.
		Assert.False(_game.checkCrossPromoAds());
		GameDataManager.initPlayerLevel(3);
		_game.m_gameCount = 0;
		Assert.False(_game.checkCrossPromoAds());
		_game.m_gameCount = 1;
		JourneySystem.Instance.AutoNextLevel = true;
		// A running auto-next journey blocks it too.
		Assert.False(_game.checkCrossPromoAds());
		JourneySystem.Instance.AutoNextLevel = false;
		_game.m_fishMap = GameMap.HAZARD;
		MainMenuControl.Instance.m_bgController.placeMapChar(true);
		// Right after the map character is placed the answer is false; one second later it is
		// true.
		Assert.False(_game.checkCrossPromoAds());
		Engine.Run(1f);
		Assert.True(_game.checkCrossPromoAds());
		// A true answer blocks the next call, and after 1201 more seconds it is allowed again.
		Assert.False(_game.checkCrossPromoAds());
		Engine.Run(1201f);
		Assert.True(_game.checkCrossPromoAds());
	}
}
