using System;
using UnityEngine;

/// <summary>
/// One card slot: the card sprite (named by the card id), a "new" tag for a card not found
/// before, and a tap that reports the slot index through m_onClickHandler. Its tk2dUIItem sends
/// "onClicked" to this object.
/// </summary>
public class CardItem : MonoBehaviour {
	public Transform m_transform;
	public CardDimItem m_dimItem;
	public tk2dBaseSprite m_cardSprite;
	public GameObject m_newTag;

	[NonSerialized]
	public CardData m_cardData;
	public Action<int> m_onClickHandler;

	protected int m_index;

	public void setIndex(int _index) {
		m_index = _index;
	}

	public void setCardData(CardData _data) {
		m_cardData = _data;
		setId(_data.id);
	}

	// "-1" is an empty slot: no sprite is set, and setAvailable(false) hides it.
	public void setId(string _id) {
		if(_id != "-1")
			m_cardSprite.SetSprite(_id);
	}

	public void setAvailable(bool _available) {
		m_cardSprite.gameObject.SetActive(_available);
	}

	public void updateNewTag() {
		m_newTag.SetActive(!MonoSingleton<CardSystem>.Instance.getCardIsFound(m_cardData.id));
	}

	void onClicked() {
		if(m_onClickHandler != null)
			m_onClickHandler(m_index);
	}
}
