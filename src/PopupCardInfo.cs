/*
 * Shows one card with its owned amount and sell price, and sells one copy per click of the sell
 * button. A sale emits particles, adds gold, deducts one copy, refreshes the amount and tells the
 * card inventory the new count. It also marks the popup as changed, so closing it saves the game
 * once instead of after every sale.
 */
using UnityEngine;

public class PopupCardInfo : PopupBase {
	public CardInfoUI m_info;
	public tk2dUIDimItem m_btnSellDimItem;
	public Collider m_btnSellCollider;
	public tk2dTextMesh m_txtAmount;
	public tk2dTextMesh m_txtSellPrice;
	public ParticleSystem m_particleSystem;

	/// <summary>
	/// Reset in ReadyThePop and set by any sale, so CloseThePop saves only when something was sold.
	/// </summary>
	protected bool m_hasChanged;
	protected CardData m_cardData;
	protected int m_sellPrice;

	public override void ReadyThePop () {
		base.ReadyThePop ();
		m_hasChanged = false;
	}

	public void setId (string id) {
		m_cardData = MonoSingleton<CardSystem>.Instance.getCardFromId (id);
		m_info.setCardInfo (m_cardData);
		updateAmount ();
		updateSellPrice ();
	}

	/// <summary>
	/// Price is 10 times the card grade, tripled for active cards; for example, an active grade-3
	/// card sells for 90. "N0" formats it with group separators and no decimals.
	/// </summary>
	private void updateSellPrice () {
		m_sellPrice = 10;
		m_sellPrice *= m_cardData.grade;
		if (m_cardData.active) {
			m_sellPrice *= 3;
		}
		m_txtSellPrice.text = m_sellPrice.ToString ("N0");
	}

	private void updateAmount (bool _inform = false) {
		int amount = MonoSingleton<CardSystem>.Instance.getCardAmount (m_cardData.id);
		m_txtAmount.text = amount.ToString();
		// At zero copies the sell button loses its collider and is dimmed. Nothing here re-enables
		// it.
		if (amount <= 0) {
			m_btnSellCollider.enabled = false;
			m_btnSellDimItem.setDim ();
		}

		// Only sales pass true, so the inventory is told the new count for the card's active or
		// passive list.
		if (_inform) {
			if (m_cardData.active) {
				MonoSingleton<MainMenuControl>.Instance.m_cardInventory.onSucessSellActive (m_cardData.id, amount);
			} else {
				MonoSingleton<MainMenuControl>.Instance.m_cardInventory.onSucessSellPassive (m_cardData.id, amount);
			}
		}
	}

	private void onSellClicked () {
		// The amount is checked again at click time so a click can never sell a card with no
		// copies left.
		if (MonoSingleton<CardSystem>.Instance.getCardAmount(m_cardData.id) > 0) {
			m_particleSystem.Emit (6);
			GameSystem.AddGoldToGoldBank (m_sellPrice);
			MonoSingleton<CardSystem>.Instance.deductCardAmount(m_cardData.id);
			updateAmount (true);
			m_hasChanged = true;
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect (Audio.SFX_GOLD_FISH_COLLECT);
		}
	}

	public override void CloseThePop () {
		base.CloseThePop ();
		if (m_hasChanged) {
			GameSystem.Instance.GameSave.SaveGame ();
		}
	}
}
