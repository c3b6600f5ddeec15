/*
 * Slides the map screen's menu panels on and off screen and sends its buttons to other scenes,
 * popups or the card inventory. Init turns the panels on, records their laid-out local positions
 * as the on-screen targets, shifts the anchors on odd screen ratios, waits a frame and then moves
 * everything off screen without animation. hideMapMenu pushes the side panels out by half the
 * screen width and the top holder up by the full screen height, and showMapMenu brings them back.
 * The top holder only returns while m_showLogo is set, and setLogoAppearance keeps that flag in
 * step with what is on screen.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class MapMenuController : MonoBehaviour 
{
	public Transform m_mapUITop; // The pause button holder/nav/zoom buttons's base game object
	public Transform m_mapUILeft;
	public Transform m_mapUIRight;
	public Transform m_mapUIUpperRight;
	public Transform m_mapUIUpperLeft;
	public tk2dCameraAnchor m_mapUILeftAnchor;
	public tk2dCameraAnchor m_mapUIRightAnchor;
	public tk2dCameraAnchor m_mapUITopLeftAnchor;
	public tk2dCameraAnchor m_mapUITopRightAnchor;
	public tk2dCameraAnchor m_mapUITopAnchor;
	public tk2dCameraAnchor m_mapfbScoreAnchor;

	public BadgeManager m_shopBadge;
	public HunterLogBadgeManager m_hunterBadge;

    protected Vector3 m_mapUITopPos;  // The pause button holder/nav/zoom buttons's base position.
    protected Vector3 m_mapUILeftPos;
    /// <summary>
    /// The left, upper-left, upper-right and top positions below are also used the same way: the
    /// on-screen target that show tweens to and that hide offsets from.
    /// </summary>
    protected Vector3 m_mapUIRightPos; // The base position for the reel out animation.
	protected Vector3 m_mapUIUpperRightPos;
	protected Vector3 m_mapUIUpperLeftPos;

	/// <summary>
	/// When this is false, showMapMenu leaves the top holder off screen. Init clears it inside a
	/// journey area, and setLogoAppearance changes it.
	/// </summary>
	protected bool m_showLogo;
	
	
	/// <summary>
	/// Must run before showMapMenu or hideMapMenu, because both read the positions stored here. A
	/// second call would capture the off-screen positions and add the ratio adjustment to the
	/// anchors again.
	/// </summary>
	public IEnumerator Init (bool _isTutorial, float _logoLocation)
	{
		m_mapUITop.gameObject.SetActive(true);
		m_mapUILeft.gameObject.SetActive(true);
		m_mapUIRight.gameObject.SetActive(true);
		m_mapUIUpperRight.gameObject.SetActive(true);
		m_mapUIUpperLeft.gameObject.SetActive(true);

        // Captured while the panels are still in their layout position, before hideMapMenu(false)
        // moves them away.
        m_mapUITopPos = m_mapUITop.localPosition;
        m_mapUILeftPos = m_mapUILeft.localPosition;
        m_mapUIRightPos = m_mapUIRight.localPosition;
		m_mapUIUpperRightPos = m_mapUIUpperRight.localPosition;
		m_mapUIUpperLeftPos = m_mapUIUpperLeft.localPosition;
        // The top holder's shown y comes from the caller, not from the layout. For example,
        // _logoLocation 120 gives a target y of -120.
        m_mapUITopPos.y = -_logoLocation;
		
		// The left, right and score anchors get the adjustment added to their y offset, and the
		// three top anchors get it subtracted, so the two groups move in opposite directions.
		if (GameSystem.Instance.isWeirdScreenRatio)
		{
			Vector2 tempOffset = m_mapUILeftAnchor.AnchorOffsetPixels;
			tempOffset.y += GameSystem.Instance.adjustment;
			m_mapUILeftAnchor.AnchorOffsetPixels = tempOffset;
			
			tempOffset = m_mapUIRightAnchor.AnchorOffsetPixels;
			tempOffset.y += GameSystem.Instance.adjustment;
			m_mapUIRightAnchor.AnchorOffsetPixels = tempOffset;
			
			tempOffset = m_mapfbScoreAnchor.AnchorOffsetPixels;
			tempOffset.y += GameSystem.Instance.adjustment;
			m_mapfbScoreAnchor.AnchorOffsetPixels = tempOffset;

			tempOffset = m_mapUITopLeftAnchor.AnchorOffsetPixels;
			tempOffset.y -= GameSystem.Instance.adjustment;
			m_mapUITopLeftAnchor.AnchorOffsetPixels = tempOffset;
			
			tempOffset = m_mapUITopRightAnchor.AnchorOffsetPixels;
			tempOffset.y -= GameSystem.Instance.adjustment;
			m_mapUITopRightAnchor.AnchorOffsetPixels = tempOffset;
			
			tempOffset = m_mapUITopAnchor.AnchorOffsetPixels;
			tempOffset.y -= GameSystem.Instance.adjustment;
			m_mapUITopAnchor.AnchorOffsetPixels = tempOffset;
		}
		
		// Waits one frame before the badges update and the panels are moved off screen.
		yield return null;
		
		m_shopBadge.updateStatus();
		m_hunterBadge.updateStatus();
		
		// Hides without animation so the menu starts off screen with no visible slide.
		hideMapMenu(false);

		m_showLogo = !MonoSingleton<JourneySystem>.Instance.InJourneyArea;
	}

    /// <summary>
    /// Tweens the four side panels back to their stored positions over one second with an
    /// exponential ease-out. The top holder only returns if m_showLogo is set.
    /// </summary>
    public void showMapMenu ( bool _animation = true )
    {
        if (m_showLogo)
        {
            makeLogoAppear(_animation);
        }
		
        if ( _animation )
        {
			HOTween.To(m_mapUILeft, 1.0f, new TweenParms().Prop("localPosition", m_mapUILeftPos).Ease(EaseType.EaseOutExpo));
			HOTween.To(m_mapUIRight, 1.0f, new TweenParms().Prop("localPosition", m_mapUIRightPos).Ease(EaseType.EaseOutExpo));
			HOTween.To(m_mapUIUpperRight, 1.0f, new TweenParms().Prop("localPosition", m_mapUIUpperRightPos).Ease(EaseType.EaseOutExpo));
			HOTween.To(m_mapUIUpperLeft, 1.0f, new TweenParms().Prop("localPosition", m_mapUIUpperLeftPos).Ease(EaseType.EaseOutExpo));
        }
        else
        {
			m_mapUILeft.localPosition = m_mapUILeftPos;
            m_mapUIRight.localPosition = m_mapUIRightPos;
			m_mapUIUpperRight.localPosition = m_mapUIUpperRightPos;
			m_mapUIUpperLeft.localPosition = m_mapUIUpperLeftPos;
        }
    }
	
	/// <summary>
	/// Always hides the top holder, whatever m_showLogo says. The left panels move left and the
	/// right panels move right by half the screen width. For example, with HalfWidth 512, a left
	/// base x of -400 becomes -912.
	/// </summary>
	public void hideMapMenu(bool _animation = true)
	{
		makeLogoDisappear(_animation);
		
		if ( _animation )
		{
			HOTween.To(m_mapUILeft, 1.0f, new TweenParms().Prop("localPosition", m_mapUILeftPos - new Vector3(MonoSingleton<ScreenManager>.Instance.HalfWidth, 0f, 0f)).Ease(EaseType.EaseOutExpo));
			HOTween.To(m_mapUIRight, 1.0f, new TweenParms().Prop("localPosition", m_mapUIRightPos + new Vector3(MonoSingleton<ScreenManager>.Instance.HalfWidth, 0f, 0f)).Ease(EaseType.EaseOutExpo));
			HOTween.To(m_mapUIUpperRight, 1.0f, new TweenParms().Prop("localPosition", m_mapUIUpperRightPos + new Vector3(MonoSingleton<ScreenManager>.Instance.HalfWidth, 0f, 0f)).Ease(EaseType.EaseOutExpo));
			HOTween.To(m_mapUIUpperLeft, 1.0f, new TweenParms().Prop("localPosition", m_mapUIUpperLeftPos - new Vector3(MonoSingleton<ScreenManager>.Instance.HalfWidth, 0f, 0f)).Ease(EaseType.EaseOutExpo));
		}
		else
		{
			m_mapUILeft.localPosition = m_mapUILeftPos - new Vector3(MonoSingleton<ScreenManager>.Instance.HalfWidth, 0f, 0f);
			m_mapUIRight.localPosition = m_mapUIRightPos + new Vector3(MonoSingleton<ScreenManager>.Instance.HalfWidth, 0f, 0f);
			m_mapUIUpperRight.localPosition = m_mapUIUpperRightPos + new Vector3(MonoSingleton<ScreenManager>.Instance.HalfWidth, 0f, 0f);
			m_mapUIUpperLeft.localPosition = m_mapUIUpperLeftPos - new Vector3(MonoSingleton<ScreenManager>.Instance.HalfWidth, 0f, 0f);
		}
	}
	
	// Set whether the logo should be shown.
	public void setLogoAppearance(bool _show)
	{
		// Acts only when the request differs from the current flag, so repeated calls with the
		// same value do nothing. Both changes are animated.
		if (m_showLogo && !_show)
		{
			makeLogoDisappear(true);
			m_showLogo = false;
		}
		else if (!m_showLogo && _show)
		{
			makeLogoAppear(true);
			m_showLogo = true;
		}
	}
	
	// Make the logo appear.
	public void makeLogoAppear(bool _animation)
	{
		if (_animation)
		{
			// Stops any tween still running on the top holder so the hide and appear tweens do not
			// fight over localPosition.
			if (HOTween.IsTweening(m_mapUITop))
			{
				HOTween.Kill(m_mapUITop);
			}
			
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_GEAR_ROTATE);
			
			// Starts after a 0.2 second delay, while the gear sound plays at once.
			HOTween.To(m_mapUITop, 1.0f, new TweenParms().Prop("localPosition", m_mapUITopPos).Ease(EaseType.EaseOutExpo).Delay(0.2f));
		}
		else
		{
			m_mapUITop.localPosition = m_mapUITopPos;
		}
	}
	
	
	// Make the logo disappear.
	public void makeLogoDisappear(bool _animation)
	{
		if (_animation)
		{
			if (HOTween.IsTweening(m_mapUITop))
			{
				HOTween.Kill(m_mapUITop);
			}
			
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_GEAR_ROTATE);
			
			// Moves the holder up by a full screen height from its shown position, with no delay.
			HOTween.To(m_mapUITop, 1.0f, new TweenParms().Prop("localPosition", m_mapUITopPos + new Vector3(0f, MonoSingleton<ScreenManager>.Instance.Height, 0f)).Ease(EaseType.EaseOutExpo));
		}
		else
		{
			m_mapUITop.localPosition = m_mapUITopPos + new Vector3(0f, MonoSingleton<ScreenManager>.Instance.Height, 0f);
		}
	}

    private void LoadShop()
	{
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		// Passes the shop badge's selection to GameSystem.ShopSelectionPaging before the SHOP
		// scene loads.
		GameSystem.ShopSelectionPaging = m_shopBadge.m_selection;
		GameSystem.Instance.LoadScene(GlobalDefination.GameScene.SHOP, true);
	}

	private void LoadCollection()
	{
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		GameSystem.Instance.LoadScene(GlobalDefination.GameScene.COLLECTION, true);
	}

	private void LoadExtra()
	{
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.SETTINGS, GlobalDefination.PopInsertType.IMMEDIATE, GlobalDefination.PopUpMethod.MOVE_TOP_CENTER);
	}

	private void LoadInventory()
	{
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.UI_OPEN_CONVERTER);
		// Opens the card inventory on the main menu rather than loading a scene, and plays the
		// converter sound instead of the click.
		MonoSingleton<MainMenuControl>.Instance.m_cardInventory.show(true, true);
	}

	private void LoadGooglePlayPopup()
	{
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.GOOGLE_PLAY, GlobalDefination.PopInsertType.IMMEDIATE, GlobalDefination.PopUpMethod.MOVE_TOP_CENTER);
	}
}
