/*
 * Popup showing one card's details through CardInfoUI; m_closing lets only the first close request
 * start the close tween, until new card info is set.
 */
using UnityEngine;
using Holoville.HOTween;

public class UnlockCardInfo : UnlockBase {

    public CardInfoUI m_info;

    protected bool m_closing = false;

	public void setCardInfo(string cardId){
		m_closing = false;
		m_info.setCardInfo (cardId);
    }

	public void setCardInfo(CardData data, bool _isFound){
		m_closing = false;
		m_info.setCardInfo( data, _isFound );
    }

    override public void DestroyThePop()
    {
        if (m_closing)
            return;

        m_closing = true;
        base.DestroyThePop();
    }
}
