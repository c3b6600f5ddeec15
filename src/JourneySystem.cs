/*
 * Tracks a player's progress through a fixed run of journey levels and syncs social data with
 * Parse. Progress is gated by chip locks, loaded as JSON from the m_levelLocks asset. Local
 * progress (unlock level, current lock, per-level best score, star and depth) is written out by
 * getData and read back by setData. Score boards and friend locations come from coroutines that
 * wait for FBAgent to finish loading the user and friend list, then query Parse in batches of 300
 * Facebook ids. Results are cached per level and refetched after 30 minutes and one hour. init
 * runs resetInit, which builds the lists and tables every other method reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Parse;
using Newtonsoft.Json;

public class JourneySystem : MonoSingleton<JourneySystem> {
  private const string LEVEL_LOCK_PATH = "GameData/Journey/level_lock";

  public int CurrentLevel { get; private set;}

  /// <summary>
  /// Level at which the next chip lock blocks progress, taken from the chip-lock entry whose Id
  /// matches LevelLock.
  /// </summary>
  public int ComingLockedLevel { get; private set; }

  public string[] ComingLockedChips { get; private set; }

  public int UnlockLevel { get; private set; }

  /// <summary>
  /// Total plays across all levels; raised by addPlayCount and kept in save data.
  /// </summary>
  public int PlayCount{ get; private set; }

  /// <summary>
  /// Running sum of every depth passed to checkBestDepth.
  /// </summary>
  public ulong TotalMeter{ get; private set; }

  public GlobalDefination.GameMapLevel JourneyCondition{ get; private set; }

  public GlobalDefination.JourneyLevelLock LevelLock{ get; private set; }

  public List<JourneyLevelResultData> ListOfLevels { get; private set; }

  /// <summary>
  /// Plays on the furthest unlocked level since it was reached; reset to 0 each time UnlockLevel
  /// rises.
  /// </summary>
  public int CurrentPlayTime{ get; private set; }

  //Hide in inspector
  [HideInInspector]
  public bool InJourneyArea;
  [HideInInspector]
  public bool AutoNextLevel;
  [HideInInspector]
  public bool NeedToPlayEffect;
  
/// <summary>
/// Minimum age of cached friend locations before checkFacebookFriendList queries Parse again.
/// </summary>
private static TimeSpan INTERVAL_LOCATION = TimeSpan.FromHours(1);
/// <summary>
/// Minimum age of a level's cached score board before getFriendScoreList refetches it.
/// </summary>
private static TimeSpan INTERVAL_SCORE = TimeSpan.FromMinutes(30);
  
  private const string TABLE_JOURNEY_FRIENDLIST = "JOURNEY_FRIENDLIST";
  private const string FIELD_JOURNEY_FRIENDLIST = "Level";
  
  protected List<ChipsLockLevel> m_chipLocks;
  /// <summary>
  /// Maps each level from 1 to 116 to the Facebook ids of friends whose stored furthest level
  /// equals it; rebuilt on every friend-location fetch and on logout.
  /// </summary>
  protected Dictionary<int,List<string>> m_levelFriendList;
  /// <summary>
  /// Player's own row in the friend-location table; null until fetched or created, after which
  /// setUserLocation only ever raises its level.
  /// </summary>
  protected ParseObject m_ownLocation;
  protected DateTime m_locationCaceTime;
  
  [HideInInspector]
  public bool IsFriendListLoaded;
  
  protected Dictionary<int, FBScoreBoard> m_friendListScores;
  /// <summary>
  /// Player's own score row per chip lock, holding one "level_N" field per level in that lock's
  /// range; null means not loaded yet, so queryOwnScoreObjs will fetch or create it.
  /// </summary>
  protected Dictionary<GlobalDefination.JourneyLevelLock, ParseObject> m_ownScoreObjs;
  
  /// <summary>
  /// JSON array of ChipsLockLevel entries, deserialized into m_chipLocks on every resetInit.
  /// </summary>
  public TextAsset m_levelLocks;

  protected override void init()
  {
    Debug.Log("Journey System Init");
    base.init();
    resetInit();
    // Keeps the singleton alive across scene loads so progress and caches persist.
    DontDestroyOnLoad(m_Instance.gameObject);
  }

  public void resetInit()
  {
    CurrentLevel = 0;
    UnlockLevel = 0;
    TotalMeter = 0;
    CurrentPlayTime = 0;
    InJourneyArea = false;
    AutoNextLevel = false;
    NeedToPlayEffect = false;
    IsFriendListLoaded = false;
    JourneyCondition = GlobalDefination.GameMapLevel.LOCKED;
    LevelLock = GlobalDefination.JourneyLevelLock.LOCK_1;
    m_ownLocation = null;
    m_locationCaceTime = new DateTime();
    initFacebookFriendListVars();
    // Must exist before initJourneyLevelResultData, which adds an empty board for each level into
    // it.
    m_friendListScores = new Dictionary<int, FBScoreBoard>();
    initJourneyLevelResultData();
    // The lock table must be loaded before m_ownScoreObjs is keyed from it and before
    // updateLockedDataDetails looks up LevelLock.
    m_chipLocks = JsonConvert.DeserializeObject<List<ChipsLockLevel>>(m_levelLocks.text);
    m_ownScoreObjs = new Dictionary<GlobalDefination.JourneyLevelLock, ParseObject>();
    for (int i = 0; i < m_chipLocks.Count; i++)
    {
      // Each lock id starts with no score row; a repeated Id in the JSON would make Add throw.
      m_ownScoreObjs.Add(m_chipLocks[i].Id, null);
    }
    updateLockedDataDetails();
  }

  public void setJourneyLevel(GlobalDefination.GameMapLevel _condition)
  {
    JourneyCondition = _condition;
    // Moving to NEW starts the player on level 1 with level 1 unlocked; other conditions leave the
    // levels as they are.
    if (JourneyCondition == GlobalDefination.GameMapLevel.NEW)
    {
      CurrentLevel = UnlockLevel = 1;
    }
  }

  /// <summary>
  /// Furthest level the player may enter now: the lower of UnlockLevel and ComingLockedLevel. With
  /// UnlockLevel 12 and the next lock at 10, this returns 10 until that lock is opened.
  /// </summary>
  public int CurrentUnlockLevel
  {
    get
    {
      if (UnlockLevel <= ComingLockedLevel)
        return UnlockLevel;
      else
        return ComingLockedLevel;
    }
  }

  public void setCurrentLevel(int _level)
  {
    CurrentLevel = _level;
  }

  public bool isMaxLevel
  {
    get { return UnlockLevel >= 116; }
  }

  public void increaseUnlockLevel()
  {
    // Runs before the early returns so every finished level is reported; setUserLocation itself
    // ignores levels not above the stored one.
    setUserLocation(CurrentLevel);
    // Replaying a level below the frontier does not advance progress.
    if (CurrentLevel < UnlockLevel)
      return;
    
    if (UnlockLevel == 116)
      return;
    
    UnlockLevel++;
    CurrentPlayTime = 0;
    updateLockedDataDetails();
    // Set true while the new unlock level is still at or below the coming lock: with the lock at
    // 10, reaching 10 gives true and reaching 11 gives false.
    NeedToPlayEffect = (UnlockLevel < ComingLockedLevel + 1);
  }

  public void LevelLockUnlocked()
  {
    // Steps to the next enum value, so lock ids must be consecutive; the coming lock is then
    // refreshed and the game saved at once.
    LevelLock = (GlobalDefination.JourneyLevelLock)((int)LevelLock +1);
    updateLockedDataDetails();
    
    GameSystem.Instance.GameSave.SaveGame();
  }

  public void checkGameMapAvailability()
  {
    // Opens the journey map once the player's level reaches the level the shop lists for it, and
    // only while still LOCKED, so existing progress is never reset to level 1.
    if (GameDataManager.PlayerLevel >= MonoSingleton<ShopSystem>.Instance.getMapDataFromType(GlobalDefination.GameMap.JOURNEY).level && JourneyCondition == GlobalDefination.GameMapLevel.LOCKED)
    {
      JourneyCondition = GlobalDefination.GameMapLevel.NEW;
      CurrentLevel = UnlockLevel = 1;
    }
  }

  public ChipsLockLevel getChipsLockLevel(GlobalDefination.JourneyLevelLock _lock)
  {
    int index = m_chipLocks.FindIndex(delegate(ChipsLockLevel ni)
                                    { 
      return ni.Id == _lock;
    }
    );
    
    // Returns null when no lock has this id; callers must handle that.
    if (index != -1)
    {
      return m_chipLocks[index];
    }
    else 
    {
      return null;
    }
  }

  private void updateLockedDataDetails()
  {
    int index = m_chipLocks.FindIndex(delegate(ChipsLockLevel ni)
                                    { 
      return ni.Id == LevelLock;
    }
    );
    
    if (index != -1)
    {
      ComingLockedLevel = m_chipLocks[index].Level;
      ComingLockedChips = m_chipLocks[index].Chips;
    }
    else 
    {
      ComingLockedLevel = 1;
      ComingLockedChips = new string[]{"A_d_01", "A_d_01", "A_d_01", "A_d_01"};
    }
  }

  private void initJourneyLevelResultData()
  {
    ListOfLevels = new List<JourneyLevelResultData>();
    // Creates result entries and empty score boards for levels 1 through 115.
    for (int ii=1; ii<116; ii++)
    {
      ListOfLevels.Add(new JourneyLevelResultData(ii));  
      m_friendListScores.Add(ii, new FBScoreBoard());
    }
  }

  public void setData(string _data)
  {
    JourneySaveData datas = JsonConvert.DeserializeObject<JourneySaveData>(_data);
    UnlockLevel = datas.UnlockLevel;
    PlayCount = datas.PlayCount;
    TotalMeter = datas.TotalMeter;
    JourneyCondition = datas.JourneyCondition;
    LevelLock = datas.LevelLock;
    ListOfLevels = datas.ListOfLevels;
    CurrentPlayTime = datas.CurrentPlayTime;
    
    // A saved list may be shorter than the full set; fresh entries are appended after it, assuming
    // it runs contiguously from level 1. With 40 saved entries, levels 41 to 115 are added.
    for (int ii=ListOfLevels.Count+1; ii<116; ii++)
    {
      ListOfLevels.Add(new JourneyLevelResultData(ii));  
    }
    // Recomputes the coming lock from the restored LevelLock; CurrentLevel is not part of the save
    // and keeps its value.
    updateLockedDataDetails();
  }

  public string getData()
  {
    // Writes the same seven fields that setData reads back.
    return JsonConvert.SerializeObject(new JourneySaveData(){UnlockLevel = UnlockLevel, PlayCount = PlayCount,
      TotalMeter = TotalMeter, JourneyCondition = JourneyCondition, LevelLock = LevelLock, ListOfLevels = ListOfLevels,
      CurrentPlayTime = CurrentPlayTime
    });
  }

  public long getCurrentLevelBestScore()
  {
    return getLevelBestScore(CurrentLevel);
  }

  public long getLevelBestScore(int level)
  {
    JourneyLevelResultData levelResult = ListOfLevels.Find(delegate(JourneyLevelResultData ni)
                                                { 
      return ni.Level == level;
    }
    );
    
    if (levelResult != null)
    {
      if (levelResult.BestScore == null)
        return 0;
      // Scores above 999999999999999 are reported as that cap.
      if (levelResult.BestScore.score > 999999999999999L)
        return 999999999999999L;
      return levelResult.BestScore.score;
    }
    else
    {
      return 0;
    }
  }

  public int getLevelStar(int level)
  {
    JourneyLevelResultData levelResult = ListOfLevels.Find(delegate(JourneyLevelResultData ni)
                                                { 
      return ni.Level == level;
    }
    );
    
    if (levelResult != null)
    {
      // A level with no star yet, or with no entry at all, reports one star.
      if (levelResult.Star == 0)
        return 1;
      return levelResult.Star;
    }
    else
    {
      return 1;
    }
  }

  public void onFBLogout()
  {
    // Clears friend locations so none from the previous account remain; score caches are left as
    // they are.
    initFacebookFriendListVars();
  }

  #region Score Board Function

  public void insertScoreIntoLevel(int _level, long _score, GlobalDefination.onVoidFunction _callback)
  {
    StartCoroutine(insertScoreIntoLevelCoroutine(_level, _score, _callback));
  }
  IEnumerator insertScoreIntoLevelCoroutine(int _level, long _score, GlobalDefination.onVoidFunction _callback)
  {
    // The own score row is loaded or created first; if that fails it stays null, nothing is saved
    // and only the callback runs.
    GlobalDefination.JourneyLevelLock _lockId = getChipLockFromLevel(_level);
    string _levelFormat = string.Format("level_{0}", _level);
    yield return StartCoroutine(queryOwnScoreObjs(_lockId));
    if (m_ownScoreObjs[_lockId] != null)
    {
      if (m_ownScoreObjs[_lockId].ContainsKey(_levelFormat))
      {
        // Keeps the higher of the stored and new score, so a weaker run never overwrites the best.
        long oriScore = (long)m_ownScoreObjs[_lockId][_levelFormat];
        if (oriScore < _score)
        {
          m_ownScoreObjs[_lockId][_levelFormat] = _score;
        }
      }
      else
      {
        m_ownScoreObjs[_lockId].Add(_levelFormat, _score);
      }
      // Saves only when the field changed, skipping the network call for a score that did not
      // improve.
      if (m_ownScoreObjs[_lockId].IsDirty)
      {
        Debug.Log("Save Score Sync");
        yield return StartCoroutine(saveOwnScoreObjs(_lockId));
      }
      // Also updates the local board so the player's rank shows without a refetch.
      m_friendListScores[_level].addIntoScoreList(FBAgent.Instance.UserId, _score);
      m_friendListScores[_level].sortIntoOrder();
      m_friendListScores[_level].setIndexOfId(FBAgent.Instance.UserId);
    }
    if (_callback != null)
    {
      _callback();
    }
  }

  IEnumerator saveOwnScoreObjs(GlobalDefination.JourneyLevelLock _lockId)
  {
    // Starts SaveAsync after the frame ends and polls each frame until the task completes; the
    // result code is only logged.
    yield return new WaitForEndOfFrame();
    System.Threading.Tasks.Task saveQuery = null;
    try
    {
      saveQuery = m_ownScoreObjs[_lockId].SaveAsync();
    }
    catch (Exception err)
    {
      Debug.Log(err.ToString());
    }
    while(!saveQuery.IsCompleted)
    {
      yield return null;
    }
    ParseException.ErrorCode _pErr;
    string _errorMsg;
    PFCode _code = PFAgent.checkTaskComplete(saveQuery, out _pErr, out _errorMsg);
    Debug.Log("Save Score Sync Done : " + _code);
  }  

  IEnumerator queryOwnScoreObjs(GlobalDefination.JourneyLevelLock _lockId)
  {
    if (m_ownScoreObjs[_lockId] != null)
    {
      yield return null;
    }
    else
    {
      // Each lock has its own Parse class named from the lock's int value padded to two digits;
      // value 3 gives "JOURNEY_SCORE_03".
      string _className = "JOURNEY_SCORE_" + ((int)_lockId).ToString("D2");
      // Waits while FBAgent is still fetching the user; if that ends without the user, nothing is
      // loaded and the entry stays null.
      while (FBAgent.Instance.m_gettingSelf && !FBAgent.Instance.isFBMeGet)
      {
        yield return null;
      }
      if (FBAgent.Instance.isFBMeGet)
      {
        Task<ParseObject> selfQuery = ParseObject.GetQuery(_className).WhereEqualTo("FB_ID", FBAgent.Instance.UserId).FirstAsync();
        while(!selfQuery.IsCompleted)
        {
          yield return null;
        }
        ParseException.ErrorCode _pErr;
        string _errorMsg;
        PFCode _code = PFAgent.checkTaskComplete(selfQuery, out _pErr, out _errorMsg);
        if (_code == PFCode.PF_CODE_OK)
        {
          m_ownScoreObjs[_lockId] = selfQuery.Result;
        }
        else
        {
          // Only a missing row leads to creating one; other errors leave the entry null, so a
          // later call tries again.
          if (_code == PFCode.PF_ERRORCODE && _pErr == ParseException.ErrorCode.ObjectNotFound)
          {
            m_ownScoreObjs[_lockId] = new ParseObject(_className);
            m_ownScoreObjs[_lockId]["FB_ID"] = FBAgent.Instance.UserId;
            m_ownScoreObjs[_lockId].ACL = new ParseACL(ParseUser.CurrentUser);
            m_ownScoreObjs[_lockId].ACL.PublicReadAccess = true;
            ChipsLockLevel _chipsLock = getChipsLockLevel(_lockId);
            // A new row is seeded with the local best score of every level in the lock's range, so
            // earlier bests appear on the board.
            for (int ii=_chipsLock.FromLevel; ii<=_chipsLock.Level; ii++)
            {
              m_ownScoreObjs[_lockId][string.Format("level_{0}", ii)] = getLevelBestScore(ii);
            }
            Task saveQuery = m_ownScoreObjs[_lockId].SaveAsync();
            while(!saveQuery.IsCompleted)
            {
              yield return null;
            }
            // The save result is read but not acted on; the new object stays cached either way.
            _code = PFAgent.checkTaskComplete(saveQuery, out _pErr, out _errorMsg);

          }
        }
      }

    }
  }

  public void getFriendScoreList(int level, System.Action<FBScoreBoard> _callback)
  {
    // Only levels that have a board are served: 1 to 115 from the start, plus any added by score
    // queries.
    if (m_friendListScores.ContainsKey(level))
    {
      // A board older than INTERVAL_SCORE is refetched, and the callback then runs when the
      // coroutine finishes.
      if (System.DateTime.Now - m_friendListScores[level].m_cacheTime > INTERVAL_SCORE)
      {
        StartCoroutine(getScoreBoardCoroutine(level, _callback));
      }
      else
      {
        if (_callback != null)
          _callback(m_friendListScores[level]);
      }
    }
    else
    {
      if (_callback != null)
      {
        _callback(null);
        Debug.LogWarning("Calling the ScoreList For Unknown Level: " + level);
      }
    }
  }

  private GlobalDefination.JourneyLevelLock getChipLockFromLevel(int level)
  {
    for (int ii=0; ii<m_chipLocks.Count; ii++)
    {
      // Returns the first lock whose FromLevel to Level range holds the level; a level outside
      // every range maps to LOCK_1.
      if (level >= m_chipLocks[ii].FromLevel &&
        level <= m_chipLocks[ii].Level)
      {
        return m_chipLocks[ii].Id;
      }
    }
    return GlobalDefination.JourneyLevelLock.LOCK_1;
  }

  IEnumerator getScoreBoardCoroutine(int _level, System.Action<FBScoreBoard> _callback)
  {
    GlobalDefination.JourneyLevelLock _lockId = getChipLockFromLevel(_level);
    string _className = "JOURNEY_SCORE_" + ((int)_lockId).ToString("D2");
    List<string> levelnames = new List<string>();
    List<int> levels = new List<int>();
    ChipsLockLevel _chipsLock = getChipsLockLevel(_lockId);
    // An unknown lock gives no range to query, so the caller gets null at once.
    if (_chipsLock == null)
    {
      if (_callback != null)
      {
        _callback(null);
      }
      yield break;
    }
    // Field names and level numbers share an index, so each result field maps back to its level.
    for (int ii=_chipsLock.FromLevel; ii<=_chipsLock.Level; ii++)
    {
      levelnames.Add("level_" + ii);
      levels.Add(ii);
    }
    
    // Waits until FBAgent finishes loading friends; if that ends without them, the callback gets
    // null.
    while (!FBAgent.Instance.m_friendGet && FBAgent.Instance.m_gettingFriend)
    {
      yield return null;
    }
    yield return new WaitForEndOfFrame();
    if (FBAgent.Instance.m_friendGet)
    {
      // The own row is loaded or created first, since the id list includes the player.
      yield return StartCoroutine(queryOwnScoreObjs(_lockId));
      List<string> _listOfIds = new List<string>();
      _listOfIds.AddRange(FBAgent.Instance.FriendListIdsIncludeMe);
      List<string> _queryList = new List<string>();
      // Ids go out in batches of 300, matching the query Limit; 650 ids run as 300, 300 and 50.
      while (_listOfIds.Count > 0)
      {
        if (_listOfIds.Count > 300)
        {
          _queryList.AddRange(_listOfIds.GetRange(0, 300));
          _listOfIds.RemoveRange(0, 300);
        }
        else
        {
          _queryList.AddRange(_listOfIds.ToArray());
          _listOfIds.Clear();
        }
        yield return StartCoroutine(queryFriendLevelScores(_className, _queryList, levelnames, levels));
        _queryList.Clear();
        yield return new WaitForFixedUpdate();
      }
      
      // One fetch covers the whole lock, so every level in its range is sorted, ranked and
      // timestamped.
      for (int ii=0; ii<levels.Count; ii++)
      {
        if (m_friendListScores.ContainsKey(levels[ii]))
        {
          m_friendListScores[levels[ii]].sortIntoOrder();
          m_friendListScores[levels[ii]].setIndexOfId(FBAgent.Instance.UserId);
          m_friendListScores[levels[ii]].setTimeStamp();
        }
      }
      if (_callback != null)
      {
        if (m_friendListScores.ContainsKey(_level))
        {
          _callback(m_friendListScores[_level]);
        }
        else
        {
          _callback(null);
        }
      }
    }
    else
    {
      if (_callback != null)
      {
        _callback(null);
      }
    }
    yield break;
  }

  IEnumerator queryFriendLevelScores(string _classname, List<string> _queryList, List<string> _fieldNames, List<int> _lvls)
  {
    Task<IEnumerable<ParseObject>> query = ParseObject.GetQuery(_classname).WhereContainedIn("FB_ID",
                                                                                            _queryList).Limit(300).FindAsync();
    while(!query.IsCompleted)
    {
      yield return null;
    }
    ParseException.ErrorCode _pErr;
    string _errorMsg;
    PFCode _code = PFAgent.checkTaskComplete(query, out _pErr, out _errorMsg);
    if (_code == PFCode.PF_CODE_OK)
    {
      try
      {
        List<ParseObject> _queryResult = query.Result.ToList();
        for (int ii = 0; ii < _queryResult.Count; ii++)
        {
          string _fbId = (string)_queryResult[ii]["FB_ID"];
          for (int jj=0; jj<_fieldNames.Count; jj++)
          {
            // A row without a given level field is skipped for that level only; a board is created
            // for any level not yet in the dictionary.
            if (_queryResult[ii].ContainsKey(_fieldNames[jj]))
            {
              long _score = (long)_queryResult[ii][_fieldNames[jj]];
              if (m_friendListScores.ContainsKey(_lvls[jj]))
              {
                m_friendListScores[_lvls[jj]].addIntoScoreList(_fbId, _score);
              }
              else
              {
                FBScoreBoard _tempLevel = new FBScoreBoard();
                _tempLevel.addIntoScoreList(_fbId, _score);
                m_friendListScores.Add(_lvls[jj], _tempLevel);
              }
            }
          }
        }
      }
      catch (Exception e)
      {
        // Any exception while reading rows ends this batch; entries already added stay on the
        // boards.
        Debug.LogError("try catch error : " + e.Message);
        yield break;
      }
    }
    else
    {
      yield break;
    }
  }

  #endregion

  #region Facebook Friend List
  
  private void initFacebookFriendListVars()
  {
    m_levelFriendList = new Dictionary<int, List<string>>();
    // Levels 1 through 116 each get an empty list.
    for (int ii=1; ii<=116; ii++)
    {
      m_levelFriendList.Add(ii, new List<string>());
    }
  }

  public string[] getFriendListFromLevel(int level)
  {
    if (m_levelFriendList.ContainsKey(level))
    {
      return m_levelFriendList[level].ToArray();
    }
    // An unknown level gives an empty array rather than null.
    return new string[0];
  }

  private void setUserLocation(int _level)
  {
    // Needs a logged-in Facebook user with an id and a current Parse user, since the row's ACL is
    // tied to ParseUser.CurrentUser.
    if (!FBAgent.Instance.isFBLogined)
      return;
    if (string.IsNullOrEmpty(FBAgent.Instance.UserId))
      return;
    if (!PFAgent.Instance.IsCurrentUserAvailable)
      return;
    if (m_ownLocation != null)
    {
      if (m_ownLocation.ContainsKey(FIELD_JOURNEY_FRIENDLIST))
      {
        // The stored value is parsed from its text, so any numeric type Parse returns reads the
        // same.
        int oriData = int.Parse(m_ownLocation[FIELD_JOURNEY_FRIENDLIST].ToString());
        if (oriData < _level)
        {
          m_ownLocation["FB_ID"] = FBAgent.Instance.UserId;
          m_ownLocation[FIELD_JOURNEY_FRIENDLIST] = _level;
        }
      }
      // Saves only when the level field changed; SaveAsync is started without waiting for it.
      if (m_ownLocation.IsKeyDirty(FIELD_JOURNEY_FRIENDLIST))
      {
        m_ownLocation.SaveAsync();
      }
    }
    else
    {
      // With no cached row, a new one is created with public read access, which lets other
      // players' friend queries read it.
      m_ownLocation = new ParseObject(TABLE_JOURNEY_FRIENDLIST);
      m_ownLocation["FB_ID"] = FBAgent.Instance.UserId;
      m_ownLocation[FIELD_JOURNEY_FRIENDLIST] = _level;
      m_ownLocation.ACL = new ParseACL(ParseUser.CurrentUser);
      m_ownLocation.ACL.PublicReadAccess = true;
      m_ownLocation.SaveAsync();
    }
  }

  public void checkFacebookFriendList()
  {
    if (!FBAgent.Instance.isFBLogined)
      return;
    
    // m_locationCaceTime starts at DateTime's default in resetInit, so the first call always
    // fetches; otherwise the menu is told to use the data it has.
    if (DateTime.Now - m_locationCaceTime > INTERVAL_LOCATION)
    {
      StartCoroutine(getFBFriendListCoroutine());
    }
    else
    {
      if (MainMenuControl.isInstanceReady)
      {
        MainMenuControl.Instance.m_bgController.onSuccessReturnFriendList();
      }
    }
  }

  IEnumerator getFBFriendListCoroutine()
  {
    // Clears earlier locations before refilling; if the fetch stops early, the map stays empty.
    initFacebookFriendListVars();
    // The own row is looked up only once the player has unlocked a level.
    if (UnlockLevel > 0)
    {
      while (FBAgent.Instance.m_gettingSelf && !FBAgent.Instance.isFBMeGet)
      {
        yield return null;
      }
      if (FBAgent.Instance.isFBMeGet)
      {
        Task<ParseObject> selfQuery = ParseObject.GetQuery(TABLE_JOURNEY_FRIENDLIST).WhereEqualTo("FB_ID", FBAgent.Instance.UserId).FirstAsync();
        while(!selfQuery.IsCompleted)
        {
          yield return null;
        }
        ParseException.ErrorCode _pErr;
        string _errorMsg;
        PFCode _code = PFAgent.checkTaskComplete(selfQuery, out _pErr, out _errorMsg);
        if (_code == PFCode.PF_CODE_OK)
        {
          m_ownLocation = selfQuery.Result;
        }
        else
        {
          if (_code == PFCode.PF_ERRORCODE && _pErr == ParseException.ErrorCode.ObjectNotFound)
          {
            // No row yet: one is created at the furthest level currently enterable. Any other
            // error stops before the menu is notified.
            setUserLocation(CurrentUnlockLevel);
          }
          else
          {
            yield break;
          }
        }
      }
    }
    while (!FBAgent.Instance.m_friendGet && FBAgent.Instance.m_gettingFriend)
    {
      yield return null;
    }
    yield return new WaitForEndOfFrame();
    if (FBAgent.Instance.m_friendGet)
    {
      List<string> _listOfIds = new List<string>();
      _listOfIds.AddRange(FBAgent.Instance.FriendListIdsIncludeMe);
      // The player's own id is removed so only friends are placed by level.
      _listOfIds.Remove(FBAgent.Instance.UserId);
      List<string> _queryList = new List<string>();
      while (_listOfIds.Count > 0)
      {
        if (_listOfIds.Count > 300)
        {
          _queryList.AddRange(_listOfIds.GetRange(0, 300));
          _listOfIds.RemoveRange(0, 300);
        }
        else
        {
          _queryList.AddRange(_listOfIds.ToArray());
          _listOfIds.Clear();
        }
        yield return StartCoroutine(queryFriendLocation(_queryList));
        _queryList.Clear();
        yield return new WaitForFixedUpdate();
      }
    }
    if (MainMenuControl.isInstanceReady)
    {
      MainMenuControl.Instance.m_bgController.onSuccessReturnFriendList();
    }
    yield break;
  }

  IEnumerator queryFriendLocation(List<string> _queryList)
  {
    Task<IEnumerable<ParseObject>> query = ParseObject.GetQuery(TABLE_JOURNEY_FRIENDLIST).WhereContainedIn("FB_ID",
      _queryList).Limit(300).FindAsync();
    while(!query.IsCompleted)
    {
      yield return null;
    }
    ParseException.ErrorCode _pErr;
    string _errorMsg;
    PFCode _code = PFAgent.checkTaskComplete(query, out _pErr, out _errorMsg);
    if (_code == PFCode.PF_CODE_OK)
    {
      try
      {
        List<ParseObject> _queryResult = query.Result.ToList();
        for (int ii = 0; ii < _queryResult.Count; ii++)
        {
          string fbId = (string)_queryResult[ii]["FB_ID"];
          if (_queryResult[ii].ContainsKey(FIELD_JOURNEY_FRIENDLIST))
          {
            // Levels outside 1 to 116 have no list in the map and are dropped.
            int level = int.Parse(_queryResult[ii][FIELD_JOURNEY_FRIENDLIST].ToString());
            if (m_levelFriendList.ContainsKey(level))
            {
              m_levelFriendList[level].Add(fbId);
            }
          }
        }
        _queryList.Clear();
      }
      catch (Exception e)
      {
        Debug.LogError("try catch error : " + e.Message);
        yield break;
      }
    }
    else
    {
      yield break;
    }
  }  

  #endregion
  
  #region Track Old Result

  public bool addScoreToLevel(long _score, GlobalDefination.PowerType _weapon, string[] _cards)
  {
    // The CurrentLevel entry decides through checkBestScore whether this is a new best; false when
    // the level has no entry.
    int index = ListOfLevels.FindIndex(delegate(JourneyLevelResultData ni)
                                       { 
      return ni.Level == CurrentLevel;
    }
    );
    if (index == -1)
      return false;
    
    return ListOfLevels[index].checkBestScore(_weapon, _score, _cards);
  }
  
  public bool checkBestDepth(int _depth)
  {
    // Depth is added to the total before the lookup, so it counts even when the level has no
    // entry.
    TotalMeter += (ulong)_depth;
    int index = ListOfLevels.FindIndex(delegate(JourneyLevelResultData ni)
                                       { 
      return ni.Level == CurrentLevel;
    }
    );
    if (index == -1)
      return false;
    
    // The stored depth is replaced only by a strictly smaller value: stored 50 and depth 40 store
    // 40 and return true, while depth 60 returns false.
    if (ListOfLevels[index].BestDepth <= _depth)
      return false;
    
    ListOfLevels[index].BestDepth = _depth;
    
    return true;
  }


  public void setStar(int _star)
  {
    int index = ListOfLevels.FindIndex(delegate(JourneyLevelResultData ni)
                                       { 
      return ni.Level == CurrentLevel;
    }
    );
    if (index != -1)
    {
      // Stars only ever rise.
      if (ListOfLevels[index].Star < _star)
      {
        ListOfLevels[index].Star = _star;
      }
    }
  }

  public int addPlayCount()
  {
    PlayCount++;
    // CurrentPlayTime counts only plays on the frontier level.
    if (CurrentLevel == UnlockLevel)
    {
      CurrentPlayTime++;
    }
    return PlayCount;
  }

  #endregion
}
