/*
 * Checks the life refill, revive, pause and video-reward popups in the booted game by tapping
 * through them and reading lives, the gem and gold banks, Time.timeScale and the last native
 * dialog. Helpers open the refill popup after setting lives to zero, load the hazard zone, and
 * open a revive popup whose success and cancel callbacks bump two static counters. Gem amounts
 * follow from a starting bank of 5, as the assertions show.
 */
using UnityEngine;
using Xunit;
using static GameRun;
using static GlobalDefination;

// Energy refill, revive, pause, video reward.
public class EnergyTests
{
	static void OpenBuyEnergy() {
		// With no lives left the popup offers a refill; the queued popup gets one second to open.
		GameDataManager.PlayerGameLife.NumberOfLife = 0;
		PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.BUY_ENERGY, PopInsertType.QUEUE, PopUpMethod.MOVE_TOP_CENTER);
		Engine.Run(1f);
	}

	static void ToZone() {
		// Five seconds let the zone scene load before the revive or pause popups are opened in it.
		GameSystem.Instance.LoadScene(GameScene.HAZARD);
		Engine.Run(5f);
	}

	/// <summary>
	/// Static fields outlive a single test, so each test that reads them resets both first.
	/// </summary>
	static int s_success, s_cancel;

	static PopupRevive OpenRevive(int time) {
		PopupRevive _pop = PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.REVIVE, PopInsertType.QUEUE, PopUpMethod.MOVE_TOP_CENTER) as PopupRevive;
		// The revive time sets the gem price shown: 0 gives 1 and 5 gives 6; SetReviveValue
		// overrides it.
		_pop.SetReviveTime(time);
		_pop.SetCallback(() => s_success++, () => s_cancel++);
		Engine.Run(1f);
		return _pop;
	}

	[Fact]
	public void Energy_refill_free_then_3_gems_video_adds_a_life_cap_unpaid() {
		GameRun.Start();
		OpenBuyEnergy();
		Assert.Equal("Free", Text("BUY_ENERGY(Clone)/Main/Refill/Cost"));
		// The first refill is free and fills lives to 5; the second costs 3 of the 5 gems, leaving
		// 2; the third is short of gems, so it opens the gem shop and leaves lives at 0.
		GameRun.Do("tap Refill");
		Assert.Equal(5, GameDataManager.PlayerGameLife.NumberOfLife);
		Assert.Equal(5, GameDataManager.getGemBankSaveData());
		Assert.Equal("5/5", Text("InfoBar/Life/Text"));

		OpenBuyEnergy();
		Assert.Equal("3", Text("BUY_ENERGY(Clone)/Main/Refill/Cost"));
		GameRun.Do("tap Refill");
		Assert.Equal(5, GameDataManager.PlayerGameLife.NumberOfLife);
		Assert.Equal(2, GameDataManager.getGemBankSaveData());

		OpenBuyEnergy();
		GameRun.Do("tap Refill");
		Assert.NotNull(GameHost.FindActive("BUY_GEM(Clone)"));
		Assert.Equal(0, GameDataManager.PlayerGameLife.NumberOfLife);
		// Cap only raises a purchases-off dialog and the maximum stays 5; after the dialog is
		// dismissed, a video gives one life and closes the refill popup.
		GameRun.Do("tap Close", "wait 1", "tap Cap");
		Assert.Equal("Purchases are off", AndroidDevice.OpenDialog.Body);
		Assert.Equal(5, GameDataManager.PlayerGameLife.MaxNumberOfLife);
		GameRun.Do("yes", "tap Video", "wait 2");
		Assert.Equal(1, GameDataManager.PlayerGameLife.NumberOfLife);
		Assert.Null(GameHost.FindActive("BUY_ENERGY(Clone)"));
	}

	[Fact]
	public void Offline_the_video_opens_the_no_video_dialog_and_gives_no_life() {
		GameRun.Start();
		OpenBuyEnergy();
		// Offline, the video shows a no-video dialog, grants nothing and leaves the popup open.
		GameRun.Do("offline", "pause", "resume", "tap Video", "wait 2");
		Assert.Equal("No video now", AndroidDevice.OpenDialog.Body);
		Assert.Equal(0, GameDataManager.PlayerGameLife.NumberOfLife);
		Assert.NotNull(GameHost.FindActive("BUY_ENERGY(Clone)"));
	}

	[Fact]
	public void Revive_paid_with_gems_counts_down_then_resumes() {
		GameRun.Start();
		ToZone();
		s_success = s_cancel = 0;
		OpenRevive(0);
		Assert.Equal("1", Text("REVIVE(Clone)/Main/Revive/Value"));
		Assert.NotNull(GameHost.FindActive("REVIVE(Clone)/Main/Video"));
		// The revive popup holds time at 0; after 1 gem is paid, a ready countdown keeps it at 0
		// for three seconds, then play resumes and the success callback runs once.
		Assert.Equal(0f, Time.timeScale);
		GameRun.Do("tap Revive");
		Assert.Equal(4, GameDataManager.getGemBankSaveData());
		Assert.Null(GameHost.FindActive("REVIVE(Clone)"));
		Assert.NotNull(GameHost.FindActive("ReadyCounter(Clone)"));
		Assert.Equal(0f, Time.timeScale);
		GameRun.Do("wait 3");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(GameSystem.IsPaused);
		Assert.Equal(1, s_success);

		// A set price is what is charged.
		PopupRevive _pop = OpenRevive(1);
		// A price set to 3 is charged instead of the time-based one: 4 - 3 = 1.
		_pop.SetReviveValue(3);
		GameRun.Do("tap Revive", "wait 4");
		Assert.Equal(1, GameDataManager.getGemBankSaveData());
		Assert.Equal(2, s_success);
	}

	[Fact]
	public void Revive_short_of_gems_offers_gems_then_video_or_cancel() {
		GameRun.Start();
		ToZone();
		s_success = s_cancel = 0;
		OpenRevive(5);
		// A price of 6 exceeds the 5 gems, so there is no video button and Revive opens the gem
		// shop without charging; Cancel runs the cancel callback and restores the time scale.
		Assert.Equal("6", Text("REVIVE(Clone)/Main/Revive/Value"));
		Assert.Null(GameHost.FindActive("REVIVE(Clone)/Main/Video"));
		GameRun.Do("tap Revive");
		Assert.NotNull(GameHost.FindActive("BUY_GEM(Clone)"));
		Assert.Equal(5, GameDataManager.getGemBankSaveData());
		GameRun.Do("tap Close", "wait 1", "tap Cancel");
		Assert.Equal(1, s_cancel);
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(GameHost.FindActive("REVIVE(Clone)"));

		OpenRevive(0);
		// The video revives without charging any gems.
		GameRun.Do("tap Video", "wait 4");
		Assert.Equal(1, s_success);
		Assert.Equal(5, GameDataManager.getGemBankSaveData());
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void Pause_resume_counts_down_back_resumes_home_loads_main_menu() {
		GameRun.Start();
		ToZone();
		// Escape opens the pause popup at time scale 0; Resume closes it, but time stays at 0
		// through the three-second countdown. A second escape acts like Resume.
		GameRun.Do("key escape");
		Assert.NotNull(GameHost.FindActive("PAUSED(Clone)"));
		Assert.Equal(0f, Time.timeScale);
		GameRun.Do("tap Resume");
		Assert.Null(GameHost.FindActive("PAUSED(Clone)"));
		Assert.Equal(0f, Time.timeScale);
		GameRun.Do("wait 3");
		Assert.Equal(1f, Time.timeScale);

		GameRun.Do("key escape", "key escape", "wait 3");
		Assert.Null(GameHost.FindActive("PAUSED(Clone)"));
		Assert.Equal(1f, Time.timeScale);

		// Home from the journey pause loads the main menu at normal time scale.
		PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.JOURNEY_PAUSE, PopInsertType.IMMEDIATE, PopUpMethod.MOVE_TOP_CENTER);
		Engine.Run(1f);
		Assert.StartsWith("Level ", Text("JOURNEY_PAUSE(Clone)/Main/JourneyInfo/Level"));
		GameRun.Do("tap Home", "wait 5");
		Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void Video_reward_watch_then_claim_adds_the_shown_reward() {
		GameRun.Start();
		PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.VIDEO_ADS, PopInsertType.IMMEDIATE, PopUpMethod.MOVE_TOP_CENTER);
		Engine.Run(1f);
		string _sprite = GameHost.FindActive("VIDEO_ADS(Clone)/Main/Reward").GetComponent<tk2dBaseSprite>().spriteName;
		// Drops the first two characters and the thousands separators to read the number.
		int _amount = int.Parse(Text("VIDEO_ADS(Clone)/Main/Amount").Substring(2).Replace(",", ""));
		int _gold = GameDataManager.getGoldBankSaveData(), _gems = GameDataManager.getGemBankSaveData();
		GameRun.Do("tap Watch", "wait 2");
		Assert.Null(GameHost.FindActive("VIDEO_ADS(Clone)/Main/Watch"));
		GameRun.Do("tap Claim");
		// Gold or gems grow by the amount only when the reward sprite names them; a chip reward
		// opens the card announcement, and any other reward opens the money announcement.
		Assert.Equal(_gold + (_sprite == "ui_goldicon" ? _amount : 0), GameDataManager.getGoldBankSaveData());
		Assert.Equal(_gems + (_sprite == "ui_gemicon" ? _amount : 0), GameDataManager.getGemBankSaveData());
		Assert.NotNull(GameHost.FindActive(_sprite == "ui_chipicon" ? "UNLOCK_INGAME_CARD(Clone)" : "UNLOCK_IAP_MONEY(Clone)"));
		Assert.Null(GameHost.FindActive("VIDEO_ADS(Clone)"));
	}
}
