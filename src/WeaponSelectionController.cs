/*
 * Runs the weapon selection page, which the player opens before a round. Init records the panels'
 * on-screen positions, prepares the ring and card panel, and then hides the page. show and hide
 * slide the panels in and out and fade a backing sprite. m_isNowWeaponPage gates the
 * card-inventory callbacks. Play spends a life, fixes the chosen power type from the ring and
 * starts a coroutine. That coroutine loads the map's scene and sends an analytics event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using static GlobalDefination;

public class WeaponSelectionController : MonoBehaviour 
{
	/// <summary>
	/// Alpha of the backing sprite while the page is open. hide fades it to 0.
	/// </summary>
	private const float BG_ALPHA = 0.6f;

	public Transform m_topUI;
	public Transform m_bottomUI;
	public Transform m_facebookUI;
	public BoxCollider m_inputBlocker;
	public tk2dBaseSprite m_weaponBlockBg;
	public WeaponSelectionRingController m_ringController;
	public CardSelectionPanel m_cardPanelController;
	public BadgeManager m_shopBadge;
	public FacebookPlayerPanel m_fbPanel;
	
	protected Vector3 m_topUIPos;
	protected Vector3 m_bottomUIPos;
	protected Vector3 m_facebookUIPos;
	
	/// <summary>
	/// True only between show and hide. The card inventory callbacks do nothing while it is false.
	/// </summary>
	protected bool m_isNowWeaponPage;
	
	/// <summary>
	/// Positions are captured before hide(false) moves the panels, so show can tween back to them.
	/// The one-frame yield gives the ring and card panel a frame before the hide.
	/// </summary>
	public IEnumerator Init()
	{
		m_topUI.gameObject.SetActive(true);
		m_bottomUI.gameObject.SetActive(true);
		m_facebookUI.gameObject.SetActive(true);
		m_weaponBlockBg.gameObject.SetActive(true);
		
		m_topUIPos = m_topUI.localPosition;
		m_bottomUIPos = m_bottomUI.localPosition;
		m_facebookUIPos = m_facebookUI.localPosition;
		
		m_ringController.Init();
		m_cardPanelController.Init();
		
		yield return null;
		
		hide(false);
	}
	
	/// <summary>
	/// InitOnOpen runs first so the card panel is ready before the panels slide in.
	/// </summary>
	public void show(bool _animation = true)
	{
		m_cardPanelController.InitOnOpen();
		
		if ( _animation )
		{
			HOTween.To(m_bottomUI, 1.0f, new TweenParms().Prop("localPosition", m_bottomUIPos).Ease(EaseType.EaseOutExpo));
			HOTween.To(m_topUI, 1.0f, new TweenParms().Prop("localPosition", m_topUIPos).Ease(EaseType.EaseOutExpo));
			HOTween.To(m_facebookUI, 1.0f, new TweenParms().Prop("localPosition", m_facebookUIPos).Ease(EaseType.EaseOutExpo));
			
			Singleton<PlayerGameInfoUI>.Instance.TweenIn(0.4f, 0.47f);
			
			// Turns the ring to the current power type only on the animated path.
			m_ringController.RotateToCurrentSelectionPowerType();
			
			Color _color = m_weaponBlockBg.color;
			_color.a = BG_ALPHA;
			HOTween.To(m_weaponBlockBg, 0.5f, "color", _color);
		}
		else
		{
			m_topUI.localPosition = m_topUIPos;
			m_bottomUI.localPosition = m_bottomUIPos;
			m_facebookUI.localPosition = m_facebookUIPos;
			
			Singleton<PlayerGameInfoUI>.Instance.MoveIn();
			
			Color _color = m_weaponBlockBg.color;
			_color.a = BG_ALPHA;
			m_weaponBlockBg.color = _color;
		}
		
		m_isNowWeaponPage = true;
		m_inputBlocker.enabled = true;
		
		m_shopBadge.updateStatus();
		
		// Refreshes the social panel for whichever map is current each time the page opens.
		m_fbPanel.Init(GameSystem.Instance.m_fishMap);
	}
	
	/// <summary>
	/// The bottom and social panels drop by one screen height, and the top panel rises by 1.5
	/// heights. For example, with Height 768, the top panel moves up by 1152.
	/// </summary>
	public void hide(bool _animation = true)
	{
		if ( _animation )
		{
			HOTween.To(m_bottomUI, 1.0f, new TweenParms().Prop("localPosition", m_bottomUIPos - new Vector3(0f, MonoSingleton<ScreenManager>.Instance.Height, 0f)).Ease(EaseType.EaseOutExpo));
		    HOTween.To(m_topUI, 1.0f, new TweenParms().Prop("localPosition", m_topUIPos + new Vector3(0f, MonoSingleton<ScreenManager>.Instance.Height * 1.5f, 0f)).Ease(EaseType.EaseOutExpo));
		    HOTween.To(m_facebookUI, 1.0f, new TweenParms().Prop("localPosition", m_facebookUIPos - new Vector3(0f, MonoSingleton<ScreenManager>.Instance.Height, 0f)).Ease(EaseType.EaseOutExpo));
			
		    Singleton<PlayerGameInfoUI>.Instance.TweenOut(0.1f, 0f);
		    
			Color _color = m_weaponBlockBg.color;
			_color.a = 0f;
			HOTween.To(m_weaponBlockBg, 0.5f, "color", _color);
		}
		else
		{
			m_topUI.localPosition = m_topUIPos + new Vector3(0f, MonoSingleton<ScreenManager>.Instance.Height * 1.5f, 0f);
			m_bottomUI.localPosition = m_bottomUIPos - new Vector3(0f, MonoSingleton<ScreenManager>.Instance.Height, 0f);
			m_facebookUI.localPosition = m_facebookUIPos - new Vector3(0f, MonoSingleton<ScreenManager>.Instance.Height, 0f);
			Singleton<PlayerGameInfoUI>.Instance.MoveOut();
			
			Color _color = m_weaponBlockBg.color;
			_color.a = 0f;
			m_weaponBlockBg.color = _color;
		}
		
		m_isNowWeaponPage = false;
		// Clears the card panel and disables the input blocker even when hiding without animation,
		// as Init does.
		m_cardPanelController.clearAll();
		m_inputBlocker.enabled = false;
	}
	
	public void onCardInventoryOpen()
	{
		if ( !m_isNowWeaponPage )
		    return;
		m_cardPanelController.openCardSelectionPanel();
		
		// Jumps any running tween on the social panel to its end so the new tween starts from a
		// settled position.
		if (HOTween.IsTweening(m_facebookUI))
		{
			HOTween.Complete(m_facebookUI);
		}
		// Moves the social panel off screen in 0.3 seconds, faster than the one-second return in
		// onCardInventoryClose.
		HOTween.To(m_facebookUI, 0.3f, new TweenParms().Prop("localPosition", m_facebookUIPos - new Vector3(0f, MonoSingleton<ScreenManager>.Instance.Height, 0f)).Ease(EaseType.EaseOutExpo));
	}
	
	public void onCardInventoryClose()
	{
		if ( !m_isNowWeaponPage )
		    return;
		m_cardPanelController.onCloseCardSelectionPanel();
		
		if (HOTween.IsTweening(m_facebookUI))
		{
			HOTween.Complete(m_facebookUI);
		}
		HOTween.To(m_facebookUI, 1.0f, new TweenParms().Prop("localPosition", m_facebookUIPos).Ease(EaseType.EaseOutExpo));
	}
	
	private void Play()
	{
		// Ignores the press while the ring is still turning, so the selected mine is final.
		if ( !m_ringController.m_ringStopped )
			return;
		
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		
		// Play only goes ahead if CosumeIt returns true. Otherwise the buy-energy popup is queued
		// and nothing else changes.
		if (GameSystem.LifeBank.CosumeIt())
		{
			m_cardPanelController.executeCardDeduction();
			
			// Set before StartPlay starts, because the coroutine reads PowerType for its analytics
			// event.
			GameSystem.Instance.PowerType = m_ringController.m_currentMineSelected.m_powerType;
			
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_PLAY);
			
		    StartCoroutine(StartPlay());
			
			GameSystem.Instance.MenuState = MainMenuState.BOOST_TO_PLAY;
		    MonoSingleton<MainMenuControl>.Instance.UpdateMainMenu();
		}
		else
		{
			PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.BUY_ENERGY, PopInsertType.QUEUE, PopUpMethod.MOVE_TOP_CENTER);
		}
	}
	
	private IEnumerator StartPlay()
	{
		bool _isInJourney = false;
		// The flag is set, then one frame passes before the scene load.
		MobfishHunter.SceneManager.m_saveGameHere = true;
		
		yield return null;
		
		switch(GameSystem.Instance.m_fishMap)
		{
		case GameMap.HAZARD:
			GameSystem.Instance.LoadScene(GameScene.HAZARD, true);
			break;
		case GameMap.FROZEN:
			GameSystem.Instance.LoadScene(GameScene.FROZEN, true);
			break;
		case GameMap.CORALBAY:
			GameSystem.Instance.LoadScene(GameScene.CORALBAY, true);
			break;
		case GameMap.BLUEHOLE:
			GameSystem.Instance.LoadScene(GameScene.BLUEHOLE, true);
			break;
		case GameMap.JOURNEY:
			_isInJourney = true;
			GameSystem.Instance.LoadScene(GameScene.JOURNEY, true);
			break;
		// Any map not listed loads CORALBAY.
		default:
			GameSystem.Instance.LoadScene(GameScene.CORALBAY, true);
			break;
		}
		
		if (_isInJourney)
		{
			string _powerName = Language.Get(GameSystem.Instance.PowerType.ToString(), "shop");
			// D2 pads the level to two digits, so level 7 gives "Journey_Level_07".
			string _section = string.Format("Journey_Level_{0}", MonoSingleton<JourneySystem>.Instance.CurrentLevel.ToString("D2"));
			
			// No event is sent when the localized power name is empty.
			if (_powerName != string.Empty)
			{
				GAAgent.Instance.sendEvent(_section, "Weapon", _powerName, 1L);
			}
		}
		else
		{
			int _level = GameDataManager.PlayerLevel;
			// Players at level 4 or below send no event. Level 5 goes to "5-11", level 12 to
			// "12-19", and level 20 or above to ">=20".
			if (_level > 4)
			{
				string _group = "PlayerLevel ";
				if (_level < 12)
				{
					_group += "5-11";
				}
				else if (_level < 20)
				{
					_group += "12-19";
				}
				else
				{
					_group += ">=20";
				}
				
				string _powerName = Language.Get(GameSystem.Instance.PowerType.ToString(), "shop");
				if (_powerName != string.Empty)
				{
					GAAgent.Instance.sendEvent("Weapon Use", _powerName, _group, 1L);
				}
			}
		}
	}
	
	public void onBack()
	{
		// Like Play, this does nothing while the ring is turning.
		if ( !m_ringController.m_ringStopped )
			return;
		
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		
		MonoSingleton<MainMenuControl>.Instance.UpdateMainMenuFromInputReceiver();
	}
	
	private void selectCardBoost()
	{
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		
		MonoSingleton<MainMenuControl>.Instance.openSelectionInventory(m_cardPanelController);
	}
	
	private void LoadCustomizeShop()
	{
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		// Reads the selection from the map menu's shop badge, not from this page's m_shopBadge,
		// and passes false to LoadScene where LoadShop passes true.
		GameSystem.ShopSelectionPaging = MonoSingleton<MainMenuControl>.Instance.m_mapMenu.m_shopBadge.m_selection;
		GameSystem.Instance.LoadScene(GlobalDefination.GameScene.SHOP, false);
		// PreviousScene is set to the boost menu after the LoadScene call.
		GameSystem.Instance.PreviousScene = GlobalDefination.GameScene.BOOST_MENU;
	}
}
