/*
 * Offers to revive after a game ends, paid in gems or by watching a rewarded video.
 * m_acceptCancelInput gates every button and turns true only when the popup has finished appearing
 * and no unlock popup is showing. A successful revive closes the popup, and TerminatePop starts a
 * ready countdown. When the countdown ends, play resumes and the success callback runs. Declining
 * runs the cancel callback and resumes at once.
 */
using UnityEngine;

public class PopupRevive : PopupBase {
	System.Action m_successCallback;
	System.Action m_cancelCallback;

	public tk2dSlicedSprite m_popUpBackground;
	public tk2dTextMesh m_reviveValueText;

	bool m_revive = false;
	GameObject m_readyCounter;
	/// <summary>
	/// Blocks button input until OnAppearingDone allows it; each button clears it before acting so
	/// one press is handled at most once.
	/// </summary>
	bool m_acceptCancelInput = false;

	int m_reviveValue;
	/// <summary>
	/// Holds twice the revive cost; ReviveNow halves it to get the gems to charge.
	/// </summary>
	int m_revivePair;

	public tk2dUIItem m_reviveButton;
	public tk2dUIItem m_videoButton;

	private void ReviveNow () {
		if (m_acceptCancelInput) {
			m_acceptCancelInput = false;

			// For example, SetReviveTime(2) stores a pair of 6, so the revive costs 3 gems.
			m_reviveValue = m_revivePair / 2;

			if(GameDataManager.isEnoughGem(m_reviveValue)) {
				GameSystem.BuyItemWithGameGem(m_reviveValue);
				m_revive = true;
				CloseThePop ();
			} else  {
				PopUpNoEnough _popUpNoEnough = PopupSystem.Instance.OpenPop (PopupSystem.PopupWindowType.BUY_GEM, GlobalDefination.PopInsertType.IMMEDIATE, GlobalDefination.PopUpMethod.MOVE_TOP_CENTER) as PopUpNoEnough;
				_popUpNoEnough.m_consumableType [0] = ShopPremiumType.GEM_PACK_1;
				// While the buy-gem popup is open, input stays blocked. OnAppearingDone is
				// subscribed to the unlock system's finish event so input reopens once no unlock
				// popup is showing.
				Singleton<UnlockSystem>.Instance.m_popUpFinishRunEvent += OnAppearingDone;
			}
		}
	}

	private void VideoNow () {
		if (m_acceptCancelInput) {
			// If an ad starts, all UI input and this popup's buttons are locked and the music
			// stops until onVideoAdsReturn runs.
			if (SSAgent.Instance.showVideoAds ("free_revive", this.onVideoAdsReturn)) {
				tk2dUIManager.Instance.InputEnabled = false;
				m_acceptCancelInput = false;
				MonoSingleton<AudioManager>.Instance.StopBGM(true, 0.6f);
			} else {
				// When no ad can be shown, a native dialog tells the player and the buttons stay
				// usable.
				PluginAgent.Instance.callDialogBox(string.Empty, Language.Get("POP_MSG_NO_VIDEO"), Language.Get("UI_OK"));
			}
		}
	}

	private void onVideoAdsReturn (bool _success) {
		tk2dUIManager.Instance.InputEnabled = true;
		MonoSingleton<AudioManager>.Instance.PlayBGM(true, 0.6f);
		if(_success) {
			m_revive = true;
			CloseThePop();
		} else {
			// A failed or skipped video re-enables the buttons so the player can still pay or
			// decline.
			m_acceptCancelInput = true;
		}
	}

	private void CancelRevive () {
		Debug.Log ("CancelRevive : " + m_acceptCancelInput);
		if (m_acceptCancelInput) {
			m_acceptCancelInput = false;
			m_revive = false;

			// The revive button's collider is disabled so it cannot be pressed during the close
			// animation.
			m_reviveButton.GetComponent<Collider> ().enabled = false;

			CloseThePop ();
		}
	}

	public override void OnBackPressed () {
		CancelRevive ();
	}

	protected override void TerminatePop () {
		base.TerminatePop ();
		// m_revive is reset on each show and set only by a paid or video revive, so any other
		// close takes the cancel path.
		if (m_revive) {
			m_readyCounter = Instantiate (MonoSingleton<PrefabManager>.Instance.m_readyCounter) as GameObject;
			m_readyCounter.GetComponent<ReadyCounter> ().m_onTimeUpCallback += OnCounterTimeUp;
			MonoSingleton<PlayerControlSystem>.Instance.m_mineIndicator.SetActive (true);
		} else {
			if (m_cancelCallback != null) {
				m_cancelCallback ();
			}
			GameSystem.setResume (true);
		}
	}

	protected override void OnAppearingDone () {
		base.OnAppearingDone ();

        // Input is allowed only when no unlock popup is visible. The finish-event subscription
        // from ReviveNow is dropped at that point so it fires no more.
        if (!Singleton<UnlockSystem>.Instance.HasAnyPopAppear())
        {
			Singleton<UnlockSystem>.Instance.m_popUpFinishRunEvent -= OnAppearingDone;
			m_acceptCancelInput = true;
		}
	}

	protected override void onHidePop () {
		base.onHidePop ();
		// A hidden popup takes no input until it appears again.
		m_acceptCancelInput = false;
	}

	protected override void OnShowActivePop () {
		base.OnShowActivePop ();
		m_revive = false;
		GameSystem.setPause (true);
	}

	public void SetCallback (System.Action success, System.Action cancel) {
		m_successCallback = success;
		m_cancelCallback = cancel;
	}

	/// <summary>
	/// Cost grows with the number of earlier revives: the value is the count plus one, capped at
	/// 10. For example, 0 gives 1, 4 gives 5, and 12 gives 10.
	/// </summary>
	public void SetReviveTime (int _time) {
		m_reviveValue = _time + 1;
		if (m_reviveValue > 10) {
			m_reviveValue = 10;
		}

		Util.Settk2dTextMesh (m_reviveValueText, m_reviveValue.ToString ());
		m_revivePair = m_reviveValue * 2;
		// The video option appears only for the first revive and only if an ad is ready. The
		// background grows to 535 by 380 and the gem button moves up 0.5 units to make room for
		// it.
		if (_time == 0) {
            if(SSAgent.Instance.isVideoAdsAvailable("free_revive")) {
                m_videoButton.gameObject.SetActive(true);
                m_popUpBackground.dimensions = new Vector2(535, 380);
                m_reviveButton.gameObject.transform.Translate(new Vector3(0, 0.5f, 0));
            }
		} else if (m_videoButton.gameObject.activeSelf){
            m_videoButton.gameObject.SetActive(false);
        }
	}

	/// <summary>
	/// Sets the gem cost directly, with no cap.
	/// </summary>
	public void SetReviveValue (int gem) {
		m_reviveValue = gem;
		m_revivePair = gem * 2;
		Util.Settk2dTextMesh (m_reviveValueText, gem.ToString ());
	}

	private void OnCounterTimeUp () {
		Destroy (m_readyCounter);
		// Resumes play before invoking the success callback.
		GameSystem.setResume (true);
		MonoSingleton<PlayerControlSystem>.Instance.m_mineIndicator.SetActive (false);
		if (m_successCallback != null) {
			m_successCallback ();
		}
	}
}
