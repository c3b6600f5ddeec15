/*
 * A persistent singleton MonoBehaviour that survives scene loads and ties together scene
 * switching, saved progress, currency and the online score boards. Awake keeps the first instance.
 * Start brings up the service agents, the save system and the card and achievement systems.
 * StartLoadGameData then loads audio, shop and save data before m_isDataLoaded turns true.
 * LoadScene records the current and previous scene and the next scene name, and OnLevelLoaded uses
 * them once data is loaded to pick the fish map and start the controller for that scene's group.
 * The remaining members turn GameDataManager upgrade levels into gameplay numbers and sprite
 * names, move gold and gems, and write, fetch and cache per-map score boards for
 * m_fbScoreCallback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using MobfishHunter;
using SceneManager = MobfishHunter.SceneManager;
using System;
using System.Threading.Tasks;
using Parse;

/// <summary>
/// Only one instance lives at a time, because later copies destroy themselves in Awake. The static
/// members (pause flags, toolkit caches, shop page) are shared by all code whatever instance
/// exists.
/// </summary>
public class GameSystem : MonoBehaviour {

	// Power Type that use for storing player upgrade status
	protected GlobalDefination.PowerType m_powerType = GlobalDefination.PowerType.NONE;
	// Light Area Level
	protected GlobalDefination.PowerLevel m_lightAreaLevel = GlobalDefination.PowerLevel.LEVEL_1;
	// The Current Fish Map that Player chose
	public GlobalDefination.GameMap m_fishMap = GlobalDefination.GameMap.CORALBAY;
	// Current Main Menu State
	[HideInInspector]
	public MainMenuState m_mainMenuState;
	// Current Load Game Scene
	private GlobalDefination.GameScene m_currentScene = GlobalDefination.GameScene.MAIN_MENU;
	// Previsou Load Game Scene
	private GlobalDefination.GameScene m_previousScene = GlobalDefination.GameScene.SPLASHSCREEN_LOADING;
	// Boost Item Number
	private int m_boostItemCost = 0;

	/// <summary>
	/// LoadScene and LoadSceneTutorial set this from GetSceneNameByScene. Neither method opens that
	/// scene itself: LoadScene opens the loading scene or starts the transition instead.
	/// </summary>
	[HideInInspector]
	public string m_nextLoadSceneName = string.Empty;
	// Our Camera Transition Component for showing Transitation UI when change scene
	public CameraTransition m_transition = null;

	// Fishes Sprite Prefab Data
	public string[] m_fishZoneDatas;

	// Pause Action
	public static System.Action<bool> m_onPause;

	// In Game Toolkit
	private static GoldBankToolkit goldBank;
	private static GemToolkit gemBank;
	private static LifeToolkit lifeToolKit;

	// Game Save System
	private GameSaveSystem m_gameSaveSystem = null;
	// Singleton
	protected static GameSystem instance = null;

	/// <summary>
	/// Only checkAdjustment writes this, and it only ever sets it to true, so calling it again on a
	/// wider screen keeps the earlier result.
	/// </summary>
	public bool isWeirdScreenRatio = false;
	public float adjustment = 0f;
	/// <summary>
	/// The width/height threshold, 9/16 = 0.5625. Screens narrower than this in proportion count as
	/// weird ratios.
	/// </summary>
	public float minScreenRatio = (9f/16);
	/// <summary>
	/// A one-way flag: setAchievementDone sets it and nothing in this class clears it.
	/// </summary>
	private bool isAchievementRetrieved = false;

	// Some Data need to be load or setup once
	public bool m_isDataLoaded {
		// False from Awake until onGameDataLoaded runs, and false again for the duration of
		// reloadLanguage. OnLevelLoaded does nothing while it is false.
		get;
		private set;
	}

	public bool isAchievementDone {
		get {
			return isAchievementRetrieved;
		}
	}

	public void setAchievementDone() {
		isAchievementRetrieved = true;
	}

	/// <summary>
	/// If the width/height ratio is below minScreenRatio, the height in excess of a 9:16 frame
	/// becomes a fraction of the height, scaled by 15. For example, 1080x2340 gives a ratio of
	/// about 0.46, and the 9:16 height for that width is 1080/0.5625 = 1920. That gives
	/// (2340-1920)/2340*15 ≈ 2.69. On wider screens adjustment stays 0.
	/// </summary>
	public void checkAdjustment () {
		var screenRatio = (float)Screen.width / (float)Screen.height;
		if (screenRatio < minScreenRatio) {
			isWeirdScreenRatio = true;
			adjustment = (Screen.height - ((float)Screen.width / minScreenRatio))/ Screen.height * 15f;
		}
	}

	/// <summary>
	/// Cleared by resetStartGame and exposed through IsDailyMissionOpened.
	/// </summary>
	protected bool m_isDailyMissionOpened = false;

	// Initialize some of data
	// To make sure all of related data would be correctly by calling once
	void Awake() {
		// The first GameSystem becomes the singleton and is kept across scene loads. Any later
		// one, such as the copy placed in a reloaded scene, destroys its whole GameObject so the
		// initialisation below runs once per app run.
		if(instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
			// Takes the starting scene from the active scene's build index, because Awake can run
			// in whichever scene the game was launched from.
			m_currentScene = SceneByApplicationLevel;
			m_isDataLoaded = false;
			HOTween.Init(true, true, true);
			if(!AudioManager.isInstanceReady) {
				AudioManager.createInstance ();
			}
			FishManager.Init();
			checkAdjustment();
		} else {
			Destroy(gameObject); 
		}
	}

	/// <summary>
	/// resetStartGame clears m_rateUs and m_gameCount. m_gameCount must be above zero before
	/// checkCrossPromoAds will show anything.
	/// </summary>
	public bool m_rateUs = false;
	public int m_gameCount = 0;
	public bool m_showAds = false;
	public bool m_holdMasterHunter = false;

	/// <summary>
	/// Runs after every Awake in the first scene. The order matters: the plugin and service agents
	/// are created before their Instance is used, and the save system exists before
	/// StartLoadGameData reads m_gameSaveSystem directly.
	/// </summary>
	void Start() {
		SSAgent.createInstanceIfNeeded();

		Evmevan.APCP.APCPAgent.createInstanceIfNeeded();
		Evmevan.APCP.APCPAgent.Instance.initClient(null);

		PluginAgent.createInstanceIfNeed();
		PluginAgent.Instance.clearNotification(false);

		FBAgent.Instance.runGetMe();

		// The GameSave getter may already have created the save system if another object asked for
		// it earlier, so it is only built here when still missing.
		if(m_gameSaveSystem == null) {
			m_gameSaveSystem = ScriptableObject.CreateInstance<GameSaveSystem>();
			m_gameSaveSystem.Init();
		}

		// game agent for server
		GameAgent.createInstanceIfNeed();
		GameAgent.Instance.setupClient();
		GameAgent.Instance.connect(null, false);

		// Achievement
		AchievementSystem.Init();
		CardSystem.Instance.InitCards();

		// Creates the board cache. getScoreBoard indexes m_boardScores without a null check, so
		// score board calls must come after Start.
		initBoardScores();
	}

	// Boost Item Cost
	public int BoostItemCost {
		get { return m_boostItemCost; }
		set { m_boostItemCost = value; }
	}

	public GlobalDefination.GameMap FishMap {
		get { return m_fishMap; }
	}

	// Current Game Scene Getter
	public GlobalDefination.GameScene CurrentScene {
		get { return m_currentScene; }
	}

	// Previous Game Scene Getter/Setter
	public GlobalDefination.GameScene PreviousScene {
		get { return m_previousScene; }
		set { m_previousScene = value; }
	}

	// Shop Selection state -> shop item, gold, gem
	private static GlobalDefination.ShopSelectionPage m_shopSelectionPage = GlobalDefination.ShopSelectionPage.NONE;
	public static GlobalDefination.ShopSelectionPage ShopSelectionPaging {
		get { return m_shopSelectionPage; }
		set { m_shopSelectionPage = value; }
	}

	/// <summary>
	/// Any reward type other than GEM falls back to the gold icon.
	/// </summary>
	public static string getPriceIconNameFromType(GlobalDefination.MissionRewardType _type) {
		if(_type == GlobalDefination.MissionRewardType.GEM) {
			return "ui_gemicon";
		} else {
			return "ui_goldicon";
		}
	}

	/// <summary>
	/// Same rule as the icon: GEM uses the gem colour, every other type the normal colour.
	/// </summary>
	public static Color getPriceTextColorFromType(GlobalDefination.MissionRewardType _type) {
		if(_type == GlobalDefination.MissionRewardType.GEM) {
			return MonoSingleton<ColorSetting>.Instance.getColor(ColorTag.GEM);
		} else {
			return MonoSingleton<ColorSetting>.Instance.getColor(ColorTag.NORMAL);
		}
	}

	// GameSaveSystem Getter
	public GameSaveSystem GameSave {
		// Lazy creation mirrors Start, so callers that run before Start still get an initialised
		// save system.
		get {
			if(m_gameSaveSystem == null) {
				m_gameSaveSystem = ScriptableObject.CreateInstance<GameSaveSystem>();
				m_gameSaveSystem.Init();
			}
			return m_gameSaveSystem;
		}
	}

	// Singleton Getter
	public static GameSystem Instance {
		get {
			return instance;
		}
	}

	// Pause Manager
	protected static bool m_isPaused = false;
	protected static bool m_isTimeScalePaused = false;

	/// <summary>
	/// Always marks the game paused. Only when _withTime is true does it also freeze Unity time by
	/// setting timeScale to 0, so setPause(false) leaves physics and timed coroutines running.
	/// </summary>
	public static void setPause(bool _withTime = true) {
		m_isPaused = true;
		if(_withTime == true) {
			m_isTimeScalePaused = true;
			Time.timeScale = 0f;
		}
	}

	/// <summary>
	/// Pass the same _withTime as the matching setPause. With false, Time.timeScale stays at
	/// whatever it was.
	/// </summary>
	public static void setResume(bool _withTime = true) {
		m_isPaused = false;
		if(_withTime == true) {
			setTimeScaleResume();
		}
	}

	public static void setTimeScaleResume() {
		m_isTimeScalePaused = false;
		Time.timeScale = 1f;
	}

	public static bool IsPaused {
		get {
			return m_isPaused;
		}
	}

	// Function that get call each time after scene is created
	private static Dictionary<string, int> m_sceneGroups; // for OnLevelLoaded

	/// <summary>
	/// Meant to run after each scene is created. Skipped entirely until save data has loaded. The
	/// scene recorded by LoadScene picks the fish map; any other scene, CORALBAY included, keeps
	/// the previous m_fishMap.
	/// </summary>
	public IEnumerator OnLevelLoaded() {
		if(m_isDataLoaded == true) {
			// For every time a new scene is created, we have to tell screen manager some properties about current device
			MonoSingleton<ScreenManager>.Instance.initScreenResolution();
			// Some stuff we have to adjust according to fish map before entering the game
			if(m_currentScene == GlobalDefination.GameScene.BLUEHOLE) {
				m_fishMap = GlobalDefination.GameMap.BLUEHOLE;
			} else if(m_currentScene == GlobalDefination.GameScene.FROZEN) {
				m_fishMap = GlobalDefination.GameMap.FROZEN;
			} else if(m_currentScene == GlobalDefination.GameScene.HAZARD) {
				m_fishMap = GlobalDefination.GameMap.HAZARD;
			} else if(m_currentScene == GlobalDefination.GameScene.JOURNEY) {
				m_fishMap = GlobalDefination.GameMap.JOURNEY;
			} else if(m_currentScene == GlobalDefination.GameScene.TUTORIAL) {
				m_fishMap = GlobalDefination.GameMap.TUTORIAL;
			}

			yield return StartCoroutine(onEachLevelLoaded());
		}
	}

	/// <summary>
	/// Maps the current scene's name to a group number and starts that group's controller. Names
	/// missing from the table, such as the loading and splash scenes, start nothing.
	/// </summary>
	private IEnumerator onEachLevelLoaded() {
		string _sceneNow = GetSceneNameByScene(GameSystem.Instance.CurrentScene);
		if(_sceneNow != null) {
			if(m_sceneGroups == null) {
				// The static table is built on first use and reused afterwards. Group 0 is the
				// main menu, 1 the in-game zones, 2 Journey, 3 Collection, 4 Credit and Shop.
				m_sceneGroups = new Dictionary<string, int>(11) {
					{ "MainMenu", 0 }, 
					{ "InGameZone_Hazard", 1 },
					{ "InGameZone_Frozen", 1 },
					{ "InGameZone_CoralBay", 1 },
					{ "InGameZone_BlueHole", 1 },
					{ "InGameZone_FishTest", 1 },
					{ "InGameZone_Tutorial", 1 },
					{ "InGameZone_Journey", 2 },
					{ "Collection", 3 },
					{ "Credit", 4 },
					{ "Shop", 4 },
				};		
			}
			int _sceneGroup;
			if(m_sceneGroups.TryGetValue(_sceneNow, out _sceneGroup)) {
				switch(_sceneGroup) {
				case 0: // Game Main Menu
					// The main menu controller's StartGame finishes before FreeItemSystem starts,
					// and the screen name is reported only after both.
					yield return StartCoroutine(MonoSingleton<MainMenuControl>.Instance.StartGame());
					yield return StartCoroutine(MonoSingleton<FreeItemSystem>.Instance.StartGame());
					GAAgent.Instance.setScreenName (_sceneNow);
					break;
				case 1: // Inside Game: Coral Bay / Frozen Land / Hazard
					GAAgent.Instance.setScreenName (_sceneNow);
					yield return StartCoroutine(StartInGameZone());
					break;
				case 2: // Journey
					GAAgent.Instance.setScreenName (_sceneNow);
					yield return StartCoroutine(JourneyManager.Instance.StartTheGame());
					break;
				case 3: // Catalog
					yield return StartCoroutine(MonoSingleton<CollectionManager>.Instance.StartGame());
					GAAgent.Instance.setScreenName (_sceneNow);
					break;
				case 4: // Credit / Shop
					GAAgent.Instance.setScreenName (_sceneNow);
					break;
				}
			}
		}
		yield return null;
	}

	private IEnumerator StartInGameZone() {
		// Defers to the end of the current frame. Cards are then initialised and game data reset
		// before the in-game UI starts, so the UI sees a fresh state.
		yield return new WaitForEndOfFrame();

		// Initialize Card
		CardSystem.Instance.InitGame();
		GameDataManager.Reset();

		InGameUIControl.Instance.StartTheGame();
	}

	/// <summary>
	/// Must be called after Start, because startLoadGameData uses m_gameSaveSystem without creating
	/// it.
	/// </summary>
	public void StartLoadGameData() {
		StartCoroutine( startLoadGameData() );
	}

	private IEnumerator startLoadGameData() {
		// Load Some of data that has to be done once
		// Audio Manager Loading
		int counter = 0;
		MonoSingleton<AudioManager>.Instance.startLoadData();
		// Polls at most 10 times, 0.3 seconds apart, so it waits at most about 3 seconds. After
		// that it moves on even if the audio manager never reported ready. The shop loop below has
		// the same cap.
		while (!MonoSingleton<AudioManager>.Instance.m_isAudioManagerReady && counter < 10) {
			counter++;
			yield return new WaitForSeconds (0.3f);
		}

		counter = 0;
		// The counter is reset here so the shop wait gets its own 10 tries.
		MonoSingleton<AudioManager>.Instance.setBGMDirectly (Music.MUSIC_1);

		// Shop Manager Loading
		MonoSingleton<ShopSystem>.Instance.startLoadData();
		while (!MonoSingleton<ShopSystem>.Instance.m_isDataLoaded && counter < 10) {
			counter++;
			yield return new WaitForSeconds (0.3f);
		}

		// GameDataManager and the tutorial data are initialised before the save file loads, and
		// onGameDataLoaded runs only when LoadGame invokes its callback.
		GameDataManager.Init();

		TutorialSystem.InitTutorialData (false);

		// Load File Setting
		m_gameSaveSystem.LoadGame(onGameDataLoaded);
	}

	/// <summary>
	/// Marks data loaded first, so OnLevelLoaded calls from this point on proceed. It then lets the
	/// shop, fish manager and, if one exists in the current scene, the player info UI act on the
	/// loaded save.
	/// </summary>
	private void onGameDataLoaded() {

		m_isDataLoaded = true;

		MonoSingleton<ShopSystem>.Instance.checkUserIdInserted();

		FishManager.Instance.initOnceDataLoaded();

		if(PlayerGameInfoUI.Instance != null) {
			PlayerGameInfoUI.Instance.StartGame();
		}
	}

	/// <summary>
	/// m_fishZoneDatas needs at least five paths, ordered CORALBAY, HAZARD, FROZEN, BLUEHOLE,
	/// JOURNEY. Any other map, such as TUTORIAL, uses the CORALBAY path at index 0.
	/// </summary>
	public tk2dSpriteCollectionData getFishSpriteCollectionByMap(GlobalDefination.GameMap _mapId) {
		switch (_mapId) {
		case GlobalDefination.GameMap.CORALBAY:
		default:
			return Util.getSpriteDataFromPath (m_fishZoneDatas[0]);
		case GlobalDefination.GameMap.HAZARD:
			return Util.getSpriteDataFromPath (m_fishZoneDatas[1]);
		case GlobalDefination.GameMap.FROZEN:
			return Util.getSpriteDataFromPath (m_fishZoneDatas[2]);
		case GlobalDefination.GameMap.BLUEHOLE:
			return Util.getSpriteDataFromPath (m_fishZoneDatas[3]);
		case GlobalDefination.GameMap.JOURNEY:
			return Util.getSpriteDataFromPath (m_fishZoneDatas[4]);
		}
	}

	/// <summary>
	/// Maps with no case of their own, JOURNEY and TUTORIAL among them, get the CORALBAY
	/// identifier.
	/// </summary>
	public string getLeaderboardIdentifier(GlobalDefination.GameMap _mapId) {
		switch (_mapId) {
		case GlobalDefination.GameMap.CORALBAY:
		default:
			return "LEADERBOARD_ID_CORALBAY";
		case GlobalDefination.GameMap.HAZARD:
			return "LEADERBOARD_ID_HAZARD";
		case GlobalDefination.GameMap.FROZEN:
			return "LEADERBOARD_ID_FROZEN";
		case GlobalDefination.GameMap.BLUEHOLE:
			return "LEADERBOARD_ID_BLUEHOLE";
		}
	}

	public GlobalDefination.PowerType PowerType {
		get {
			return m_powerType;
		}
		set {
			m_powerType = value;
		}
	}

	// Get the Burst Tank Seconds according to the Burst Tank level
	public float GetBurstTankTimerValue {
		get {
			float value = 0;

			switch(GameDataManager.BurstTankLevel) {
			case GlobalDefination.PowerLevel.LEVEL_1:
				value = 4;
				break;
			case GlobalDefination.PowerLevel.LEVEL_2:
				value = 6;
				break;
			case GlobalDefination.PowerLevel.LEVEL_3:
				value = 8;
				break;
			case GlobalDefination.PowerLevel.LEVEL_4:
				value = 10;
				break;
			case GlobalDefination.PowerLevel.LEVEL_5:
				value = 12;
				break;
			case GlobalDefination.PowerLevel.NONE:
				value = 0;
				break;
			}

			return value;
		}
	}

	// The Tail Level decide how upward you can go
	public float GetTailLevelValue {
		get {
			float value = 0;

			switch(GameDataManager.EngineLevel) {
			case GlobalDefination.PowerLevel.LEVEL_1:
				value = 600f;
				break;
			case GlobalDefination.PowerLevel.LEVEL_2:
				value = 900f;
				break;
			case GlobalDefination.PowerLevel.LEVEL_3:
				value = 1300f;
				break;
			case GlobalDefination.PowerLevel.LEVEL_4:
				value = 1800f;
				break;
			case GlobalDefination.PowerLevel.LEVEL_5:
				value = -1f;
				break;
			case GlobalDefination.PowerLevel.NONE:
			default:
				value = 400f;
				break;
			}

			return value;
		}
	}

	// The Light Area by Player according to the Flash Light level
	public float GetLightAreaValue {
		get {
			if(m_currentScene == GlobalDefination.GameScene.TUTORIAL) {
				return 100f;
			}

			float value = 0;

			switch(GameDataManager.FlashLightLevel) {
			case GlobalDefination.PowerLevel.LEVEL_1:
				value = 60f;
				break;
			case GlobalDefination.PowerLevel.LEVEL_2:
				value = 66f;
				break;
			case GlobalDefination.PowerLevel.LEVEL_3:
				value = 72f;
				break;
			case GlobalDefination.PowerLevel.LEVEL_4:
				value = 78f;
				break;
			case GlobalDefination.PowerLevel.LEVEL_5:
				value = 100f;
				break;
			case GlobalDefination.PowerLevel.NONE:
			default:
				value = 50f;
				break;
			}

			return value;
		}
	}

	// Main Menu State
	public MainMenuState MenuState {
		set { m_mainMenuState = value; }
		get { return m_mainMenuState; }
	}

	// Delay Call
	public IEnumerator DelayCall(float seconds, GlobalDefination.onVoidFunction func) {
		yield return new WaitForSeconds(seconds);
		func();
	}

	/* Call This Method if You want to load the specific game scene
	 * 
	 * Parameters:
	 *  scene -> give us the specific scene name so we can load it
	 *  overridePreviousScene -> tell us whether the current scene becomes the previous scene
	 * 
	 */
	public void LoadScene(GlobalDefination.GameScene scene, bool overridePreviousScene = true) {
		if(overridePreviousScene) {
			m_previousScene = m_currentScene;
		}
		m_currentScene = scene;
		m_nextLoadSceneName = GetSceneNameByScene(scene);

		if (m_transition == null) {
			UnityEngine.SceneManagement.SceneManager.LoadScene (SceneManager.LOADING_SCENE);
		}
		else {
			m_transition.BeginLoad ();
		}
	}

	/// <summary>
	/// Sets the same state as LoadScene for the tutorial, with previous fixed to the splash loading
	/// scene, but starts no load or transition itself.
	/// </summary>
	public void LoadSceneTutorial() {
		m_previousScene = GlobalDefination.GameScene.SPLASHSCREEN_LOADING;
		m_currentScene = GlobalDefination.GameScene.TUTORIAL;
		m_nextLoadSceneName = GetSceneNameByScene(m_currentScene);
	}

	/// <summary>
	/// The default label shares the MAIN_MENU case, so any scene without its own case, FISH_TEST
	/// for example, resolves to "MainMenu".
	/// </summary>
	public static string GetSceneNameByScene(GlobalDefination.GameScene _scene) {
		switch(_scene) {
		default:
		case GlobalDefination.GameScene.MAIN_MENU:
			return "MainMenu";
		case GlobalDefination.GameScene.SHOP:
			return "Shop";
		case GlobalDefination.GameScene.LOADING:
			return "LoadingScene";
		case GlobalDefination.GameScene.HAZARD:
			return "InGameZone_Hazard";
		case GlobalDefination.GameScene.FROZEN:
			return "InGameZone_Frozen";
		case GlobalDefination.GameScene.CORALBAY:
			return "InGameZone_CoralBay";
		case GlobalDefination.GameScene.BLUEHOLE:
			return "InGameZone_BlueHole";
		case GlobalDefination.GameScene.COLLECTION:
			return "Collection";
		case GlobalDefination.GameScene.SPLASHSCREEN:
			return "SplashScreen";
		case GlobalDefination.GameScene.SPLASHSCREEN_LOADING:
			return "SplashScreenLoading";
		case GlobalDefination.GameScene.CREDIT:
			return "Credit";
		case GlobalDefination.GameScene.JOURNEY:
			return "InGameZone_Journey";
		case GlobalDefination.GameScene.TUTORIAL:
			return "InGameZone_Tutorial";
		}
	}

	/// <summary>
	/// Reads the active scene's build index. Indices 0 to 11 each map to one scene, and any other
	/// index counts as FISH_TEST.
	/// </summary>
	public static GlobalDefination.GameScene SceneByApplicationLevel {
		get {
			switch(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex) {
			default:
				return GlobalDefination.GameScene.FISH_TEST;
			case 1:
				return GlobalDefination.GameScene.MAIN_MENU;
			case 2:
				return GlobalDefination.GameScene.LOADING;
			case 0:
				return GlobalDefination.GameScene.SPLASHSCREEN_LOADING;
			case 3:
				return GlobalDefination.GameScene.SHOP;
			case 4:
				return GlobalDefination.GameScene.COLLECTION;
			case 5:
				return GlobalDefination.GameScene.HAZARD;
			case 6:
				return GlobalDefination.GameScene.BLUEHOLE;
			case 7:
				return GlobalDefination.GameScene.FROZEN;
			case 8:
				return GlobalDefination.GameScene.CORALBAY;
			case 9:
				return GlobalDefination.GameScene.CREDIT;
			case 10:
				return GlobalDefination.GameScene.JOURNEY;
			case 11:
				return GlobalDefination.GameScene.TUTORIAL;
			}
		}
	}

	/// <summary>
	/// Closes any open popups of the three popup systems, sends the game back to the splash loading
	/// scene through resetStartGame, and then switches the language in a separate coroutine.
	/// </summary>
	public IEnumerator resetLanguage (LanguageCode code) {
		if (PopupSystem.Instance.HasAnyPopAppear ()) {
			PopupSystem.Instance.TerminateAllPop ();
		}

		if (UnlockSystem.Instance.HasAnyPopAppear ()) {
			UnlockSystem.Instance.TerminateAllPop ();
		}

		if (MissionPopupSystem.Instance.HasAnyPopAppear ()) {
			MissionPopupSystem.Instance.TerminateAllPop ();
		}

		resetStartGame ();
		StartCoroutine (reloadLanguage (code));
		yield return null;
	}

	/// <summary>
	/// Everything between the two flag writes runs in one frame without yielding, so OnLevelLoaded
	/// cannot observe the false value in between.
	/// </summary>
	private IEnumerator reloadLanguage(LanguageCode code) {
		m_isDataLoaded = false;
		Language.SwitchLanguage (code);
		MultiLanguageSetting.Instance.setLanguageAsset ();
		Debug.Log("code: " + code);
		m_isDataLoaded = true;
		yield return null;
	}

	/// <summary>
	/// Clears the per-session counters used by checkCrossPromoAds and the daily mission flag, then
	/// loads the splash loading scene.
	/// </summary>
	public void resetStartGame() {
		m_isDailyMissionOpened = false;
		m_gameCount = 0;
		m_timeSinceLastShown = 0f;
		m_rateUs = false;
		LoadScene (GlobalDefination.GameScene.SPLASHSCREEN_LOADING, true);
		// LoadScene has just made the old current scene the previous one. This overwrite leaves
		// both current and previous as the splash loading scene.
		GameSystem.Instance.PreviousScene = GlobalDefination.GameScene.SPLASHSCREEN_LOADING;
		AudioManager.Instance.StopBGM(true, 0.6f);
	}

	/// <summary>
	/// Each PowerType maps to a numbered mine sprite, and the numbers do not follow the enum order
	/// (SIDE_BLADE is mine_04, EXPLODER mine_03). NONE gives mine_00, and a value without a case
	/// falls back to mine_01.
	/// </summary>
	public String GetMineSpriteNameByPowerType(GlobalDefination.PowerType _powerType) {
		string _spriteNamePath = string.Empty;

		switch(_powerType) {
		case GlobalDefination.PowerType.SPIKE:
			_spriteNamePath = "mine_01";
			break;
		case GlobalDefination.PowerType.SPIN_BLADE:
			_spriteNamePath = "mine_02";
			break;
		case GlobalDefination.PowerType.SIDE_BLADE:
			_spriteNamePath = "mine_04";
			break;
		case GlobalDefination.PowerType.ROLLING_GUN:
			_spriteNamePath = "mine_06";
			break;
		case GlobalDefination.PowerType.ROCKET_LAUNCHER:
			_spriteNamePath = "mine_07";
			break;
		case GlobalDefination.PowerType.EXPLODER:
			_spriteNamePath = "mine_03";
			break;
		case GlobalDefination.PowerType.NINJA_DART:
			_spriteNamePath = "mine_08";
			break;
		case GlobalDefination.PowerType.WING_BOOM:
			_spriteNamePath = "mine_09";
			break;
		case GlobalDefination.PowerType.SAW:
			_spriteNamePath = "mine_05";
			break;
		case GlobalDefination.PowerType.NONE:
			_spriteNamePath = "mine_00";
			break;
		default:
			_spriteNamePath = "mine_01";
			break;
		}

		return _spriteNamePath;
	}

	/// <summary>
	/// Levels 1 to 5 map to tail_03 to tail_07. NONE and any other level, LOCKED included, give
	/// tail_02.
	/// </summary>
	public String GetTailSpriteNameByPowerLevel(GlobalDefination.PowerLevel level) {
		string _spriteTailNamePath = string.Empty;

		switch(level) {
		case GlobalDefination.PowerLevel.LEVEL_1:
			_spriteTailNamePath = "tail_03";
			break;
		case GlobalDefination.PowerLevel.LEVEL_2:
			_spriteTailNamePath = "tail_04";
			break;
		case GlobalDefination.PowerLevel.LEVEL_3:
			_spriteTailNamePath = "tail_05";
			break;
		case GlobalDefination.PowerLevel.LEVEL_4:
			_spriteTailNamePath = "tail_06";
			break;
		case GlobalDefination.PowerLevel.LEVEL_5:
			_spriteTailNamePath = "tail_07";
			break;
		case GlobalDefination.PowerLevel.NONE:
		default:
			_spriteTailNamePath = "tail_02";
			break;
		}

		return _spriteTailNamePath;
	}

	/// <summary>
	/// Uses the same numbering as GetMineSpriteNameByPowerType, so a power type's mine and torpedo
	/// sprites share a suffix, for example SAW gives mine_05 and torpedo_05.
	/// </summary>
	public String GetTorpedoSpriteNameByPowerType(GlobalDefination.PowerType _powerType) {
		string _spriteNamePath = string.Empty;

		switch(_powerType) {
		case GlobalDefination.PowerType.SPIKE:
			_spriteNamePath = "torpedo_01";
			break;
		case GlobalDefination.PowerType.SPIN_BLADE:
			_spriteNamePath = "torpedo_02";
			break;
		case GlobalDefination.PowerType.SIDE_BLADE:
			_spriteNamePath = "torpedo_04";
			break;
		case GlobalDefination.PowerType.ROLLING_GUN:
			_spriteNamePath = "torpedo_06";
			break;
		case GlobalDefination.PowerType.ROCKET_LAUNCHER:
			_spriteNamePath = "torpedo_07";
			break;
		case GlobalDefination.PowerType.EXPLODER:
			_spriteNamePath = "torpedo_03";
			break;
		case GlobalDefination.PowerType.NINJA_DART:
			_spriteNamePath = "torpedo_08";
			break;
		case GlobalDefination.PowerType.WING_BOOM:
			_spriteNamePath = "torpedo_09";
			break;
		case GlobalDefination.PowerType.SAW:
			_spriteNamePath = "torpedo_05";
			break;
		case GlobalDefination.PowerType.NONE:
			_spriteNamePath = "torpedo_00";
			break;
		default:
			_spriteNamePath = "torpedo_01";
			break;
		}

		return _spriteNamePath;
	}

	public String GetLamp1(bool isOn) {
		string _spriteNamePath = string.Empty;

		if(isOn == true) {
			_spriteNamePath = "ui_lamp_01_on";
		} else {
			_spriteNamePath = "ui_lamp_01_off";
		}

		return _spriteNamePath;
	}

	/// <summary>
	/// Same lookup as GetShopUtilityLevel except that a utility with no case returns LOCKED instead
	/// of LEVEL_1.
	/// </summary>
	public GlobalDefination.PowerLevel CheckShopUtlityUnlock(GlobalDefination.ShopUtility shopUtility) {
		GlobalDefination.PowerLevel level = GlobalDefination.PowerLevel.LOCKED;

		switch(shopUtility) {
		case GlobalDefination.ShopUtility.ENGINE:
			level = GameDataManager.EngineLevel;
			break;
		case GlobalDefination.ShopUtility.BURST_TANK:
			level = GameDataManager.BurstTankLevel;
			break;
		case GlobalDefination.ShopUtility.FLASH_LIGHT:
			level = GameDataManager.FlashLightLevel;
			break;
		}
		
		return level;
	}

	public void SetShopUtilityItem(GlobalDefination.ShopUtility shopItem, GlobalDefination.PowerLevel level) {
		switch(shopItem) {
		case GlobalDefination.ShopUtility.ENGINE:
			GameDataManager.EngineLevel = level;
			break;
		case GlobalDefination.ShopUtility.BURST_TANK:
			GameDataManager.BurstTankLevel = level;
			break;
		case GlobalDefination.ShopUtility.FLASH_LIGHT:
			GameDataManager.FlashLightLevel = level;
			break;
		}
	}

	/// <summary>
	/// Returns the level of the first MineDataList entry with this type, or LOCKED when none
	/// matches.
	/// </summary>
	public GlobalDefination.PowerLevel CheckMineSpriteUnlock(GlobalDefination.PowerType _powerType) {
		GlobalDefination.PowerLevel level = GlobalDefination.PowerLevel.LOCKED;

		for(var counter = 0; counter < GameDataManager.MineDataList.Count; counter++) {
			if(GameDataManager.MineDataList[counter].Type == _powerType) {
				level = GameDataManager.MineDataList[counter].Level;
				break;
			}
		}

		return level;
	}

	/// <summary>
	/// Changes only the first matching entry. If the type is absent from MineDataList nothing is
	/// added or changed.
	/// </summary>
	public void SetMineSpriteLevel(GlobalDefination.PowerType _powerType, GlobalDefination.PowerLevel _powerLevel) {
		for(var counter = 0; counter < GameDataManager.MineDataList.Count; counter++) {
			if(GameDataManager.MineDataList[counter].Type == _powerType) {
				GameDataManager.MineDataList[counter].Level = _powerLevel;
				break;
			}
		}
	}

	/// <summary>
	/// Same search as CheckMineSpriteUnlock, but a type missing from the list reads as LEVEL_1
	/// instead of LOCKED. The level-range unlock checks below depend on that difference.
	/// </summary>
	public GlobalDefination.PowerLevel GetMineSpriteLevelByPowerType(GlobalDefination.PowerType _powerType) {
		GlobalDefination.PowerLevel level = GlobalDefination.PowerLevel.LEVEL_1;

		for(var counter = 0; counter < GameDataManager.MineDataList.Count; counter++) {
			if(GameDataManager.MineDataList[counter].Type == _powerType) {
				level = GameDataManager.MineDataList[counter].Level;
				break;
			}
		}

		return level;
	}

	public GlobalDefination.PowerLevel GetShopUtilityLevel(GlobalDefination.ShopUtility utility) {
		GlobalDefination.PowerLevel level = GlobalDefination.PowerLevel.LEVEL_1;

		switch(utility) {
		case GlobalDefination.ShopUtility.BURST_TANK:
			level = GameDataManager.BurstTankLevel;
			break;
		case GlobalDefination.ShopUtility.ENGINE:
			level = GameDataManager.EngineLevel;
			break;
		case GlobalDefination.ShopUtility.FLASH_LIGHT:
			level = GameDataManager.FlashLightLevel;
			break;
		}

		return level;
	}

	#region Gold & Gem

	// Add Item
	public static void AddToBank(GlobalDefination.MissionRewardType _type, int _amount) {
		if(_type == GlobalDefination.MissionRewardType.GEM) {
			AddGemToGemBank(_amount);
		} else {
			AddGoldToGoldBank(_amount);
		}
	}

	/// <summary>
	/// Pass false for _updateToolkit when several amounts are added in a row and call UpdateToolkit
	/// once at the end.
	/// </summary>
	public static void AddGoldToGoldBank(int gold, bool _updateToolkit = true) {
		GameDataManager.addGold(gold);
		if(_updateToolkit == true)
		UpdateToolkit();
	}

	public static void AddGemToGemBank(int gem, bool _updateToolkit = true) {
		GameDataManager.addGem(gem);
		if(_updateToolkit == true)
		UpdateToolkit();
	}

	// Subtract Item
	public static bool BuyItemWith(GlobalDefination.MissionRewardType _type, int amount) {
		if(_type == GlobalDefination.MissionRewardType.COIN){
			return BuyItemWithGameCoin(amount);
		} else {
			return BuyItemWithGameGem(amount, false);
		}
	}

	/// <summary>
	/// Deducts only when the balance covers the price and returns whether it did. When it does not,
	/// the BUY_GEM popup opens immediately and nothing is deducted.
	/// </summary>
	public static bool BuyItemWithGameGem(int gem, bool _secondType = false) {
		bool enough = false;

		if(GameDataManager.isEnoughGem(gem)){
			GameDataManager.addGem(-gem);
			enough = true;
		} else {
			PopUpNoEnough noEnoughPopUp = PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.BUY_GEM, GlobalDefination.PopInsertType.IMMEDIATE, GlobalDefination.PopUpMethod.MOVE_TOP_CENTER) as PopUpNoEnough;
			// Hack, force to buy a certain type
			if(_secondType == true) {
				noEnoughPopUp.m_consumableType[0] = ShopPremiumType.GEM_PACK_1;
			}
		}

		// Runs on both outcomes, so the on-screen counters are refreshed even when nothing was
		// spent.
		UpdateToolkit();
		return enough;
	}

	/// <summary>
	/// Same pattern as the gem purchase, opening the BUY_COIN popup when the gold balance is short.
	/// </summary>
	public static bool BuyItemWithGameCoin(int coin) {
		bool enough = false;

		if(GameDataManager.isEnoughGold(coin)){
			GameDataManager.addGold(-coin);
			enough = true;
		} else {
			PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.BUY_COIN, GlobalDefination.PopInsertType.IMMEDIATE, GlobalDefination.PopUpMethod.MOVE_TOP_CENTER);
		}

		UpdateToolkit();
		return enough;
	}

	/// <summary>
	/// Same type routing as BuyItemWith: COIN checks gold and anything else checks gems.
	/// </summary>
	public static bool isBankEnough(GlobalDefination.MissionRewardType _type, int _amount) {
		if(_type == GlobalDefination.MissionRewardType.COIN) {
			return GameDataManager.isEnoughGold(_amount);
		} else {
			return GameDataManager.isEnoughGem(_amount);
		}
	}

	#endregion

	// For the Gold / Gem / Life Toolkit
	public static GoldBankToolkit GoldBank {
		get {
			if(goldBank == null) {
				GameObject go = GameObject.FindGameObjectWithTag("GoldUIToolkit");
				if(go != null) {
					goldBank = go.GetComponent<GoldBankToolkit>();
				}
			}
			return goldBank;
		}
	}

	public static GemToolkit GemBank {
		get {
			if(gemBank == null) {
				GameObject go = GameObject.FindGameObjectWithTag("GemUIToolkit");
				if(go != null) {
					gemBank = go.GetComponent<GemToolkit>();
				}
			}
			return gemBank;
		}
	}

	public static LifeToolkit LifeBank {
		get {
			if(lifeToolKit == null) {
				GameObject go = GameObject.FindGameObjectWithTag("LifeUIToolkit");
				if(go != null) {
					lifeToolKit = go.GetComponent<LifeToolkit>();
				}
			}
			return lifeToolKit;
		}
	}

	/* Call This Method if you want to update related to GoldBank / GemBank
	 * 
	 */
	public static void UpdateToolkit() {
		if(GoldBank != null) {
			GoldBank.UpdateGoldBank();
		}

		if(GemBank != null) {
			GemBank.UpdateText();
		}
	}

	// Upgrade LifeCap
	public static void upgradeLifeCap() {
		if(LifeBank != null) {
			LifeBank.upgradeLifeMaxCap();
		} else {
			if(GameDataManager.PlayerGameLife.MaxNumberOfLife == 5) {
				GameDataManager.PlayerGameLife.MaxNumberOfLife = 10;
				GameDataManager.PlayerGameLife.NumberOfLife = 10;
				GameDataManager.PlayerGameLife.LastTimerRecord = System.DateTime.UtcNow.ToBinary().ToString();
			}
		}
	}

	// Double Coin Purchased
	public static void doubleCoinPurchased() {
		GameDataManager.PremiumDoubleCoin = GlobalDefination.PremiumRewardDoubleCoin.DOUBLE;
	}

	// Ghost Purchased
	public static void ghostPurchased() {
		GameDataManager.setGhost(true);
	}

	/* Every Update Frame, we have to listen our back button is pressed or not ?
	 * 
	 */
	void Update() {
		try {
			if(Input.GetKeyDown(KeyCode.Escape)) {
				if(Instance.m_transition != null && Instance.m_transition.m_transitionObject.activeSelf)
					return;

				if(CurrentScene == GlobalDefination.GameScene.COLLECTION) {
						MonoSingleton<CollectionManager>.Instance.Home();
					return;
				} else if(CurrentScene == GlobalDefination.GameScene.CREDIT) {
						MonoSingleton<CreditManager>.Instance.Home();
					return;
				}	else if(CurrentScene == GlobalDefination.GameScene.SHOP) {
						// In the shop an open popup is closed first, and only a press with no
						// popup leaves the shop.
						if(PopupSystem.Instance.HasAnyPopAppear()) {
							PopupSystem.Instance.CloseFirstPopUp();
							return;
						}
						MonoSingleton<ShopUIManager>.Instance.Home();
					return;
				}	else if(CurrentScene == GlobalDefination.GameScene.MAIN_MENU) {
						// In the main menu the general popups, mission popups and unlock popups
						// are closed in that priority before the menu's own back action runs.
						if(PopupSystem.Instance.HasAnyPopAppear()) {
							PopupSystem.Instance.CloseFirstPopUp();
							return;
						}
						if(MissionPopupSystem.Instance.HasAnyPopAppear()) {
							MissionPopupSystem.Instance.CloseFirstPopUp ();
							return;
						}
						if(UnlockSystem.Instance.HasAnyPopAppear()) {
							UnlockSystem.Instance.CloseFirstPopUp();
							return;
						}
						MonoSingleton<MainMenuControl>.Instance.onBackButton();
					return;
				}	else {
					if(CurrentScene == GlobalDefination.GameScene.CORALBAY || 
						 CurrentScene == GlobalDefination.GameScene.FROZEN || 
						 CurrentScene == GlobalDefination.GameScene.HAZARD || 
						 CurrentScene == GlobalDefination.GameScene.BLUEHOLE || 
						 CurrentScene == GlobalDefination.GameScene.JOURNEY ||
						 CurrentScene == GlobalDefination.GameScene.TUTORIAL) 
					{
						// During a running tutorial the back key acts as a tutorial touch instead
						// of reaching the player's back action.
						if(TutorialSystem.Instance != null && TutorialSystem.Instance.m_isTutorialRunning == true) {
							TutorialSystem.Instance.OnTouchInputReceiver();
						} else {
							MonoSingleton<PlayerControlSystem>.Instance.onBackButton();
						}
						return;
					}
				}
			}
		} catch (Exception x) {
			Debug.LogError(x.ToString());
		}
	}

	
	// Get current fish map that player is playing now
	public GlobalDefination.GameMap GetCurrentFishMap() {
		return m_fishMap;
	}

	// Player level will increase -> Shop shoe stuff will increase
	public int GetRewardByPlayerLevel(int level) {
		return level * 500;
	}

	/// <summary>
	/// Lists weapon types whose shop level lies in the half-open range (fromLevel, toLevel] and
	/// that the player does not own yet. For example, from 3 to 5 includes shop levels 4 and 5 but
	/// not 3. A type missing from MineDataList reads as LEVEL_1 and so is never listed.
	/// </summary>
	public GlobalDefination.PowerType[] CheckPowerTypeUnlockByLevelRange(int fromLevel, int toLevel) {
		List<GlobalDefination.PowerType>  listData = new List<GlobalDefination.PowerType>();

		ShopWeaponData[] dataList = MonoSingleton<ShopSystem>.Instance.WeaponShopItemDatas;
		for(int counter = 0; counter < dataList.Length; counter++) {
			if(dataList[counter].level > fromLevel && dataList[counter].level <= toLevel) {
				GlobalDefination.PowerLevel powerLevel = Instance.GetMineSpriteLevelByPowerType(dataList[counter].type);
				if(powerLevel == GlobalDefination.PowerLevel.NONE || powerLevel == GlobalDefination.PowerLevel.LOCKED) {
					listData.Add(dataList[counter].type);
				}
			}
		}

		return listData.ToArray();
	}

	/// <summary>
	/// Same range rule for utilities, with ownership read through GetShopUtilityLevel.
	/// </summary>
	public GlobalDefination.ShopUtility[] CheckShopUtilityTypeUnlockByLevelRange(int fromLevel, int toLevel) {
		List<GlobalDefination.ShopUtility>  listData = new List<GlobalDefination.ShopUtility>();

		ShopUtilityData[] dataList = MonoSingleton<ShopSystem>.Instance.UtilityShopItemDatas;
		for(int counter = 0; counter < dataList.Length; counter++) {
			if(dataList[counter].level > fromLevel && dataList[counter].level <= toLevel) {
				GlobalDefination.PowerLevel powerLevel = Instance.GetShopUtilityLevel(dataList[counter].type);
				if(powerLevel == GlobalDefination.PowerLevel.NONE || powerLevel == GlobalDefination.PowerLevel.LOCKED) {
					listData.Add(dataList[counter].type);
				}
			}
		}

		return listData.ToArray();
	}

	/// <summary>
	/// Same range rule for maps, listing only maps whose saved map level is still LOCKED.
	/// </summary>
	public GlobalDefination.GameMap[] CheckGameMapTypeUnlockByLevelRange(int fromLevel, int toLevel) {
		List<GlobalDefination.GameMap>  listData = new List<GlobalDefination.GameMap>();

		ShopMapData[] dataList = MonoSingleton<ShopSystem>.Instance.MapShopItemDatas;
		for(int counter = 0; counter < dataList.Length; counter++) {
			if(dataList[counter].level > fromLevel && dataList[counter].level <= toLevel && GameDataManager.getMapLevel (dataList[counter].type) == GlobalDefination.GameMapLevel.LOCKED) {
				listData.Add(dataList[counter].type);
			}
		}

		return listData.ToArray();
	}

	public bool IsDailyMissionOpened {
		get { return m_isDailyMissionOpened; }
		set { m_isDailyMissionOpened = value; }
	}

	/// <summary>
	/// Daily missions open from player level 2 upward.
	/// </summary>
	public bool IsDailyMissionUnlocked() {
		return GameDataManager.PlayerLevel > 1;
	}

	/// <summary>
	/// Draws numberOfReward indices without replacement. Each pick comes from a shrinking copy of
	/// the weights and is turned back into a position in the original array by matching its value.
	/// Equal weights therefore resolve to the lowest matching position. numberOfReward must not
	/// exceed prob.Length.
	/// </summary>
	private int[] RandomMissionRewardProbability(int numberOfReward, int[] prob) {
		List<int> final = new List<int>();
		int[] _prob = prob.Clone() as int[];

		for(int counter = 0; counter < numberOfReward; counter++) {
			int _index = Util.Choose(_prob);
			for(int innerCounter = 0; innerCounter < prob.Length; innerCounter++) {
				if(prob[innerCounter] == _prob[_index]) {
					final.Add(innerCounter);
					break;
				}
			}

			Util.RemoveAt<int>(ref _prob, _index);
		}
		return final.ToArray();
	}

	/// <summary>
	/// Builds numberOfReward mission rewards. Each round first picks a reward type using
	/// weightOfRewardList (index cast to MissionRewardType), then picks a tier from that type's
	/// weight array. The chosen tier is removed so it cannot repeat. Types picked MAX_WEIGHT times
	/// have their weight zeroed for later rounds.
	/// </summary>
	public MissionRewardData[] GetMissionRewardProbability(int numberOfReward, GlobalDefination.GameMap map, GlobalDefination.FishRarity rarity) {
		int _index = 0;
		// Starts at 3 and becomes 2 for COMMON, so common fish cap each type at two picks.
		int MAX_WEIGHT = 3; // Max number of rewards of the same type
		int MAX_ARRAY_CHECK = 3;// coin & gem & powerup

		List<MissionRewardData> final = new List<MissionRewardData>();

		#region Probability
		// weight
		int[] weightOfRewardList = null;

		// gem - 2, 3, 5, 7, 9
		int[] _gemReward = null;

		// gold - 4000, 6000, 10000, 14000, 18000
		int[] _goldReward = null;

		// gem - 39, 30, 20, 10, 1
		int[] _gemWeight = null;

		// gold - 35, 30, 20, 10, 5
		int[] _goldWeight = null;
		#endregion

		// Only the tables differ by rarity. SPECIAL additionally varies the gem and gold values by
		// map, while RARE and UNIQUE share the base tables.
		switch(rarity) {
		case GlobalDefination.FishRarity.COMMON:
			MAX_WEIGHT = 2;

			// The third type always has weight 0 here, so only the first two type indices can be
			// drawn.
			weightOfRewardList = new int[] { 40, 60, 0 };

			// Probability
			_gemWeight = new int[] { 50, 30, 20 };

			// Reward
			_gemReward = new int[] { 3, 5, 8 };
			_goldWeight = new int[] { 35, 30, 20, 10, 5 };
			_goldReward = new int[] { 5000, 7500, 10000, 12500, 15000 };
			break;
		case GlobalDefination.FishRarity.SPECIAL:
			weightOfRewardList = new int[] { 40, 60, 0 };
			switch(map) {
			case GlobalDefination.GameMap.CORALBAY:
			case GlobalDefination.GameMap.JOURNEY:
				_gemWeight = new int[] { 39, 30, 20, 10, 1 };
				_gemReward = new int[] { 2, 3, 5, 7, 9 };
				_goldWeight = new int[] { 39, 30, 20, 10, 1 };
				_goldReward = new int[] { 4000, 6000, 10000, 14000, 18000 };
				break;
			case GlobalDefination.GameMap.HAZARD:
				_gemWeight = new int[] { 39, 30, 20, 10, 1 };
				_gemReward = new int[] { 3, 5, 7, 9, 11 };
				_goldWeight = new int[] { 39, 30, 20, 10, 1 };
				_goldReward = new int[] { 6000, 10000, 14000, 18000, 22000 };
				break;
			case GlobalDefination.GameMap.FROZEN:
				_gemWeight = new int[] { 39, 30, 20, 10, 1 };
				_gemReward = new int[] { 3, 6, 9, 12, 15 };
				_goldWeight = new int[] { 39, 30, 20, 10, 1 };
				_goldReward = new int[] { 6000, 12000, 18000, 24000, 30000 };
				break;
			case GlobalDefination.GameMap.BLUEHOLE:
				_gemWeight = new int[] { 39, 30, 20, 10, 1 };
				_gemReward = new int[] { 4, 8, 12, 16, 20 };
				_goldWeight = new int[] { 39, 30, 20, 10, 1 };
				_goldReward = new int[] { 8000, 16000, 24000, 32000, 40000 };
				break;
			}
			break;
		case GlobalDefination.FishRarity.RARE:
		case GlobalDefination.FishRarity.UNIQUE:
			weightOfRewardList = new int[] { 40, 60, 0 };
			
			_gemWeight = new int[] { 39, 30, 20, 10, 1 };
			_gemReward = new int[] { 2, 3, 5, 7, 9 };
			_goldWeight = new int[] { 39, 30, 20, 10, 1 };
			_goldReward = new int[] { 4000, 6000, 10000, 14000, 18000 };
			break;
		}

		switch(rarity) {
		case GlobalDefination.FishRarity.COMMON:
		case GlobalDefination.FishRarity.RARE:
		case GlobalDefination.FishRarity.UNIQUE:
		case GlobalDefination.FishRarity.SPECIAL:
			List<GlobalDefination.MissionRewardType> _pickedTypes = new List<GlobalDefination.MissionRewardType>();

			for(int counter = 0; counter < numberOfReward; counter++) {
				int type = Util.Choose(weightOfRewardList);
				int countResult = 0;
				bool disabled = false;

				// Recounts every type against all earlier picks each round. Once a type has been
				// picked MAX_WEIGHT times its weight becomes 0 for every later draw. For example,
				// with MAX_WEIGHT 2 and the first two picks both one type, the third round zeroes
				// that type and redraws.
				for(int checking = 0; checking < MAX_ARRAY_CHECK; checking++) {
					// Check Once
					countResult = 0;
					foreach(GlobalDefination.MissionRewardType eachItem in _pickedTypes) {
						if(eachItem == (GlobalDefination.MissionRewardType)checking) {
							countResult++;

							// Disable Once
							if(countResult >= MAX_WEIGHT) {
								weightOfRewardList[checking] = 0;
								disabled = true;
							}
						}
					}
				}

				// The type drawn at the top of the loop may be the type just disabled, so the draw
				// is repeated with the updated weights.
				if(disabled) {
					type = Util.Choose(weightOfRewardList);
				}

				_pickedTypes.Add((GlobalDefination.MissionRewardType)type);

				#region Adding Reward
				switch((GlobalDefination.MissionRewardType)type) {
				case GlobalDefination.MissionRewardType.GEM:
					_index = Util.Choose(_gemWeight);
					final.Add(new MissionRewardData(GlobalDefination.MissionRewardType.GEM, _gemReward[_index]));
					// Weight and reward arrays are trimmed at the same index, so weight i still
					// belongs to reward i and a tier is never awarded twice.
					Util.RemoveAt<int>(ref _gemWeight, _index);
					Util.RemoveAt<int>(ref _gemReward, _index);
					break;
				case GlobalDefination.MissionRewardType.COIN:
					_index = Util.Choose(_goldWeight);
					final.Add(new MissionRewardData(GlobalDefination.MissionRewardType.COIN, _goldReward[_index]));
					Util.RemoveAt<int>(ref _goldWeight, _index);
					Util.RemoveAt<int>(ref _goldReward, _index);
					break;
				}
				#endregion
			}
			
			// If the first three rewards are all the same type, one of them (position 0 to 2) is
			// swapped with a later one (position 3 or 4 of five). Random.Range with ints excludes the
			// upper bound. This spreads the types across the displayed order.
			if(numberOfReward > 3) {
				if(_pickedTypes[2] == _pickedTypes[1] && _pickedTypes[1] == _pickedTypes[0]) {
					int _random1 = UnityEngine.Random.Range(3,numberOfReward);
					int _random2 = UnityEngine.Random.Range(0,3);
					MissionRewardData _temp = final[_random2];
					final[_random2] = final[_random1];
					final[_random1] = _temp;
				}
			}
			break;
		}

		return final.ToArray();
	}

	/// <summary>
	/// COMMON, RARE and any rarity without a case give 1 card, UNIQUE 2, and SPECIAL 3.
	/// </summary>
	public int GetNumberMissionRewardCardCanOpen(GlobalDefination.FishRarity rarity) {
		int _cardCount = 1;
		switch(rarity) {
		case GlobalDefination.FishRarity.RARE:
			_cardCount = 1;
			break;
		case GlobalDefination.FishRarity.UNIQUE:
			_cardCount = 2;
			break;
		case GlobalDefination.FishRarity.SPECIAL:
			_cardCount = 3;
			break;
		}
		return _cardCount;
	}

	/// <summary>
	/// The recover feature needs an engine upgrade of LEVEL_2 or above. NONE, LOCKED and LEVEL_1
	/// keep it locked.
	/// </summary>
	public bool CheckIsRecoverFeatureUnlock() {
		bool _isUnlocked = true;
		switch(GameSystem.Instance.GetShopUtilityLevel(GlobalDefination.ShopUtility.ENGINE)) {
		case GlobalDefination.PowerLevel.NONE:
		case GlobalDefination.PowerLevel.LOCKED:
		case GlobalDefination.PowerLevel.LEVEL_1:
			_isUnlocked = false;
			break;
		}
		return _isUnlocked;
	}

	/// <summary>
	/// Returns the coin multiplier: 1 by default and for NONE, 2 after the double coin purchase.
	/// </summary>
	public float GetPremiumDoubleCoinValue() {
		float value = 1f; // Multiple Base

		switch(GameDataManager.PremiumDoubleCoin) {
		case GlobalDefination.PremiumRewardDoubleCoin.NONE:
			value = 1f;
			break;
		case GlobalDefination.PremiumRewardDoubleCoin.DOUBLE:
			value *= 2;
			break;
		}

		return value;
	}

	/// <summary>
	/// True once the life cap has reached 10, the value upgradeLifeCap sets.
	/// </summary>
	public bool IsPlayerUpgradedMaxLifeCap() {
		return GameDataManager.PlayerGameLife.MaxNumberOfLife >= 10;
	}


	/// <summary>
	/// Holds the current blocking overlay. Its presence also stops scheduleNotificationTime.
	/// </summary>
	private GameObject m_uiBlockProcessingLayer = null;

	public bool isUIBlockingLayerOn {
		get {
			return m_uiBlockProcessingLayer != null;
		}
	}

	/// <summary>
	/// Showing creates at most one overlay, under the object tagged as the UI camera, at local z
	/// 0.5. If that camera cannot be found, the new overlay is destroyed and the field stays null.
	/// Hiding destroys the overlay, and Unity then reports the field as null, so
	/// isUIBlockingLayerOn turns false.
	/// </summary>
	public void ShowUIBlockProcessingLayer(bool v = true) {
		if(v == false) {
			if(m_uiBlockProcessingLayer != null) {
				MonoBehaviour.Destroy(m_uiBlockProcessingLayer);
			}
		} else {
			if(m_uiBlockProcessingLayer == null) {
				GameObject block = MonoBehaviour.Instantiate(MonoSingleton<PrefabManager>.Instance.m_uiBlockLayer);
				GameObject parent = GameObject.FindGameObjectWithTag(LayerManager.tk2dUICameraTag);
				
				if(parent != null) {
					block.transform.parent = parent.transform;
					block.transform.localPosition = Vector3.zero;
					block.transform.SetLocalZ(0.5f);
					
					m_uiBlockProcessingLayer = block;
				} else {
					MonoBehaviour.Destroy(block);
				}
			}
		}
	}

	#region Local Notification

	/// <summary>
	/// Going to the background schedules the reminder, and coming back clears pending
	/// notifications, as Start does.
	/// </summary>
	private void OnApplicationPause(bool _pause) {
		if(_pause) {
			scheduleNotificationTime();
		} else {
			PluginAgent.Instance.clearNotification(false);
		}
	}

	/// <summary>
	/// Schedules the reminder for 19:30 local time two days ahead (172800 seconds = 48 hours),
	/// moved one more day if that moment is already at or past 19:30. Example: called Monday 20:10
	/// gives Wednesday 20:10, which is past 19:30, so the reminder is set for Thursday 19:30. No
	/// reminder is scheduled while the blocking overlay is shown.
	/// </summary>
	public void scheduleNotificationTime() {
		if(m_uiBlockProcessingLayer != null)
			return;

		DateTime _now = System.DateTime.Now;
		_now = _now.AddSeconds(172800d);
		if(_now.Hour > 19) {
			_now = _now.AddDays(1d);
		} else if(_now.Hour == 19 && _now.Minute >= 30) {
			_now = _now.AddDays(1d);
		}

		DateTime _date = new DateTime(_now.Year, _now.Month, _now.Day, 19, 30, 0, 0);
		PluginAgent.Instance.setNotification(Language.Get("GAME_TITLE"), Language.Get("UI_NOTI"), _date, "reward", 1, "icon_not");
	}

	#endregion

	#region Score Board

	protected Dictionary<GlobalDefination.GameMap, FBScoreBoard> m_boardScores;
	protected List<FbScoreUserData> m_scoreList;
	public System.Action<FBScoreBoard> m_fbScoreCallback = null;

	/// <summary>
	/// A cached board younger than this is reused by getScoreBoard unless a refresh is forced.
	/// </summary>
	private static TimeSpan INTERVAL_MINS = TimeSpan.FromMinutes(15); // interval in minutes

	/// <summary>
	/// Realtime seconds at the last interstitial shown by checkCrossPromoAds. 0 means none shown
	/// since start or the last resetStartGame.
	/// </summary>
	protected float m_timeSinceLastShown = 0f;
	
	/// <summary>
	/// m_boardScores caches one board per map. m_scoreList collects rows while a board is being
	/// fetched and is replaced with a fresh list before and after each fetch.
	/// </summary>
	public void initBoardScores() {
		m_scoreList = new List<FbScoreUserData>();
		m_boardScores = new Dictionary<GlobalDefination.GameMap, FBScoreBoard>();
	}

	#region journey

	/// <summary>
	/// Saves the current Journey level's best score, then on completion requests that level's
	/// friend scores, which reach m_fbScoreCallback through onGetScoreListDone.
	/// </summary>
	public void insertIntoJourneyScoreBoard () {
		long _insertScore = MonoSingleton<JourneySystem>.Instance.getCurrentLevelBestScore ();
		MonoSingleton<JourneySystem>.Instance.insertScoreIntoLevel (MonoSingleton<JourneySystem>.Instance.CurrentLevel, _insertScore, onInsertJourneyScoreDone);
	}

	public void getJourneyScoreBoard () {
		MonoSingleton<JourneySystem>.Instance.getFriendScoreList (MonoSingleton<JourneySystem>.Instance.CurrentLevel, onGetScoreListDone);
	}

	private void onInsertJourneyScoreDone () {
		getJourneyScoreBoard ();
	}

	private void onGetScoreListDone (FBScoreBoard _board) {
		if(m_fbScoreCallback != null) {
			m_fbScoreCallback(_board);
		}
	}

	#endregion

	/// <summary>
	/// Starts writing the score for a map. The outcome always reaches m_fbScoreCallback, either as
	/// a board from getScoreBoard or as null on failure.
	/// </summary>
	public void insertIntoScoreBoard(GlobalDefination.GameMap _mapId, long _score) {
		m_scoreList = new List<FbScoreUserData>();

		StartCoroutine( insertBoardScoreCoroutine(_mapId, _score) );
	}

	/// <summary>
	/// Waits one fixed update, then waits while the own-profile request is still running and
	/// unfinished. With no profile the callback gets null. With one, it looks up this player's row,
	/// raises or creates it, and saves only if the score changed.
	/// </summary>
	public IEnumerator insertBoardScoreCoroutine(GlobalDefination.GameMap _mapId, long _score) {
		// give it few frame to let ParseAgent. Update Status to Data Base => gain more performence...
		yield return new WaitForFixedUpdate ();

		while(FBAgent.Instance.m_gettingSelf == true && !FBAgent.Instance.isFBMeGet) yield return null;

		// The Parse class name is the map's enum name plus "_SCORE", for example HAZARD gives
		// "HAZARD_SCORE".
		string _className = _mapId + "_SCORE";
		
		if(FBAgent.Instance.isFBMeGet) {
			Task<ParseObject> selfQuery = ParseObject.GetQuery(_className).WhereEqualTo("FB_ID", FBAgent.Instance.UserId).FirstAsync();
			while(!selfQuery.IsCompleted) yield return null;
			
			ParseException.ErrorCode _pfErr;
			string _errorMsg;
			PFCode _code = PFAgent.checkTaskComplete(selfQuery, out _pfErr, out _errorMsg);
			ParseObject _playerObj;
			if(_code == PFCode.SUCCESSFUL) {
				_playerObj = selfQuery.Result;
				// An existing row is only raised, never lowered, so a worse run leaves the key
				// clean and skips the save.
				if((long)_playerObj["score"] < _score) {
					_playerObj["score"] = _score;
				}
			} else if(_code == PFCode.PF_ERRORCODE && _pfErr == ParseException.ErrorCode.ObjectNotFound){
				// ObjectNotFound means the player has no row yet for this map. The new row is
				// owned by the current Parse user and made publicly readable so friends' queries
				// can find it. Any other error ends with a null callback.
				_playerObj = new ParseObject(_className);
				_playerObj["FB_ID"] = FBAgent.Instance.UserId;
				_playerObj["score"] = _score;
				_playerObj.ACL = new ParseACL(ParseUser.CurrentUser);
				_playerObj.ACL.PublicReadAccess = true;
			} else {
				if(m_fbScoreCallback != null) {
					m_fbScoreCallback(null);
				}
				yield break;
			}
			
			//=== Save query result ===
			if(_playerObj.IsKeyDirty("score")) {
				Task saveQuery = _playerObj.SaveAsync();
				while(!saveQuery.IsCompleted) yield return null;
				
				_code = PFAgent.checkTaskComplete(saveQuery, out _pfErr, out _errorMsg);
				if(_code == PFCode.SUCCESSFUL) {
					getScoreBoard(_mapId, true);
				} else {
					if(m_fbScoreCallback != null) {
						m_fbScoreCallback(null);
					}
					yield break;
				}
			} else {
				getScoreBoard(_mapId, false);
			}
		} else {
			if(m_fbScoreCallback != null) {
				m_fbScoreCallback(null);
			}
		}
	}

	/// <summary>
	/// Serves the cached board when it is younger than INTERVAL_MINS and no refresh is forced.
	/// Otherwise it fetches a fresh one. Requires initBoardScores to have run.
	/// </summary>
	public void getScoreBoard(GlobalDefination.GameMap _mapId, bool _isForce) {
		m_scoreList = new List<FbScoreUserData>();

		if(m_boardScores.ContainsKey(_mapId)) {
			// Ages are measured with local DateTime.Now on both sides, matching how m_cacheTime is
			// set.
			if((DateTime.Now - m_boardScores[_mapId].m_cacheTime) < INTERVAL_MINS && _isForce == false) {
				if(m_fbScoreCallback != null) {
					m_fbScoreCallback(m_boardScores[_mapId]);
				}
			} else {
				StartCoroutine( getScoreBoardCoroutine(_mapId) );
			}
		} else {
			StartCoroutine( getScoreBoardCoroutine(_mapId) );
		}
	}

	/// <summary>
	/// Waits while the friend list is still being fetched. Once it is available, scores are queried
	/// in batches, sorted, and stored as this map's cached board. With no friend list the callback
	/// receives null.
	/// </summary>
	private IEnumerator getScoreBoardCoroutine(GlobalDefination.GameMap _mapId) {
		while(FBAgent.Instance.m_friendGet == false && FBAgent.Instance.m_gettingFriend == true) yield return null;
		yield return new WaitForEndOfFrame ();

		if(FBAgent.Instance.m_friendGet) {
			List<string> _listOfIds = new List<string>();
			_listOfIds.AddRange(FBAgent.Instance.FriendListIdsIncludeMe);
			
			m_scoreList = new List<FbScoreUserData>();
			List<string> _queryList = new List<string>();
			
			// Splits the ids into batches of at most 300, matching the query's Limit(300). For
			// example, 700 ids become three queries of 300, 300 and 100.
			while(_listOfIds.Count > 0) {
				if(_listOfIds.Count > 300) {
					_queryList.AddRange(_listOfIds.GetRange(0, 300));
					_listOfIds.RemoveRange(0, 300);
				} else {
					_queryList.AddRange(_listOfIds.ToArray());
					_listOfIds.Clear();
				}
				yield return StartCoroutine(queryFriendScores(_mapId + "_SCORE", _queryList));
				_queryList.Clear ();
				yield return new WaitForFixedUpdate();
			}
			
			// Highest score first, with ties ordered by id so the ranking is stable between
			// fetches.
			if(m_scoreList.Count > 1) {
				m_scoreList = m_scoreList.OrderByDescending(ni => ni.m_score).ThenBy(ni => ni.m_fbId).ToList();
			}

			if(m_boardScores.ContainsKey(_mapId)) {
				m_boardScores[_mapId].m_cacheTime = DateTime.Now;
				m_boardScores[_mapId].m_scoreList = m_scoreList;
				// The player's own position in the sorted list, or -1 when their id is absent.
				m_boardScores[_mapId].m_index = m_scoreList.FindIndex(ni => ni.m_fbId == FBAgent.Instance.UserId);
			} else {
				m_boardScores.Add(_mapId, new FBScoreBoard(){ m_cacheTime = DateTime.Now, m_scoreList = m_scoreList, m_index = m_scoreList.FindIndex(ni => ni.m_fbId == FBAgent.Instance.UserId)});
			}
			// The board now owns the sorted list, so a new list is created before later fetches
			// add rows.
			m_scoreList = new List<FbScoreUserData>();

			if(m_fbScoreCallback != null) {
				m_fbScoreCallback(m_boardScores[_mapId]);
			}
		} else {
			if(m_fbScoreCallback != null) {
				m_fbScoreCallback(null);
			}
		}
	}

	/// <summary>
	/// Adds one row per returned object and removes its id from the batch. Every id left over gets
	/// a row with score 0, so each queried friend appears on the board. On any failure m_scoreList
	/// is cleared, which also drops rows gathered from earlier batches.
	/// </summary>
	private IEnumerator queryFriendScores(string _classname, List<string> _queryList) {
		Task<IEnumerable<ParseObject>> query = ParseObject.GetQuery(_classname).WhereContainedIn("FB_ID", _queryList).Limit(300).FindAsync();
		while(!query.IsCompleted) yield return null;
		
		ParseException.ErrorCode _pfErr;
		string _errorMsg;
		PFCode _code = PFAgent.checkTaskComplete(query, out _pfErr, out _errorMsg);
		if(_code == PFCode.SUCCESSFUL) {
			try {
				List<ParseObject> _resultList = query.Result.ToList();
				
				for(int counter = 0; counter < _resultList.Count; counter++) {
					string _fbId = _resultList[counter]["FB_ID"] as string;
					long _score = (long)_resultList[counter]["score"];
					m_scoreList.Add(new FbScoreUserData(){ m_fbId = _fbId, m_score = _score});
					_queryList.Remove(_fbId);
				}
				
				for(int counter = 0; counter < _queryList.Count; counter++) {
					m_scoreList.Add(new FbScoreUserData(){ m_fbId = _queryList[counter], m_score = 0});
				}
				_queryList.Clear();
			} catch(System.Exception ex) {
				m_scoreList.Clear();
				
				UnityEngine.Debug.LogError("try catch error : " + ex.Message);
				yield break;
			}
		} else {
			m_scoreList.Clear();
			yield break;
		}
	}
	#endregion

	/// <summary>
	/// Shows at most one interstitial per 20 minutes of real time (1200 seconds), and only after at
	/// least one game this session. Players below level 3, automatic Journey progression and a main
	/// menu character still tweening all block it. Returns true only when an ad was actually shown.
	/// </summary>
	public bool checkCrossPromoAds() {
		if(GameDataManager.PlayerLevel < 3) {
			return false;
		}

		if(MonoSingleton<JourneySystem>.Instance.AutoNextLevel) {
			return false;
		}

		if(Holoville.HOTween.HOTween.IsTweening(MonoSingleton<MainMenuControl>.Instance.m_bgController.m_mapChar.transform)) {
			return false;
		}

		if(m_gameCount > 0) {
			if(m_timeSinceLastShown == 0f || (Time.realtimeSinceStartup - m_timeSinceLastShown) >= 1200f) {
				if(Evmevan.APCP.APCPAgent.Instance.isInterstitialReady("default")) {
					m_timeSinceLastShown = Time.realtimeSinceStartup;
					Evmevan.APCP.APCPAgent.Instance.showInterstitial("default");
					return true;
				}
			}
		}

		return false;
	}
}
