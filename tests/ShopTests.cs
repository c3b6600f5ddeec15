/*
 * Checks the money flow and in-app purchases through GameSystem and ShopSystem calls and the store
 * popups. A purchase the player cannot afford fails, leaves the bank unchanged and opens the
 * matching pack popup. Store taps come back unpaid unless IAPAgent.AnswerPaidForTests is set, and
 * the test that sets it clears it again in finally. Other tests cover restore, the 48-hour
 * limited-time hunter-pack offer with its start and end rules, and the shop button's count.
 */
using System;
using UnityEngine;
using Xunit;
using static GameRun;
using static GlobalDefination;

// Money, store purchases, restore, limited-time offer, shop badge.
public class ShopTests
{
	/// <summary>
	/// amountAndPrice holds pairs in pack order: [0] and [1] are Pack1's amount and price, [2] and
	/// [3] are Pack2's, and [4] and [5] are Pack3's. Fewer than six entries would throw.
	/// </summary>
	static void AssertPacks(string pop, params string[] amountAndPrice) {
		Assert.NotNull(GameHost.FindActive(pop + "(Clone)"));
		for(int i = 0; i < 3; i++) {
			Assert.Equal(amountAndPrice[i * 2], Text(pop + "(Clone)/Main/Pack" + (i + 1) + "/Amount"));
			Assert.Equal(amountAndPrice[i * 2 + 1], Text(pop + "(Clone)/Main/Pack" + (i + 1) + "/Price"));
		}
	}

	[Fact]
	public void Spend_lowers_toolkits_and_shortfall_offers_packs() {
		GameRun.Start();
		// From the first-run 2000 gold and 5 gems: 2000 − 500 = 1500 gold and 5 − 2 + 10 = 13
		// gems, with thousands shown as "1,500".
		Assert.True(GameSystem.BuyItemWith(MissionRewardType.COIN, 500));
		Assert.True(GameSystem.BuyItemWith(MissionRewardType.GEM, 2));
		GameSystem.AddToBank(MissionRewardType.GEM, 10);
		Assert.Equal("1,500", Text("InfoBar/Gold/Text"));
		Assert.Equal("13", Text("InfoBar/Gem/Text"));

		// 50 gems is more than 13, so the buy fails, the bank stays at 13 and the gem packs popup
		// opens after a second.
		Assert.False(GameSystem.BuyItemWith(MissionRewardType.GEM, 50));
		Engine.Run(1f);
		Assert.Equal(13, GameDataManager.getGemBankSaveData());
		AssertPacks("BUY_GEM", "20", "$0.99", "110", "$4.99", "600", "$19.99");
		GameRun.Do("tap Close");

		// In the same way, 5000 gold is more than 1500 and opens the coin packs.
		Assert.False(GameSystem.BuyItemWith(MissionRewardType.COIN, 5000));
		Engine.Run(1f);
		Assert.Equal(1500, GameDataManager.getGoldBankSaveData());
		AssertPacks("BUY_COIN", "5,000", "$0.99", "30,000", "$4.99", "100,000", "$9.99");
	}

	[Fact]
	public void Store_buttons_answer_unpaid_and_a_paid_answer_grants_announces_and_saves() {
		GameRun.Start();
		// 50 gems is more than the first-run 5, so the gem packs popup is open for the Pack1 tap.
		GameSystem.BuyItemWithGameGem(50, true);
		Engine.Run(1f);
		// An unpaid answer shows the purchases-off dialog, leaves the bank at 5 gems and keeps the
		// pack popup open.
		GameRun.Do("tap Pack1");
		Assert.Equal("Purchases are off", AndroidDevice.OpenDialog.Body);
		Assert.Equal(5, GameDataManager.getGemBankSaveData());
		Assert.NotNull(GameHost.FindActive("BUY_GEM(Clone)"));
		GameRun.Do("yes");

		IAPAgent.AnswerPaidForTests = true;
		try {
			// Paid, Pack1's 20 gems give 5 + 20 = 25, the money announcement shows 20 and the pack
			// popup closes.
			GameRun.Do("tap Pack1");
			Assert.Equal(25, GameDataManager.getGemBankSaveData());
			Assert.Equal("20", Text("UNLOCK_IAP_MONEY(Clone)/Main/Text"));
			Assert.Null(GameHost.FindActive("BUY_GEM(Clone)"));

			ShopSystem.Instance.startLimitedTimeOffer(3);
			PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.HUNTER_PACK);
			// Buying the hunter pack turns ghost on, raises the life cap to 10, opens its
			// announcement and ends the offer.
			GameRun.Do("wait 4", "tap Buy", "wait 1");
			Assert.True(GameDataManager.isGhost);
			Assert.Equal(10, GameDataManager.PlayerGameLife.MaxNumberOfLife);
			Assert.NotNull(GameHost.FindActive("UNLOCK_IAP_HUNTER_PACK(Clone)"));
			Assert.False(ShopSystem.Instance.isLimitedTimeOfferNow);
		} finally {
			IAPAgent.AnswerPaidForTests = false;
		}
		// After a restart the saved 25 gems and the double-coin premium are still there.
		GameRun.Restart();
		Assert.Equal(25, GameDataManager.getGemBankSaveData());
		Assert.Equal(PremiumRewardDoubleCoin.DOUBLE, GameDataManager.PremiumDoubleCoin);
	}

	[Fact]
	public void Shop_screen_lists_the_premium_items_and_a_tap_answers_unpaid() {
		GameRun.Start();
		// The shop screen lists the same pack amounts and prices as the pack popups.
		GameRun.Do("tap Shop", "wait 1");
		string _screen = GameRun.Do("screen");
		Assert.Contains("GemPack3/Name \"Gems L\"", _screen);
		Assert.Equal("600", Text("GemPack3/Amount"));
		Assert.Equal("$19.99", Text("GemPack3/Price"));
		Assert.Equal("100,000", Text("GoldPack3/Amount"));
		Assert.Equal("Hunter pack", Text("HunterPack/Name"));
		Assert.Equal("$2.99", Text("Ghost/Price"));

		string _printed = GameRun.Printed("tap GemPack1");
		Assert.Contains("[Billing] gem_pack_1 not paid", _printed);
		Assert.Equal("Purchases are off", AndroidDevice.OpenDialog.Body);
		// Ghost is also answered unpaid, and neither money nor ghost state changes.
		GameRun.Do("yes", "tap Ghost", "yes");
		Assert.Equal(5, GameDataManager.getGemBankSaveData());
		Assert.Equal(2000, GameDataManager.getGoldBankSaveData());
		Assert.False(GameDataManager.isGhost);
		GameRun.Do("tap Home", "wait 1");
		Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void Restore_finds_no_purchase() {
		GameRun.Start();
		GameRun.Do("tap Settings", "wait 1", "tap Restore");
		Assert.Equal("No purchase to restore", AndroidDevice.OpenDialog.Body);
	}

	[Fact]
	public void Limited_offer_counts_down_48_hours_and_ends_by_the_rules() {
		GameRun.Start();
		// Offer tier 3 starts the offer; one second later the timer reads 47:59:5x, counting down
		// from 48 hours.
		ShopSystem.Instance.startLimitedTimeOffer(3);
		Assert.True(ShopSystem.Instance.isLimitedTimeOfferNow);
		PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.HUNTER_PACK);
		GameRun.Do("wait 1");
		Assert.StartsWith("47:59:5", Text("HUNTER_PACK(Clone)/Main/Timer"));
		Assert.Equal("$4.99", Text("HUNTER_PACK(Clone)/Main/Buy/Price"));
		Assert.Equal("$9.99", Text("HUNTER_PACK(Clone)/Main/OriPrice"));
		GameRun.Do("tap Buy");
		Assert.Equal("Purchases are off", AndroidDevice.OpenDialog.Body);
		// An unpaid Buy leaves the offer running.
		Assert.True(ShopSystem.Instance.isLimitedTimeOfferNow);
		GameRun.Do("yes", "tap Close");

		// The same tier does not start again; past 48 h the offer ends and the timer shows it.
		string _timer = ShopSystem.Instance.OfferData.timer;
		ShopSystem.Instance.startLimitedTimeOffer(3);
		Assert.Equal(_timer, ShopSystem.Instance.OfferData.timer);
		// The start time is stored as a UTC DateTime in binary form, written as a string; moving
		// it 49 h back puts it past 48 h.
		ShopSystem.Instance.OfferData.timer = DateTime.UtcNow.AddHours(-49).ToBinary().ToString();
		PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.HUNTER_PACK);
		GameRun.Do("wait 1");
		Assert.Equal("Offer ended", Text("HUNTER_PACK(Clone)/Main/Timer"));
		// The popup only shows "Offer ended"; updateLimitedTimeOffer is what clears the running
		// flag.
		ShopSystem.Instance.updateLimitedTimeOffer();
		Assert.False(ShopSystem.Instance.isLimitedTimeOfferNow);

		// A new tier needs 24 h of cool-down, and no offer runs for an owner of the energy cap.
		ShopSystem.Instance.updateLimitedTimeOffer();
		Assert.False(ShopSystem.Instance.isLimitedTimeOfferNow);
		ShopSystem.Instance.startLimitedTimeOffer(15);
		Assert.True(ShopSystem.Instance.isLimitedTimeOfferNow);
		// After the life cap is raised, the next update ends the running offer.
		GameSystem.upgradeLifeCap();
		ShopSystem.Instance.updateLimitedTimeOffer();
		Assert.False(ShopSystem.Instance.isLimitedTimeOfferNow);
	}

	[Fact]
	public void Shop_badge_counts_what_the_player_can_afford() {
		GameRun.Start();
		int _count;
		ShopSelectionPage _page;
		// At the first-run balance some utility items are affordable, so the button is flagged
		// with the UTILITY page.
		Assert.True(ShopSystem.Instance.updateShopButton(out _count, out _page));
		Assert.True(_count > 0);
		Assert.Equal(ShopSelectionPage.UTILITY, _page);
		// Spending the whole gold and gem banks makes the call return false, while the count it
		// reports stays the same as before.
		GameSystem.BuyItemWith(MissionRewardType.COIN, GameDataManager.getGoldBankSaveData());
		GameSystem.BuyItemWith(MissionRewardType.GEM, GameDataManager.getGemBankSaveData());
		int _after;
		Assert.False(ShopSystem.Instance.updateShopButton(out _after, out _page));
		Assert.Equal(_count, _after);
	}
}
