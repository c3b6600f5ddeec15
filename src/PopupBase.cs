/*
 * Base popup that every dialog here extends, driving the shared open, close, hide and teardown
 * sequence. OpenThePop activates the object, plays a sound, and either finishes at once (DIRECT)
 * or slides m_popMain down from above the screen (MOVE_TOP_CENTER), while fading the black
 * backdrop in. DestroyThePop reverses this and ends in TerminatePop, which runs the close
 * callback, removes the popup from PopupSystem, asks PopupSystem to show the next popup and
 * destroys the GameObject. m_isAnimating is true from the start of each transition until it
 * completes. Tweens use TimeScaleIndependentUpdate, so they still run while the game's time scale
 * is paused.
 */
using UnityEngine;

public class PopupBase : MonoBehaviour {
	public GameObject m_popBg;
	public tk2dBaseSprite m_popBlackBg;
	public GameObject m_popMain;

	/// <summary>
	/// Selects the animation for open, close and hide; only DIRECT and MOVE_TOP_CENTER have
	/// branches below.
	/// </summary>
	public GlobalDefination.PopUpMethod m_popMethod = GlobalDefination.PopUpMethod.DIRECT;
	protected bool m_isAnimating;

    /// <summary>
    /// Set on the first open, so m_defaultPos holds the resting position of m_popMain before any
    /// tween has moved it.
    /// </summary>
    private bool m_initDefaultPos;
    private Vector3 m_defaultPos;

	/// <summary>
	/// Stored by HideThePop and invoked from onHidePop once the popup is inactive.
	/// </summary>
	private System.Action m_onHidepopCallback;

	/// <summary>
	/// Invoked from TerminatePop before removal and destruction; other popups subscribe with += to
	/// react when this one closes.
	/// </summary>
	public System.Action m_onCloseCallback;

	protected virtual void Start() {

	}

	/// <summary>
	/// Leaves the popup inactive and not animating until OpenThePop is called.
	/// </summary>
	public virtual void ReadyThePop () {
		m_isAnimating = false;
		gameObject.SetActive (false);
	}

	protected virtual void PlaySoundSfx () {
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect (Audio.SFX_GEAR_ROTATE);
	}

	protected virtual void PlayCloseSoundSfx () {
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect (Audio.SFX_GEAR_ROTATE);
	}

	public virtual void OpenThePop () {
		m_isAnimating = true;
		OnShowActivePop ();

		PlaySoundSfx ();

        // The first open records the resting position. Later opens put m_popMain back there,
        // because a close or hide tween may have left it off screen.
        if (!m_initDefaultPos)
        {
            m_initDefaultPos = true;
            m_defaultPos = m_popMain.transform.localPosition;
        }
        else {
            m_popMain.transform.localPosition = m_defaultPos;
        }

		if (m_popMethod == GlobalDefination.PopUpMethod.DIRECT) {
			OnAppearingDone ();
		} else if (m_popMethod == GlobalDefination.PopUpMethod.MOVE_TOP_CENTER) {
			// HOTween.From animates from the given position to the current one. The start point is
			// the screen height plus half the object's y scale above the centre, and EaseOutBack
			// gives a slight overshoot.
			Holoville.HOTween.HOTween.From (m_popMain.transform, 0.5f,
				new Holoville.HOTween.TweenParms ()
				.Prop ("localPosition", Vector3.up * (MonoSingleton<ScreenManager>.Instance.Height + gameObject.transform.localScale.y / 2f), false)
				.Ease (Holoville.HOTween.EaseType.EaseOutBack)
				.OnComplete (OnAppearingDone)
				.UpdateType (Holoville.HOTween.UpdateType.TimeScaleIndependentUpdate)
			);
		}

		// Fades the backdrop to 40% opaque black over 0.5 seconds; DestroyThePop fades it back to
		// alpha 0.
		Holoville.HOTween.HOTween.To (m_popBlackBg, 0.5f,
			new Holoville.HOTween.TweenParms ()
			.Prop ("color", new Color(0, 0, 0, 0.4f), false)
		);
	}

	public virtual void CloseThePop () {
		// Removes the popup from PopupSystem's list before the close animation starts;
		// TerminatePop removes it again when the animation ends.
		PopupSystem.Instance.RemovePopFromList (this);

		DestroyThePop ();
	}

	public virtual void OnBackPressed () {
		CloseThePop ();
	}

	/// <summary>
	/// Skips the close animation, sound and backdrop fade, and goes straight to teardown.
	/// </summary>
	public virtual void CloseThePopImmediately () {
		PopupSystem.Instance.RemovePopFromList (this);
		TerminatePop ();
	}

	public virtual void DestroyThePop () {
		m_isAnimating = true;

		PlayCloseSoundSfx ();

		if (m_popMethod == GlobalDefination.PopUpMethod.DIRECT) {
			TerminatePop ();
		} else if (m_popMethod == GlobalDefination.PopUpMethod.MOVE_TOP_CENTER) {
			if (m_popMain != null) {
				// Slides m_popMain up to the screen's top edge, then tears the popup down once the
				// tween completes.
				Holoville.HOTween.HOTween.To (m_popMain.transform, 0.5f,
					new Holoville.HOTween.TweenParms ()
					.Prop ("localPosition", Vector3.up * MonoSingleton<ScreenManager>.Instance.Top, false)
					.Ease (Holoville.HOTween.EaseType.EaseInBack)
					.OnComplete (TerminatePop)
					.UpdateType (Holoville.HOTween.UpdateType.TimeScaleIndependentUpdate)
				);
			}
		}

		if (m_popBlackBg != null) {
			Holoville.HOTween.HOTween.To (m_popBlackBg, 0.5f,
			    new Holoville.HOTween.TweenParms ()
			    .Prop ("color", new Color(0, 0, 0, 0), false)
			);
		}
	}

	/// <summary>
	/// Hides the popup without destroying it; MOVE_TOP_CENTER slides out first, and the callback
	/// fires once it is hidden.
	/// </summary>
	public virtual void HideThePop(System.Action callbackOnHide = null) {
		m_onHidepopCallback = callbackOnHide;
		m_isAnimating = true;
        // Snaps m_popMain back to its recorded resting position before the hide tween moves it up
        // by the screen height.
        m_popMain.transform.localPosition = m_defaultPos;

        if (m_popMethod == GlobalDefination.PopUpMethod.MOVE_TOP_CENTER)
        {
            Holoville.HOTween.HOTween.To(m_popMain.transform, 0.5f,
                new Holoville.HOTween.TweenParms()
                .Prop("localPosition", Vector3.up * MonoSingleton<ScreenManager>.Instance.Height, false)
                .Ease(Holoville.HOTween.EaseType.EaseOutBack)
                .OnComplete(onHidePop)
                .UpdateType(Holoville.HOTween.UpdateType.TimeScaleIndependentUpdate)
            );
        }
        else onHidePop();
	}

	protected virtual void TerminatePop () {
        // Exceptions thrown during teardown are wrapped with the subclass name and logged rather
        // than rethrown. Any steps after the failing one are skipped.
        try {
    		callCloseCallback();
    		PopupSystem.Instance.RemovePopFromList (this);
    		PopupSystem.Instance.CheckNextPop ();
    		DestroyImmediate (gameObject);
        }catch (System.Exception e){
            Debug.LogException(new System.Exception(GetType().Name + ": Terminate Pop",e));
        }
	}

	protected virtual void OnShowActivePop () {
		 gameObject.SetActive (true);
	}

	protected virtual void onHidePop () {
		m_isAnimating = false;
		gameObject.SetActive (false);
		if (m_onHidepopCallback != null) {
			m_onHidepopCallback ();
		}
	}

	protected virtual void OnAppearingDone () {
		m_isAnimating = false;
	}

	/// <summary>
	/// Null-checked, so popups with no subscriber close normally.
	/// </summary>
	protected void callCloseCallback () {
		if (m_onCloseCallback != null) {
			m_onCloseCallback ();
		}
	}
}
