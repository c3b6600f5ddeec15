/*
 * Exercises the unlock announcement queue held by the UnlockSystem singleton. The first test
 * queues ten announcements, fills and checks each one, then steps the engine frame by frame. The
 * first eight close by themselves in queue order, while the card and collection info panels wait
 * for a Close tap. m_popUpFinishRunEvent fires only after the last one closes. The other tests
 * check immediate and right-after-this insertion, escape and terminate-all.
 */
using UnityEngine;
using Xunit;
using static GameRun;
using static GlobalDefination;
using U = UnlockSystem.UnlockWindowType;

// Unlock announcements and the rules of their queue, from a running program.
public class UnlockTests
{
	static UnlockSystem Unlocks => Singleton<UnlockSystem>.Instance;

	static T Open<T>(U type, PopInsertType insert = PopInsertType.QUEUE) where T : UnlockBase {
		return (T)Unlocks.OpenPop(type, insert);
	}

	[Fact]
	public void Announcements_show_their_content_in_order_and_close_by_themselves_or_on_tap() {
		GameRun.Start();
		// A player object with a body sprite is built here; its sprite is checked after the
		// master-hunter announcement closes.
		GameObject _player = new GameObject("Player");
		PlayerCharacter _char = _player.AddComponent<PlayerCharacter>();
		_char.m_bodySprite = _player.AddComponent<tk2dSprite>();
		_char.m_normalSprite = "hunter";
		_char.m_masterSprite = "master_hunter";
		_player.AddComponent<PlayerControlSystem>().m_playerChar = _char;
		int _finished = 0;
		Unlocks.m_popUpFinishRunEvent += () => _finished++;

		UnlockZone _zone = Open<UnlockZone>(U.UNLOCK_ZONE);
		_zone.SetUnlockZone(GameMap.HAZARD);
		UnlockRankUp _rank = Open<UnlockRankUp>(U.RANK_UP);
		_rank.SetRankNumber(7);
		UnlockWeapon _weapon = Open<UnlockWeapon>(U.UNLOCK_WEAPON_UTILITY);
		_weapon.SetUnlockWeapon(PowerType.SPIKE);
		// Weapons and utilities share one window type. SetUnlockUtility draws from the Shop sprite
		// collection.
		UnlockWeapon _utility = Open<UnlockWeapon>(U.UNLOCK_WEAPON_UTILITY);
		_utility.SetUnlockUtility(ShopUtility.BURST_TANK);
		UnlockMaster _master = Open<UnlockMaster>(U.UNLOCK_MASTER_HUNTER);
		UnlockIAP _money = Open<UnlockIAP>(U.UNLOCK_IAP_MONEY);
		_money.setMoney(MissionRewardType.GEM, 12500);
		UnlockIAP _ghost = Open<UnlockIAP>(U.UNLOCK_IAP_GHOST);
		_ghost.setText("Ghost");
		UnlockZoneComplete _complete = Open<UnlockZoneComplete>(U.UNLOCK_ZONE_COMPLETE_COLLECTION);
		_complete.setZone(GameMap.FROZEN);
		UnlockCardInfo _card = Open<UnlockCardInfo>(U.UNLOCK_CARD_INFO);
		_card.setCardInfo(MonoSingleton<CardSystem>.Instance.getCardFromId("A_s_01"), true);
		UnlockFinalCollectionInfo _collection = Open<UnlockFinalCollectionInfo>(U.UNLOCK_COLLECTION_INFO);
		_collection.setMapId(GameMap.CORALBAY);
		UnlockBase[] _all = { _zone, _rank, _weapon, _utility, _master, _money, _ghost, _complete, _card, _collection };
		// The prefabs of the three other purchase types also carry an UnlockIAP component.
		foreach(U _other in new[] { U.UNLOCK_IAP_ENERGYCAP, U.UNLOCK_IAP_DOUBLECOIN, U.UNLOCK_IAP_HUNTER_PACK }) {
			Assert.IsType<UnlockIAP>(Util.getUnlockPopUp(_other.ToString()).GetComponent<UnlockBase>());
		}

		Assert.Equal("ui_zone_hazard", Sprite(_zone, "Main/Logo"));
		Assert.Equal(Language.Get("HAZARD"), Text(_zone, "Main/ZoneName"));
		Assert.Equal("num_7", Sprite(_rank, "Main/Rank/D0"));
		Assert.Equal(string.Format(Language.Get("UI_RANKUP_MSG"), "70"), Text(_rank, "Main/Message"));
		Assert.Equal("mine_01", Sprite(_weapon, "Main/Weapon"));
		Assert.Equal(Language.Get("SPIKE", "shop"), Text(_weapon, "Main/WeaponName"));
		Assert.Equal("unlock_burst_tank", Sprite(_utility, "Main/Weapon"));
		Assert.Equal("Shop", _utility.m_weaponSprite.collection.spriteCollectionName);
		Assert.Equal("ui_gemicon", Sprite(_money, "Main/Icon"));
		// The amount is formatted with N0 under the current culture, for example "12,500" in
		// en-US.
		Assert.Equal(12500.ToString("N0"), Text(_money, "Main/Text"));
		Assert.Equal("Ghost", Text(_ghost, "Main/Text"));
		Assert.Equal("power_item_frozen", _complete.m_itemPic.clipName);
		Assert.Equal(Language.Get("FROZEN_PNAME"), Text(_complete, "Main/Title"));
		Assert.Equal(Language.Get("A_s_01", "card"), Text(_card, "Main/Info/Name"));
		Assert.Equal("A_s_01", Sprite(_card, "Main/Info/Card"));
		Assert.Equal("power_item_coralbay", _collection.m_info.m_itemPic.clipName);

		// The first eight close by themselves, one after another, each after its stay time.
		for(int i = 0; i < 8; i++) {
			Assert.True(Shown(_all[i]), "shown " + i);
			for(int j = i + 1; j < _all.Length; j++) {
				Assert.False(Shown(_all[j]), i + " hides " + j);
			}
			float _time = 0f;
			// Steps until the shown announcement is destroyed, with a 9 s cap so that one which
			// never closes fails the range check instead of hanging.
			for(; _all[i] != null && _time < 9f; _time += Engine.FrameTime) {
				Engine.Step();
			}
			Assert.InRange(_time, 3f, 3.6f);
			// Index 4 is the master-hunter announcement; after it closes, the body sprite is back
			// to "hunter".
			if(i == 4) {
				Assert.Equal("hunter", _char.m_bodySprite.spriteName);
			}
		}
		// The info panels wait for a tap.
		Engine.Run(10f);
		Assert.True(Shown(_card));
		GameRun.Do("tap Close");
		Assert.True(_card == null);
		Assert.True(Shown(_collection));
		Assert.Equal(0, _finished);
		GameRun.Do("tap Close");
		Assert.True(_collection == null);
		Assert.Equal(1, _finished);
		Assert.False(Unlocks.IsPopRunning);
	}

	[Fact]
	public void Immediate_hides_the_shown_one_which_comes_back_after() {
		GameRun.Start();
		UnlockIAP _first = Open<UnlockIAP>(U.UNLOCK_IAP_MONEY), _queued = Open<UnlockIAP>(U.UNLOCK_IAP_GHOST);
		Engine.Run(1f);
		// After one second the first announcement is showing; IMMEDIATE hides it and shows the
		// energy-cap one over it.
		UnlockIAP _over = Open<UnlockIAP>(U.UNLOCK_IAP_ENERGYCAP, PopInsertType.IMMEDIATE);
		Assert.False(Shown(_first));
		Assert.True(Shown(_over));
		// Within 3.7 s the immediate one closes. The hidden one comes back ahead of the queued one
		// and closes after its own stay.
		Engine.Run(3.7f);
		Assert.True(_over == null);
		Assert.True(Shown(_first));
		Assert.False(Shown(_queued));
		Engine.Run(3.7f);
		Assert.True(_first == null);
		Assert.True(Shown(_queued));
	}

	[Fact]
	public void Right_after_this_goes_behind_the_head_back_closes_it_and_terminate_all_empties_the_queue() {
		GameRun.Start();
		int _finished = 0;
		Unlocks.m_popUpFinishRunEvent += () => _finished++;
		UnlockCardInfo _head = Open<UnlockCardInfo>(U.UNLOCK_CARD_INFO);
		_head.setCardInfo("A_s_01");
		// RIGHT_AFTER_THIS places the ghost announcement directly behind the card head, ahead of
		// the money one opened earlier.
		UnlockBase _last = Open<UnlockIAP>(U.UNLOCK_IAP_MONEY), _next = Open<UnlockIAP>(U.UNLOCK_IAP_GHOST, PopInsertType.RIGHT_AFTER_THIS);
		Engine.Run(1f);
		// Escape closes the card panel, which does not close by itself.
		GameRun.Do("key escape");
		Assert.True(_head == null);
		Assert.True(Shown(_next));
		Assert.False(Shown(_last));
		// TerminateAllPop clears the rest, and the finish event fires once for the whole run.
		Unlocks.TerminateAllPop();
		Engine.Run(1f);
		Assert.True(_next == null && _last == null);
		Assert.False(Unlocks.HasPopStack());
		Assert.Equal(1, _finished);
	}
}
