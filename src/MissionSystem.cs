/*
 * Tracks two kinds of fishing missions and builds the daily one. Zone missions keep, for each of
 * five maps, distinct fish ids split into rare, unique and special lists. The public methods take
 * a map and a rarity, route to the matching MissionZoneData, and treat a list as done at four
 * entries. The daily mission is one DailyMissionRecord that GenerateDailyMission fills with a
 * fish-kill or a weapon-kill target, scaled by quest number and timed to end at the next local
 * midnight. GetDailyMission replaces it when it is empty or completed, AddDailyMission adds
 * progress, and GetIsDailyMissionDone marks completion.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using System.Linq;

/// <summary>
/// Holds all mission state in lazily created objects, so every getter returns a usable instance and
/// assigning null through a setter just yields a fresh empty one on the next read.
/// </summary>
public class MissionSystem
{
    private MissionZoneData m_coralBayMission;
    public MissionZoneData CoralBayMission
    {
        get
        {
            if (m_coralBayMission == null)
            {
                m_coralBayMission = new MissionZoneData();
            }
            return m_coralBayMission;
        }
        set { m_coralBayMission = value; }
    }

    private MissionZoneData m_hazardMission;
    public MissionZoneData HazardMission
    {
        get
        {
            if (m_hazardMission == null)
            {
                m_hazardMission = new MissionZoneData();
            }
            return m_hazardMission;
        }
        set { m_hazardMission = value; }
    }

    private MissionZoneData m_frozenMission;
    public MissionZoneData FrozenMission
    {
        get
        {
            if (m_frozenMission == null)
            {
                m_frozenMission = new MissionZoneData();
            }
            return m_frozenMission;
        }
        set { m_frozenMission = value; }
    }

    private MissionZoneData m_blueholeMission;
    public MissionZoneData BlueholeMission
    {
        get
        {
            if (m_blueholeMission == null)
            {
                m_blueholeMission = new MissionZoneData();
            }
            return m_blueholeMission;
        }
        set { m_blueholeMission = value; }
    }    

    private MissionZoneData m_journeyMission;
    public MissionZoneData JourneyMission
    {
        get
        {
            if (m_journeyMission == null)
            {
                m_journeyMission = new MissionZoneData();
            }
            return m_journeyMission;
        }
        set { m_journeyMission = value; }
    }

    /// <summary>
    /// Routes to the zone record for the map; a map not handled by the switch is ignored and
    /// nothing is recorded.
    /// </summary>
    public void AddMissionFish(string fishId, GlobalDefination.GameMap map, GlobalDefination.FishRarity rarity)
    {
        switch (map)
        {
            case GlobalDefination.GameMap.CORALBAY:
                {
                    AddMissionFish(CoralBayMission, fishId, rarity);
                    break;
                }
            case GlobalDefination.GameMap.HAZARD:
                {
                    AddMissionFish(HazardMission, fishId, rarity);
                    break;
                }
            case GlobalDefination.GameMap.FROZEN:
                {
                    AddMissionFish(FrozenMission, fishId, rarity);
                    break;
                }
            case GlobalDefination.GameMap.BLUEHOLE:
                {
                    AddMissionFish(BlueholeMission, fishId, rarity);
                    break;
                }

            case GlobalDefination.GameMap.JOURNEY:
                {
                    AddMissionFish(JourneyMission, fishId, rarity);
                    break;
                }
        }
    }

    /// <summary>
    /// Each rarity list acts as a set: an id already present is not added again, so catching the
    /// same fish twice still counts once toward the four needed by GetIsMissionDone. Rarities other
    /// than RARE, UNIQUE and SPECIAL are dropped.
    /// </summary>
    private void AddMissionFish(MissionZoneData zoneData, string fishId, GlobalDefination.FishRarity rarity)
    {
        switch (rarity)
        {
            case GlobalDefination.FishRarity.RARE:
                {
                    if (!zoneData.RareFish.Contains(fishId)) zoneData.RareFish.Add(fishId);
                    break;
                }
            case GlobalDefination.FishRarity.UNIQUE:
                {
                    if (!zoneData.UniqueFish.Contains(fishId)) zoneData.UniqueFish.Add(fishId);
                    break;
                }
            case GlobalDefination.FishRarity.SPECIAL:
                {
                    if (!zoneData.SpecialFish.Contains(fishId)) zoneData.SpecialFish.Add(fishId);
                    break;
                }
        }
    }

    /// <summary>
    /// Returns a new array copied from the list, so changing it does not touch the record; an
    /// unhandled map or rarity gives null rather than an empty array.
    /// </summary>
    public string[] GetMissionFish(GlobalDefination.GameMap map, GlobalDefination.FishRarity rarity)
    {
        string[] result = null;
        switch (map)
        {
            case GlobalDefination.GameMap.CORALBAY:
                {
                    result = GetMission(CoralBayMission, rarity);
                    break;
                }
            case GlobalDefination.GameMap.HAZARD:
                {
                    result = GetMission(HazardMission, rarity);
                    break;
                }
            case GlobalDefination.GameMap.FROZEN:
                {
                    result = GetMission(FrozenMission, rarity);
                    break;
                }
            case GlobalDefination.GameMap.BLUEHOLE:
                {
                    result = GetMission(BlueholeMission, rarity);
                    break;
                }
            case GlobalDefination.GameMap.JOURNEY:
                {
                    result = GetMission(JourneyMission, rarity);
                    break;
                }
        }
        return result;
    }

    private string[] GetMission(MissionZoneData zoneData, GlobalDefination.FishRarity rarity)
    {
        string[] result = null;
        switch (rarity)
        {
            case GlobalDefination.FishRarity.RARE:
                {
                    result = zoneData.RareFish.ToArray();
                    break;
                }
            case GlobalDefination.FishRarity.UNIQUE:
                {
                    result = zoneData.UniqueFish.ToArray();
                    break;
                }
            case GlobalDefination.FishRarity.SPECIAL:
                {
                    result = zoneData.SpecialFish.ToArray();
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// False for any map outside the switch.
    /// </summary>
    public bool GetIsMissionDone(GlobalDefination.GameMap map, GlobalDefination.FishRarity rarity)
    {
        bool result = false;
        switch (map)
        {
            case GlobalDefination.GameMap.CORALBAY:
                {
                    result = GetIsMissionDone(CoralBayMission, rarity);
                    break;
                }
            case GlobalDefination.GameMap.HAZARD:
                {
                    result = GetIsMissionDone(HazardMission, rarity);
                    break;
                }
            case GlobalDefination.GameMap.FROZEN:
                {
                    result = GetIsMissionDone(FrozenMission, rarity);
                    break;
                }
            case GlobalDefination.GameMap.BLUEHOLE:
                {
                    result = GetIsMissionDone(BlueholeMission, rarity);
                    break;
                }
            case GlobalDefination.GameMap.JOURNEY:
                {
                    result = GetIsMissionDone(JourneyMission, rarity);
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Done means at least four distinct ids of that rarity in the zone; e.g. three rare fish give
    /// false and a fourth distinct one gives true. Other rarities are never done.
    /// </summary>
    private bool GetIsMissionDone(MissionZoneData zoneData, GlobalDefination.FishRarity rarity)
    {
        bool result = false;
        switch (rarity)
        {
            case GlobalDefination.FishRarity.RARE:
                {
                    if (zoneData.RareFish.Count >= 4) result = true;
                    break;
                }
            case GlobalDefination.FishRarity.UNIQUE:
                {
                    if (zoneData.UniqueFish.Count >= 4) result = true;
                    break;
                }
            case GlobalDefination.FishRarity.SPECIAL:
                {
                    if (zoneData.SpecialFish.Count >= 4) result = true;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Empties only the one rarity list of one map, leaving other rarities and maps as they were.
    /// </summary>
    public void ResetMission(GlobalDefination.GameMap map, GlobalDefination.FishRarity rarity)
    {
        switch (map)
        {
            case GlobalDefination.GameMap.CORALBAY:
                {
                    ResetMission(CoralBayMission, rarity);
                    break;
                }
            case GlobalDefination.GameMap.HAZARD:
                {
                    ResetMission(HazardMission, rarity);
                    break;
                }
            case GlobalDefination.GameMap.FROZEN:
                {
                    ResetMission(FrozenMission, rarity);
                    break;
                }
            case GlobalDefination.GameMap.BLUEHOLE:
                {
                    ResetMission(BlueholeMission, rarity);
                    break;
                }
            case GlobalDefination.GameMap.JOURNEY:
                {
                    ResetMission(JourneyMission, rarity);
                    break;
                }
        }
    }

    private void ResetMission(MissionZoneData zoneData, GlobalDefination.FishRarity rarity)
    {
        switch (rarity)
        {
            case GlobalDefination.FishRarity.RARE:
                {
                    zoneData.RareFish.Clear();
                    break;
                }
            case GlobalDefination.FishRarity.UNIQUE:
                {
                    zoneData.UniqueFish.Clear();
                    break;
                }
            case GlobalDefination.FishRarity.SPECIAL:
                {
                    zoneData.SpecialFish.Clear();
                    break;
                }
        }
    }

    // daily mission
    private DailyMissionRecord m_dailyMissionData;
    /// <summary>
    /// Starts as a record whose m_type is NONE, which GetDailyMission takes as no mission yet and
    /// replaces.
    /// </summary>
    public DailyMissionRecord DailyMissionData
    {
        get
        {
            if (m_dailyMissionData == null)
            {
                m_dailyMissionData = new DailyMissionRecord();
            }
            return m_dailyMissionData;
        }
        set { m_dailyMissionData = value; }
    }

    /// <summary>
    /// Builds a new record without storing it; callers assign it to DailyMissionData. _currentCount
    /// is the previous quest number, so -1 gives quest 0 and 1 gives quest 2.
    /// </summary>
    public DailyMissionRecord GenerateDailyMission(int _currentCount)
    {
        DailyMissionRecord newDailyMissionData = new DailyMissionRecord();
        newDailyMissionData.m_questCount = _currentCount + 1;
        int randomIndex = 0;

        newDailyMissionData.m_type = GlobalDefination.DailyMissionType.FISH;

        List<MineData> unlockMines = new List<MineData>();
        // About half the time a weapon mission is tried, but it only sticks when at least four
        // mines are unlocked; otherwise it falls back to fish, which also ensures unlockMines is
        // non-empty for the random pick in the WEAPON case.
        if (UnityEngine.Random.Range(0.0f, 1.0F) > 0.5F)
        {
            newDailyMissionData.m_type = GlobalDefination.DailyMissionType.WEAPON;

            var mines = GameDataManager.MineDataList.ToArray();
            for (int i = 0; i < mines.Length; i++)
            {
                if (mines[i].Level != GlobalDefination.PowerLevel.LOCKED)
                {
                    unlockMines.Add(mines[i]);
                }
            }

            if (unlockMines.Count < 4)
            {
                newDailyMissionData.m_type = GlobalDefination.DailyMissionType.FISH;
            }
        }

        // Progress restarts at zero for every new mission.
        newDailyMissionData.m_currentTargetCount = 0;
        switch (newDailyMissionData.m_type)
        {
            case GlobalDefination.DailyMissionType.FISH:
                List<GlobalDefination.GameMap> gameMaps = new List<GlobalDefination.GameMap>();
                List<FishData> fishDataLists = new List<FishData>();

                // Candidates come from four maps; the journey map is not searched, so fish
                // missions never target it. gameMaps and fishDataLists are filled side by side, so
                // one random index picks a fish together with its own map.
                AddGenerateMissionFish(gameMaps, fishDataLists, GlobalDefination.GameMap.CORALBAY);
                AddGenerateMissionFish(gameMaps, fishDataLists, GlobalDefination.GameMap.HAZARD);
                AddGenerateMissionFish(gameMaps, fishDataLists, GlobalDefination.GameMap.FROZEN);
                AddGenerateMissionFish(gameMaps, fishDataLists, GlobalDefination.GameMap.BLUEHOLE);

                var fishType = string.Empty;
                var gameMap = GlobalDefination.GameMap.CORALBAY;

                // Fallback when no normal fish has kill data on any of the four maps: a fixed fish
                // id on the coral bay map with a target of 50.
                if (fishDataLists.Count <= 0)
                {
                    fishType = "z1_C_001S";
                    gameMap = GlobalDefination.GameMap.CORALBAY;
                    newDailyMissionData.m_killTargetCount = 50;
                    Debug.LogWarning("This case wont happen unless you have zero fish on collection!!!!");
                }
                else
                {
                    randomIndex = UnityEngine.Random.Range(0, fishDataLists.Count);
                    fishType = fishDataLists[randomIndex].sprite_name;
                    gameMap = gameMaps[randomIndex];
                    // The maximum is raised by one because the integer Random.Range excludes its
                    // upper bound; e.g. min 10 and max 20 yield 10 to 20 inclusive.
                    newDailyMissionData.m_killTargetCount = UnityEngine.Random.Range(
                        fishDataLists[randomIndex].mission_kill_amount_min,
                        fishDataLists[randomIndex].mission_kill_amount_max + 1);
                }


                newDailyMissionData.m_fishTypeForFishMission = fishType;
                newDailyMissionData.m_gameMapForFishMission = gameMap;

                break;

            case GlobalDefination.DailyMissionType.WEAPON:
                newDailyMissionData.m_killTargetCount = 500;
                randomIndex = UnityEngine.Random.Range(0, unlockMines.Count);

                newDailyMissionData.m_powerTypeForWeaponMission = unlockMines[randomIndex].Type;

                // A mine of type NONE gets 500 to 1000; otherwise the range rises by 500 per power
                // level, from 1000 to 1500 at level 1 up to 3000 to 3500 at level 5, each bound
                // inclusive, and any other level gets 500 to 1000.
                if (newDailyMissionData.m_powerTypeForWeaponMission == GlobalDefination.PowerType.NONE)
                {
                    newDailyMissionData.m_killTargetCount = UnityEngine.Random.Range(500, 1001);
                }
                else
                {
                    switch (unlockMines[randomIndex].Level)
                    {
                        case GlobalDefination.PowerLevel.LEVEL_1:
                            newDailyMissionData.m_killTargetCount = UnityEngine.Random.Range(1000, 1501);
                            break;

                        case GlobalDefination.PowerLevel.LEVEL_2:
                            newDailyMissionData.m_killTargetCount = UnityEngine.Random.Range(1500, 2001);
                            break;
                        case GlobalDefination.PowerLevel.LEVEL_3:
                            newDailyMissionData.m_killTargetCount = UnityEngine.Random.Range(2000, 2501);
                            break;
                        case GlobalDefination.PowerLevel.LEVEL_4:
                            newDailyMissionData.m_killTargetCount = UnityEngine.Random.Range(2500, 3001);
                            break;
                        case GlobalDefination.PowerLevel.LEVEL_5:
                            newDailyMissionData.m_killTargetCount = UnityEngine.Random.Range(3000, 3501);
                            break;

                        default:
                            newDailyMissionData.m_killTargetCount = UnityEngine.Random.Range(500, 1001);
                            break;
                    }
                }
                break;
        }

        // Scales by the entry for this quest number and truncates toward zero; e.g. a target of
        // 1001 with an entry of 1.5 becomes 1501. questCount must be a valid index into
        // DAILY_MISSION_MULTIPLIER; through GetDailyMission it is at most 3.
        newDailyMissionData.m_killTargetCount = (int)(newDailyMissionData.m_killTargetCount * GlobalDefination.DAILY_MISSION_MULTIPLIER[newDailyMissionData.m_questCount]);
        newDailyMissionData.m_isNew = true;

        newDailyMissionData.m_isCompleted = false;

        DateTime now = DateTime.UtcNow;

        // The deadline is the next local midnight converted to UTC, so the time limit is the
        // seconds left in the local day; e.g. generating at 22:30 local time gives about 5400
        // seconds. The start is stored as the ToBinary value of the UTC time, written as a string.
        DateTime nextMidnight = System.DateTime.Today.AddDays(1).ToUniversalTime();
        newDailyMissionData.m_missionStartTime = now.ToBinary().ToString();
        newDailyMissionData.m_missionMaxTime = (float)(nextMidnight - now).TotalSeconds;

        return newDailyMissionData;
    }

    /// <summary>
    /// Adds every fish that has an entry in this map's kill data and is of NORMAL type in the
    /// zone's fish data; keys missing from the zone data are skipped. Each added fish is paired
    /// with this map at the same index.
    /// </summary>
    private void AddGenerateMissionFish(List<GlobalDefination.GameMap> gameMaps, List<FishData> fishDataLists, GlobalDefination.GameMap gameMap)
    {
        var zoneFishData = FishManager.Instance.getZoneFishData(gameMap);
        var fishKillData = GameDataManager.getFishKillDataFromMap(gameMap);
        for (int i = 0; i < fishKillData.Count; i++)
        {
            var key = fishKillData.Keys.ElementAt(i);
            if (zoneFishData.ContainsKey(key) && zoneFishData[key].type == GlobalDefination.FishType.NORMAL)
            {
                gameMaps.Add(gameMap);
                fishDataLists.Add(zoneFishData[key]);
            }
        }
    }

    /// <summary>
    /// With the default -1 the new mission is quest 0.
    /// </summary>
    public void GenerateNewDailyMission(int _currentCount = -1)
    {
        DailyMissionData = GenerateDailyMission(_currentCount);
    }

    /// <summary>
    /// Replaces the stored mission when none exists yet, or when it is completed with a quest
    /// number below 3, chaining to the next quest; otherwise the current record is returned
    /// unchanged.
    /// </summary>
    public DailyMissionRecord GetDailyMission()
    {
        DailyMissionRecord dailyMission = DailyMissionData;
        if ((dailyMission.m_type == GlobalDefination.DailyMissionType.NONE))
        {
            DailyMissionData = GenerateDailyMission(-1);
        }
        else if (dailyMission.m_isCompleted && dailyMission.m_questCount < 3)
        {
            DailyMissionData = GenerateDailyMission(dailyMission.m_questCount);
        }
        return DailyMissionData;
    }

    /// <summary>
    /// Adds to progress without comparing it with the target; GetIsDailyMissionDone does that.
    /// </summary>
    public void AddDailyMission(int _newCount)
    {
        DailyMissionData.m_currentTargetCount += _newCount;
    }

    /// <summary>
    /// Reaching the target marks the mission completed and, for quest 2, raises the count to 3, so
    /// GetDailyMission no longer chains a further quest. Later calls on the same record keep
    /// returning true, and the bump happens once because the count is then 3.
    /// </summary>
    public bool GetIsDailyMissionDone()
    {
        DailyMissionRecord dailyMission = DailyMissionData;
        if (dailyMission.m_currentTargetCount >= dailyMission.m_killTargetCount)
        {
            dailyMission.m_isCompleted = true;
            if (dailyMission.m_questCount == 2)
            {
                dailyMission.m_questCount++;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads the stored flag only; it does not compare progress with the target.
    /// </summary>
    public bool GetIsDailyMissionCompletedOnPreviousGame()
    {
        return DailyMissionData.m_isCompleted;
    }

    /// <summary>
    /// Queues the daily quest popup and fills it from the record in GameDataManager.Mission: fish
    /// missions pass the map and fish id, weapon missions the power type. isRewardType adds a
    /// four-drawer setup, and a record of type NONE leaves the popup unfilled.
    /// </summary>
    public void ShowDailyMissionPopup(bool isRewardType = false, bool showCompleted = true)
    {
        DailyQuest dailyMissionPopup = MissionPopupSystem.Instance.OpenPop(MissionPopupSystem.MissionWindowType.DAILY_QUEST, GlobalDefination.PopInsertType.QUEUE, UnlockSystem.UnlockPopupMethod.TOP_TO_CENTER) as DailyQuest;
        DailyMissionRecord currentMission = GameDataManager.Mission.DailyMissionData;

        switch (currentMission.m_type)
        {
            case GlobalDefination.DailyMissionType.FISH:
                dailyMissionPopup.SetContent(
                    currentMission.m_questCount,
                    currentMission.m_isNew,
                    currentMission.m_gameMapForFishMission,
                    currentMission.m_fishTypeForFishMission,
                    currentMission.m_missionStartTime,
                    currentMission.m_missionMaxTime,
                    currentMission.m_currentTargetCount,
                    currentMission.m_killTargetCount,
                    showCompleted);

                if (isRewardType)
                {
                    dailyMissionPopup.InitNumberOfDrawer(MissionDrawerController.DrawerType.FOUR);
                }

                break;

            case GlobalDefination.DailyMissionType.WEAPON:
                dailyMissionPopup.SetContent(
                    currentMission.m_questCount,
                    currentMission.m_isNew,
                    currentMission.m_powerTypeForWeaponMission,
                    currentMission.m_missionStartTime,
                    currentMission.m_missionMaxTime,
                    currentMission.m_currentTargetCount,
                    currentMission.m_killTargetCount,
                    showCompleted);

                if (isRewardType)
                {
                    dailyMissionPopup.InitNumberOfDrawer(MissionDrawerController.DrawerType.FOUR);
                }

                break;
        }

        // Cleared after the popup is set up, so later popups present the mission as already seen.
        currentMission.m_isNew = false;
    }

}


/// <summary>
/// Plain holder for one daily record and one zone record per map, matching the properties of
/// MissionSystem.
/// </summary>
public class MissionSaveData
{
    // daily mission
    public DailyMissionRecord DailyMissionSave;
    public MissionZoneData CoralBayMissionSave;
    public MissionZoneData HazardMissionSave;
    public MissionZoneData FrozenMissionSave;
    public MissionZoneData BlueholeMissionSave;
    public MissionZoneData JourneyMissionSave;
}

/// <summary>
/// Fields are public and unvalidated; m_type stays NONE until GenerateDailyMission sets it, and
/// only the fields of the chosen mission type are filled.
/// </summary>
public class DailyMissionRecord
{
    public int m_killTargetCount;
    public int m_currentTargetCount;
    /// <summary>
    /// Text of DateTime.ToBinary for the UTC start; long.Parse and DateTime.FromBinary turn it back
    /// into a time.
    /// </summary>
    public string m_missionStartTime;
    /// <summary>
    /// Seconds from the start time to the next local midnight.
    /// </summary>
    public float m_missionMaxTime;
    public bool m_isNew;

    public bool m_isCompleted;
    /// <summary>
    /// Position of this mission in the day's chain of quests, also the index into
    /// DAILY_MISSION_MULTIPLIER.
    /// </summary>
    public int m_questCount;

    public GlobalDefination.PowerType m_powerTypeForWeaponMission;
    public string m_fishTypeForFishMission;
    public GlobalDefination.GameMap m_gameMapForFishMission;

    public GlobalDefination.DailyMissionType m_type = GlobalDefination.DailyMissionType.NONE;
}

/// <summary>
/// Each getter creates an empty list on first read, so callers can add to or count any list without
/// null checks.
/// </summary>
public class MissionZoneData
{
    private List<string> m_rareFish;
    public List<string> RareFish
    {
        get
        {
            if (m_rareFish == null)
            {
                m_rareFish = new List<string>();
            }
            return m_rareFish;
        }
        set { m_rareFish = value; }
    }

    private List<string> m_uniqueFish;
    public List<string> UniqueFish
    {
        get
        {
            if (m_uniqueFish == null)
            {
                m_uniqueFish = new List<string>();
            }
            return m_uniqueFish;
        }
        set { m_uniqueFish = value; }
    }

    private List<string> m_specialFish;
    public List<string> SpecialFish
    {
        get
        {
            if (m_specialFish == null)
            {
                m_specialFish = new List<string>();
            }
            return m_specialFish;
        }
        set { m_specialFish = value; }
    }
}
