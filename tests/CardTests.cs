/*
 * Drives card popups through the booted game and checks gold, gems, held card amounts and which
 * popups are open. Helpers find active CardItem clones, sum held amounts over ids, list the
 * fifteen ids of groups A to C, and open a popup immediately followed by one second of engine
 * time. Tests that check saving call GameRun.Restart, which boots again on the same data folder,
 * then read the amounts back. The announcement tests open UnlockCards directly and check slot
 * positions and the background height.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static GameRun;
using static GlobalDefination;
using W = PopupSystem.PopupWindowType;

// Card packs bought and given, card info and sale and the cards announcement.
public class CardTests
{
	static CardSystem Cards { get { return CardSystem.Instance; } }

	static CardItem[] Shown() {
		// Only clones named CardItem(Clone) that are active in the hierarchy count, so cards of a
		// closed announcement drop out; the null test skips destroyed objects, which Unity
		// compares equal to null.
		return Engine.AllObjects.Where(o => o != null && o.activeInHierarchy && o.name == "CardItem(Clone)").Select(o => o.GetComponent<CardItem>()).ToArray();
	}

	static int Held(params string[] ids) {
		// Sums getCardAmount over the ids, so with AllIds it gives the total held across all
		// fifteen cards.
		return ids.Sum(id => Cards.getCardAmount(id));
	}

	static string[] AllIds() {
		// Three groups times five suffixes: A_s_01, A_s_02, A_d_01 and so on through C_d_03.
		return new[] { "A", "B", "C" }.SelectMany(g => new[] { "_s_01", "_s_02", "_d_01", "_d_02", "_d_03" }.Select(s => g + s)).ToArray();
	}

	static T Open<T>(W type) where T : PopupBase {
		// The cast throws if T is not the popup made for the window type; the one-second run lets
		// the top-centre move play before any tap.
		T _pop = (T)PopupSystem.Instance.OpenPop(type, PopInsertType.IMMEDIATE, PopUpMethod.MOVE_TOP_CENTER);
		Engine.Run(1f);
		return _pop;
	}

	[Fact]
	public void Buy_card_pays_announces_and_the_chips_lock_adds_the_cards() {
		GameRun.Start();
		Open<PopupJourneyChipsLock>(W.JOURNEY_CHIPS_LOCK).setLock(JourneyLevelLock.LOCK_1);
		// Unlock on the chips lock opens the card shop; with 1,500 gold, the Small pack at 1,000
		// leaves 500.
		GameRun.Do("tap Unlock");
		Assert.NotNull(Obj("BUY_CARD(Clone)"));
		Assert.Equal("1,000", Text("BUY_CARD(Clone)/Main/Small/Price"));
		GameDataManager.initGoldBank(1500);
		GameRun.Do("tap Small");

		Assert.Equal(500, GameDataManager.getGoldBankSaveData());
		// The announcement opens over the shop, which stays open; its three cards are the only
		// ones held, and each card's sprite is named after its id.
		Assert.NotNull(Obj("UNLOCK_INGAME_CARD(Clone)"));
		Assert.NotNull(Obj("BUY_CARD(Clone)"));
		CardItem[] _shown = Shown();
		Assert.Equal(3, _shown.Length);
		Assert.Equal(3, Held(AllIds()));
		foreach(CardItem _card in _shown) {
			Assert.True(Cards.getCardAmount(_card.m_cardData.id) > 0);
			Assert.Equal(_card.m_cardData.id, _card.m_cardSprite.spriteName);
		}
		// Restart reads the same data folder, so the three cards survive it.
		GameRun.Restart();
		Assert.Equal(3, Held(AllIds()));
	}

	[Fact]
	public void Buy_card_with_gems_or_short_opens_the_top_up_and_grants_nothing() {
		GameRun.Start();
		PopupBuyCard _buy = Open<PopupBuyCard>(W.BUY_CARD);
		CardData[] _got = null;
		// The callback receives the bought cards. Medium takes all 20 gems here and returns six,
		// one or two of them active and at most one of grade 3. Nothing is held afterwards, so
		// this popup alone grants no cards.
		_buy.m_onSuccessPurchaseCards += c => _got = c;
		GameDataManager.initGemBank(20);
		GameRun.Do("tap Medium");
		Assert.Equal(0, GameDataManager.getGemBankSaveData());
		Assert.Equal(6, _got.Length);
		Assert.InRange(_got.Count(c => c.active), 1, 2);
		Assert.InRange(_got.Count(c => c.grade == 3), 0, 1);
		Assert.Equal(0, Held(AllIds()));
		GameRun.Do("tap Continue", "wait 1");

		_got = null;
		// 999 is one short of the Small price: there is no callback and no charge, the coin shop
		// opens, and no announcement appears.
		GameDataManager.initGoldBank(999);
		GameRun.Do("tap Small");
		Assert.Null(_got);
		Assert.Equal(999, GameDataManager.getGoldBankSaveData());
		Assert.NotNull(Obj("BUY_COIN(Clone)"));
		Assert.Null(Obj("UNLOCK_INGAME_CARD(Clone)"));
	}

	[Fact]
	public void Free_card_gives_the_intro_cards_announces_and_saves() {
		GameRun.Start();
		PopupFreeCard _free = Open<PopupFreeCard>(W.FREE_CARD);
		_free.setCardType(ShopCardType.INTRO);
		// The intro pack gives three fixed cards in this order; Claim destroys the popup, so its
		// reference compares equal to null.
		Assert.Equal("ui_card_pack_intro", Obj("FREE_CARD(Clone)/Main/Icon").GetComponent<tk2dSprite>().spriteName);
		GameRun.Do("tap Claim");
		Assert.True(_free == null);
		Assert.Equal(new[] { "C_s_01", "C_d_01", "C_d_02" }, Shown().Select(c => c.m_cardData.id));
		Assert.Equal(3, Held("C_s_01", "C_d_01", "C_d_02"));
		// After the restart, the amounts and the found flag are read back from the saved data.
		GameRun.Restart();
		Assert.Equal(1, Cards.getCardAmount("C_d_02"));
		Assert.True(Cards.getCardIsFound("C_s_01"));
	}

	[Fact]
	public void Free_card_of_a_pack_gives_random_cards_and_back_claims_too() {
		GameRun.Start();
		Open<PopupFreeCard>(W.FREE_CARD).setCardType(ShopCardType.SMALL_PACK);
		// Escape claims like the button: the popup closes, and three random cards are shown and
		// held.
		GameRun.Do("key escape");
		Assert.Null(Obj("FREE_CARD(Clone)"));
		Assert.Equal(3, Shown().Length);
		Assert.Equal(3, Held(AllIds()));
	}

	[Fact]
	public void Card_info_sells_a_card_for_its_price_and_saves_on_close() {
		GameRun.Start();
		// Two copies and 100 gold to start; each Sell pays the shown 60, giving 160 and then 220.
		Cards.addCardAmount("B_s_01", 2);
		GameDataManager.initGoldBank(100);
		PopupCardInfo _info = Open<PopupCardInfo>(W.CARD_INFO);
		_info.setId("B_s_01");
		Assert.Equal("60", Text("CARD_INFO(Clone)/Main/Sell/Price"));
		Assert.Equal("2", Text("CARD_INFO(Clone)/Main/Amount"));
		Assert.Equal("B_s_01", Obj("CARD_INFO(Clone)/Main/Info/Card").GetComponent<tk2dSprite>().spriteName);
		Assert.True(Obj("CARD_INFO(Clone)/Main/Info/Active").activeSelf);
		Assert.Null(Obj("CARD_INFO(Clone)/Main/Info/Star3"));

		GameRun.Do("tap Sell");
		Assert.Equal(160, GameDataManager.getGoldBankSaveData());
		Assert.Equal(1, Cards.getCardAmount("B_s_01"));
		Assert.Equal("1", Text("CARD_INFO(Clone)/Main/Amount"));
		GameRun.Do("tap Sell");
		Assert.Equal(0, Cards.getCardAmount("B_s_01"));
		// At zero copies the Sell collider is off, so the third tap pays nothing and gold stays at
		// 220.
		Assert.False(Obj("CARD_INFO(Clone)/Main/Sell").GetComponent<Collider>().enabled);
		GameRun.Do("tap Sell");
		Assert.Equal(220, GameDataManager.getGoldBankSaveData());
		// Closing saves, so after the restart gold is still 220 and no copies are held.
		GameRun.Do("tap Close", "wait 1");
		GameRun.Restart();
		Assert.Equal(220, GameDataManager.getGoldBankSaveData());
		Assert.Equal(0, Cards.getCardAmount("B_s_01"));
	}

	[Fact]
	public void Robot_cards_are_announced_as_new_and_then_held() {
		GameRun.Start();
		// generateFreeCard opens the announcement by itself; its first card carries the new tag
		// and is already held.
		Cards.generateFreeCard(3);
		Engine.Run(1f);
		CardItem _first = Shown()[0];
		Assert.True(_first.m_newTag.activeSelf);
		Assert.True(Cards.getCardAmount(_first.m_cardData.id) > 0);
	}

	[Fact]
	public void Cards_announcement_lays_out_rows_shows_a_card_and_the_video_adds_a_chip() {
		GameRun.Start();
		CardData[] _five = new[] { "A_s_01", "B_d_01", "C_d_01", "C_d_02", "C_s_02" }.Select(id => Cards.getCardFromId(id)).ToArray();
		UnlockCards _pop = (UnlockCards)UnlockSystem.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_INGAME_CARD, PopInsertType.IMMEDIATE);
		_pop.setCards(_five, true);
		Engine.Run(1f);
		// Six slots (five cards and the video) make two rows: the taller background.
		Assert.Equal(300f, _pop.m_bg.dimensions.y);
		CardItem[] _shown = Shown();
		Assert.Equal(5, _shown.Length);
		// Slot 4 starts the second row; the video takes slot 5, the hidden last card's place.
		Assert.Equal(new Vector3(-4.65f, -3.1f, 0f), _shown[4].transform.localPosition);
		// Four slots per row, 3.1 apart and centred: -4.65 is -1.5 × 3.1, so slot 5 sits at x
		// -4.65 + 3.1 = -1.55 on the second row at y -3.1.
		Assert.Equal(new Vector3(-4.65f, 0f, 0f) + new Vector3(3.1f, -3.1f, 0f), Obj("Cards/Video").transform.localPosition);
		Assert.True(_shown[0].m_newTag.activeSelf);

		// Clicking a card opens its CardInfo panel; B_d_01 has no Active child, and tapping the
		// panel closes it.
		_shown[1].GetComponent<tk2dUIItem>().SimulateClick();
		Engine.Run(1f);
		Assert.Equal("B_d_01", Obj("CardInfo/Panel/Card").GetComponent<tk2dSprite>().spriteName);
		Assert.Null(Obj("CardInfo/Panel/Active"));
		GameRun.Do("tap CardInfo");
		Assert.Null(Obj("CardInfo"));

		// The video removes its button and adds a sixth card, one of the five, as the only card
		// held; input stays enabled, and the popup remains until Continue.
		GameRun.Do("tap Video", "wait 1");
		Assert.Null(Obj("Cards/Video"));
		Assert.Equal(6, Shown().Length);
		string _bonus = Shown()[5].m_cardData.id;
		Assert.Contains(_bonus, _five.Select(c => c.id));
		Assert.Equal(1, Held(AllIds()));
		Assert.Equal(1, Cards.getCardAmount(_bonus));
		Assert.True(tk2dUIManager.Instance.InputEnabled);
		GameRun.Do("wait 5");
		Assert.NotNull(Obj("UNLOCK_INGAME_CARD(Clone)"));
		GameRun.Do("tap Continue", "wait 1");
		Assert.Null(Obj("UNLOCK_INGAME_CARD(Clone)"));
	}

	[Fact]
	public void Cards_announcement_centres_a_short_row_and_hides_the_video_at_sixteen() {
		GameRun.Start();
		UnlockCards _pop = (UnlockCards)UnlockSystem.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_INGAME_CARD);
		// Two cards without the video fill one row: the background is 200 and the cards sit
		// centred at x -1.6 and 1.6.
		_pop.setCards(new[] { Cards.getCardFromId("A_s_01"), Cards.getCardFromId("C_d_01") }, false);
		Engine.Run(1f);
		Assert.Equal(200f, _pop.m_bg.dimensions.y);
		Assert.Equal(new[] { -1.6f, 1.6f }, Shown().Select(c => c.transform.localPosition.x));
		Assert.Null(Obj("Cards/Video"));
		GameRun.Do("tap Continue", "wait 1");

		_pop = (UnlockCards)UnlockSystem.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_INGAME_CARD);
		// With sixteen cards the background grows to 520, and neither the video nor More is shown
		// even though the video flag is on.
		_pop.setCards(Enumerable.Repeat(Cards.getCardFromId("C_d_01"), 16).ToArray(), true);
		Engine.Run(1f);
		Assert.Equal(520f, _pop.m_bg.dimensions.y);
		Assert.Equal(16, Shown().Length);
		Assert.Null(Obj("Cards/Video"));
		Assert.Null(Obj("UNLOCK_INGAME_CARD(Clone)/Main/More"));
	}
}
