/*
 * Fills each consumable entry from the type at the same index and wires its button. A click maps
 * the button back to that index and starts its purchase, with CloseThePop as the completion
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopUpNoEnough : PopupBase
{
	public ShopPremiumType[]	m_consumableType;
	public ShopListPremiumConsumableItem[]	m_consumableItems;
	public List<tk2dUIItem>		m_consumableButtons;
	
	public override void ReadyThePop ()
	{
		base.ReadyThePop ();
		
		for(int i = 0; i < m_consumableButtons.Count; ++i)
		{
			m_consumableButtons[i].OnClickUIItem += onButtonClicked;
			m_consumableItems[i].setData(ShopSystem.Instance.getPremiumDataFromType(m_consumableType[i]));
			m_consumableItems[i].updateData();
		}
	}

	void onButtonClicked(tk2dUIItem item)
	{
		var index = m_consumableButtons.IndexOf(item);
		ShopSystem.Instance.startIAPProcess(ShopType.PREMIUM, m_consumableItems[index].IAPIndentifier, CloseThePop);
	}
}
