using System.Collections;
using UnityEngine;

/// <summary>
/// Flow: Watch plays an ad, success shows Claim, and Claim pays the reward. No, a missing video or
/// a failed ad sends the NO event and calls the callback with false.
/// </summary>
public class PopupVideoAds : PopupBase{
	/// <summary>
	/// The reward pic.
	/// </summary>
	public tk2dBaseSprite m_rewardPic;
	/// <summary>
	/// The reward amount.
	/// </summary>
	public tk2dTextMesh m_rewardAmount;
	/// <summary>
	/// The chip string.
	/// </summary>
	public string m_chipStr;
	/// <summary>
	/// The gem string.
	/// </summary>
	public string m_gemStr;
	/// <summary>
	/// The coin string.
	/// </summary>
	public string m_coinStr;
	/// <summary>
	/// The no button.
	/// </summary>
	public GameObject m_btnNo;
	/// <summary>
	/// The watch button.
	/// </summary>
	public GameObject m_btnWatch;
	/// <summary>
	/// The claim button.
	/// </summary>
	public GameObject m_btnClaim;
	
	/// <summary>
	/// The m type.
	/// </summary>
	protected int m_type;
	/// <summary>
	/// The m amount.
	/// </summary>
	protected int m_amount;
	/// <summary>
	/// The m is map menu.
	/// </summary>
	protected bool m_isMapMenu;
	/// <summary>
	/// The m callback.
	/// </summary>
	protected GlobalDefination.onBoolFunction m_callback;
	
	
	/// <summary>
	/// Readies the pop.
	/// </summary>
	override public void ReadyThePop()
	{
		base.ReadyThePop();
		// The type is -1 for gem, 0 for coin and 1 for card, with the amount as the out value. Any
		// other value shows no sprite and pays nothing.
		m_type = MonoSingleton<FreeItemSystem>.Instance.randomFlyingRobotReward(out m_amount);
		setContent();
	}
	
	/// <summary>
	/// Sets the callback.
	/// </summary>
	/// <param name="_isMapMenu">_is map menu.</param>
	/// <param name="_callback">_callback.</param>
	public void setCallback(bool _isMapMenu, GlobalDefination.onBoolFunction _callback)
	{
		m_isMapMenu = _isMapMenu;
		// The callback runs at most once: true when the ad starts or false on No, and it is nulled
		// after the call.
		m_callback = _callback;
	}
	
	/// <summary>
	/// Sets the content.
	/// </summary>
	private void setContent()
	{
		switch(m_type)
		{
		case -1:
			m_rewardPic.SetSprite(m_gemStr);
			break;
		case 0:
			m_rewardPic.SetSprite(m_coinStr);
			break;
		case 1:
			m_rewardPic.SetSprite(m_chipStr);
			break;
		}
		// e.g. 1500 shows as "x 1,500", with grouping that depends on culture.
		m_rewardAmount.text = string.Format("x {0}", m_amount.ToString("N0"));
	}
	
	/// <summary>
	/// Paids the reward.
	/// </summary>
	private void paidReward()
	{
		// The analytics label is the type plus the amount, e.g. "COIN_1,500".
		string eventName = "VIDEO_ROBOT";
		string eventParam = "YES";
		string eventLParam = string.Empty;
		switch(m_type)
		{
		case -1:
			// The currency is added before the popup opens; the popup only displays the amount.
			GameSystem.AddGemToGemBank(m_amount, true);
			UnlockIAP unlockIAPGem = Singleton<UnlockSystem>.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_IAP_MONEY, GlobalDefination.PopInsertType.QUEUE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) as UnlockIAP;
			unlockIAPGem.setMoney(GlobalDefination.MissionRewardType.GEM, m_amount);
			eventLParam = "GEM_" + m_amount.ToString("N0");
			break;
		case 0:
			GameSystem.AddGoldToGoldBank(m_amount, true);
			UnlockIAP unlockIAPCoin = Singleton<UnlockSystem>.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_IAP_MONEY, GlobalDefination.PopInsertType.QUEUE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) as UnlockIAP;
			unlockIAPCoin.setMoney(GlobalDefination.MissionRewardType.COIN, m_amount);
			eventLParam = "COIN_" + m_amount.ToString("N0");
			break;
		case 1:
			// For cards the amount goes to generateFreeCard, and no amount popup opens.
			MonoSingleton<CardSystem>.Instance.generateFreeCard(m_amount);
			eventLParam = "CARD_" + m_amount.ToString("N0");
			break;
		}
		GAAgent.Instance.sendEvent(eventName, eventParam, eventLParam, 1);
	}
	
	/// <summary>
	/// Ons the no clicked.
	/// </summary>
	private void onNoClicked()
	{
		CloseThePop();
		string eventName = "VIDEO_ROBOT";
		string eventParam = "NO";
		string eventLParam = string.Empty;
		switch(m_type)
		{
		case -1:
			eventLParam = "GEM_" + m_amount.ToString("N0");
			break;
		case 0:
			eventLParam = "COIN_" + m_amount.ToString("N0");
			break;
		case 1:
			eventLParam = "CARD_" + m_amount.ToString("N0");
			break;
		}
		GAAgent.Instance.sendEvent(eventName, eventParam, eventLParam, 1);
		if(m_callback != null)
		{
			m_callback(false);
			m_callback = null;
		}
	}
	
	/// <summary>
	/// Ons the watch clicked.
	/// </summary>
	private void onWatchClicked()
	{
		StartCoroutine(onWatchClickedCoroutine());
	}
	
	/// <summary>
	/// Ons the watch clicked coroutine.
	/// </summary>
	/// <returns>The watch clicked coroutine.</returns>
	private IEnumerator onWatchClickedCoroutine()
	{
		// A false result means no video; the dialog's OK runs onNoClicked.
		if(SSAgent.Instance.showVideoAds("free_item", onVideoPlayed))
		{
			// Input stays disabled until onVideoPlayed turns it back on.
			tk2dUIManager.Instance.InputEnabled = false;
			MonoSingleton<AudioManager>.Instance.StopBGM(true, 0.6f);
			if(m_callback != null)
			{
				// Reports true as soon as the ad starts, before its result is known.
				m_callback(true);
				m_callback = null;
			}
			// The buttons are hidden only after the current frame ends.
			yield return new WaitForEndOfFrame();
			m_btnWatch.SetActive(false);
			m_btnNo.SetActive(false);
		}
		else
			PluginAgent.Instance.callDialogBox(string.Empty, Language.Get("POP_MSG_NO_VIDEO"), Language.Get("UI_OK"), onNoClicked, true);
	}
	
	/// <summary>
	/// Ons the video played.
	/// </summary>
	/// <param name="success">_success.</param>
	private void onVideoPlayed(bool success)
	{
		tk2dUIManager.Instance.InputEnabled = true;
		MonoSingleton<AudioManager>.Instance.PlayBGM(true, 0.6f);
		// A failed ad is handled exactly like No.
		if(success)
			m_btnClaim.SetActive(true);
		else
			onNoClicked();
	}
	
	/// <summary>
	/// Ons the claim clicked.
	/// </summary>
	private void onClaimClicked()
	{
		paidReward();
		GameSystem.Instance.GameSave.SaveGame();
		Singleton<PlayerGameInfoUI>.Instance.TweenInMainMenu(0.2f);
		CloseThePop();
	}
	
	/// <summary>
	/// Raises the back pressed event.
	/// </summary>
	public override void OnBackPressed()
	{
		// While No is visible, Back acts as No. Once the ad has started No is hidden, so Back
		// claims.
		if(m_btnNo.activeSelf)
			onNoClicked();
		else
			onClaimClicked();
	}
}
