using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameRun;
using static GlobalDefination;

public class CollectionTests
{
	// The card of one fish in a zone list, found by its sprite.
	static Transform Card(string list, string fish) {
		Transform _items = Engine.AllObjects.First(o => o.name == list).transform.Find("Items");
		for(int i = 0; i < _items.childCount; i++) {
			if(_items.GetChild(i).Find("FishSprite").GetComponent<tk2dSprite>().spriteName == fish) {
				return _items.GetChild(i);
			}
		}
		return null;
	}

	static string CardText(Transform card, string path) {
		return card.Find(path).GetComponent<tk2dTextMesh>().text;
	}

	static void OpenCollection() {
		GameRun.Do("tap Collection", "wait 2");
		Assert.Equal("Collection", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void Collection_lists_zone_fish_switches_tabs_claims_a_star_and_goes_home_saving() {
		GameRun.Start();
		Dictionary<string, FishCollection> _kills = GameDataManager.getFishKillDataFromMap(GameMap.CORALBAY);
		_kills["z1_C_001S"] = new FishCollection { Kill = 60, Star = 1 };
		_kills["z1_R_001M"] = new FishCollection { Kill = 3, Star = 0 };
		int _gold = GameDataManager.getGoldBankSaveData();
		OpenCollection();

		// The first tab shows the first zone: its fifteen fish, unlocked ones first, then the final reward.
		Assert.NotNull(Obj("CoralBayList"));
		Assert.Null(Obj("HazardList"));
		Transform _items = Obj("CoralBayList/Items").transform;
		Assert.Equal(16, _items.childCount);
		Assert.Equal("z1_C_001S", _items.GetChild(0).Find("FishSprite").GetComponent<tk2dSprite>().spriteName);
		Assert.Equal("z1_R_001M", _items.GetChild(1).Find("FishSprite").GetComponent<tk2dSprite>().spriteName);
		Assert.NotNull(_items.GetChild(15).GetComponent<CollectionFinalReward>());
		Transform _common = Card("CoralBayList", "z1_C_001S"), _rare = Card("CoralBayList", "z1_R_001M"), _locked = Card("CoralBayList", "z1_U_001L");
		// Kills past the second star's target (50): claim 100 gold; one star shown.
		Assert.True(_common.Find("Identity/ClaimPart").gameObject.activeSelf);
		Assert.Equal("100", CardText(_common, "Identity/ClaimPart/Reward"));
		Assert.True(_common.Find("Identity/Stars/Star1").gameObject.activeSelf);
		Assert.False(_common.Find("Identity/Stars/Star2").gameObject.activeSelf);
		Assert.Equal("ui_tag_01", _common.Find("Tag").GetComponent<tk2dSprite>().spriteName);
		// Below the first target: the counter and the rare tag.
		Assert.Equal("3/5", CardText(_rare, "Identity/Counter/Count"));
		Assert.Equal("ui_tag_03", _rare.Find("Tag").GetComponent<tk2dSprite>().spriteName);
		// Not yet killed: unknown, a black silhouette, no stars or counter.
		Assert.Equal(Language.Get("UI_UNKNOWN"), CardText(_locked, "Title"));
		Assert.Equal(Color.black, _locked.Find("FishSprite").GetComponent<tk2dSprite>().color);
		Assert.False(_locked.Find("Identity").gameObject.activeSelf);
		Assert.Equal("1", Text("CoralBay/Badge/Dot/Count"));

		// Another tab replaces the list; the first tab brings it back on the same zone.
		GameRun.Do("tap MissionTab", "wait 1");
		Assert.NotNull(Obj("MissionContent"));
		Assert.Null(Obj("FishContent"));
		Assert.Equal(tk2dToggleButton.ButtonState.ON, Obj("MissionTab").GetComponent<tk2dToggleButton>().m_state);
		GameRun.Do("tap FishTab", "wait 1");
		Assert.NotNull(Obj("CoralBayList"));
		Assert.Null(Obj("MissionContent"));
		// Away and back within the slide time: the list stays shown.
		Obj("MissionTab").GetComponent<tk2dUIItem>().SimulateClick();
		Engine.Run(0.1f);
		Obj("FishTab").GetComponent<tk2dUIItem>().SimulateClick();
		Engine.Run(1f);
		Assert.NotNull(Obj("CoralBayList"));
		Assert.Null(Obj("MissionContent"));

		// Claim: gold and star at once; after the coin flight the card counts toward the next star and the badge drops.
		GameRun.Do("tap Claim", "wait 3");
		Assert.Equal(_gold + 100, GameDataManager.getGoldBankSaveData());
		Assert.Equal(2, _kills["z1_C_001S"].Star);
		Assert.Equal((_gold + 100).ToString("N0"), Text("TopBar/Gold/Text"));
		Assert.True(_common.Find("Identity/Stars/Star2").gameObject.activeSelf);
		Assert.Equal("60/150", CardText(_common, "Identity/Counter/Count"));
		Assert.Null(Obj("CoralBay/Badge/Dot"));

		// Home goes back to the main menu and saves the claim.
		GameRun.Do("tap Home", "wait 2");
		Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		GameRun.Restart();
		Assert.Equal(_gold + 100, GameDataManager.getGoldBankSaveData());
		Assert.Equal(2, GameDataManager.getFishKillDataFromMap(GameMap.CORALBAY)["z1_C_001S"].Star);
	}

	[Fact]
	public void End_button_counts_up_queues_zone_complete_and_tap_opens_collection_info() {
		GameRun.Start();
		Dictionary<string, FishCollection> _kills = GameDataManager.getFishKillDataFromMap(GameMap.CORALBAY);
		foreach(string _fish in FishManager.Instance.getZoneFishData(GameMap.CORALBAY).Keys.Take(13)) {
			_kills[_fish] = new FishCollection { Kill = 1 };
		}
		EndUICollectionButton _button = Object.Instantiate(Resources.Load("Collection/EndUICollectionButton") as GameObject).GetComponent<EndUICollectionButton>();
		_button.init(GameMap.CORALBAY);
		_button.setInitialFishTypeCount(_kills.Count, 15);
		Assert.Equal("13/15", _button.m_textMesh.text);
		// The last two fish of the zone make it complete.
		foreach(string _fish in FishManager.Instance.getZoneFishData(GameMap.CORALBAY).Keys.Skip(13)) {
			_kills[_fish] = new FishCollection { Kill = 1 };
		}
		_button.checkisUnlocked();
		bool _done = false;
		_button.addNewFishTypeCount(() => _done = true);
		Engine.Run(0.1f);
		Assert.Equal("14/15", _button.m_textMesh.text);
		Engine.Run(1f);
		Assert.Equal(Language.Get("UI_ACHIEVE", "in_game"), _button.m_textMesh.text);
		Assert.False(_button.m_lock.gameObject.activeSelf);
		Assert.NotNull(Obj("UNLOCK_ZONE_COMPLETE_COLLECTION(Clone)"));
		Assert.False(_done);
		// The callback runs once the popup queue has run out.
		Engine.Run(6f);
		Assert.Null(Obj("UNLOCK_ZONE_COMPLETE_COLLECTION(Clone)"));
		Assert.True(_done);
		// Not reported again for the same zone.
		Assert.False(FishManager.Instance.checkOnceCompleteGame(GameMap.CORALBAY));

		GameRun.Do("tap EndUICollectionButton(Clone)");
		Assert.Null(Obj("UNLOCK_COLLECTION_INFO(Clone)"));
		_button.setButtonEnabled(true);
		GameRun.Do("tap EndUICollectionButton(Clone)");
		UnlockFinalCollectionInfo _info = Obj("UNLOCK_COLLECTION_INFO(Clone)").GetComponent<UnlockFinalCollectionInfo>();
		Assert.Equal("power_item_coralbay", _info.m_info.m_itemPic.clipName);
	}
}
