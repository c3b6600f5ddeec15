using System;
using UnityEngine;
using Holoville.HOTween;
using static GlobalDefination;

/// <summary>
/// The main menu's card inventory: one CardItem per card id. Opened from the map (sell mode) a tap
/// opens the card's info popup, where it can be sold; opened from the weapon page a tap puts the card
/// in m_selectionPanel. The close button sends "hide".
/// </summary>
public class CardInventory : MonoBehaviour
{
	public GameObject m_panel;
	public CardItem[] m_cardItems;
	public string[] m_cardIds;

	[HideInInspector]
	public CardSelectionPanel m_selectionPanel;
	protected bool m_isSellMode;

	public bool IsShown {
		get { return m_panel.activeSelf; }
	}

	void Awake() {
		for(int i = 0; i < m_cardItems.Length; i++) {
			m_cardItems[i].setIndex(i);
			m_cardItems[i].m_onClickHandler += onCardClicked;
		}
	}

	public void show(bool _animation, bool _isSellMode) {
		m_isSellMode = _isSellMode;
		m_panel.SetActive(true);
		for(int i = 0; i < m_cardIds.Length; i++) {
			refreshCard(m_cardIds[i]);
		}
		if(_animation) {
			HOTween.From(m_panel.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseOutBack));
		}
	}

	public void hide() {
		m_panel.SetActive(false);
		if(!m_isSellMode) {
			MonoSingleton<MainMenuControl>.Instance.m_weaponMenu.onCardInventoryClose();
		}
	}

	public void onSucessSellActive(string _id, int _amount) {
		refreshCard(_id);
	}

	public void onSucessSellPassive(string _id, int _amount) {
		refreshCard(_id);
	}

	private void refreshCard(string _id) {
		CardItem _item = m_cardItems[Array.IndexOf(m_cardIds, _id)];
		_item.setId(_id);
		_item.setAvailable(MonoSingleton<CardSystem>.Instance.getCardAmount(_id) > 0);
	}

	private void onCardClicked(int _index) {
		string _id = m_cardIds[_index];
		if(m_isSellMode) {
			PopupCardInfo _pop = PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.CARD_INFO, PopInsertType.IMMEDIATE, PopUpMethod.MOVE_TOP_CENTER) as PopupCardInfo;
			_pop.setId(_id);
		} else if(MonoSingleton<CardSystem>.Instance.getCardAmount(_id) > 0) {
			m_selectionPanel.addCard(_id);
		}
	}
}
