/*
 * Keeps the player's progress as one two-level JSON string. Each section is serialized into a
 * string-keyed dictionary, and that dictionary is serialized again and written to PlayerPrefs, to
 * the Parse user and to a GameAgent cloud slot. LoadGame picks a source by login state through a
 * chain of asynchronous callbacks, each of which hops onto a coroutine. Competing copies are
 * compared by level and then experience. The chain ends by parsing the local copy, migrating
 * old-version sections inside the dictionary and pushing each section into the game managers.
 * m_dataLoaded, m_saveOnceLoaded and the one-shot callbacks carry state between the steps, and
 * FBAgent, checkGooglePlayLogin and iCloud change events feed the same compare-and-reload path.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Parse;
using EvmeVanLitJson;

public class GameSaveSystem : ScriptableObject
{
	/// <summary>
	/// SLOT_ID and LOGIN_DATA_ID name the two GameAgent cloud slots and are also matched against
	/// iCloudString keys in the change handlers. The SLOT_ID slot holds a full save string. The
	/// LOGIN_DATA_ID slot holds a string handed to PFSetting.setLoginData or PFAgent.setLoginData.
	/// </summary>
	private const string SLOT_ID = "1";
	private const string LOGIN_DATA_ID = "2";
	/// <summary>
	/// MAIN_SAVE_LOCATION is both the PlayerPrefs key of the local save and the Parse user data key
	/// of the server copy, so every path that compares or replaces progress reads and writes the
	/// same name in both stores.
	/// </summary>
	private const string MAIN_SAVE_LOCATION = "MFSD";

	/// <summary>
	/// Each of these keys names one section of the outer dictionary, and every section value is a
	/// string. Most are nested JSON documents. Level and experience are plain numbers as text, and
	/// the journey section is whatever string JourneySystem.getData returns.
	/// </summary>
	public const string PLAYER_LEVEL_DATA = "PLD";
	public const string PLAYER_EXP_DATA = "PED";
	public const string PLAYER_SAVE_DATA = "PSD";
	public const string WEAPON_MINE_SAVE_DATA = "WMSD";
	public const string UTILITY_SAVE_DATA = "USD";
	public const string FISH_COLLECTION_SAVE_DATA = "FCSD";
	public const string TUTORIAL_SAVE_DATA = "TSD";
	public const string GAME_MAP_SAVE_DATA = "GMAPSD";
	public const string GAME_MISSION_SAVE_DATA = "GMISSD";
	public const string PLAYER_LIFE_SAVE_DATA = "PLSD";
	public const string GAME_LAST_RECORD_DATA = "GLRD";
	public const string PLAYER_FREE_GOLD = "PFG";
	public const string ACHIEVEMENT_SAVE_DATA = "ASD";
	public const string PLAYER_CARD_DATA = "PCD";
	public const string PLAYER_JOURNEY_DATA = "PJD";
	public const string PLAYER_LIMIT_OFFER_DATA = "PLOD";
						
	/// <summary>
	/// Key of the save-layout version string. saveGameEnumerator always writes "5", and
	/// checkVersionDataIntegrity rewrites sections for the older values it recognizes.
	/// </summary>
	public const string GAME_VERSION_NUMBER = "GVN";
	
	/// <summary>
	/// Outer save dictionary. Init fills it with every key, but enumerator_LoadData replaces it
	/// with exactly the keys of the parsed save, so after a load a section can be absent rather
	/// than empty.
	/// </summary>
	protected Dictionary<string,string> m_data;
	/// <summary>
	/// Turns true only when a load has pushed data into the managers. The iCloud handlers use it to
	/// choose between loading directly and showing a dialog, and enumerator_LoadNewData waits on
	/// it.
	/// </summary>
	protected bool m_dataLoaded;
	/// <summary>
	/// Set only by OnServerDataReturn from the result code of a cloud save-slot read, and read only
	/// by saveGameEnumerator to decide whether the GameAgent slot is written.
	/// </summary>
	protected bool m_cloudSaveOn;
	/// <summary>
	/// One-shot completion callback stored by LoadGame; both branches of the local load call it
	/// once and then null it.
	/// </summary>
	protected GlobalDefination.onVoidFunction m_callback;
	/// <summary>
	/// Asks enumerator_LoadData to save straight after loading, which pushes the merged state back
	/// to PlayerPrefs and Parse. It is set when local progress is kept over a server copy, or when
	/// a session-token login is rejected.
	/// </summary>
	protected bool m_saveOnceLoaded;
	
	/// <summary>
	/// Must run before any other member, since every method indexes m_data. Each call builds a
	/// fresh dictionary, resets the flags, and adds one more subscription to
	/// iCloudStore.onExternalChange.
	/// </summary>
	public void Init()
	{
		// Seeding all keys with empty strings lets VersionNumber and the Save methods index any
		// section before a load. A full save then overwrites every one of these keys.
		m_data = new Dictionary<string,string>();
		m_data.Add(PLAYER_LEVEL_DATA,string.Empty);
		m_data.Add(PLAYER_EXP_DATA,string.Empty);
		m_data.Add(PLAYER_SAVE_DATA,string.Empty);
		m_data.Add(WEAPON_MINE_SAVE_DATA,string.Empty);
		m_data.Add(UTILITY_SAVE_DATA,string.Empty);
		m_data.Add(FISH_COLLECTION_SAVE_DATA,string.Empty);
		m_data.Add(TUTORIAL_SAVE_DATA,string.Empty);
		m_data.Add(GAME_MAP_SAVE_DATA,string.Empty );
		m_data.Add(GAME_MISSION_SAVE_DATA,string.Empty);
		m_data.Add(PLAYER_LIFE_SAVE_DATA,string.Empty);
		m_data.Add(GAME_LAST_RECORD_DATA,string.Empty);
		m_data.Add(GAME_VERSION_NUMBER,string.Empty);
		m_data.Add(PLAYER_FREE_GOLD,string.Empty);
		m_data.Add(ACHIEVEMENT_SAVE_DATA,string.Empty);
		m_data.Add(PLAYER_CARD_DATA,string.Empty);
		m_data.Add(PLAYER_JOURNEY_DATA,string.Empty);
		m_data.Add(PLAYER_LIMIT_OFFER_DATA,string.Empty);
		
		m_dataLoaded = false;
		m_saveOnceLoaded = false;
		m_cloudSaveOn = false;
		
		m_fbCallback = null;
		
		m_callback = null;
		iCloudStore.onExternalChange += iCloudDataExternalChanged;
	}

	/// <summary>
	/// Before any load this is the empty seed value. After a load it is the version stored in the
	/// save, which checkVersionDataIntegrity reads but does not change, so a migrated save still
	/// reports its old version until the next save.
	/// </summary>
	public string VersionNumber
	{
		get{ return m_data[GAME_VERSION_NUMBER]; }
	}
		
	/// <summary>
	/// StartCoroutine is a MonoBehaviour method and this class is a ScriptableObject, so the save
	/// runs on GameSystem's coroutine runner. The method returns before the Parse write completes.
	/// </summary>
	public void SaveGame()
	{
		GameSystem.Instance.StartCoroutine(saveGameEnumerator());
	}
	
	public IEnumerator saveGameEnumerator()
	{
		// Stamping "5" on every save is what ends migration for stored data, because
		// checkVersionDataIntegrity leaves that value alone.
		m_data[GAME_VERSION_NUMBER] = "5";
		
		// Each Save call overwrites only its own section from the live managers. Since the
		// sections use separate keys, the order of these calls does not change the resulting
		// string.
		SavePlayerLevel();
		SavePlayerData();
		SaveWeaponMineData();
		SaveUtilityData();
		SaveFishCollectionData();
		SaveTutorialData();
		SaveGameMapData();
		SaveMissionData();
		SaveGameLastRecordData();
		SavePlayerFreeGold();
		SavePlayerLifeData();
		SaveAchievementData();
		SavePlayerCardData();
		SaveJourneyData();
		SaveLimitedTimeOfferData();
		
		// One string goes unchanged to all three stores, so CompareProgress and OnDataConflicted
		// can parse any copy the same way.
		string _saveData = JsonMapper.ToJson(m_data);
		// LocalSave Data;
		PlayerPrefs.SetString(MAIN_SAVE_LOCATION,_saveData);
		
		// Waits for PFAgent's Parse save of the same string before the cloud step. The GameAgent
		// slot is written only when there is no Parse user and the last cloud save-slot read
		// succeeded.
		yield return GameSystem.Instance.StartCoroutine(PFAgent.Instance.SaveUserDataEnumerator<string>(MAIN_SAVE_LOCATION,_saveData));
		
		// Cloud Save Data
		if(!PFAgent.Instance.IsCurrentUserAvailable && m_cloudSaveOn)
		{
			GameAgent.Instance.saveCloudData(SLOT_ID,_saveData);
		}
	}
	
	/// <summary>
	/// Starts a load from the PlayerPrefs copy. A non-empty string is handed to a coroutine, so
	/// m_dataLoaded and m_callback change at the end of the frame. An empty string is treated as a
	/// new player, and everything finishes before this method returns.
	/// </summary>
	private void LoadLocalData()
	{
		string _saveData= PlayerPrefs.GetString(MAIN_SAVE_LOCATION,string.Empty);
		if(!string.IsNullOrEmpty(_saveData))
		{
			GameSystem.Instance.StartCoroutine(enumerator_LoadData(_saveData));			
		}
		else
		{
			Debug.Log("new Player");
			// The new-player branch applies defaults straight to the managers through onDataReset.
			// It leaves the other m_data sections as they were; they are rebuilt from the managers
			// on the next save.
			m_data[GAME_VERSION_NUMBER] = "5";
			onDataReset();
			m_dataLoaded = true;
			if(m_callback != null)
			{
				m_callback();
				m_callback = null;
			}
			
		}		
	}
	
	/// <summary>
	/// Parses and applies one save string. The first wait moves the work to the end of the frame.
	/// The parse then replaces m_data wholesale, so sections missing from the string are missing
	/// afterwards, and loaders that index them hit their own catch blocks.
	/// </summary>
	private IEnumerator enumerator_LoadData(string _saveData)
	{
		yield return new WaitForEndOfFrame();
			
		m_data = JsonMapper.ToObject<Dictionary<string,string>>(_saveData);
			
		// Version check
		checkVersionDataIntegrity();
		// Migration has already rewritten old sections inside m_data at this point, and the
		// loaders below read only m_data, so migration has to stay ahead of them. The frame wait
		// splits parsing and migration from applying the data.
		yield return new WaitForEndOfFrame();
			
		// Load Game Data
		LoadPlayerLevel();
		// Each loader parses its own section and hands it to one manager. Most catch and log their
		// own exceptions, so a broken section leaves that manager at its current values while the
		// others still load.
		LoadPlayerData();
		LoadWeaponMineData();
		LoadUtilityData();
		LoadFishCollectionData();
		LoadTutorialData();
		LoadGameMapData();
		LoadMissionData();
		LoadGameLastRecordData();
		LoadPlayerFreeGold();
		LoadPlayerLifeData();
		LoadAchievementData();
		LoadPlayerCardData();
		LoadJourneyData();
		LoadLimitedTimeOfferData();
			
		// Set before the save and the callback, so a callback or an iCloud event handled from here
		// on sees the load as finished.
		m_dataLoaded = true;
			
		// When login kept local progress over the Parse copy, this save writes it back. The flag
		// is cleared first, so later loads do not save again unless it is set anew.
		if(m_saveOnceLoaded)
		{
			m_saveOnceLoaded = false;
			SaveGame();
		}
		
		// Nulling the callback after use means a later reload, such as enumerator_LoadNewData,
		// completes without calling the LoadGame caller again.
		if(m_callback != null)
		{
			m_callback();
			m_callback = null;
		}
	
	}
	
	/// <summary>
	/// PlayerPrefs.DeleteAll wipes every stored key, including the local save, before the managers
	/// are reinitialized. LoadGame then runs with onDataReset as its completion callback, so the
	/// default values are applied after the load finishes, whichever copy it loaded.
	/// </summary>
	public void RESET_ALL_GAME_DATA()
	{
		PlayerPrefs.DeleteAll();
		GameDataManager.Init();
		TutorialSystem.InitTutorialData(false);
		MonoSingleton<JourneySystem>.Instance.resetInit();
		LoadGame(onDataReset);
	}
			
	/// <summary>
	/// Shows a one-button dialog whose texts come from Language keys; pressing the button starts
	/// onLoadNewData.
	/// </summary>
	public void SetFoundNewDataDialog()
	{
		PluginAgent.Instance.callDialogBox(
			Language.Get("POP_TITLE_RELOAD_PROGRESS"),
			Language.Get("POP_MSG_RELOAD_PROGRESS"),
			Language.Get("UI_OK"), 
			new Action(onLoadNewData)
			);
	}
		
	/// <summary>
	/// Defaults for a new or reset player: level 1, 2000 gold, 5 gems, 5 of 5 lives, zero
	/// experience and counters, no power type, engine at NONE, and burst tank and flash light
	/// LOCKED. The tutorial, card and journey systems reset through their own methods.
	/// </summary>
	private void onDataReset()
	{
		GameDataManager.initPlayerLevel(1);
		GameDataManager.initGoldBank(2000);
		GameDataManager.initGemBank(5);
		GameDataManager.PlayerLevelExperience = 0;
		GameDataManager.MissionCount = 0;
		GameDataManager.QuestCount = 0;
		GameDataManager.EnergyRefillCount = 0;
		GameDataManager.PremiumDoubleCoin = GlobalDefination.PremiumRewardDoubleCoin.NONE;
		GameDataManager.setGhost(false);
		GameDataManager.PlayerGameLife.MaxNumberOfLife = 5;
		GameDataManager.PlayerGameLife.NumberOfLife = 5;
		GameSystem.Instance.PowerType = GlobalDefination.PowerType.NONE;
		TutorialSystem.reset();
		MonoSingleton<CardSystem>.Instance.resetData();
		MonoSingleton<JourneySystem>.Instance.resetInit();
			
		GameDataManager.EngineLevel = GlobalDefination.PowerLevel.NONE;
		GameDataManager.BurstTankLevel = GlobalDefination.PowerLevel.LOCKED;
		GameDataManager.FlashLightLevel = GlobalDefination.PowerLevel.LOCKED;
		
	}
		
	/// <summary>
	/// LoadGame tries the cloud login slot only while GameAgent reports a login.
	/// </summary>
	private bool checkCloudSaveEnabled()
	{
		return GameAgent.Instance.isLogined();
	}
		
	/// <summary>
	/// Handles a server-side iCloud change. All changed values are scanned, and when SLOT_ID
	/// appears more than once the last match wins. With no match the server string stays empty and
	/// counts as level 0 and experience 0.
	/// </summary>
	private void OnDataConflicted(iCloudString[] _datas)
	{
		string _serverSaveData  = string.Empty;
			
		for(int i = 0; i<_datas.Length; ++i)
		{
			if(_datas[i].key == SLOT_ID)
			{
				_serverSaveData = _datas[i].newValue;
			}
		}
			
		try
		{
			// An empty copy scores level 0 and experience 0, so any server save at level 1 or
			// above beats an empty local one.
			string 		_localSaveData 	= PlayerPrefs.GetString(MAIN_SAVE_LOCATION,string.Empty);
			int 		_localLevel		= 0;
			int			_serverLevel	= 0;
			float		_localEXP		= 0.0f;
			float		_serverEXP		= 0.0f;
			
			if(_localSaveData != null && _localSaveData != string.Empty)
			{
				// Only the level and experience sections decide the comparison. A missing key or a
				// malformed number throws, and the catch at the end logs it before anything is
				// written.
				Dictionary<string,string> _localData = JsonMapper.ToObject<Dictionary<string,string>>(_localSaveData);
				_localLevel = int.Parse(_localData[PLAYER_LEVEL_DATA]);
				_localEXP = float.Parse(_localData[PLAYER_EXP_DATA], CultureInfo.InvariantCulture);
			}
			
			if(_serverSaveData != null && _serverSaveData != string.Empty)
			{
				Dictionary<string,string> _cloudData = JsonMapper.ToObject<Dictionary<string,string>>(_serverSaveData);
				_serverLevel = int.Parse(_cloudData[PLAYER_LEVEL_DATA]);
				_serverEXP = float.Parse(_cloudData[PLAYER_EXP_DATA], CultureInfo.InvariantCulture);
			}
			
			int _useServerData = 0;
			
			// The server wins only with a strictly higher level, or the same level and strictly
			// more experience. Example: local level 12 with 300.50 against server level 12 with
			// 450.00 picks the server; 12 with 450.00 on both sides keeps local.
			if(_serverLevel > _localLevel)
			{
				_useServerData = 2;
			}
			else if(_serverLevel == _localLevel && _serverEXP > _localEXP)
			{
				_useServerData = 2;
			}
			else
			{
			}
			
			string		_loadData 	= string.Empty;
			
			if(_useServerData == 2)
			{
				_loadData = _serverSaveData;
			}
			else
			{
				// Local wins ties, and in that case nothing is written, loaded or shown.
				return;
			}
			
			if(_loadData != string.Empty)
			{
				// The winning server string replaces the local copy, and also the Parse copy when
				// a Parse user exists, so the stores agree before the reload.
				PlayerPrefs.SetString(MAIN_SAVE_LOCATION,_loadData);
				if(PFAgent.Instance.IsCurrentUserAvailable)
				{
					PFAgent.Instance.SaveUserData<string>(MAIN_SAVE_LOCATION,_loadData);
				}
			}
			
			// Before the first load has finished, the new string is loaded directly. Afterwards
			// the player is asked through the dialog, except in the splash and loading scenes,
			// where nothing is shown and the new string waits in PlayerPrefs.
			if(!m_dataLoaded)
			{
				LoadLocalData();
			}
			else
			{	
				if(GameSystem.Instance.CurrentScene != GlobalDefination.GameScene.SPLASHSCREEN_LOADING && GameSystem.Instance.CurrentScene != GlobalDefination.GameScene.LOADING)
				{
					SetFoundNewDataDialog();
				}
			}
		}
		catch(Exception e)
		{
			Debug.LogWarning(e.ToString());
		}
	}
		
	/// <summary>
	/// Called by the dialog button; the reload runs as a coroutine on GameSystem.
	/// </summary>
	private void onLoadNewData()
	{
		GameSystem.Instance.StartCoroutine(enumerator_LoadNewData());
	}

	/// <summary>
	/// Reloads from the local save after new data arrived. Open popups of all three popup systems
	/// are closed and a frame passes. Menu state and managers are then reset, so values from the
	/// old save do not survive where the new save lacks them.
	/// </summary>
	private IEnumerator enumerator_LoadNewData()
	{
		yield return new WaitForEndOfFrame();
		if(PopupSystem.Instance.HasAnyPopAppear())PopupSystem.Instance.TerminateAllPop();
	    if(Singleton<UnlockSystem>.Instance.HasAnyPopAppear())Singleton<UnlockSystem>.Instance.TerminateAllPop();
		if(MissionPopupSystem.Instance.HasAnyPopAppear())MissionPopupSystem.Instance.TerminateAllPop();
		yield return new WaitForEndOfFrame();
				
		GameSystem.Instance.m_mainMenuState = MainMenuState.MAP;
		GameSystem.Instance.PowerType = GlobalDefination.PowerType.NONE;
		GameDataManager.Init();
		TutorialSystem.reset();
		MonoSingleton<JourneySystem>.Instance.resetInit();
		TutorialSystem.InitTutorialData(false);
		
		// Cleared before LoadLocalData so the loop below waits for this load. For an empty save,
		// LoadLocalData sets it back to true before returning, and the loop never runs.
		m_dataLoaded = false;
		
		LoadLocalData();
		
		while(!m_dataLoaded)
		{
			yield return new WaitForEndOfFrame();
		}
		
		// Fish data, audio and the game restart run only once the new data is in the managers.
		FishManager.Instance.initOnceDataLoaded();

		MonoSingleton<AudioManager>.Instance.StopBGM(true, 0.6f);

		yield return new WaitForEndOfFrame();
		
		GameSystem.Instance.resetStartGame();
		
	}
	
	/// <summary>
	/// Returns true when the local save should be kept and false when the server save is ahead. An
	/// empty or unparseable server string keeps local. An empty or unparseable local string, or one
	/// without level or experience, loses. Each caller replaces its local copy when the result is
	/// false.
	/// </summary>
	private bool CompareProgress(string _local, string _server)
	{
		if(string.IsNullOrEmpty(_server))
		{
			return true;
		}
		
		if(string.IsNullOrEmpty(_local))
		{
			return false;
		}
		
		Dictionary<string,string> _serverData = null;
		Dictionary<string,string> _localData = null;
		
		try
		{
			// A parse failure is logged and leaves the dictionary null, which the checks below
			// turn into a result instead of an exception.
			_serverData = JsonMapper.ToObject<Dictionary<string,string>>(_server);
		}
		catch
		{
			Debug.Log("Server Parsing Error");
		}
		
		
		try
		{
			_localData = JsonMapper.ToObject<Dictionary<string,string>>(_local);
		}
		catch
		{
			Debug.Log("Local Parsing Error");
		}
		
		if(_serverData == null)
		{
			return true;
		}
		
		if(_localData == null)
		{
			return false;
		}
		
		// Checked before the server keys, so a local save missing level or experience loses even
		// when the server save lacks them too.
		if(!_localData.ContainsKey(PLAYER_EXP_DATA) || !_localData.ContainsKey(PLAYER_LEVEL_DATA))
		{
			return false;
		}
		
		// Experience is read in the invariant culture it is saved in; both parses throw on malformed
		// values. This method does not catch those exceptions, so they reach the caller.
		float _localEXP = float.Parse(_localData[PLAYER_EXP_DATA], CultureInfo.InvariantCulture);
		int		_localLEVEL = int.Parse(_localData[PLAYER_LEVEL_DATA]);
		
		// A server save without level or experience cannot be compared, so local is kept.
		if(!_serverData.ContainsKey(PLAYER_EXP_DATA) || !_serverData.ContainsKey(PLAYER_LEVEL_DATA))
		{
			return true;
		}
		
		int		_serverLEVEL = int.Parse(_serverData[PLAYER_LEVEL_DATA]);
		float	_serverEXP = float.Parse(_serverData[PLAYER_EXP_DATA], CultureInfo.InvariantCulture);
		
		// Same rule as OnDataConflicted. Example: local level 8 with 120.00 against server level 9
		// with 0.00 returns false. Level 9 with 50.00 on both sides returns true, because equal
		// progress keeps local.
		if(_serverLEVEL > _localLEVEL)
		{
			return false;
		}
		
		if(_serverLEVEL == _localLEVEL && _serverEXP > _localEXP)
		{
			return false;
		}
		
		return true;
	}
		
	/// <summary>
	/// Makes sure the local save parses before loading it. When parsing throws and a Parse user
	/// linked to FBAgent exists, both logins are dropped and the game starts from a blank save.
	/// Otherwise the cloud login flow is retried, and that flow comes back here.
	/// </summary>
	private void StartGameCheckLocalDataCorrupted()
	{
		try
		{
			string 		_localSaveData 	= PlayerPrefs.GetString(MAIN_SAVE_LOCATION,string.Empty);
			// Only the parse is guarded. LoadLocalData hands a non-empty string to a coroutine
			// that first yields, so exceptions raised while applying the data do not reach this
			// catch.
			Dictionary<string,string> _localData = JsonMapper.ToObject<Dictionary<string,string>>(_localSaveData);
			LoadLocalData();
		}
		catch
		{
			if(PFAgent.Instance.IsCurrentUserAvailable && PFAgent.Instance.IsLinkedFB)
			{
				FBAgent.Instance.Logout();
				PFAgent.Instance.LogoutCurrentUser();
				MonoSingleton<ShopSystem>.Instance.clearUserId();
				
				PlayerPrefs.SetString(MAIN_SAVE_LOCATION,string.Empty);
				LoadLocalData();
			}
			else
			{
				// LoadGame resets this counter. The first failure makes it 1 and the second 2, and
				// both retry. The third makes it 3 and blanks the save, so three failed parses
				// within one LoadGame start a new player.
				m_gameCorruptCount++;
				
				if(m_gameCorruptCount < 3)
				{
					string _localSaveData 	= PlayerPrefs.GetString(MAIN_SAVE_LOCATION,string.Empty);
					PFSetting _pf = new PFSetting();
					// The stored save string itself is handed to PFSetting.setLoginData. A
					// non-empty m_secTok from it leads to a session-token login; otherwise the
					// cloud login slot is read again.
					_pf.setLoginData(_localSaveData);
					
					if(string.IsNullOrEmpty(_pf.m_secTok))
					{
						StartGameLoadLoginDataFromGAgent();
					}
					else
					{
						StartGameLoginWithGAgentSessionToken(_pf.m_secTok);
					}
				}
				else
				{
					// Blanking the slot sends LoadLocalData down its new-player branch.
					PlayerPrefs.SetString(MAIN_SAVE_LOCATION,string.Empty);
					LoadLocalData();	
				}				
			}
		}	
	}
	
	protected int m_gameCorruptCount;
		
	/// <summary>
	/// Starts a full load. With a Parse user, its server copy is synced and compared first. Without
	/// one, an FBAgent session is logged out, and the cloud login slot is read when GameAgent is
	/// logged in; otherwise the local copy is checked and loaded. Each branch here leads to
	/// StartGameCheckLocalDataCorrupted, and the callback runs when data reaches the managers.
	/// </summary>
	public void LoadGame(GlobalDefination.onVoidFunction callback)
	{
		// Reset on every call, so each LoadGame gets its own attempts in
		// StartGameCheckLocalDataCorrupted.
		m_gameCorruptCount = 0;
		m_callback = callback;
		
	    if(PFAgent.Instance.IsCurrentUserAvailable)
	    {
	    	StartGameSyncParseUser();
	    }
	    else
	    {
	    	if(FBAgent.Instance.isFBLogined)
	    	{
	    		FBAgent.Instance.Logout();
	    	}
	    	
	    	if(checkCloudSaveEnabled())
	    	{
	    		StartGameLoadLoginDataFromGAgent();
	    	}
	    	else
	    	{
	    		StartGameCheckLocalDataCorrupted();
	    	}
	    }
		
	}
	
	/// <summary>
	/// Ignored entirely while a Parse user exists. Account changes and server changes go to
	/// separate handlers, and any other reason is dropped.
	/// </summary>
	private void iCloudDataExternalChanged(iCloudDataChanged changed)
	{
		if(PFAgent.Instance.IsCurrentUserAvailable)
		{
			return;
		}
		
	    switch (changed.Reason)
	    {
	    	case iCloudChangeReason.iCloudAccountChange:
	            OnAccountChanged(changed.ChangedValues);
	            break;
	    	case iCloudChangeReason.iCloudServerChange:
	            OnDataConflicted(changed.ChangedValues);
	            break;
	    }
	}	
		
	/// <summary>
	/// Unlike OnDataConflicted, an account change copies the new save into PlayerPrefs without
	/// comparing progress and passes any login string to PFAgent. The choice between loading and
	/// showing the dialog follows the same rule as for server changes.
	/// </summary>
	private void OnAccountChanged(iCloudString[] _datas)
	{
		for(int i = 0; i<_datas.Length; ++i)
		{
			if(_datas[i].key == LOGIN_DATA_ID)
			{
				 PFAgent.Instance.setLoginData(_datas[i].newValue);
			}
			
			if(_datas[i].key == SLOT_ID)
			{
				PlayerPrefs.SetString(MAIN_SAVE_LOCATION,_datas[i].newValue);
			}
		}
		
		if(!m_dataLoaded)
		{
			LoadLocalData();
		}
		else
		{
			if(GameSystem.Instance.CurrentScene != GlobalDefination.GameScene.SPLASHSCREEN_LOADING && GameSystem.Instance.CurrentScene != GlobalDefination.GameScene.LOADING)
			{
				SetFoundNewDataDialog();
			}
		}
	}
	
	/// <summary>
	/// Runs after a successful Parse sync. A Parse user not linked to FBAgent is deleted, and
	/// m_saveOnceLoaded is cleared first so the sync's request to push local data to that user is
	/// dropped. A linked user, or no user, goes straight to the local check.
	/// </summary>
	private void StartGameCheckParseBeforeLoadLocalData()
	{
		if(PFAgent.Instance.IsCurrentUserAvailable)
		{
			if(PFAgent.Instance.IsLinkedFB)
			{
				StartGameCheckLocalDataCorrupted();
			}
			else
			{
				m_saveOnceLoaded = false;
				PFAgent.Instance.DeleteCurrentUser(OnStartGameDeleteNonFBCurrentUser);
			}
		}
		else
		{
			StartGameCheckLocalDataCorrupted();
		}
	}
	
	/// <summary>
	/// Each Parse and GameAgent callback in this class only starts a coroutine, so the handling
	/// itself runs on a later frame.
	/// </summary>
	private void OnStartGameDeleteNonFBCurrentUser(PFCode _code, ParseException.ErrorCode _pfErr, string _errorMsg)
	{
		GameSystem.Instance.StartCoroutine(enumerator_OnStartGameDeleteNonFBCurrentUser(_code,_pfErr,_errorMsg));
	}

	/// <summary>
	/// yield null moves the work to the next frame. After a successful delete, the local save,
	/// already merged by the sync, is copied to the cloud save slot. An invalid session token leads
	/// to a logout, and any other failure loads locally.
	/// </summary>
	private IEnumerator enumerator_OnStartGameDeleteNonFBCurrentUser(PFCode _code, ParseException.ErrorCode _pfErr, string _errorMsg)
	{
		yield return null;

		if (_code == PFCode.OK)
		{
			string _localSaveData 	= PlayerPrefs.GetString(MAIN_SAVE_LOCATION,string.Empty);
			GameAgent.Instance.saveCloudData(SLOT_ID,_localSaveData);
			StartGameCheckLocalDataCorrupted();
		}
		else if (_code == PFCode.PF_ERRORCODE && _pfErr == ParseException.ErrorCode.InvalidSessionToken)
		{
			StartGameLogoutInvalidParseCurrentUser();
		}
		else
		{
			StartGameCheckLocalDataCorrupted();
		}
	}
	
	/// <summary>
	/// Reads the cloud login slot. OnLoginDataReturn logs in with a token found there or falls back
	/// to the cloud save slot.
	/// </summary>
	private void StartGameLoadLoginDataFromGAgent()
	{
		GameAgent.Instance.loadCloudData(LOGIN_DATA_ID,OnLoginDataReturn);
	}
	
	/// <summary>
	/// Reads the cloud save slot. OnServerDataReturn merges it with the local copy and records in
	/// m_cloudSaveOn whether the read worked.
	/// </summary>
	private void StartGameLoadServerDataFromGAgent()
	{
		GameAgent.Instance.loadCloudData(SLOT_ID,OnServerDataReturn);
	}
	
	private void StartGameSyncParseUser()
	{
		PFAgent.Instance.SyncCurrentUser(OnStartGameSyncParseUserReturn);
	}
	
	private void OnStartGameSyncParseUserReturn(PFCode _code, ParseException.ErrorCode _pfErr, string _error)
	{
		GameSystem.Instance.StartCoroutine(enumerator_OnStartGameSyncParseUserReturn(_code, _pfErr, _error));
	}

	/// <summary>
	/// Merges the Parse copy with the local one after a sync. An empty local copy takes the server
	/// string. Otherwise the server string replaces it only when ahead; when local is kept,
	/// m_saveOnceLoaded makes the load push it back to Parse.
	/// </summary>
	private IEnumerator enumerator_OnStartGameSyncParseUserReturn(PFCode _code, ParseException.ErrorCode _pfErr, string _error)
	{
		yield return new WaitForEndOfFrame();

		string _localSaveData 	= PlayerPrefs.GetString(MAIN_SAVE_LOCATION,string.Empty);
		if (_code == PFCode.OK)
		{
			string _loadData = (string)PFAgent.Instance.GetUserData(MAIN_SAVE_LOCATION);

			if(string.IsNullOrEmpty(_localSaveData))
			{
				PlayerPrefs.SetString(MAIN_SAVE_LOCATION, _loadData);
			}
			else
			{
				// very important
				if(!CompareProgress(_localSaveData,_loadData))
				{
				    PlayerPrefs.SetString(MAIN_SAVE_LOCATION, _loadData);
				}
				else
				{
					m_saveOnceLoaded = true;
				}
			}
			
			// The Parse user's ObjectId becomes the IAPAgent user id before loading continues.
			IAPAgent.Instance.setUserId(ParseUser.CurrentUser.ObjectId);
			
			StartGameCheckParseBeforeLoadLocalData();
		}
		else if (_code == PFCode.PF_ERRORCODE && _pfErr == ParseException.ErrorCode.InvalidSessionToken)
		{
			StartGameLogoutInvalidParseCurrentUser();
		}
		else
		{
			StartGameCheckLocalDataCorrupted();
		}
	}
	
	/// <summary>
	/// Used when Parse rejects the session token. The shop user id is cleared only when the logout
	/// succeeds, and loading goes on locally either way.
	/// </summary>
	private void StartGameLogoutInvalidParseCurrentUser()
	{
		PFAgent.Instance.LogoutCurrentUser(OnStartGameLogoutInvalidCurrentUserReturn);
	}
	
	private void OnStartGameLogoutInvalidCurrentUserReturn(PFCode _code, ParseException.ErrorCode _pfErr, string _error)
	{
		if (_code == PFCode.OK)
		{
			MonoSingleton<ShopSystem>.Instance.clearUserId();
		}
		StartGameCheckLocalDataCorrupted();
	}
	
	/// <summary>
	/// Logs Parse in with a token taken from the cloud login data or from the string read in
	/// StartGameCheckLocalDataCorrupted.
	/// </summary>
	private void StartGameLoginWithGAgentSessionToken(string _sessionToken)
	{
		PFAgent.Instance.LoginWithSessionToken(_sessionToken,OnStartGameLoginWithGAgentSessionTokenReturn);
	}
	
	private void OnStartGameLoginWithGAgentSessionTokenReturn(PFCode _code, ParseException.ErrorCode _pfErr, string _error)
	{
		GameSystem.Instance.StartCoroutine(enumerator_OnStartGameLoginWithGAgentSessionTokenReturn(_code, _pfErr, _error));
	}

	/// <summary>
	/// After a token login, the user is synced as a normal Parse user. If the token is rejected,
	/// local data loads and is saved once loaded. Other failures fall back to the cloud save
	/// slot.
	/// </summary>
	private IEnumerator enumerator_OnStartGameLoginWithGAgentSessionTokenReturn(PFCode _code, ParseException.ErrorCode _pfErr, string _error)
	{
		yield return new WaitForEndOfFrame();

		if (_code == PFCode.OK)
		{
			StartGameSyncParseUser();
		}
		else if (_code == PFCode.PF_ERRORCODE && _pfErr == ParseException.ErrorCode.InvalidSessionToken)
		{
			// Saved once the load has filled in the data.
			m_saveOnceLoaded = true;
			StartGameCheckLocalDataCorrupted();
		}
		else
		{
			StartGameLoadServerDataFromGAgent();
		}
	}
	
	/// <summary>
	/// Runs on PFAgent's coroutine runner rather than GameSystem's. A failed read, an empty string,
	/// or login data without m_secTok all fall back to the cloud save slot.
	/// </summary>
	private void OnLoginDataReturn(GSCode _code, string _data)
	{
		PFAgent.Instance.StartCoroutine(enumerator_OnLoginDataReturn(_code, _data));
	}

	private IEnumerator enumerator_OnLoginDataReturn(GSCode _code, string _data)
	{
		yield return new WaitForEndOfFrame();

		if(_code != GSCode.SUCCESS)
		{
			StartGameLoadServerDataFromGAgent();
			yield break;
		}
		
		if(string.IsNullOrEmpty(_data))
		{
			StartGameLoadServerDataFromGAgent();
			yield break;
		}
		
		PFSetting _pfSetting = new PFSetting();
		_pfSetting.setLoginData(_data);
		
		if(!string.IsNullOrEmpty(_pfSetting.m_secTok))
		{
			StartGameLoginWithGAgentSessionToken(_pfSetting.m_secTok);
		}
		else
		{
			StartGameLoadServerDataFromGAgent();
		}
	}
	
	/// <summary>
	/// m_cloudSaveOn records whether this read worked, and so whether later saves write the cloud
	/// slot. A successful non-empty read replaces the local copy only when CompareProgress finds
	/// the server ahead; a failed or empty read leaves local untouched.
	/// </summary>
	private void OnServerDataReturn(GSCode _code, string _data)
	{
		m_cloudSaveOn = (_code == GSCode.SUCCESS);
		
		if(_code == GSCode.SUCCESS)
		{
			if(!string.IsNullOrEmpty(_data))
			{
				string _localData 	= PlayerPrefs.GetString(MAIN_SAVE_LOCATION,string.Empty);
				if(!CompareProgress(_localData,_data))
				{
					PlayerPrefs.SetString(MAIN_SAVE_LOCATION, _data);
				}	
			}
		}
		
		StartGameCheckLocalDataCorrupted();
	}
		
	// FB Checking
	protected GlobalDefination.onBoolFunction m_fbCallback;
	
	/// <summary>
	/// Starts the FBAgent check on PFAgent's coroutine runner. The result callback gets true only
	/// when FB_EndChecking replaced the local save with the server copy; every other ending passes
	/// false. A second call before the first ends replaces the stored callback.
	/// </summary>
	public void FBCheckLogin(GlobalDefination.onBoolFunction _callback)
	{
		m_fbCallback = _callback;
		PFAgent.Instance.StartCoroutine(enumerator_FBCheckDataLoaded());
	}
	
	/// <summary>
	/// Polls FBAgent.isFBMeGet every 0.3 seconds, at most 10 times, which is about 3 seconds. The
	/// decision reads the counter, not the flag. A flag seen true after 4 waits leaves the counter
	/// at 4 and continues online, while using all 10 waits runs offline.
	/// </summary>
	private IEnumerator enumerator_FBCheckDataLoaded()
	{
		int counter = 0;
		
		while(!FBAgent.Instance.isFBMeGet && counter < 10)
		{
			counter ++;
			yield return new WaitForSeconds(0.3f);
		}
		
		yield return new WaitForEndOfFrame();
		if(counter < 10)
		{
			FB_checkParseCurrentUser();
		}
		else
		{
			FB_RunOffline();
		}
	}

	/// <summary>
	/// Picks the Parse step. A user linked to the same FBAgent id is synced. A user linked to
	/// another id is logged out and replaced by a sign-in. An unlinked user is linked to the
	/// FBAgent id, and with no user a sign-in is made.
	/// </summary>
	private void FB_checkParseCurrentUser()
	{
		if(PFAgent.Instance.IsCurrentUserAvailable)
		{
			if(PFAgent.Instance.IsLinkedFB)
		    {
		    	if(PFAgent.Instance.FacebookId == FBAgent.Instance.UserId)
		    	{
		    		PFAgent.Instance.SyncCurrentUser(onFBCurrentSyncDone);
		    	}
		    	else
		    	{
		    		PFAgent.Instance.LogoutCurrentUser(onPreSwitchIdLogoutParseUser);
		    	}
		    }
		    else
		    {
		    	PFAgent.Instance.LinkUserToFB(FBAgent.Instance.UserId,FBAgent.Instance.getAccessToken(),onFBLinkDone);
		    }
		}
		else
		{
			FB_LoginFBID();
		}
	}
	
	/// <summary>
	/// After the user of the other id logs out, the shop user id is cleared and a sign-in under the
	/// new id follows; a failed logout ends offline.
	/// </summary>
	private void onPreSwitchIdLogoutParseUser(PFCode _code, ParseException.ErrorCode _pfErr, string _errorMsg)
	{
		if(_code == PFCode.OK)
		{
			MonoSingleton<ShopSystem>.Instance.clearUserId();
			switchFBId();		    	
		}
		else
		{
			FB_RunOffline();	
		}
	}

    private void switchFBId()
    {
        GameSystem.Instance.StartCoroutine(switchFBIdCoroutine());
    }

    /// <summary>
    /// Signs in at the end of the frame. A success goes through onFBSignInSwitchId, whose sync
    /// replaces local data without comparing.
    /// </summary>
    IEnumerator switchFBIdCoroutine()
    {
        yield return new WaitForEndOfFrame();
        PFAgent.Instance.SignInFB(FBAgent.Instance.UserId,FBAgent.Instance.getAccessToken(),onFBSignInSwitchId);
    }

	private void FB_LoginFBID()
	{
		GameSystem.Instance.StartCoroutine(enumerator_FB_LoginFBID());
	}

	/// <summary>
	/// Signs in with the FBAgent id and access token. A success syncs through onFBCurrentSyncDone,
	/// which compares progress instead of replacing.
	/// </summary>
	private IEnumerator enumerator_FB_LoginFBID()
	{
		yield return new WaitForEndOfFrame();

		PFAgent.Instance.SignInFB(FBAgent.Instance.UserId,FBAgent.Instance.getAccessToken(),onFBSignUpDone);
	}
	
	private void onDeleteAccountDone(PFCode _code, ParseException.ErrorCode _pfErr, string _errorMsg)
	{
		GameSystem.Instance.StartCoroutine(enumerator_onDeleteAccountDone(_code, _pfErr, _errorMsg));
	}

	/// <summary>
	/// Runs after deleting a Parse user whose link was refused. Whatever the result code, the cloud
	/// login slot is emptied, so a later StartGameLoadLoginDataFromGAgent falls back to the save
	/// slot instead of reusing that login. A sign-in follows.
	/// </summary>
	private IEnumerator enumerator_onDeleteAccountDone(PFCode _code, ParseException.ErrorCode _pfErr, string _errorMsg)
	{
		yield return new WaitForEndOfFrame();
		
		GameAgent.Instance.saveCloudData(LOGIN_DATA_ID,string.Empty);
		FB_LoginFBID();
	}
	
	private void onFBSignInSwitchId(PFCode _code, ParseException.ErrorCode _pfErr, string _errorMsg)
	{
		GameSystem.Instance.StartCoroutine(enumerator_onFBSignInSwitchId(_code, _pfErr, _errorMsg));
	}

	/// <summary>
	/// A failed sign-in under the new id runs offline. A success syncs with the handler that forces
	/// replacement.
	/// </summary>
	private IEnumerator enumerator_onFBSignInSwitchId(PFCode _code, ParseException.ErrorCode _pfErr, string _errorMsg)
	{
		yield return new WaitForEndOfFrame();

		if(_code == PFCode.OK)
		{
			PFAgent.Instance.SyncCurrentUser(onFBCurrentSyncDoneSwitchId);
		}
		else
		{
			FB_RunOffline();	
		}
	}
	
	private void onFBSignUpDone(PFCode _code, ParseException.ErrorCode _pfErr, string _errorMsg)
	{
		GameSystem.Instance.StartCoroutine(enumerator_onFBSignUpDone(_code, _pfErr, _errorMsg));
	}

	private IEnumerator enumerator_onFBSignUpDone(PFCode _code, ParseException.ErrorCode _pfErr, string _errorMsg)
	{
		yield return new WaitForEndOfFrame();

		if(_code == PFCode.OK)
		{
			PFAgent.Instance.SyncCurrentUser(onFBCurrentSyncDone);
		}
		else
		{
			FB_RunOffline();
		}
	}
	
	private void onFBLinkDone(PFCode _code, ParseException.ErrorCode _pfErr, string _errorMsg)
	{
		GameSystem.Instance.StartCoroutine(enumerator_onFBLinkDone(_code, _pfErr, _errorMsg));
	}

	/// <summary>
	/// On a successful link, the FBAgent id is stored in the Parse user and current progress is
	/// saved to it, so the callback gets false. USER_ALREADY_LINKED deletes the current Parse user
	/// and signs in under the FBAgent id instead. Other failures run offline.
	/// </summary>
	private IEnumerator enumerator_onFBLinkDone(PFCode _code, ParseException.ErrorCode _pfErr, string _errorMsg)
	{
		yield return new WaitForEndOfFrame();

		if(_code == PFCode.OK)
		{
			PFAgent.Instance.SaveUserData<string>("FB_ID",FBAgent.Instance.UserId);
			SaveGame();
			
			if(m_fbCallback != null)
			{
				m_fbCallback(false);
				m_fbCallback = null;
			}
			
		}
		else if(_code == PFCode.USER_ALREADY_LINKED)
		{
			PFAgent.Instance.DeleteCurrentUser(onDeleteAccountDone);
		}
		else
		{
			FB_RunOffline();
		}
	}
	
	private void onFBCurrentSyncDone(PFCode _code, ParseException.ErrorCode _pfErr, string _errorMsg)
	{
		GameSystem.Instance.StartCoroutine(enumerator_onFBCurrentSyncDone(_code, _pfErr, _errorMsg));
	}

	/// <summary>
	/// After a sync for the same id, the FBAgent id is stored only if the user has none, and then
	/// progress is compared. A failed sync logs the user out, and a successful logout signs in
	/// again from scratch.
	/// </summary>
	private IEnumerator enumerator_onFBCurrentSyncDone(PFCode _code, ParseException.ErrorCode _pfErr, string _errorMsg)
	{
		yield return new WaitForEndOfFrame();

		if(_code == PFCode.OK)
		{
			string _localFBID = (string)PFAgent.Instance.GetUserData("FB_ID");
			if(string.IsNullOrEmpty(_localFBID))
			{
				PFAgent.Instance.SaveUserData<string>("FB_ID",FBAgent.Instance.UserId);
			}
			
			FB_EndChecking(false);
		}
		else
		{
			PFAgent.Instance.LogoutCurrentUser(onFBCurrentUserLogout);
		}
	}
	
	private void onFBCurrentUserLogout(PFCode _code, ParseException.ErrorCode _pfErr, string _errorMsg)
	{
		if(_code == PFCode.OK)
		{
			MonoSingleton<ShopSystem>.Instance.clearUserId();
			FB_LoginFBID();
		}
		else
		{
			FB_RunOffline();	
		}
	}	
	
	private void onFBCurrentSyncDoneSwitchId(PFCode _code, ParseException.ErrorCode _pfErr, string _errorMsg)
	{
		GameSystem.Instance.StartCoroutine(enumerator_onFBCurrentSyncDoneSwitchId(_code, _pfErr, _errorMsg));
	}

	/// <summary>
	/// Same as the sync handler above, but passes true, so the server copy replaces local data
	/// whatever the progress. A failed sync logs out and retries the id switch.
	/// </summary>
	private IEnumerator enumerator_onFBCurrentSyncDoneSwitchId(PFCode _code, ParseException.ErrorCode _pfErr, string _errorMsg)
	{
		yield return new WaitForEndOfFrame();

		if(_code == PFCode.OK)
		{
			string _localFBID = (string)PFAgent.Instance.GetUserData("FB_ID");
			if(string.IsNullOrEmpty(_localFBID))
			{
				PFAgent.Instance.SaveUserData<string>("FB_ID",FBAgent.Instance.UserId);
			}
			
			FB_EndChecking(true);
		}
		else
		{
			PFAgent.Instance.LogoutCurrentUser(onFBCurrentSyncDoneSwitchIdFailLogoutFacebook);
		}
	}
    private void onFBCurrentSyncDoneSwitchIdFailLogoutFacebook(PFCode _code, ParseException.ErrorCode _pfErr, string _errorMsg)
    { 
		if(_code == PFCode.OK)
		{
			MonoSingleton<ShopSystem>.Instance.clearUserId();
			switchFBId();
		}
		else
		{
			FB_RunOffline();	
		}
    }
	
	/// <summary>
	/// With _replaceData false, CompareProgress decides, and a server copy that is ahead switches
	/// it to true. Example: local level 5 against server level 7 replaces. Replacing writes the
	/// server string to PlayerPrefs only; m_data and the managers keep their old values until a
	/// reload. Keeping local saves it, which also pushes it to Parse.
	/// </summary>
	private void FB_EndChecking(bool _replaceData)
	{
		string _loadData = (string)PFAgent.Instance.GetUserData(MAIN_SAVE_LOCATION);
		
		if(!_replaceData)
		{
			string _localData 	= PlayerPrefs.GetString(MAIN_SAVE_LOCATION,string.Empty);
			if(!CompareProgress(_localData,_loadData))
			{
				_replaceData = true;
			}
		}
		
		if(_replaceData)
		{
			GameSystem.Instance.ShowUIBlockProcessingLayer(false);
			PlayerPrefs.SetString(MAIN_SAVE_LOCATION, _loadData);
		}
		else
		{
			SaveGame();
		}
		
		if(m_fbCallback != null)
		{
			m_fbCallback(_replaceData);
			m_fbCallback = null;
		}
	}
	
	private void FB_RunOffline()
	{
		PFAgent.Instance.StartCoroutine(enumerator_FBRunOffline());
	}
	
	/// <summary>
	/// Logs FBAgent out at the end of the frame and reports false, leaving local data as it was.
	/// </summary>
	private IEnumerator enumerator_FBRunOffline()
	{
		yield return new WaitForEndOfFrame();
		FBAgent.Instance.Logout();
		
		if(m_fbCallback != null)
		{
			m_fbCallback(false);
			m_fbCallback = null;
		}
	}
	
	// GamerProfile Checking
	protected GlobalDefination.onBoolFunction m_gpCallback;
	
	/// <summary>
	/// Reports through the callback whether the local save was replaced. A Parse user or the same
	/// GameAgent account keeps local data and reports false. Otherwise the local save is blanked
	/// before the cloud slot is read.
	/// </summary>
	public void checkGooglePlayLogin(GlobalDefination.onBoolFunction _callback)
	{
		m_gpCallback = _callback;
		
		if(PFAgent.Instance.IsCurrentUserAvailable)
		{
			OnGPCallBack(false);
		}
		else if(GameAgent.Instance.isSameAccount())
		{
			OnGPCallBack(false);
		}
		else
		{
			PlayerPrefs.SetString(MAIN_SAVE_LOCATION,string.Empty);
			GPStartLoadServerData();			
		}		
	}

	private void GPStartLoadServerData()
	{
		GameAgent.Instance.loadCloudData(SLOT_ID,GPServerDataBack);
	}
	
	/// <summary>
	/// A failed read reports false with the local slot already blank. Empty server data also leaves
	/// it blank but reports true. With data, CompareProgress sees the blanked local string unless
	/// it was rewritten meanwhile, returns false, and the server copy is written with true
	/// reported.
	/// </summary>
	private void GPServerDataBack(GSCode _code, string _data)
	{
		if(_code != GSCode.SUCCESS)
		{
			OnGPCallBack(false);
		}
		else if(_data == string.Empty || _data == null)
		{
			PlayerPrefs.SetString(MAIN_SAVE_LOCATION,string.Empty);
			OnGPCallBack(true);
		}
		else
		{
			string _localData 	= PlayerPrefs.GetString(MAIN_SAVE_LOCATION,string.Empty);
			bool _replace = false;
			
			if(!CompareProgress(_localData,_data))
			{
				_replace = true;
				PlayerPrefs.SetString(MAIN_SAVE_LOCATION,_data);	
			}
			
			OnGPCallBack(_replace);
		}
	}
	
	/// <summary>
	/// One-shot: the callback is nulled after its single call.
	/// </summary>
	private void OnGPCallBack(bool _replace)
	{
		if(m_gpCallback != null)
		{
			m_gpCallback(_replace);
			m_gpCallback = null;
		}
	}
	
	// Load and Save Function
	protected void SavePlayerLevel()
	{		
		m_data[PLAYER_LEVEL_DATA] = GameDataManager.PlayerLevel.ToString();
		// Experience is written with "N2", which rounds to two places and adds group separators, in
		// the invariant culture so that any device reads it back. Example: 1234.567 becomes "1,234.57".
		m_data[PLAYER_EXP_DATA] = GameDataManager.PlayerLevelExperience.ToString("N2", CultureInfo.InvariantCulture);
	}
	
	/// <summary>
	/// Reads back what SavePlayerLevel wrote. Experience accepts group separators, so "1,234.57"
	/// becomes 1234.57. A value that fails to parse is logged, and the manager keeps its current
	/// value.
	/// </summary>
	protected void LoadPlayerLevel()
	{
		int _level = 1;
		float _exp = 0.0f;
		
		if(int.TryParse(m_data[PLAYER_LEVEL_DATA],out _level))
		{
			GameDataManager.initPlayerLevel(_level);		
		}
		else
		{
			Debug.LogError("Level Data Load Fail");
		}
			
		if(float.TryParse(m_data[PLAYER_EXP_DATA], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out _exp))
		{
			GameDataManager.PlayerLevelExperience = _exp;
		}
		else
		{
			Debug.LogError("EXP Data Load Fail");
		}
	}
	
	/// <summary>
	/// Gathers the bank, premium, ghost and counter values into one GameData object, serialized as
	/// the section string. LoadPlayerData and the migration blocks read the same shape.
	/// </summary>
	protected void SavePlayerData()
	{	
		GameData _gameData = new GameData();
			
		_gameData.PlayerGoldBank = GameDataManager.getGoldBankSaveData();
		_gameData.PlayerGemBank = GameDataManager.getGemBankSaveData();
		_gameData.PlayerPremiumDoubleCoin = GameDataManager.PremiumDoubleCoin;
		_gameData.Ghost = GameDataManager.isGhost;
		_gameData.PlayerQuestCount = GameDataManager.QuestCount;
		_gameData.PlayerMissionCount = GameDataManager.MissionCount;
		_gameData.FreeRefillCount = GameDataManager.EnergyRefillCount;
			
		m_data[PLAYER_SAVE_DATA] = JsonMapper.ToJson(_gameData);
	}
	
	/// <summary>
	/// A null parse result changes nothing. Any exception, including a missing section key, is
	/// logged and leaves the managers as they were.
	/// </summary>
	protected void LoadPlayerData()
	{	
		try
		{
			string _saveGameData = m_data[PLAYER_SAVE_DATA];
			GameData _gameData = JsonMapper.ToObject<GameData>(_saveGameData);
				
			if(_gameData != null)
			{
				GameDataManager.initGoldBank(_gameData.PlayerGoldBank); // gold
				GameDataManager.initGemBank(_gameData.PlayerGemBank); // gem
				GameDataManager.PremiumDoubleCoin = _gameData.PlayerPremiumDoubleCoin; // premiumCoin
				GameDataManager.QuestCount = _gameData.PlayerQuestCount;
				GameDataManager.MissionCount = _gameData.PlayerMissionCount;
				GameDataManager.EnergyRefillCount = _gameData.FreeRefillCount;
				
				GameDataManager.setGhost(_gameData.Ghost); // ghost
			}
		}
		catch
		{
			Debug.LogError("Load LoadPlayerData Error!!");
		}
	}
		
	// Free Gold
	protected void SavePlayerFreeGold()
	{	
		// The migration blocks later rewrite this same section with facebookFriendCount set to 0.
		m_data[PLAYER_FREE_GOLD] = JsonMapper.ToJson(GameDataManager.FreeGoldSaveData);
	}
	
	protected void LoadPlayerFreeGold()
	{	
		try
		{
			string _saveGameData = m_data[PLAYER_FREE_GOLD];
			FreeGoldData _data = JsonMapper.ToObject<FreeGoldData>(_saveGameData);
				
			if(_data != null)
			{
				GameDataManager.setFreeGoldSaveData(_data);
			}
		}
		catch
		{
			Debug.LogError("Load FreeGoldData Error!!");
		}
	}
	
	// Achivement Save
	protected void SaveAchievementData()
	{	
		// Written with JsonMapper but read back through Util.readData as an AchievementSaveData
		// array.
		m_data[ACHIEVEMENT_SAVE_DATA] = JsonMapper.ToJson(AchievementSystem.Instance.getSaveData());
		
	}
	
	protected void LoadAchievementData()
	{	
		try
		{
			string _saveGameData = m_data[ACHIEVEMENT_SAVE_DATA];
			AchievementSaveData[] _data = Util.readData<AchievementSaveData>(_saveGameData);
				
			if(_data != null)
			{
				AchievementSystem.Instance.setSaveData(_data);
			}
		}
		catch
		{
			Debug.LogError("Load AchievementData Error!!");
		}
	}
		
		
	// Weapon Mine Save Load Function
	protected void SaveWeaponMineData()
	{	
		m_data[WEAPON_MINE_SAVE_DATA] = JsonMapper.ToJson(GameDataManager.MineDataList);
	}
	
	/// <summary>
	/// A parsed list replaces the manager's whole list, so entries absent from the save are dropped
	/// rather than merged.
	/// </summary>
	protected void LoadWeaponMineData()
	{	
		try
		{
			string _saveGameData = m_data[WEAPON_MINE_SAVE_DATA];
			List<MineData> _data = JsonMapper.ToObject<List<MineData>>(_saveGameData);
				
			if(_data != null)
			{
				GameDataManager.MineDataList = _data;
			}
		}
		catch
		{
			Debug.LogError("Load LoadPlayerMineData Error!!");
		}
	}
		
	// Utility Save Load Function
	protected void SaveUtilityData()
	{	
		// Only the engine, burst tank and flash light levels are stored, the same three that
		// onDataReset sets.
		UtilityData _gameData = new UtilityData();
						
		_gameData.EngineLevel = GameDataManager.EngineLevel;
		_gameData.BurstTankLevel = GameDataManager.BurstTankLevel;
		_gameData.FlashLightLevel = GameDataManager.FlashLightLevel;
			
		m_data[UTILITY_SAVE_DATA] = JsonMapper.ToJson(_gameData);
	}
	
	protected void LoadUtilityData()
	{	
		try
		{
			string _saveGameData = m_data[UTILITY_SAVE_DATA];
			UtilityData _gameData = JsonMapper.ToObject<UtilityData>(_saveGameData);
				
			if(_gameData != null)
			{
				GameDataManager.EngineLevel = _gameData.EngineLevel;
				GameDataManager.BurstTankLevel = _gameData.BurstTankLevel;
				GameDataManager.FlashLightLevel = _gameData.FlashLightLevel;
			}
		}
		catch
		{   
			Debug.LogError("Load LoadUtilityData Error!!");
		}
	}
			
	// Fish collection Item Save
	protected void SaveFishCollectionData()
	{	
		// Fish Counting
		FishCollectionData _gameData = GameDataManager.getFishKillData();
		
		m_data[FISH_COLLECTION_SAVE_DATA] = JsonMapper.ToJson(_gameData);
	}
	
	/// <summary>
	/// Goes through setFishKillData; the migration blocks convert older fish sections into this
	/// type through FishCollectionData.Migrate first.
	/// </summary>
	protected void LoadFishCollectionData()
	{	
		try
		{
			// Fish Counting
			string _saveGameData = m_data[FISH_COLLECTION_SAVE_DATA];
			FishCollectionData _gameData = JsonMapper.ToObject<FishCollectionData>(_saveGameData);
					
			if(_gameData != null)
			{
				GameDataManager.setFishKillData(_gameData);
			}
		}
		catch
		{
			Debug.LogError("Load LoadFishCollectionData Error!!");
		}
	}
	
	// Tutorial
	protected void SaveTutorialData()
	{	
		m_data[TUTORIAL_SAVE_DATA] = JsonMapper.ToJson(GameDataManager.TutorialDataList);
	}
	
	/// <summary>
	/// As with mines, the parsed list replaces the tutorial list wholesale.
	/// </summary>
	protected void LoadTutorialData()
	{	
		try
		{
			string _saveGameData = m_data[TUTORIAL_SAVE_DATA];
			List<TutorialData> _data = JsonMapper.ToObject<List<TutorialData>>(_saveGameData);
				
			if(_data != null)
			{
				GameDataManager.TutorialDataList = _data;
			}
		}
		catch
		{
			Debug.LogError("Load LoadTutorialData Error!!");
		}
	}
						
	// Game Map
	protected void SaveGameMapData()
	{	
		m_data[GAME_MAP_SAVE_DATA] = JsonMapper.ToJson(GameDataManager.GameMapDataList);
	}
	
	/// <summary>
	/// The migration blocks convert older element types or clear high scores in this section before
	/// it is read here.
	/// </summary>
	protected void LoadGameMapData()
	{	
		try
		{
			string _saveGameData = m_data[GAME_MAP_SAVE_DATA];
			List<GameMapData> _data = JsonMapper.ToObject<List<GameMapData>>(_saveGameData);
				
			if(_data != null)
			{
				GameDataManager.setGameMapData(_data);
			}
		}
		catch(Exception e)
		{
			Debug.LogError("Load LoadGameMapData Error!! - " + e.Message);
		}
	}
			
	// Mission
	protected void SaveMissionData()
	{	
		MissionSaveData _gameData = new MissionSaveData();
			
		_gameData.DailyMissionSave = GameDataManager.Mission.DailyMissionData;
		_gameData.CoralBayMissionSave = GameDataManager.Mission.CoralBayMission;
		_gameData.HazardMissionSave = GameDataManager.Mission.HazardMission;
		_gameData.FrozenMissionSave = GameDataManager.Mission.FrozenMission;
		_gameData.BlueholeMissionSave = GameDataManager.Mission.BlueholeMission;
		_gameData.JourneyMissionSave = GameDataManager.Mission.JourneyMission;
			
		m_data[GAME_MISSION_SAVE_DATA] = JsonMapper.ToJson(_gameData);
	}
	
	/// <summary>
	/// Each of the six mission groups is applied only when present. A group that is null in the
	/// save keeps the manager's current value, so a save lacking a newer group still loads the
	/// others.
	/// </summary>
	protected void LoadMissionData()
	{	
		try
		{
			string _saveGameData = m_data[GAME_MISSION_SAVE_DATA];
			MissionSaveData _gameData = JsonMapper.ToObject<MissionSaveData>(_saveGameData);
				
			if(_gameData != null)
			{
				if(_gameData.DailyMissionSave != null)
				{
					GameDataManager.Mission.DailyMissionData = _gameData.DailyMissionSave;
				}
				
				if(_gameData.CoralBayMissionSave != null)
				{
					GameDataManager.Mission.CoralBayMission = _gameData.CoralBayMissionSave;
				}
				
				if(_gameData.HazardMissionSave != null)
				{
					GameDataManager.Mission.HazardMission = _gameData.HazardMissionSave;
				}
				
				if(_gameData.FrozenMissionSave != null)
				{
					GameDataManager.Mission.FrozenMission =  _gameData.FrozenMissionSave;
				}
				
				if(_gameData.BlueholeMissionSave != null)
				{
					GameDataManager.Mission.BlueholeMission = _gameData.BlueholeMissionSave;
				}
				
				if(_gameData.JourneyMissionSave != null)
				{
					GameDataManager.Mission.JourneyMission = _gameData.JourneyMissionSave;
				}
			}
		}
		catch
		{
			Debug.LogError("Load LoadMissionData Error!!");
		}
	}
	
	// Player Life Save
	protected void SavePlayerLifeData()
	{	
		m_data[PLAYER_LIFE_SAVE_DATA] = JsonMapper.ToJson(GameDataManager.PlayerGameLife);
	}
	
	/// <summary>
	/// The whole life object is replaced, so life counts come only from the save once this section
	/// parses.
	/// </summary>
	protected void LoadPlayerLifeData()
	{	
		try
		{
			string _saveGameData = m_data[PLAYER_LIFE_SAVE_DATA];
			PlayerLifeData _data = JsonMapper.ToObject<PlayerLifeData>(_saveGameData);
				
			if(_data != null)
			{
				GameDataManager.PlayerGameLife = _data;
			}
		}
		catch
		{
			Debug.LogError("Load LoadPlayerLifeData Error!!");
		}
	}
		
	// Game Last Record
	protected void SaveGameLastRecordData()
	{	
		
		m_data[GAME_LAST_RECORD_DATA] = JsonMapper.ToJson(GameDataManager.LastSaveRecord);
	}
	
	/// <summary>
	/// Besides restoring the record, the last map and power type played are copied into GameSystem;
	/// this replaces the NONE power type set by onDataReset or enumerator_LoadNewData.
	/// </summary>
	protected void LoadGameLastRecordData()
	{	
		try
		{
			string _saveGameData = m_data[GAME_LAST_RECORD_DATA];
			LastSaveRecordData _data = JsonMapper.ToObject<LastSaveRecordData>(_saveGameData);
				
			if(_data != null)
			{
				GameDataManager.LastSaveRecord = _data;
				GameSystem.Instance.m_fishMap = GameDataManager.LastSaveRecord.LastGameMapPlayed;
				GameSystem.Instance.PowerType = GameDataManager.LastSaveRecord.LastPowerTypePlayed;
			}
		}
		catch
		{
			Debug.LogError("Load LoadGameLastRecordData Error!!");
		}
	}
	
	
	protected void SavePlayerCardData()
	{
		m_data[PLAYER_CARD_DATA] = JsonMapper.ToJson(MonoSingleton<CardSystem>.Instance.getSaveData());
	}
	
	/// <summary>
	/// Unlike the other loaders there is no null check; the parse result goes straight to
	/// setCardSaveData.
	/// </summary>
	protected void LoadPlayerCardData()
	{
		try
		{
			string _saveGameData = m_data[PLAYER_CARD_DATA];
			CardSaveData _data = JsonMapper.ToObject<CardSaveData>(_saveGameData);
			MonoSingleton<CardSystem>.Instance.setCardSaveData(_data);
		}
		catch(Exception e)
		{
			Debug.LogError(e.Message);
		}
	}
	
	protected void SaveJourneyData()
	{
		m_data[PLAYER_JOURNEY_DATA] = MonoSingleton<JourneySystem>.Instance.getData();
	}
	
	/// <summary>
	/// The journey section is a raw string, not wrapped by JsonMapper. Empty strings, which Init
	/// and the migration blocks put in, are skipped, so JourneySystem keeps its reset state.
	/// </summary>
	protected void LoadJourneyData()
	{
		try
		{
			string _saveGameData = m_data[PLAYER_JOURNEY_DATA];
			if(!string.IsNullOrEmpty(_saveGameData))
			{
                MonoSingleton<JourneySystem>.Instance.setData(_saveGameData);
			}
		}
		catch
		{
			Debug.LogError("Load LoadJourneyData Error!!");
		}
	}
	
	protected void SaveLimitedTimeOfferData()
    {
        m_data[PLAYER_LIMIT_OFFER_DATA] = JsonMapper.ToJson(MonoSingleton<ShopSystem>.Instance.OfferData);
    }
	
	/// <summary>
	/// Empty strings are skipped here as well; a non-empty one is parsed as LimitedOfferData.
	/// </summary>
	protected void LoadLimitedTimeOfferData()
    {
        try
        {
			string _saveGameData = m_data[PLAYER_LIMIT_OFFER_DATA];
			if(!string.IsNullOrEmpty(_saveGameData))
			{
				LimitedOfferData _data = JsonMapper.ToObject<LimitedOfferData>(_saveGameData);
				MonoSingleton<ShopSystem>.Instance.setLimitedTimeData(_data);
			}
        }
        catch
        {
            Debug.LogError("Load LimitedTimeOfferData Error!!");
        }
    }
	
	/// <summary>
	/// Rewrites old sections inside m_data to the current layout. A missing version key logs a
	/// warning and stops, without calling resetRateUs. Version "5" does nothing. Every other value
	/// runs the switch and then resetRateUs, including unrecognized ones. The version entry is not
	/// changed here, so the same stored string migrates again on each load until a save writes "5".
	/// </summary>
	protected void checkVersionDataIntegrity()
	{		
		if(!m_data.ContainsKey(GAME_VERSION_NUMBER))
		{
			Debug.LogWarning("Game Version Number Error!");
			return;
		}
				
		if(!m_data[GAME_VERSION_NUMBER].Equals("5"))
		{
			Debug.LogWarning(string.Format("Running update version from {0} to {1}",m_data[GAME_VERSION_NUMBER],"5"));
						
			switch(m_data[GAME_VERSION_NUMBER])
			{
			// Each step parses one section as its older type, copies the fields into the current
			// type and writes it back. Each step has its own try, so a failed step leaves that
			// section unchanged and the following steps still run.
			case "0.9.0":
				try
				{
					string _utilSaveGameData = m_data[UTILITY_SAVE_DATA];
					UtilityDataV090 _utilData = JsonMapper.ToObject<UtilityDataV090>(_utilSaveGameData);
					UtilityData _gameData = new UtilityData();
					
					if(_utilData != null)
					{
						_gameData.EngineLevel = _utilData.EngineLevel;
						_gameData.BurstTankLevel = _utilData.BurstTankLevel;
						_gameData.FlashLightLevel = _utilData.FlashLightLevel;
						m_data[UTILITY_SAVE_DATA] = JsonMapper.ToJson(_gameData);
					}				
				}
				catch
				{
					Debug.LogError("Load LoadUtilityData Error!!");
				}
				
				// Save Data Integrity check
				try
				{
					string _saveGameData = m_data[PLAYER_SAVE_DATA];
					GameDataV090 _gameData = JsonMapper.ToObject<GameDataV090>(_saveGameData);
					GameData _saveData = new GameData();
				
					if(_gameData != null)
					{
							// Fields the older type lacks get fixed values: no free refills and
							// ghost off.
							_saveData.PlayerGoldBank = _gameData.PlayerGoldBank; // gold
							_saveData.PlayerGemBank = _gameData.PlayerGemBank; // gem
							_saveData.PlayerPremiumDoubleCoin = _gameData.PlayerPremiumDoubleCoin; // premiumCoin
							_saveData.PlayerQuestCount = _gameData.PlayerQuestCount;
							_saveData.PlayerMissionCount = _gameData.PlayerMissionCount;
							_saveData.FreeRefillCount = 0;
							_saveData.Ghost = false; // ghost
						
						m_data[PLAYER_SAVE_DATA] = JsonMapper.ToJson(_saveData);
					}
				}
				catch
				{
					Debug.LogError("Load LoadPlayerData Error!!");
				}
				
				// Player Life Data
				try
				{
					string _saveGameData = m_data[PLAYER_LIFE_SAVE_DATA];
					PlayerLifeData _data = JsonMapper.ToObject<PlayerLifeData>(_saveGameData);
						
					if(_data != null)
					{						
						// Only a stored maximum of 8 becomes 10; every other value is written back
						// unchanged.
						if(_data.MaxNumberOfLife == 8)
						{
							_data.MaxNumberOfLife = 10;
						}
						m_data[PLAYER_LIFE_SAVE_DATA] = JsonMapper.ToJson(_data);
					}
				}
				catch
				{
					Debug.LogError("Converting PlayerLifeData Error!!");
				}
				
				// Game Map Data
				try
				{
					string _saveGameData = m_data[GAME_MAP_SAVE_DATA];
					List<GameMapDataV124> _dataPre = JsonMapper.ToObject<List<GameMapDataV124>>(_saveGameData);
					List<GameMapData> _data = new List<GameMapData>();
	
					if(_dataPre != null)
					{
						for(int _index = 0; _index < _dataPre.Count; ++_index)
						{
							// Each old map entry goes through the GameMapData constructor, keeping
							// list order.
							GameMapData _setData = new GameMapData(_dataPre[_index]);
							_data.Add(_setData);
						}
						
						m_data[GAME_MAP_SAVE_DATA] = JsonMapper.ToJson(_data);
					}
				}
				catch
				{
					Debug.LogError("Converting GameMapData Error!!");
				}
						
				try
				{
					// The stored card section is not converted. setCheckGiveFreeCards runs, and
					// CardSystem's current data then overwrites the section.
					MonoSingleton<CardSystem>.Instance.setCheckGiveFreeCards();
					m_data[PLAYER_CARD_DATA] = JsonMapper.ToJson(MonoSingleton<CardSystem>.Instance.getSaveData());
				}
				catch
				{
					Debug.LogError("Converting CardSaveData Error!!");
				}
				
				// Free Gold Data Integrity check
				try
				{
					string _saveGameData = m_data[PLAYER_FREE_GOLD];
					FreeGoldData _gameData = JsonMapper.ToObject<FreeGoldData>(_saveGameData);
				
					if(_gameData != null)
					{
						// The friend count is zeroed; every other free gold field is written back
						// as parsed.
						_gameData.facebookFriendCount = 0;
						m_data[PLAYER_FREE_GOLD] = JsonMapper.ToJson(_gameData);
					}
				}
				catch
				{
					Debug.LogError("Free Gold Data Error!!!");
				}
				
				// An empty journey section makes LoadJourneyData skip it, so JourneySystem keeps
				// its reset state.
				m_data.Add(PLAYER_JOURNEY_DATA,string.Empty);
				
				try
				{
					string _saveGameData = m_data[FISH_COLLECTION_SAVE_DATA];
					FishCollectionDataV310 _fishData = JsonMapper.ToObject<FishCollectionDataV310>(_saveGameData);
					FishCollectionData _gameData = new FishCollectionData();
		
					if(_fishData != null)
					{
						_gameData.Migrate(_fishData);
						m_data[FISH_COLLECTION_SAVE_DATA] = JsonMapper.ToJson(_gameData);
					}
					
				}
				catch
				{
					Debug.LogError("FISH_COLLECTION_SAVE_DATA Error!!");
				}
				
				// The master hunter flag is only ever set here, never cleared. Example: level "20"
				// sets it, while "19" or unparseable text leaves it as it was.
				int _level = 1;
				if(int.TryParse(m_data[PLAYER_LEVEL_DATA],out _level))
				{
					if(_level >= 20)
					{
						GameSystem.Instance.m_holdMasterHunter = true;
					}
				}
				
				try
				{
					// The shop adjusts its offers first, and its resulting OfferData replaces the
					// stored section.
					MonoSingleton<ShopSystem>.Instance.updateLimitedTimeOfferFromOldPlayer();
					m_data[PLAYER_LIMIT_OFFER_DATA] = JsonMapper.ToJson(MonoSingleton<ShopSystem>.Instance.OfferData);
				}
				catch
				{
					Debug.LogError("LIMITED_TIME_DATA Error!");
				}
				
				break;
			// Same steps as the case above, except the utility step; player data comes from
			// GameDataV103.
			case "1.0.0":
			case "1.0.1":
			case "1.0.2":
			case "1.0.3":
				// Save Data Integrity check
				try
				{
					string _saveGameData = m_data[PLAYER_SAVE_DATA];
					GameDataV103 _gameData = JsonMapper.ToObject<GameDataV103>(_saveGameData);
					GameData _saveData = new GameData();
				
					if(_gameData != null)
					{
							_saveData.PlayerGoldBank = _gameData.PlayerGoldBank; // gold
							_saveData.PlayerGemBank = _gameData.PlayerGemBank; // gem
							_saveData.PlayerPremiumDoubleCoin = _gameData.PlayerPremiumDoubleCoin; // premiumCoin
							_saveData.PlayerQuestCount = _gameData.PlayerQuestCount;
							_saveData.PlayerMissionCount = _gameData.PlayerMissionCount;
							_saveData.FreeRefillCount = 0;
							_saveData.Ghost = false; // ghost
						
						m_data[PLAYER_SAVE_DATA] = JsonMapper.ToJson(_saveData);
					}
				}
				catch
				{
					Debug.LogError("Load LoadPlayerData Error!!");
				}
				
				// Player Life Data
				try
				{
					string _saveGameData = m_data[PLAYER_LIFE_SAVE_DATA];
					PlayerLifeData _data = JsonMapper.ToObject<PlayerLifeData>(_saveGameData);
						
					if(_data != null)
					{						
						if(_data.MaxNumberOfLife == 8)
						{
							_data.MaxNumberOfLife = 10;
						}
						m_data[PLAYER_LIFE_SAVE_DATA] = JsonMapper.ToJson(_data);
					}
				}
				catch
				{
					Debug.LogError("Converting PlayerLifeData Error!!");
				}
				
				// Game Map Data
				try
				{
					string _saveGameData = m_data[GAME_MAP_SAVE_DATA];
					List<GameMapDataV124> _dataPre = JsonMapper.ToObject<List<GameMapDataV124>>(_saveGameData);
					List<GameMapData> _data = new List<GameMapData>();
	
					if(_dataPre != null)
					{
						for(int _index = 0; _index < _dataPre.Count; ++_index)
						{
							GameMapData _setData = new GameMapData(_dataPre[_index]);
							_data.Add(_setData);
						}
						
						m_data[GAME_MAP_SAVE_DATA] = JsonMapper.ToJson(_data);
					}
				}
				catch
				{
					Debug.LogError("Converting GameMapData Error!!");
				}
						
				try
				{
					MonoSingleton<CardSystem>.Instance.setCheckGiveFreeCards();
					m_data[PLAYER_CARD_DATA] = JsonMapper.ToJson(MonoSingleton<CardSystem>.Instance.getSaveData());
				}
				catch
				{
					Debug.LogError("Converting CardSaveData Error!!");
				}
				
				// Free Gold Data Integrity check
				try
				{
					string _saveGameData = m_data[PLAYER_FREE_GOLD];
					FreeGoldData _gameData = JsonMapper.ToObject<FreeGoldData>(_saveGameData);
				
					if(_gameData != null)
					{
						_gameData.facebookFriendCount = 0;
						m_data[PLAYER_FREE_GOLD] = JsonMapper.ToJson(_gameData);
					}
				}
				catch
				{
					Debug.LogError("Free Gold Data Error!!!");
				}
				
				m_data.Add(PLAYER_JOURNEY_DATA,string.Empty);
				
				try
				{
					string _saveGameData = m_data[FISH_COLLECTION_SAVE_DATA];
					FishCollectionDataV310 _fishData = JsonMapper.ToObject<FishCollectionDataV310>(_saveGameData);
					FishCollectionData _gameData = new FishCollectionData();
		
					if(_fishData != null)
					{
						_gameData.Migrate(_fishData);
						m_data[FISH_COLLECTION_SAVE_DATA] = JsonMapper.ToJson(_gameData);
					}
					
				}
				catch
				{
					Debug.LogError("FISH_COLLECTION_SAVE_DATA Error!!");
				}
				
				int _level311 = 1;
				if(int.TryParse(m_data[PLAYER_LEVEL_DATA],out _level311))
				{
					if(_level311 >= 20)
					{
						GameSystem.Instance.m_holdMasterHunter = true;
					}
				}
				
				try
				{
					MonoSingleton<ShopSystem>.Instance.updateLimitedTimeOfferFromOldPlayer();
					m_data[PLAYER_LIMIT_OFFER_DATA] = JsonMapper.ToJson(MonoSingleton<ShopSystem>.Instance.OfferData);
				}
				catch
				{
					Debug.LogError("LIMITED_TIME_DATA Error!");
				}
				
				break;	
			// The player data type here carries FreeRefillCount, so the count is kept instead of
			// zeroed.
			case "1.1.0":
			case "1.2.0":
			case "1.2.1":
				// Save Data Integrity check
				try
				{
					string _saveGameData = m_data[PLAYER_SAVE_DATA];
					GameDataV211 _gameData = JsonMapper.ToObject<GameDataV211>(_saveGameData);
					GameData _saveData = new GameData();
				
					if(_gameData != null)
					{
							_saveData.PlayerGoldBank = _gameData.PlayerGoldBank; // gold
							_saveData.PlayerGemBank = _gameData.PlayerGemBank; // gem
							_saveData.PlayerPremiumDoubleCoin = _gameData.PlayerPremiumDoubleCoin; // premiumCoin
							_saveData.PlayerQuestCount = _gameData.PlayerQuestCount;
							_saveData.PlayerMissionCount = _gameData.PlayerMissionCount;
							_saveData.FreeRefillCount = _gameData.FreeRefillCount;
							_saveData.Ghost = false; // ghost
						
						m_data[PLAYER_SAVE_DATA] = JsonMapper.ToJson(_saveData);
					}
				}
				catch
				{
					Debug.LogError("Load LoadPlayerData Error!!");
				}
				
				// Player Life Data
				try
				{
					string _saveGameData = m_data[PLAYER_LIFE_SAVE_DATA];
					PlayerLifeData _data = JsonMapper.ToObject<PlayerLifeData>(_saveGameData);
						
					if(_data != null)
					{						
						if(_data.MaxNumberOfLife == 8)
						{
							_data.MaxNumberOfLife = 10;
						}
						m_data[PLAYER_LIFE_SAVE_DATA] = JsonMapper.ToJson(_data);
					}
				}
				catch
				{
					Debug.LogError("Converting PlayerLifeData Error!!");
				}
				
				// Game Map Data
				try
				{
					string _saveGameData = m_data[GAME_MAP_SAVE_DATA];
					List<GameMapDataV124> _dataPre = JsonMapper.ToObject<List<GameMapDataV124>>(_saveGameData);
					List<GameMapData> _data = new List<GameMapData>();
	
					if(_dataPre != null)
					{
						for(int _index = 0; _index < _dataPre.Count; ++_index)
						{
							GameMapData _setData = new GameMapData(_dataPre[_index]);
							_data.Add(_setData);
						}
						
						m_data[GAME_MAP_SAVE_DATA] = JsonMapper.ToJson(_data);
					}
				}
				catch
				{
					Debug.LogError("Converting GameMapData Error!!");
				}
						
				try
				{
					MonoSingleton<CardSystem>.Instance.setCheckGiveFreeCards();
					m_data[PLAYER_CARD_DATA] = JsonMapper.ToJson(MonoSingleton<CardSystem>.Instance.getSaveData());
				}
				catch
				{
					Debug.LogError("Converting CardSaveData Error!!");
				}
				
				// Free Gold Data Integrity check
				try
				{
					string _saveGameData = m_data[PLAYER_FREE_GOLD];
					FreeGoldData _gameData = JsonMapper.ToObject<FreeGoldData>(_saveGameData);
				
					if(_gameData != null)
					{
						_gameData.facebookFriendCount = 0;
						m_data[PLAYER_FREE_GOLD] = JsonMapper.ToJson(_gameData);
					}
				}
				catch
				{
					Debug.LogError("Free Gold Data Error!!!");
				}
				
				m_data.Add(PLAYER_JOURNEY_DATA,string.Empty);
				
				try
				{
					string _saveGameData = m_data[FISH_COLLECTION_SAVE_DATA];
					FishCollectionDataV310 _fishData = JsonMapper.ToObject<FishCollectionDataV310>(_saveGameData);
					FishCollectionData _gameData = new FishCollectionData();
		
					if(_fishData != null)
					{
						_gameData.Migrate(_fishData);
						m_data[FISH_COLLECTION_SAVE_DATA] = JsonMapper.ToJson(_gameData);
					}
					
				}
				catch
				{
					Debug.LogError("FISH_COLLECTION_SAVE_DATA Error!!");
				}
				
				int _level312 = 1;
				if(int.TryParse(m_data[PLAYER_LEVEL_DATA],out _level312))
				{
					if(_level312 >= 20)
					{
						GameSystem.Instance.m_holdMasterHunter = true;
					}
				}
				
				try
				{
					MonoSingleton<ShopSystem>.Instance.updateLimitedTimeOfferFromOldPlayer();
					m_data[PLAYER_LIMIT_OFFER_DATA] = JsonMapper.ToJson(MonoSingleton<ShopSystem>.Instance.OfferData);
				}
				catch
				{
					Debug.LogError("LIMITED_TIME_DATA Error!");
				}
				
				break;	
			// Compared with the cases above, the life conversion and the journey entry are left
			// out.
			case "1.2.2":
			case "1.2.3":
			case "1.2.4":
				// Save Data Integrity check
				try
				{
					string _saveGameData = m_data[PLAYER_SAVE_DATA];
					GameDataV211 _gameData = JsonMapper.ToObject<GameDataV211>(_saveGameData);
					GameData _saveData = new GameData();
				
					if(_gameData != null)
					{
							_saveData.PlayerGoldBank = _gameData.PlayerGoldBank; // gold
							_saveData.PlayerGemBank = _gameData.PlayerGemBank; // gem
							_saveData.PlayerPremiumDoubleCoin = _gameData.PlayerPremiumDoubleCoin; // premiumCoin
							_saveData.PlayerQuestCount = _gameData.PlayerQuestCount;
							_saveData.PlayerMissionCount = _gameData.PlayerMissionCount;
							_saveData.FreeRefillCount = _gameData.FreeRefillCount;
							_saveData.Ghost = false; // ghost
						
						m_data[PLAYER_SAVE_DATA] = JsonMapper.ToJson(_saveData);
					}
				}
				catch
				{
					Debug.LogError("Load LoadPlayerData Error!!");
				}

				// Game Map Data
				try
				{
					string _saveGameData = m_data[GAME_MAP_SAVE_DATA];
					List<GameMapDataV124> _dataPre = JsonMapper.ToObject<List<GameMapDataV124>>(_saveGameData);
					List<GameMapData> _data = new List<GameMapData>();
	
					if(_dataPre != null)
					{
						for(int _index = 0; _index < _dataPre.Count; ++_index)
						{
							GameMapData _setData = new GameMapData(_dataPre[_index]);
							_data.Add(_setData);
						}
						
						m_data[GAME_MAP_SAVE_DATA] = JsonMapper.ToJson(_data);
					}
				}
				catch
				{
					Debug.LogError("Converting GameMapData Error!!");
				}
						
				try
				{
					MonoSingleton<CardSystem>.Instance.setCheckGiveFreeCards();
					m_data[PLAYER_CARD_DATA] = JsonMapper.ToJson(MonoSingleton<CardSystem>.Instance.getSaveData());
				}
				catch
				{
					Debug.LogError("Converting CardSaveData Error!!");
				}
				
				// Free Gold Data Integrity check
				try
				{
					string _saveGameData = m_data[PLAYER_FREE_GOLD];
					FreeGoldData _gameData = JsonMapper.ToObject<FreeGoldData>(_saveGameData);
				
					if(_gameData != null)
					{
						_gameData.facebookFriendCount = 0;
						m_data[PLAYER_FREE_GOLD] = JsonMapper.ToJson(_gameData);
					}
				}
				catch
				{
					Debug.LogError("Free Gold Data Error!!!");
				}
								
				try
				{
					string _saveGameData = m_data[FISH_COLLECTION_SAVE_DATA];
					FishCollectionDataV310 _fishData = JsonMapper.ToObject<FishCollectionDataV310>(_saveGameData);
					FishCollectionData _gameData = new FishCollectionData();
		
					if(_fishData != null)
					{
						_gameData.Migrate(_fishData);
						m_data[FISH_COLLECTION_SAVE_DATA] = JsonMapper.ToJson(_gameData);
					}
					
				}
				catch
				{
					Debug.LogError("FISH_COLLECTION_SAVE_DATA Error!!");
				}
				
				int _level313 = 1;
				if(int.TryParse(m_data[PLAYER_LEVEL_DATA],out _level313))
				{
					if(_level313 >= 20)
					{
						GameSystem.Instance.m_holdMasterHunter = true;
					}
				}
				
				try
				{
					MonoSingleton<ShopSystem>.Instance.updateLimitedTimeOfferFromOldPlayer();
					m_data[PLAYER_LIMIT_OFFER_DATA] = JsonMapper.ToJson(MonoSingleton<ShopSystem>.Instance.OfferData);
				}
				catch
				{
					Debug.LogError("LIMITED_TIME_DATA Error!");
				}
				
				break;
			
			// Map entries come from GameMapDataV200, and cards are converted from CardSaveDataV210
			// through CardSystem before being serialized again.
			case "2.0.0":
				// Save Data Integrity check
				try
				{
					string _saveGameData = m_data[PLAYER_SAVE_DATA];
					GameDataV211 _gameData = JsonMapper.ToObject<GameDataV211>(_saveGameData);
					GameData _saveData = new GameData();
				
					if(_gameData != null)
					{
						_saveData.PlayerGoldBank = _gameData.PlayerGoldBank; // gold
						_saveData.PlayerGemBank = _gameData.PlayerGemBank; // gem
						_saveData.PlayerPremiumDoubleCoin = _gameData.PlayerPremiumDoubleCoin; // premiumCoin
						_saveData.PlayerQuestCount = _gameData.PlayerQuestCount;
						_saveData.PlayerMissionCount = _gameData.PlayerMissionCount;
						_saveData.FreeRefillCount = _gameData.FreeRefillCount;
						_saveData.Ghost = false; // ghost
						
						m_data[PLAYER_SAVE_DATA] = JsonMapper.ToJson(_saveData);
					}
				}
				catch
				{
					Debug.LogError("Load LoadPlayerData Error!!");
				}

				// Game Map Data
				try
				{
					string _saveGameData = m_data[GAME_MAP_SAVE_DATA];
					List<GameMapDataV200> _dataPre = JsonMapper.ToObject<List<GameMapDataV200>>(_saveGameData);
					List<GameMapData> _data = new List<GameMapData>();
	
					if(_dataPre != null)
					{
						for(int _index = 0; _index < _dataPre.Count; ++_index)
						{
							GameMapData _setData = new GameMapData(_dataPre[_index]);
							_data.Add(_setData);
						}
						
						m_data[GAME_MAP_SAVE_DATA] = JsonMapper.ToJson(_data);
					}
				}
				catch
				{
					Debug.LogError("Converting GameMapData Error!!");
				}

				// Mission Card Integrity check
				try
				{
					string _cardSaveDataString = m_data[PLAYER_CARD_DATA];
					CardSaveDataV210 _cardSaveData = JsonMapper.ToObject<CardSaveDataV210>(_cardSaveDataString);

					if(_cardSaveData != null)
					{
						MonoSingleton<CardSystem>.Instance.setCardSaveData(_cardSaveData);
						m_data[PLAYER_CARD_DATA] = JsonMapper.ToJson(MonoSingleton<CardSystem>.Instance.getSaveData());
					}
				}
				catch
				{
					Debug.LogError("Converting PLAYER_CARD_DATA Error!!");
				}
				
				// Free Gold Data Integrity check
				try
				{
					string _saveGameData = m_data[PLAYER_FREE_GOLD];
					FreeGoldData _gameData = JsonMapper.ToObject<FreeGoldData>(_saveGameData);
				
					if(_gameData != null)
					{
						_gameData.facebookFriendCount = 0;
						m_data[PLAYER_FREE_GOLD] = JsonMapper.ToJson(_gameData);
					}
				}
				catch
				{
					Debug.LogError("Free Gold Data Error!!!");
				}
				
			    m_data.Add(PLAYER_JOURNEY_DATA,string.Empty);
				
				try
				{
					string _saveGameData = m_data[FISH_COLLECTION_SAVE_DATA];
					FishCollectionDataV310 _fishData = JsonMapper.ToObject<FishCollectionDataV310>(_saveGameData);
					FishCollectionData _gameData = new FishCollectionData();
		
					if(_fishData != null)
					{
						_gameData.Migrate(_fishData);
						m_data[FISH_COLLECTION_SAVE_DATA] = JsonMapper.ToJson(_gameData);
					}
					
				}
				catch
				{
					Debug.LogError("FISH_COLLECTION_SAVE_DATA Error!!");
				}
				
				int _level320 = 1;
				if(int.TryParse(m_data[PLAYER_LEVEL_DATA],out _level320))
				{
					if(_level320 >= 20)
					{
						GameSystem.Instance.m_holdMasterHunter = true;
					}
				}
				
				try
				{
					MonoSingleton<ShopSystem>.Instance.updateLimitedTimeOfferFromOldPlayer();
					m_data[PLAYER_LIMIT_OFFER_DATA] = JsonMapper.ToJson(MonoSingleton<ShopSystem>.Instance.OfferData);
				}
				catch
				{
					Debug.LogError("LIMITED_TIME_DATA Error!");
				}
				
				break;
			// Map entries are already the current type here; only their high scores are cleared.
			case "2.0.1":
				// Save Data Integrity check
				try
				{
					string _saveGameData = m_data[PLAYER_SAVE_DATA];
					GameDataV211 _gameData = JsonMapper.ToObject<GameDataV211>(_saveGameData);
					GameData _saveData = new GameData();
				
					if(_gameData != null)
					{
						_saveData.PlayerGoldBank = _gameData.PlayerGoldBank; // gold
						_saveData.PlayerGemBank = _gameData.PlayerGemBank; // gem
						_saveData.PlayerPremiumDoubleCoin = _gameData.PlayerPremiumDoubleCoin; // premiumCoin
						_saveData.PlayerQuestCount = _gameData.PlayerQuestCount;
						_saveData.PlayerMissionCount = _gameData.PlayerMissionCount;
						_saveData.FreeRefillCount = _gameData.FreeRefillCount;
						_saveData.Ghost = false; // ghost						
						m_data[PLAYER_SAVE_DATA] = JsonMapper.ToJson(_saveData);
					}
				}
				catch
				{
					Debug.LogError("Load LoadPlayerData Error!!");
				}

				// Mission Card Integrity check
				try
				{
					string _cardSaveDataString = m_data[PLAYER_CARD_DATA];
					CardSaveDataV210 _cardSaveData = JsonMapper.ToObject<CardSaveDataV210>(_cardSaveDataString);

					if(_cardSaveData != null)
					{
						MonoSingleton<CardSystem>.Instance.setCardSaveData(_cardSaveData);
						m_data[PLAYER_CARD_DATA] = JsonMapper.ToJson(MonoSingleton<CardSystem>.Instance.getSaveData());
					}
				}
				catch
				{
					Debug.LogError("Converting PLAYER_CARD_DATA Error!!");
				}
				
				// Free Gold Data Integrity check
				try
				{
					string _saveGameData = m_data[PLAYER_FREE_GOLD];
					FreeGoldData _gameData = JsonMapper.ToObject<FreeGoldData>(_saveGameData);
				
					if(_gameData != null)
					{
						_gameData.facebookFriendCount = 0;
						m_data[PLAYER_FREE_GOLD] = JsonMapper.ToJson(_gameData);
					}
				}
				catch
				{
					Debug.LogError("Free Gold Data Error!!!");
				}

				try
				{
					string _saveGameData = m_data[GAME_MAP_SAVE_DATA];
					List<GameMapData> _data = JsonMapper.ToObject<List<GameMapData>>(_saveGameData);
	
					if(_data != null)
					{
						for(int _index = 0; _index < _data.Count; ++_index)
						{
							_data[_index].clearHighestScore();
						}
						
						m_data[GAME_MAP_SAVE_DATA] = JsonMapper.ToJson(_data);
					}
				}
				catch
				{
					Debug.LogError("Clear GameMapData  High Scores Error!!");
				}

				
			    m_data.Add(PLAYER_JOURNEY_DATA,string.Empty);
				
				try
				{
					string _saveGameData = m_data[FISH_COLLECTION_SAVE_DATA];
					FishCollectionDataV310 _fishData = JsonMapper.ToObject<FishCollectionDataV310>(_saveGameData);
					FishCollectionData _gameData = new FishCollectionData();
		
					if(_fishData != null)
					{
						_gameData.Migrate(_fishData);
						m_data[FISH_COLLECTION_SAVE_DATA] = JsonMapper.ToJson(_gameData);
					}
					
				}
				catch
				{
					Debug.LogError("FISH_COLLECTION_SAVE_DATA Error!!");
				}
				
				int _level402 = 1;
				if(int.TryParse(m_data[PLAYER_LEVEL_DATA],out _level402))
				{
					if(_level402 >= 20)
					{
						GameSystem.Instance.m_holdMasterHunter = true;
					}
				}
				
				try
				{
					MonoSingleton<ShopSystem>.Instance.updateLimitedTimeOfferFromOldPlayer();
					m_data[PLAYER_LIMIT_OFFER_DATA] = JsonMapper.ToJson(MonoSingleton<ShopSystem>.Instance.OfferData);
				}
				catch
				{
					Debug.LogError("LIMITED_TIME_DATA Error!");
				}
				
				break;
			// Same steps as the "2.0.1" case.
			case "2.1.0":
				// Save Data Integrity check
				try
				{
					string _saveGameData = m_data[PLAYER_SAVE_DATA];
					GameDataV211 _gameData = JsonMapper.ToObject<GameDataV211>(_saveGameData);
					GameData _saveData = new GameData();
				
					if(_gameData != null)
					{
						_saveData.PlayerGoldBank = _gameData.PlayerGoldBank; // gold
						_saveData.PlayerGemBank = _gameData.PlayerGemBank; // gem
						_saveData.PlayerPremiumDoubleCoin = _gameData.PlayerPremiumDoubleCoin; // premiumCoin
						_saveData.PlayerQuestCount = _gameData.PlayerQuestCount;
						_saveData.PlayerMissionCount = _gameData.PlayerMissionCount;
						_saveData.FreeRefillCount = _gameData.FreeRefillCount;
						_saveData.Ghost = false; // ghost						
						m_data[PLAYER_SAVE_DATA] = JsonMapper.ToJson(_saveData);
					}
				}
				catch
				{
					Debug.LogError("Load LoadPlayerData Error!!");
				}
				
				// Mission Card Integrity check
				try
				{
					string _cardSaveDataString = m_data[PLAYER_CARD_DATA];
					CardSaveDataV210 _cardSaveData = JsonMapper.ToObject<CardSaveDataV210>(_cardSaveDataString);

					if(_cardSaveData != null)
					{
						MonoSingleton<CardSystem>.Instance.setCardSaveData(_cardSaveData);
						m_data[PLAYER_CARD_DATA] = JsonMapper.ToJson(MonoSingleton<CardSystem>.Instance.getSaveData());
					}
				}
				catch
				{
					Debug.LogError("Converting PLAYER_CARD_DATA Error!!");
				}
				
				// Free Gold Data Integrity check
				try
				{
					string _saveGameData = m_data[PLAYER_FREE_GOLD];
					FreeGoldData _gameData = JsonMapper.ToObject<FreeGoldData>(_saveGameData);
				
					if(_gameData != null)
					{
						_gameData.facebookFriendCount = 0;
						m_data[PLAYER_FREE_GOLD] = JsonMapper.ToJson(_gameData);
					}
				}
				catch
				{
					Debug.LogError("Free Gold Data Error!!!");
				}

				try
				{
					string _saveGameData = m_data[GAME_MAP_SAVE_DATA];
					List<GameMapData> _data = JsonMapper.ToObject<List<GameMapData>>(_saveGameData);
	
					if(_data != null)
					{
						for(int _index = 0; _index < _data.Count; ++_index)
						{
							_data[_index].clearHighestScore();
						}
						
						m_data[GAME_MAP_SAVE_DATA] = JsonMapper.ToJson(_data);
					}
				}
				catch
				{
					Debug.LogError("Clear GameMapData  High Scores Error!!");
				}
				
			    m_data.Add(PLAYER_JOURNEY_DATA,string.Empty);
				
				try
				{
					string _saveGameData = m_data[FISH_COLLECTION_SAVE_DATA];
					FishCollectionDataV310 _fishData = JsonMapper.ToObject<FishCollectionDataV310>(_saveGameData);
					FishCollectionData _gameData = new FishCollectionData();
		
					if(_fishData != null)
					{
						_gameData.Migrate(_fishData);
						m_data[FISH_COLLECTION_SAVE_DATA] = JsonMapper.ToJson(_gameData);
					}
					
				}
				catch
				{
					Debug.LogError("FISH_COLLECTION_SAVE_DATA Error!!");
				}
				
				int _level410 = 1;
				if(int.TryParse(m_data[PLAYER_LEVEL_DATA],out _level410))
				{
					if(_level410 >= 20)
					{
						GameSystem.Instance.m_holdMasterHunter = true;
					}
				}
				
				try
				{
					MonoSingleton<ShopSystem>.Instance.updateLimitedTimeOfferFromOldPlayer();
					m_data[PLAYER_LIMIT_OFFER_DATA] = JsonMapper.ToJson(MonoSingleton<ShopSystem>.Instance.OfferData);
				}
				catch
				{
					Debug.LogError("LIMITED_TIME_DATA Error!");
				}
				
				break;
			// Compared with "2.1.0", the card and free gold steps are left out.
			case "2.1.1":
				// Save Data Integrity check
				try
				{
					string _saveGameData = m_data[PLAYER_SAVE_DATA];
					GameDataV211 _gameData = JsonMapper.ToObject<GameDataV211>(_saveGameData);
					GameData _saveData = new GameData();
				
					if(_gameData != null)
					{
						_saveData.PlayerGoldBank = _gameData.PlayerGoldBank; // gold
						_saveData.PlayerGemBank = _gameData.PlayerGemBank; // gem
						_saveData.PlayerPremiumDoubleCoin = _gameData.PlayerPremiumDoubleCoin; // premiumCoin
						_saveData.PlayerQuestCount = _gameData.PlayerQuestCount;
						_saveData.PlayerMissionCount = _gameData.PlayerMissionCount;
						_saveData.FreeRefillCount = _gameData.FreeRefillCount;
						_saveData.Ghost = false; // ghost						
						m_data[PLAYER_SAVE_DATA] = JsonMapper.ToJson(_saveData);
					}
				}
				catch
				{
					Debug.LogError("Load LoadPlayerData Error!!");
				}

				try
				{
					string _saveGameData = m_data[GAME_MAP_SAVE_DATA];
					List<GameMapData> _data = JsonMapper.ToObject<List<GameMapData>>(_saveGameData);
	
					if(_data != null)
					{
						for(int _index = 0; _index < _data.Count; ++_index)
						{
							_data[_index].clearHighestScore();
						}
						
						m_data[GAME_MAP_SAVE_DATA] = JsonMapper.ToJson(_data);
					}
				}
				catch
				{
					Debug.LogError("Clear GameMapData  High Scores Error!!");
				}
				
				m_data.Add(PLAYER_JOURNEY_DATA,string.Empty);
				
				try
				{
					string _saveGameData = m_data[FISH_COLLECTION_SAVE_DATA];
					FishCollectionDataV310 _fishData = JsonMapper.ToObject<FishCollectionDataV310>(_saveGameData);
					FishCollectionData _gameData = new FishCollectionData();
		
					if(_fishData != null)
					{
						_gameData.Migrate(_fishData);
						m_data[FISH_COLLECTION_SAVE_DATA] = JsonMapper.ToJson(_gameData);
					}
					
				}
				catch
				{
					Debug.LogError("FISH_COLLECTION_SAVE_DATA Error!!");
				}
				
				int _level420 = 1;
				if(int.TryParse(m_data[PLAYER_LEVEL_DATA],out _level420))
				{
					if(_level420 >= 20)
					{
						GameSystem.Instance.m_holdMasterHunter = true;
					}
				}
				
				try
				{
					MonoSingleton<ShopSystem>.Instance.updateLimitedTimeOfferFromOldPlayer();
					m_data[PLAYER_LIMIT_OFFER_DATA] = JsonMapper.ToJson(MonoSingleton<ShopSystem>.Instance.OfferData);
				}
				catch
				{
					Debug.LogError("LIMITED_TIME_DATA Error!");
				}
				
				break;
				
			// Only high scores, the journey entry, fish data, the master hunter flag and offers
			// are touched.
			case "2.2.0":
                // Game Map Data
				try
				{
					string _saveGameData = m_data[GAME_MAP_SAVE_DATA];
					List<GameMapData> _data = JsonMapper.ToObject<List<GameMapData>>(_saveGameData);
	
					if(_data != null)
					{
						for(int _index = 0; _index < _data.Count; ++_index)
						{
							_data[_index].clearHighestScore();
						}
						
						m_data[GAME_MAP_SAVE_DATA] = JsonMapper.ToJson(_data);
					}
				}
				catch
				{
					Debug.LogError("Clear GameMapData  High Scores Error!!");
				}
				
				m_data.Add(PLAYER_JOURNEY_DATA,string.Empty);
				
				try
				{
					string _saveGameData = m_data[FISH_COLLECTION_SAVE_DATA];
					FishCollectionDataV310 _fishData = JsonMapper.ToObject<FishCollectionDataV310>(_saveGameData);
					FishCollectionData _gameData = new FishCollectionData();
		
					if(_fishData != null)
					{
						_gameData.Migrate(_fishData);
						m_data[FISH_COLLECTION_SAVE_DATA] = JsonMapper.ToJson(_gameData);
					}
					
				}
				catch
				{
					Debug.LogError("FISH_COLLECTION_SAVE_DATA Error!!");
				}
				
				int _level500 = 1;
				if(int.TryParse(m_data[PLAYER_LEVEL_DATA],out _level500))
				{
					if(_level500 >= 20)
					{
						GameSystem.Instance.m_holdMasterHunter = true;
					}
				}
				
				try
				{
					MonoSingleton<ShopSystem>.Instance.updateLimitedTimeOfferFromOldPlayer();
					m_data[PLAYER_LIMIT_OFFER_DATA] = JsonMapper.ToJson(MonoSingleton<ShopSystem>.Instance.OfferData);
				}
				catch
				{
					Debug.LogError("LIMITED_TIME_DATA Error!");
				}
				
				break;
			// Map data is left as stored; only the journey entry, fish data, the master hunter
			// flag and offers change.
			case "2.3.0":
			case "2.3.1":
			case "2.3.2":
				m_data.Add(PLAYER_JOURNEY_DATA,string.Empty);
				
				try
				{
					string _saveGameData = m_data[FISH_COLLECTION_SAVE_DATA];
					FishCollectionDataV310 _fishData = JsonMapper.ToObject<FishCollectionDataV310>(_saveGameData);
					FishCollectionData _gameData = new FishCollectionData();
		
					if(_fishData != null)
					{
						_gameData.Migrate(_fishData);
						m_data[FISH_COLLECTION_SAVE_DATA] = JsonMapper.ToJson(_gameData);
					}
					
				}
				catch
				{
					Debug.LogError("FISH_COLLECTION_SAVE_DATA Error!!");
				}
				
				int _level230 = 1;
				if(int.TryParse(m_data[PLAYER_LEVEL_DATA],out _level230))
				{
					if(_level230 >= 20)
					{
						GameSystem.Instance.m_holdMasterHunter = true;
					}
				}
				
				try
				{
					MonoSingleton<ShopSystem>.Instance.updateLimitedTimeOfferFromOldPlayer();
					m_data[PLAYER_LIMIT_OFFER_DATA] = JsonMapper.ToJson(MonoSingleton<ShopSystem>.Instance.OfferData);
				}
				catch
				{
					Debug.LogError("LIMITED_TIME_DATA Error!");
				}
				
				break;
			// Only fish data, the master hunter flag and offers change.
			case "3.0.0":
			case "3.0.1":
			case "3.0.2":
			case "3.1.0":
				try
				{
					string _saveGameData = m_data[FISH_COLLECTION_SAVE_DATA];
					FishCollectionDataV310 _fishData = JsonMapper.ToObject<FishCollectionDataV310>(_saveGameData);
					FishCollectionData _gameData = new FishCollectionData();
		
					if(_fishData != null)
					{
						_gameData.Migrate(_fishData);
						m_data[FISH_COLLECTION_SAVE_DATA] = JsonMapper.ToJson(_gameData);
					}
					
				}
				catch
				{
					Debug.LogError("FISH_COLLECTION_SAVE_DATA Error!!");
				}
				
				int _level310 = 1;
				if(int.TryParse(m_data[PLAYER_LEVEL_DATA],out _level310))
				{
					if(_level310 >= 20)
					{
						GameSystem.Instance.m_holdMasterHunter = true;
					}
				}
				
				try
				{
					MonoSingleton<ShopSystem>.Instance.updateLimitedTimeOfferFromOldPlayer();
					m_data[PLAYER_LIMIT_OFFER_DATA] = JsonMapper.ToJson(MonoSingleton<ShopSystem>.Instance.OfferData);
				}
				catch
				{
					Debug.LogError("LIMITED_TIME_DATA Error!");
				}
				
				break;
			// These stacked labels share the block at "4": only the master hunter flag and the
			// offers are updated.
			case "3.2.0":
			case "3.2.1":
			case "3.2.2":
			case "3.2.3":
				
			case "3.3.0":
				
			case "3.4.0":
			case "3.4.1":
				
			case "4":
				int _level340 = 1;
				if(int.TryParse(m_data[PLAYER_LEVEL_DATA],out _level340))
				{
					if(_level340 >= 20)
					{
						GameSystem.Instance.m_holdMasterHunter = true;
					}

					Debug.Log("Master Hunter achieved? " + GameSystem.Instance.m_holdMasterHunter);
				}

				try
				{
					MonoSingleton<ShopSystem>.Instance.updateLimitedTimeOfferFromOldPlayer();
					m_data[PLAYER_LIMIT_OFFER_DATA] = JsonMapper.ToJson(MonoSingleton<ShopSystem>.Instance.OfferData);
				}
				catch
				{
					Debug.LogError("LIMITED_TIME_DATA Error!");
				}
				
				break;
			// An unrecognized version changes no section, but resetRateUs still runs after the
			// switch.
			default:
				break;
			}
			
			resetRateUs();
		}
	}
	
	/// <summary>
	/// Sets the integer under this key to 0. PlayerPrefs.Save then writes every pending PlayerPrefs
	/// change to disk, not only this one.
	/// </summary>
	private void resetRateUs()
	{
		PlayerPrefs.SetInt("R_U_Key", 0);
		PlayerPrefs.Save();
	}

}
