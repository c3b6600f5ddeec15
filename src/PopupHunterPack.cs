/*
 * Shows the limited-time pack with a live countdown and store prices. ReadyThePop creates the
 * timer and subscribes its update and time-up handlers, and FixedUpdate ticks it until time runs
 * out. Prices are filled once the store reports loaded, polling every three seconds if needed.
 */
using UnityEngine;
using System.Collections;

public class PopupHunterPack : PopupBase
{
	public tk2dTextMesh	m_timerCountDown;
	public tk2dTextMesh	m_priceText;
	public tk2dTextMesh	m_oriPriceText;

	protected ShopPremiumData m_data;
	
	protected TimerCountDown m_countDownTimer;
	protected bool m_timesUp;

	public override void ReadyThePop ()
	{
		base.ReadyThePop ();
		
		m_timesUp = false;

		m_countDownTimer = new TimerCountDown();

		updateData();
	}

	public void updateData()
	{
		m_data = ShopSystem.Instance.getPremiumDataFromType(ShopPremiumType.HUNTER_PACK);

		m_countDownTimer.Init(ShopSystem.Instance.LimitedOfferTime);
		m_countDownTimer.SetTimeRoundInSeconds(172800);
		m_countDownTimer.m_OnUpdate += OnTimerUpdate;
		m_countDownTimer.m_OnTimeUp += OnTimeUp;
	}

	protected override void OnShowActivePop()
	{
		base.OnShowActivePop ();

		if (IAPAgent.Instance.isShopLoaded)
		{
			updatePrice();
		}
		else
		{
			StartCoroutine(waitingForPrice());
		}
	}
	
	void FixedUpdate()
	{
		if(!m_timesUp)
			m_countDownTimer.Update();
	}
	
	/// <summary>
	/// Negative parts are clamped to zero and fractions floored, so hours 5.7, minutes 3.2 and
	/// seconds -0.4 show as 05:03:00.
	/// </summary>
	void OnTimerUpdate(float hours, float minutes, float seconds)
	{
		if (m_timesUp)
		{
			return;
		}

		int iHours = Mathf.Max(0, Mathf.FloorToInt(hours));
		int iMinutes = Mathf.Max(0, Mathf.FloorToInt(minutes));
		int iSeconds = Mathf.Max(0, Mathf.FloorToInt(seconds));
		
		string str = string.Format ("{0:00}:{1:00}:{2:00}", Mathf.Floor(iHours), Mathf.Floor(iMinutes), Mathf.Floor(iSeconds));
		Util.Settk2dTextMesh (m_timerCountDown, str);
	}
	
	void OnTimeUp()
	{
		m_timesUp = true;
		m_timerCountDown.color = new Color(1, 0.44f, 0, 1);
		Util.Settk2dTextMesh (m_timerCountDown, Language.Get ("UI_END_OFFER", "in_game"));
		Debug.Log ("OnTimeUP!");
	}
	
	void OnBuyClicked()
	{
		ShopSystem.Instance.startIAPProcess(ShopType.PREMIUM, m_data.identifier, onIAPDone);
	}

	void onIAPDone()
	{
		// The popup closes and the offer stops only when double coins are active, the ghost flag
		// is set and maximum life is at least 10; otherwise the popup stays open.
		if (GameDataManager.PremiumDoubleCoin == GlobalDefination.PremiumRewardDoubleCoin.DOUBLE
			&& GameDataManager.isGhost
            && GameDataManager.PlayerGameLife.MaxNumberOfLife >= 10)
		{
			CloseThePop();
			ShopSystem.Instance.StopLimitedTimeOffer();
		}
	}

	private IEnumerator waitingForPrice()
	{
		while(!IAPAgent.Instance.isShopLoaded)
		{
			yield return new WaitForSeconds(3f);
		}

		updatePrice();
	}

	private void updatePrice()
	{
        Util.Settk2dTextMesh(m_priceText, ShopSystem.Instance.getPriceForIAP(ShopType.PREMIUM, m_data.identifier));
        // Shows the price of a separate product as the original price next to the offer price.
        Util.Settk2dTextMesh(m_oriPriceText, ShopSystem.Instance.getPriceForIAP(ShopType.PREMIUM, "mobfish.offer.hunterpack_real"));
	}
}
