/*
 * Refills energy to maximum, free while no refill has been used and for three gems afterwards, or
 * grants one life for a watched video ad; it also sells the energy-cap item by IAP. Input and
 * background music are suspended while an ad plays and restored when it reports back.
 */
using UnityEngine;

public class PopupBuyEnergy : PopupBase
{
	public GameObject	m_buyEnergyGemSprite;
	public tk2dTextMesh	m_buyEnergyText;
	
	public ShopListPremiumNonConsumableItem	m_energyCapItem;
	
	public override void ReadyThePop ()
	{
		base.ReadyThePop ();
		
		// Mirrors the rule in OnClickedBuyEnergy: while no refill has been used, the label reads
		// free, the gem icon is hidden and the text is centred.
		if (GameDataManager.EnergyRefillCount < 1)
		{
			m_buyEnergyGemSprite.SetActive(false);
			SetBuyEnergyCost(Language.Get("UI_FREE"));
			m_buyEnergyText.transform.SetLocalX(0);
		}
		else
		{
			SetBuyEnergyCost(3.ToString("N0"));
		}

		m_energyCapItem.setData(ShopSystem.Instance.getPremiumDataFromType(ShopPremiumType.ENERGY_CAP));
		m_energyCapItem.updateData();
	}

	void OnClickedBuyCap()
	{
		if(m_isAnimating) return;

		ShopSystem.Instance.startIAPProcess(
								ShopType.PREMIUM,
								m_energyCapItem.IAPIndentifier,
								onSuccessIAP);
	}

	void onSuccessIAP()
	{
		m_energyCapItem.updateData();
		
		ShopSystem.Instance.updateLimitedTimeOffer();

		CloseThePop();
	}
	
	void OnClickedBuyEnergy()
	{
		if(m_isAnimating) return;

		if (GameDataManager.EnergyRefillCount < 1) {
			// Only the free path bumps the counter, so the free refill is consumed here; gem
			// purchases leave the counter unchanged.
			GameDataManager.EnergyRefillCount ++;
			GameSystem.LifeBank.setLifeMax();
			AudioManager.Instance.PlaySoundEffect (Audio.SFX_REFILL_ENERGY);
			CloseThePop ();
		} else if (GameSystem.BuyItemWithGameGem (3, true)) {
			GameSystem.LifeBank.setLifeMax ();
			AudioManager.Instance.PlaySoundEffect (Audio.SFX_REFILL_ENERGY);
			CloseThePop ();
		}
	}
	
	void OnClickedWatchVideo()
	{
		if (SSAgent.Instance.showVideoAds("free_energy", onVideoPlayed))
		{
			tk2dUIManager.Instance.InputEnabled = false;
			AudioManager.Instance.StopBGM(true, 0.6f);
		}
		else
		{
			PluginAgent.Instance.callDialogBox(string.Empty, Language.Get("POP_MSG_NO_VIDEO"), Language.Get("UI_OK"));
		}
	}

	private void onVideoPlayed(bool success)
	{
		// Restored whether or not the ad succeeded; only success grants the life and closes the
		// popup.
		tk2dUIManager.Instance.InputEnabled = true;
		AudioManager.Instance.PlayBGM(true, 0.6f);
		
		if(success)
		{
			GameSystem.LifeBank.addVideoLife(1);
			AudioManager.Instance.PlaySoundEffect(Audio.SFX_IAP_SUCCESS);
			CloseThePop();
		}
	}
	
	void SetBuyEnergyCost(string cost)
	{
		Util.Settk2dTextMesh(m_buyEnergyText, cost);
	}
}
