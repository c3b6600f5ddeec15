/*
 * Exercises MissionSystem, reached through GameDataManager.Mission: the per-zone rarity missions,
 * the daily quest chain, its popup and the reward tables GameSystem draws from.
 * StartWithOneFishKilled gives HAZARD one kill of a normal fish before the day's first quest is
 * asked for, so generation has a killed fish to pick. Finish adds exactly the kills still missing
 * and checks that the quest is done. Random parts are sampled many times and checked against
 * ranges, and several tests save and restart to check what survives.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GlobalDefination;

public class MissionTests
{
	static MissionSystem Mission => GameDataManager.Mission;

	// A fresh quest of the day on a start where the player has killed one normal fish.
	static DailyMissionRecord StartWithOneFishKilled() {
		GameRun.Start();
		// The kill is written before the first GetDailyMission, since that call builds the quest
		// from the kill table.
		GameDataManager.getFishKillDataFromMap(GameMap.HAZARD)["z2_C_002S"] = new FishCollection { Kill = 1 };
		return Mission.GetDailyMission();
	}

	static void Finish(DailyMissionRecord quest) {
		// Adds target minus current, so the quest ends exactly at its target.
		Mission.AddDailyMission(quest.m_killTargetCount - quest.m_currentTargetCount);
		Assert.True(Mission.GetIsDailyMissionDone());
	}

	[Fact]
	public void Four_distinct_fish_of_a_rarity_complete_the_zone_mission_and_reset_clears_it() {
		GameRun.Start();
		// The repeated z1_R_001M counts once, so three distinct rare fish plus fish of other
		// rarities do not finish the mission; a fourth distinct rare does.
		foreach(string _fish in new[] { "z1_R_001M", "z1_R_002L", "z1_R_001M", "z1_R_003M" }) {
			Mission.AddMissionFish(_fish, GameMap.CORALBAY, FishRarity.RARE);
		}
		Mission.AddMissionFish("z1_U_001L", GameMap.CORALBAY, FishRarity.UNIQUE);
		Mission.AddMissionFish("z1_C_001S", GameMap.CORALBAY, FishRarity.COMMON);
		Assert.False(Mission.GetIsMissionDone(GameMap.CORALBAY, FishRarity.RARE));
		Mission.AddMissionFish("z1_R_004L", GameMap.CORALBAY, FishRarity.RARE);
		Assert.True(Mission.GetIsMissionDone(GameMap.CORALBAY, FishRarity.RARE));
		Assert.False(Mission.GetIsMissionDone(GameMap.HAZARD, FishRarity.RARE));
		Assert.Null(Mission.GetMissionFish(GameMap.CORALBAY, FishRarity.COMMON));
		string[] _rare = Mission.GetMissionFish(GameMap.CORALBAY, FishRarity.RARE);
		// The list keeps the order of first sighting, with the duplicate dropped.
		Assert.Equal(new[] { "z1_R_001M", "z1_R_002L", "z1_R_003M", "z1_R_004L" }, _rare);

		// The row shows the rarity's tag and description and one card per fish.
		MissionListRowItem _row = Object.Instantiate(Resources.Load("Collection/MissionListRow") as GameObject).GetComponent<MissionListRowItem>();
		_row.SetRarity(FishRarity.RARE);
		_row.SetFishSprite(GameSystem.Instance.getFishSpriteCollectionByMap(GameMap.CORALBAY), _rare);
		Assert.Equal("ui_tag_03", _row.m_tagSprite.spriteName);
		Assert.Equal(Language.Get("UI_TAG_RARE"), _row.m_tagText.text);
		Assert.Equal(Language.Get("MISSION_MSG_RARE"), _row.m_descText.text);
		Assert.Equal(_rare, _row.m_totalCard.Select(c => c.m_fishSprite.spriteName).ToArray());

		// Kept in the save (GMISSD); a reset clears only that rarity.
		GameSystem.Instance.GameSave.SaveGame();
		GameRun.Restart();
		Assert.True(Mission.GetIsMissionDone(GameMap.CORALBAY, FishRarity.RARE));
		Mission.ResetMission(GameMap.CORALBAY, FishRarity.RARE);
		Assert.False(Mission.GetIsMissionDone(GameMap.CORALBAY, FishRarity.RARE));
		// After a reset the list is empty rather than null.
		Assert.Empty(Mission.GetMissionFish(GameMap.CORALBAY, FishRarity.RARE));
		Assert.Equal(new[] { "z1_U_001L" }, Mission.GetMissionFish(GameMap.CORALBAY, FishRarity.UNIQUE));
	}

	[Fact]
	public void Daily_quest_is_made_counts_completes_goes_on_and_stops_after_three() {
		DailyMissionRecord _quest = StartWithOneFishKilled();
		// Fewer than four weapons unlocked: a quest on a killed normal fish, target within its range.
		Assert.Equal(DailyMissionType.FISH, _quest.m_type);
		Assert.Equal("z2_C_002S", _quest.m_fishTypeForFishMission);
		Assert.Equal(GameMap.HAZARD, _quest.m_gameMapForFishMission);
		Assert.InRange(_quest.m_killTargetCount, 30, 50);
		Assert.Equal(0, _quest.m_questCount);
		// The same record is returned until it is done.
		Assert.Same(_quest, Mission.GetDailyMission());

		// One short is not done; adding 5 overshoots to target + 4, so the count is not capped.
		Mission.AddDailyMission(_quest.m_killTargetCount - 1);
		Assert.False(Mission.GetIsDailyMissionDone());
		Assert.False(Mission.GetIsDailyMissionCompletedOnPreviousGame());
		Mission.AddDailyMission(5);
		Assert.Equal(_quest.m_killTargetCount + 4, _quest.m_currentTargetCount);
		Assert.True(Mission.GetIsDailyMissionDone());
		Assert.True(Mission.GetIsDailyMissionCompletedOnPreviousGame());

		// Next steps: the target is multiplied by 1.5, then 2.
		DailyMissionRecord _second = Mission.GetDailyMission();
		Assert.Equal(1, _second.m_questCount);
		// Step 1 scales 30 to 50 by 1.5: 45 to 75.
		Assert.InRange(_second.m_killTargetCount, 45, 75);
		Assert.Equal(0, _second.m_currentTargetCount);
		Finish(_second);
		DailyMissionRecord _third = Mission.GetDailyMission();
		// Step 2 doubles: 60 to 100.
		Assert.InRange(_third.m_killTargetCount, 60, 100);
		Finish(_third);
		Assert.Equal(3, _third.m_questCount);
		// Three a day: no fourth quest until the day's reset.
		Assert.Same(_third, Mission.GetDailyMission());
		// A new day's quest starts the count over at 0.
		Mission.GenerateNewDailyMission();
		Assert.Equal(0, Mission.GetDailyMission().m_questCount);
		Assert.False(Mission.GetDailyMission().m_isCompleted);
	}

	[Fact]
	public void ShowDailyMissionPopup_shows_the_quest_with_reward_drawers() {
		DailyMissionRecord _quest = StartWithOneFishKilled();
		Mission.AddDailyMission(3);
		Mission.ShowDailyMissionPopup(true);
		Engine.Run(1f);
		DailyQuest _pop = GameHost.FindActive("DAILY_QUEST(Clone)").GetComponent<DailyQuest>();
		Assert.True(MissionPopupSystem.Instance.HasAnyPopAppear());
		// Progress reads "current/target"; here 3 of the target.
		Assert.Equal("3/" + _quest.m_killTargetCount, _pop.m_txtProgress.text);
		Assert.Equal(Language.Get("z2_C_002S", "fish_name"), _pop.m_content.m_questFishName.text);
		Assert.Equal("z2_C_002S", _pop.m_content.m_mainContentSprite.spriteName);
		Assert.True(_pop.m_content.m_newTag.gameObject.activeSelf);
		Assert.Equal(4, _pop.m_drawer.m_drawers.Count(d => d.activeSelf));
		Assert.Matches(@"^\d\d:\d\d:\d\d$", _pop.m_txtTimeLeft.text);
		Assert.False(_pop.m_completedObj.activeSelf);
		// Showing the popup clears the quest's new flag.
		Assert.False(_quest.m_isNew);

		GameRun.Do("tap Close", "wait 1");
		Assert.Null(GameHost.FindActive("DAILY_QUEST(Clone)"));
		Assert.False(MissionPopupSystem.Instance.HasAnyPopAppear());
	}

	[Fact]
	public void Weapon_quest_needs_four_weapons_and_takes_its_target_from_the_weapon_level() {
		GameRun.Start();
		foreach(MineData _mine in GameDataManager.MineDataList) {
			// NONE at LEVEL_1 and every other weapon at LEVEL_3, so enough weapons are unlocked
			// for a weapon quest.
			_mine.Level = _mine.Type == PowerType.NONE ? PowerLevel.LEVEL_1 : PowerLevel.LEVEL_3;
		}
		int _weapons = 0;
		for(int i = 0; i < 200; i++) {
			DailyMissionRecord _quest = Mission.GenerateDailyMission(0);
			if(_quest.m_type == DailyMissionType.WEAPON) {
				_weapons++;
				// Step 1 multiplies by 1.5: NONE 500-1000, LEVEL_3 2000-2500.
				if(_quest.m_powerTypeForWeaponMission == PowerType.NONE) {
					// 500 × 1.5 = 750 and 1000 × 1.5 = 1500; for LEVEL_3, 2000 × 1.5 = 3000 and
					// 2500 × 1.5 = 3750.
					Assert.InRange(_quest.m_killTargetCount, 750, 1500);
				} else {
					Assert.InRange(_quest.m_killTargetCount, 3000, 3750);
				}
			}
		}
		// Weapon quests should come up roughly half the time: 50 to 150 of 200 draws.
		Assert.InRange(_weapons, 50, 150);
	}

	[Fact]
	public void Fish_quest_falls_back_when_no_fish_is_killed_and_lasts_until_midnight() {
		GameRun.Start();
		DailyMissionRecord _quest = Mission.GetDailyMission();
		// With no kills anywhere the quest falls back to z1_C_001S with a target of 50.
		Assert.Equal("z1_C_001S", _quest.m_fishTypeForFishMission);
		Assert.Equal(50, _quest.m_killTargetCount);
		double _toMidnight = (System.DateTime.Today.AddDays(1) - System.DateTime.Now).TotalSeconds;
		// The lifetime is the seconds to the next midnight; the window allows for the time between
		// making the quest and this check.
		Assert.InRange(_quest.m_missionMaxTime, _toMidnight - 5, _toMidnight + 1);
		Assert.True(_quest.m_isNew);
	}

	[Fact]
	public void Daily_quest_survives_save_with_its_float_lifetime() {
		DailyMissionRecord _quest = StartWithOneFishKilled();
		// A fractional value checks that the lifetime is kept as a float, not rounded.
		_quest.m_missionMaxTime = 5400.25f;
		Mission.AddDailyMission(7);
		GameSystem.Instance.GameSave.SaveGame();
		GameRun.Restart();
		DailyMissionRecord _loaded = Mission.DailyMissionData;
		Assert.Equal(5400.25f, _loaded.m_missionMaxTime);
		Assert.Equal(7, _loaded.m_currentTargetCount);
		Assert.Equal(_quest.m_killTargetCount, _loaded.m_killTargetCount);
		Assert.Equal(_quest.m_missionStartTime, _loaded.m_missionStartTime);
		Assert.Equal(DailyMissionType.FISH, _loaded.m_type);
		Assert.Equal(GameMap.HAZARD, _loaded.m_gameMapForFishMission);
	}

	[Fact]
	public void Mission_rewards_come_from_the_tables_within_the_caps() {
		GameRun.Start();
		// Allowed gold and gem amounts for a SPECIAL mission in CORALBAY.
		int[] _gold = { 4000, 6000, 10000, 14000, 18000 }, _gem = { 2, 3, 5, 7, 9 };
		for(int i = 0; i < 100; i++) {
			MissionRewardData[] _rewards = GameSystem.Instance.GetMissionRewardProbability(5, GameMap.CORALBAY, FishRarity.SPECIAL);
			Assert.Equal(5, _rewards.Length);
			List<int> _coins = _rewards.Where(r => r.type == MissionRewardType.COIN).Select(r => r.amount).ToList();
			List<int> _gems = _rewards.Where(r => r.type == MissionRewardType.GEM).Select(r => r.amount).ToList();
			Assert.Equal(5, _coins.Count + _gems.Count);
			// Two or three coins, the rest gems, each amount from its table and none repeated
			// within a kind.
			Assert.InRange(_coins.Count, 2, 3);
			Assert.Subset(_gold.ToHashSet(), _coins.ToHashSet());
			Assert.Subset(_gem.ToHashSet(), _gems.ToHashSet());
			Assert.Equal(_coins.Count, _coins.Distinct().Count());
			Assert.Equal(_gems.Count, _gems.Distinct().Count());
			// Never three of a kind in front.
			Assert.True(_rewards.Take(3).Select(r => r.type).Distinct().Count() > 1);

			MissionRewardData[] _common = GameSystem.Instance.GetMissionRewardProbability(4, GameMap.HAZARD, FishRarity.COMMON);
			// COMMON in HAZARD gives exactly two coins, with gems from 3, 5 and 8.
			Assert.Equal(2, _common.Count(r => r.type == MissionRewardType.COIN));
			Assert.Subset(new HashSet<int> { 3, 5, 8 }, _common.Where(r => r.type == MissionRewardType.GEM).Select(r => r.amount).ToHashSet());
			// Four rewards whose first three may share a type.
			Assert.Equal(4, GameSystem.Instance.GetMissionRewardProbability(4, GameMap.FROZEN, FishRarity.RARE).Length);
		}
		MissionRewardData[] _bluehole = GameSystem.Instance.GetMissionRewardProbability(1, GameMap.BLUEHOLE, FishRarity.SPECIAL);
		Assert.Contains(_bluehole[0].amount, new[] { 4, 8, 12, 16, 20, 8000, 16000, 24000, 32000, 40000 });

		// Cards that may be opened per rarity: COMMON 1, RARE 1, UNIQUE 2, SPECIAL 3.
		Assert.Equal(new[] { 1, 1, 2, 3 }, new[] { FishRarity.COMMON, FishRarity.RARE, FishRarity.UNIQUE, FishRarity.SPECIAL }.Select(GameSystem.Instance.GetNumberMissionRewardCardCanOpen));
	}
}
