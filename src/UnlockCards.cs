/*
 * Popup showing up to 16 reward cards in a four-column grid, sized by row count, with an optional
 * free-chips video button in one extra slot. setCards resizes the background, builds card items
 * through generateItems and recenters short rows. Tapping a card opens a detail panel. A finished
 * rewarded video grants a random card that is already shown and puts it in the button's slot.
 * Without a continue button the popup closes itself after m_stayTime.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class UnlockCards : UnlockBase {

    /// <summary>
    /// Spacing in local units between grid cells, both across and down.
    /// </summary>
    const float SIZE_INTERVAL = 3.1f;

    public tk2dSlicedSprite m_bg;
    public Transform        m_cardMain;
    public tk2dTextMesh     m_text;
    public Transform        m_continue;
    public GameObject       m_moreObj;
    //If we need the button text
    public tk2dTextMesh     m_btnText;

    /// <summary>
    /// Local position of the top-left cell; every other cell is offset from it.
    /// </summary>
    public Vector3          m_startPos;
    public GameObject       m_prefab;
    
    public GameObject       m_videoBtn;

    /// <summary>
    /// m_listCards holds one item per slot, including the button slot; m_cardIds holds the ids of
    /// the cards placed in them, in order.
    /// </summary>
    protected List<CardItem> m_listCards;
    protected List<string> m_cardIds;

	public GameObject		m_cardInfoObj;
	public Transform		m_cardInfoTweenTransform;
	public CardInfoUI		m_cardInfoUI;

	public override void ReadyThePop()
	{
		base.ReadyThePop ();
		// The popup closes itself only when there is no continue button to dismiss it.
		m_goForNext = (m_continue == null);
	}

    public void setText(string _text)
    {
        Util.Settk2dTextMesh(m_text, _text);
    }

    public void setButtonText(string _text)
    {
        Util.Settk2dTextMesh(m_btnText, _text);
    }

    /// <summary>
    /// The row index is (cardLength - 1) / 4: 5 slots give 1 and the 300-high layout, and 13 or
    /// more slots take the last layout. With no cards and no button, -1 / 4 truncates to 0.
    /// </summary>
    virtual public void setCards(CardData[] cards, bool _freeChipsButton = false)
    {
        Vector2 _size = m_bg.dimensions;

        int cardLength = cards.Length;
        // The video button takes up a grid slot, so it counts toward the rows.
        if (_freeChipsButton)
            cardLength += 1;

        switch ((cardLength - 1) / 4)
        {
            case 0:
                _size.y = 200.0f;
                m_bg.transform.SetLocalY(2.0f);
                m_text.transform.SetLocalY(1.0f);
                m_cardMain.SetLocalY(-1.5f);
                if (m_continue != null) m_continue.SetLocalY(-3.5f);
                break;

            case 1:
                _size.y = 300.0f;
                m_bg.transform.SetLocalY(3.0f);
                m_text.transform.SetLocalY(2.0f);
                m_cardMain.SetLocalY(-0.5f);
                if (m_continue != null) m_continue.SetLocalY(-5.7f);
                break;

            case 2:
                _size.y = 400.0f;
                m_bg.transform.SetLocalY(4.0f);
                m_text.transform.SetLocalY(3.0f);
                m_cardMain.SetLocalY(0.5f);
                if (m_continue != null) m_continue.SetLocalY(-7.8f);
                break;

            case 3:
            default:    // infinite rows
                _size.y = 520.0f;
                m_bg.transform.SetLocalY(5.0f);
                m_text.transform.SetLocalY(4.0f);
                m_cardMain.SetLocalY(1.5f);
                if (m_continue != null) m_continue.SetLocalY(-10.5f);
                break;
        }

        m_bg.dimensions = _size;
        generateItems(cards, _freeChipsButton);

        // check 3 below
        if (cardLength < 4)
            setCardLessThan4(cardLength);

        // The button takes the last slot only when it fit within the 16 slots; the blank card item
        // there is hidden and the button is placed on that cell.
        if (_freeChipsButton && cards.Length < 16) 
        { 
            m_listCards[m_listCards.Count-1].gameObject.SetActive(false); 
            m_videoBtn.SetActive(true); 
            m_videoBtn.transform.localPosition = m_listCards[m_listCards.Count-1].m_transform.localPosition; 
        }
        else 
            m_videoBtn.SetActive(false); 
    }

    /// <summary>
    /// Cell i sits at column i % 4 and row i / 4. For example, i = 5 is offset (3.1, -3.1, 0) from
    /// m_startPos. Slots past cards.Length get no card data.
    /// </summary>
    protected void generateItems(CardData[] cards, bool _freeChipButton)
    {
        m_listCards = new List<CardItem>();

        int length = cards.Length;
        if (_freeChipButton)
            length += 1;

        // Only 16 slots are ever created. The more marker is shown when cards are left out.
        if (length > 16)
        {
            // The marker shows only when the real cards, not counting the button slot, number more
            // than 16; at 16 slots or fewer it is left as it was.
            m_moreObj.SetActive(cards.Length > 16);
            length = 16;
        }

        m_cardIds = new List<string>();
        for (int i = 0; i < length; i++)
        {
            m_listCards.Add(Instantiate(m_prefab).GetComponent<CardItem>());
            m_listCards[i].setIndex(i);
            m_listCards[i].gameObject.SetActive(true);
            m_listCards[i].m_transform.parent = m_cardMain;
            m_listCards[i].m_transform.localPosition = m_startPos + new Vector3((i % 4) * SIZE_INTERVAL, -((i / 4) * SIZE_INTERVAL), 0.0f);
            m_listCards[i].m_transform.localScale = Vector3.one;
            
            if (i < cards.Length)
            {
                m_cardIds.Add(cards[i].id);
                m_listCards[i].setCardData(cards[i]);
                m_listCards[i].updateNewTag();
            }
            
            CardDimItem dimItem = m_listCards[ i ].m_dimItem;
            dimItem.setLocalScale( Vector3.one );
            
            // Each click reports the index set above, and onItemClicked uses it to find that
            // slot's card.
            m_listCards[i].m_onClickHandler += onItemClicked;
        }
    }
    
    /// <summary>
    /// Opens the detail panel for the clicked card, growing it from zero scale. This tween uses
    /// HOTween's default update type, unlike the popup's own tweens.
    /// </summary>
    private void onItemClicked( int index )
    {
    	m_cardInfoObj.SetActive (true);
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);	
		m_cardInfoUI.setCardInfo( m_listCards[ index ].m_cardData );
    	m_cardInfoTweenTransform.localScale = Vector3.one;
    	HOTween.From( m_cardInfoTweenTransform, 0.5f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseOutBack));
    }
    
    /// <summary>
    /// Clicks are ignored during the grow or shrink tween, and the panel is switched off only once
    /// it has fully shrunk.
    /// </summary>
    private void onCardInfoClicked()
    {
    	if( HOTween.IsTweening( m_cardInfoTweenTransform ) )
    		return;
    	HOTween.To( m_cardInfoTweenTransform, 0.5f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack).OnComplete(onCardInfoCompletedlyGone));
    }
    
    private void onCardInfoCompletedlyGone()
    {
    	m_cardInfoObj.SetActive( false );
    }

    /// <summary>
    /// Overrides x so that one to three items sit centered, for example -3.2, 0 and 3.2 for three;
    /// the count includes the button slot.
    /// </summary>
    private void setCardLessThan4(int cardLength)
    {
        switch (cardLength)
        {
            case 1:
                m_listCards[0].m_transform.SetLocalX(0.0f);
                break;

            case 2:
                m_listCards[0].m_transform.SetLocalX(-1.6f);
                m_listCards[1].m_transform.SetLocalX(1.6f);
                break;

            case 3:
                m_listCards[0].m_transform.SetLocalX(-3.2f);
                m_listCards[1].m_transform.SetLocalX(0.0f);
                m_listCards[2].m_transform.SetLocalX(3.2f);
                break;
        }
    }

    /// <summary>
    /// Ignored while the open or close tween runs.
    /// </summary>
    private void ClosePopUp()
    {
        if (m_isAnimating)
            return;

        MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
        DestroyThePop();
    }

    protected override void PlaySoundSfx()
    {
       MonoSingleton<AudioManager>.Instance.PlaySoundEffect( Audio.UI_CHIPS_REWARDS );
    }

    /// <summary>
    /// If the ad starts, UI input and music stay off until onVideoPlayed; if not, a no-video dialog
    /// is shown.
    /// </summary>
    protected void VideoAds()
    {
        if (SSAgent.Instance.showVideoAds("end_free_chip", onVideoPlayed))
        {
            tk2dUIManager.Instance.InputEnabled = false;
            MonoSingleton<AudioManager>.Instance.StopBGM(true, 0.6f);
        }
        else
        {
            // NO Video
            PluginAgent.Instance.callDialogBox(string.Empty, Language.Get("POP_MSG_NO_VIDEO"), Language.Get("UI_OK"), null, true);
        }
    }

    /// <summary>
    /// Input and music come back whether or not the video finished. On success the granted card is
    /// a random id from those already shown, since Random.Range's upper bound is exclusive, and it
    /// fills the last slot, the one the button hid.
    /// </summary>
    private void onVideoPlayed(bool success)
    {
        tk2dUIManager.Instance.InputEnabled = true;
        MonoSingleton<AudioManager>.Instance.PlayBGM(true, 0.6f);

        if (success)
        {
            MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_DROP_CHIP);

            m_videoBtn.SetActive(false);

            string cardId = m_cardIds[Random.Range(0, m_cardIds.Count)];
            m_cardIds.Add(cardId);

            MonoSingleton<CardSystem>.Instance.addCardAmount(cardId, 1);

            m_listCards[m_listCards.Count - 1].setCardData(MonoSingleton<CardSystem>.Instance.getCardFromId(cardId));
            m_listCards[m_listCards.Count - 1].updateNewTag();
            m_listCards[m_listCards.Count - 1].gameObject.SetActive(true);

            // The slot count now equals the number of cards displayed.
            setText(string.Format(Language.Get("POP_MSG_CARD_PLURAL"), m_listCards.Count));
        }
    }
}
