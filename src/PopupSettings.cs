/*
 * Settings popup: Start syncs the music and sound toggles, the Facebook login and logout panels
 * and the player ID label from their services, and the button callbacks change those services and
 * refresh the labels. Facebook login runs as a callback chain (Login, a save-data check, then a
 * coroutine that either opens the new-data dialog or grants the one-time login gold), with the UI
 * blocking layer up until the chain ends. Leaderboard and Achievement store in m_loginState which
 * screen to open once a game-service sign-in and its save check succeed. While the more-games view
 * is open, m_isMoreAppShown makes most callbacks return early.
 */
using System.Collections;
using UnityEngine;

public class PopupSettings : PopupBase{
	/// <summary>
	/// 0 means none, 1 means leaderboard, 2 means achievements: this is the screen
	/// OnGPlayLoginCheck opens after sign-in.
	/// </summary>
	protected int m_loginState;
	
	public tk2dToggleButton m_buttonMusicToggle;
	public tk2dToggleButton m_buttonSoundToggle;

	public tk2dTextMesh m_textMusicToggle;
	public tk2dTextMesh m_textSoundToggle;
	
	public GameObject m_fbLoginPart;
	public GameObject m_fbLogoutPart;
	
	public Transform m_loginText;
	public GameObject m_loginFreeGoldObj;
	public tk2dTextMesh m_loginFreeGold;
	public tk2dTextMesh m_playerID;
	
	/// <summary>
	/// Set by MoreGames when the view opens and cleared by OnMoreAppsBack.
	/// </summary>
	protected bool m_isMoreAppShown;
	
	override protected void Start () {
		updateSoundStatus();
		updateMusicStatus();
		updateFacebook();
		updateParseUserId();
		
		m_loginState = 0;
		m_isMoreAppShown = false;
	}
	
	protected void updateFacebook()
	{
		if(FBAgent.Instance.isFBLogined)
		{
			// show logout
			m_fbLoginPart.SetActive(false);	
			m_fbLogoutPart.SetActive(true);
		}
		else
		{
			// show login
			m_fbLoginPart.SetActive(true);
			m_fbLogoutPart.SetActive(false);
			
			// The 2000 gold reward label shows only until the login gold has been given; after
			// that the reward part is hidden and the login text is moved to local x 0.
			if(!GameDataManager.getIsFreeGoldGive(GlobalDefination.FreeGoldType.FB_LOGIN))
			{
				Util.Settk2dTextMesh(m_loginFreeGold, 2000.ToString("N0"));
			}
			else
			{
				m_loginFreeGoldObj.SetActive(false);
				m_loginText.SetLocalX(0f);
			}
		}
	}
	
	protected void updateParseUserId()
	{
		if(PFAgent.Instance.IsCurrentUserAvailable)
		{
			// Fills the localized PLAYER_ID format string with the current user id.
			m_playerID.text = string.Format(Language.Get("PLAYER_ID", "in_game"), PFAgent.Instance.UserId);
		}
		else
		{
			m_playerID.text = string.Empty;
		}
	}
	
	//////////////////////////////////////				Callbacks		/////////////////////////////////////
	protected void onFBLoginClicked()
	{
		if(m_isMoreAppShown)
			return;
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		// With no network only a dialog is shown, and the blocking layer is not raised.
		if(!PluginAgent.Instance.isNetworkAvailable)
		{
			PluginAgent.Instance.callDialogBox(string.Empty, Language.Get("POP_MSG_INTERNET_DOWN", "in_game"), Language.Get("UI_OK", "in_game"), null, true);
			return;
		}
		
		if(!FBAgent.Instance.isFBLogined)
		{
			// The blocking layer stays up until onFBLogined reports failure or onEndingFBLogin
			// runs.
			GameSystem.Instance.ShowUIBlockProcessingLayer(true);
			FBAgent.Instance.Login(new onFBBoolReturn(onFBLogined));
		}
		else
			onFBLoggin();
	}
	
	private void onFBLogined(bool _success)
	{
		Debug.Log("onFBLogined: " + _success);
		if(_success)
		{
			// After a successful login the save system checks the data for this account, and its
			// result arrives in onFBLoginProcessDone.
			GameSystem.Instance.GameSave.FBCheckLogin(onFBLoginProcessDone);
		}
		else
			GameSystem.Instance.ShowUIBlockProcessingLayer(false);
	}
	
	private void onFBLoginProcessDone(bool _replaceData)
	{
		StartCoroutine(onEndingFBLogin(_replaceData));
	}
	
	private IEnumerator onEndingFBLogin(bool _replaceData)
	{
		// Waits one fixed update before dropping the blocking layer.
		yield return new WaitForFixedUpdate();
		GameSystem.Instance.ShowUIBlockProcessingLayer(false);
		// true means other save data was found, so the new-data dialog opens and no gold is
		// granted on this path.
		if(_replaceData)
		{
			// open load
			GameSystem.Instance.GameSave.SetFoundNewDataDialog();
		}
		else
		{
            MonoSingleton<JourneySystem>.Instance.checkFacebookFriendList();
			Debug.Log("FBAgent.Instance.is FB Login: " + FBAgent.Instance.isFBLogined);
			// Rechecks the login state before granting gold and refreshing.
			if(FBAgent.Instance.isFBLogined)
				onFBLoggin();
		}
	}
	
	private void onFBLoggin()
	{
		// The flag is set before the gold is added, so a later call sees it and skips the grant.
		if(!GameDataManager.getIsFreeGoldGive(GlobalDefination.FreeGoldType.FB_LOGIN))
		{
			GameDataManager.setFreeGoldGived(GlobalDefination.FreeGoldType.FB_LOGIN);
			//Show Free Gold and add to player
			UnlockIAP unlockIAP = Singleton<UnlockSystem>.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_IAP_MONEY, GlobalDefination.PopInsertType.QUEUE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) as UnlockIAP;
			
			// The popup shows 2000 coins, and the same 2000 goes into the gold bank.
			unlockIAP.setMoney(GlobalDefination.MissionRewardType.COIN, 2000);
			GameSystem.AddGoldToGoldBank(2000, true);
		}
		
		StartCoroutine(waitUpdateFacebook());
	}
	
	protected void onShareButtonClicked()
	{
		if(m_isMoreAppShown)
			return;
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		if(!PluginAgent.Instance.isNetworkAvailable)
		{
			PluginAgent.Instance.callDialogBox(string.Empty, Language.Get("POP_MSG_INTERNET_DOWN", "in_game"), Language.Get("UI_OK", "in_game"), null, true);
			return;
		}
		
		// When not logged in, Share only runs the same login chain as the login button; the invite
		// is sent on a later press once logged in.
		if(!FBAgent.Instance.isFBLogined)
		{
			GameSystem.Instance.ShowUIBlockProcessingLayer(true);
			FBAgent.Instance.Login(new onFBBoolReturn(onFBLogined));
		}
		else
			FBAgent.Instance.SendAppRequest(Language.Get("FB_INVITE_TITLE"), Language.Get("FB_INVITE_CONTENT"), null);
	}
	
	private void onFBLogoutClicked()
	{
		if(m_isMoreAppShown)
			return;
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		FBAgent.Instance.Logout();
		// The panels and player ID refresh at the end of the frame, after the logout.
		StartCoroutine(waitUpdateFacebook());
	}
	
	private IEnumerator waitUpdateFacebook()
	{
		// This coroutine runs after both login and logout, so JourneySystem.onFBLogout and the
		// friend-list refresh are called in both cases.
		yield return new WaitForEndOfFrame();
		updateFacebook();
		updateParseUserId();
        MonoSingleton<JourneySystem>.Instance.onFBLogout();
		MonoSingleton<MainMenuControl>.Instance.m_bgController.onSuccessReturnFriendList();
	}
	
	protected void updateMusicStatus()
	{
		if(MonoSingleton<AudioManager>.Instance.m_bgmOnOff)
		{
			m_buttonMusicToggle.ChangeButtonStateTo(tk2dToggleButton.ButtonState.ON);
			Util.Settk2dTextMesh(m_textMusicToggle, Language.Get("UI_ON"));
		}
		else
		{
			m_buttonMusicToggle.ChangeButtonStateTo(tk2dToggleButton.ButtonState.OFF);
			Util.Settk2dTextMesh(m_textMusicToggle, Language.Get("UI_OFF"));
		}
	}
	protected void updateSoundStatus()
	{
		if(MonoSingleton<AudioManager>.Instance.m_sfxOnOff)
		{
			m_buttonSoundToggle.ChangeButtonStateTo(tk2dToggleButton.ButtonState.ON);
			Util.Settk2dTextMesh(m_textSoundToggle, Language.Get("UI_ON"));
		}
		else
		{
			m_buttonSoundToggle.ChangeButtonStateTo(tk2dToggleButton.ButtonState.OFF);
			Util.Settk2dTextMesh(m_textSoundToggle, Language.Get("UI_OFF"));
		}
	}
	
	protected void onToggleMusic()
	{
		if(m_isMoreAppShown)
			return;
		// Toggles first so the label reads the new state; the click sound plays afterwards.
		MonoSingleton<AudioManager>.Instance.ToggleBGM();
		updateMusicStatus();
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
	}
	
	protected void onToggleSound()
	{
		if(m_isMoreAppShown)
			return;
		MonoSingleton<AudioManager>.Instance.ToggleSFX();
		// While the game is paused, loop sounds are stopped after the sound toggle.
		if(GameSystem.IsPaused)
			MonoSingleton<AudioManager>.Instance.TemporaryStopAllLoopSound();
		updateSoundStatus();
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
	}
	
	private void RestorePurchase()
	{
		if(m_isMoreAppShown)
			return;
		MonoSingleton<ShopSystem>.Instance.startRestoreProcess();
		
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
	}
	
	private void Leaderboard()
	{
		if(m_isMoreAppShown)
			return;
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		if(GameAgent.Instance.isLogined() == false)
		{
			// Records the request so that OnGPlayLoginCheck opens the leaderboard once sign-in and
			// the save check finish.
			m_loginState = 1;
			
			GameSystem.Instance.ShowUIBlockProcessingLayer(true);
			GameAgent.Instance.connect(OnGameAgentReturnLogin, true);
		}
		else
			GameAgent.Instance.showDefaultLeaderBoardUI();		
	}
	
	private void Achievement()
	{
		if(m_isMoreAppShown)
			return;
		
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		if(GameAgent.Instance.isLogined() == false)
		{
			// Records the request so that OnGPlayLoginCheck opens achievements once sign-in and
			// the save check finish.
			m_loginState = 2;
			
			GameSystem.Instance.ShowUIBlockProcessingLayer(true);
			GameAgent.Instance.connect(OnGameAgentReturnLogin, true);
		}
		else
			GameAgent.Instance.showAchievementUI();
	}
	
	private void MoreGames()
	{
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		// MoreGames does not check m_isMoreAppShown. A true return means the view opened, so input
		// is blocked and the other callbacks are ignored until OnMoreAppsBack.
		if(Evmevan.APCP.APCPAgent.Instance.showMoreGame(OnMoreAppsBack))
		{
			GameSystem.Instance.ShowUIBlockProcessingLayer(true);
			m_isMoreAppShown = true;
		}

	}

	private void OnMoreAppsBack()
	{
		// Only clears the blocking layer when MoreGames set the flag, so extra callbacks have no
		// effect.
		if(m_isMoreAppShown)
		{
			GameSystem.Instance.ShowUIBlockProcessingLayer(false);
			m_isMoreAppShown = false;
			
		} 
	}
	
	private void Credit()
	{
		if(m_isMoreAppShown)
			return;
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		// Starts loading the credits scene, then closes this popup.
		GameSystem.Instance.LoadScene(GlobalDefination.GameScene.CREDIT, true);
		CloseThePop();
	}
	
	private void Done()
	{
		if(m_isMoreAppShown)
			return;
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		CloseThePop();
		
	}
	
	private void SwitchLanguage()
	{
		if(m_isMoreAppShown)
			return;
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		// Opens the language popup immediately rather than queueing it.
		PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.LANGUAGES, GlobalDefination.PopInsertType.IMMEDIATE, GlobalDefination.PopUpMethod.MOVE_TOP_CENTER);
	}
	
	//update backable pop
	public override void OnBackPressed () {
		// Back is ignored while any blocking layer is on, for example during a login chain.
		if(GameSystem.Instance.isUIBlockingLayerOn)
			return;
		base.OnBackPressed ();
	}
	
	private void OnGameAgentReturnLogin(GSCode _result)
	{
		// On failure only the blocking layer is dropped, and m_loginState keeps its value.
		if(_result == GSCode.SUCCESS)
		{
			// Success continues through a save check that ends in OnGPlayLoginCheck, and
			// ShopSystem also checks the user id.
			GameSystem.Instance.GameSave.checkGooglePlayLogin(new GlobalDefination.onBoolFunction(OnGPlayLoginCheck));
			MonoSingleton<ShopSystem>.Instance.checkUserIdInserted();
		}
		else
			GameSystem.Instance.ShowUIBlockProcessingLayer(false);
	}
	
	private void OnGPlayLoginCheck(bool _replaceData)
	{
		// The blocking layer drops here whatever the result.
		GameSystem.Instance.ShowUIBlockProcessingLayer(false);
		if(_replaceData)
		{
			// open load
			GameSystem.Instance.GameSave.SetFoundNewDataDialog();
		}
		else
		{
			// Any other m_loginState value opens nothing.
			if(m_loginState == 1)
				GameAgent.Instance.showDefaultLeaderBoardUI();
			else if(m_loginState == 2)
				GameAgent.Instance.showAchievementUI();
		}
	}
}
