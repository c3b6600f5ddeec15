/*
 * Offers card packs. A click charges the pack price, rolls the pack's random levels, buys the
 * cards, shows them in an immediate popup, logs an analytics event and passes the cards to
 * m_onSuccessPurchaseCards.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PopupBuyCard : PopupBase
{
	public ShopListCardItem[]	m_items;
	public ShopCardType[]		m_itemTypes;
	public List<tk2dUIItem>		m_itemButtons;
	public tk2dTextMesh		m_popTitle;
	public Action<CardData[]> m_onSuccessPurchaseCards;
	
	public override void ReadyThePop ()
	{
		base.ReadyThePop ();

		// Loops over m_items, so m_itemButtons and m_itemTypes must have at least as many entries,
		// matched by index.
		for(int i = 0; i < m_items.Length; ++i)
		{
			m_itemButtons[i].OnClickUIItem += onButtonClicked;
			m_items[i].setData(ShopSystem.Instance.getCardDataFromType(m_itemTypes[i]));
		}
	}

	public void setTitle(string _name)
	{
		Util.Settk2dTextMesh(m_popTitle, _name);
	}

	void onButtonClicked(tk2dUIItem item)
	{
		var index = m_itemButtons.IndexOf(item);
		var cardSetData = m_items[index].m_data;
		// Nothing happens when the charge fails.
		if (GameSystem.BuyItemWith (cardSetData.price.type, cardSetData.price.amount)) {
			// Unity's integer Random.Range excludes its maximum, hence the +1; with min_A 1 and
			// max_A 3 the roll is 1, 2 or 3.
			int activePoint =
					UnityEngine.Random.Range (
						cardSetData.min_active,
						cardSetData.max_active+1);
			int levelB =
					UnityEngine.Random.Range (
						cardSetData.min_B,
						cardSetData.max_B+1);
			int levelA =
					UnityEngine.Random.Range (
						cardSetData.min_A,
						cardSetData.max_A+1);
			var _cards = CardSystem.Instance.buyCards (
								cardSetData.total_card,
								activePoint,
								levelA,
								levelB);

			var _popup = Singleton<UnlockSystem>.Instance.OpenPop (UnlockSystem.UnlockWindowType.UNLOCK_INGAME_CARD,
				GlobalDefination.PopInsertType.IMMEDIATE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) as UnlockCards;
			_popup.setCards (_cards, false);
			_popup.setButtonText (Language.Get ("UI_DONE"));
			_popup.setText (Language.Get ("POP_MSG_CARD_RECEIVE"));

			GAAgent.Instance.sendEvent (
									"Power-Chips",
									"BUY",
									cardSetData.type.ToString(),
									1);

            if (m_onSuccessPurchaseCards != null)
            {
                m_onSuccessPurchaseCards(_cards);
            }
		}
	}
}
