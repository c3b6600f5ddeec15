using System;
using UnityEngine;

/// <summary>
/// The weapon page's boost card slots ("-1" = empty). Cards come from the inventory (addCard); a
/// tap on a slot empties it. On play the chosen cards are spent and handed to CardSystem.m_usedCards.
/// </summary>
public class CardSelectionPanel : MonoBehaviour
{
	public CardItem[] m_slots;
	protected string[] m_selectedIds;

	public void Init() {
		m_selectedIds = new string[m_slots.Length];
		for(int i = 0; i < m_slots.Length; i++) {
			m_slots[i].setIndex(i);
			m_slots[i].m_onClickHandler += onSlotClicked;
		}
		clearAll();
	}

	public void InitOnOpen() {
		refresh();
	}

	public void clearAll() {
		for(int i = 0; i < m_selectedIds.Length; i++) {
			m_selectedIds[i] = "-1";
		}
		refresh();
	}

	public void openCardSelectionPanel() {
		refresh();
	}

	public void onCloseCardSelectionPanel() {
		refresh();
	}

	// Each card once, in the first empty slot.
	public void addCard(string _id) {
		int _slot = Array.IndexOf(m_selectedIds, "-1");
		if(_slot < 0 || Array.IndexOf(m_selectedIds, _id) >= 0) {
			return;
		}
		m_selectedIds[_slot] = _id;
		refresh();
	}

	public void executeCardDeduction() {
		CardSystem _cards = MonoSingleton<CardSystem>.Instance;
		for(int i = 0; i < m_selectedIds.Length; i++) {
			if(m_selectedIds[i] != "-1") {
				_cards.deductCardAmount(m_selectedIds[i], 1);
			}
		}
		_cards.m_usedCards = (string[])m_selectedIds.Clone();
	}

	private void onSlotClicked(int _index) {
		m_selectedIds[_index] = "-1";
		refresh();
	}

	private void refresh() {
		for(int i = 0; i < m_slots.Length; i++) {
			m_slots[i].setId(m_selectedIds[i]);
			m_slots[i].setAvailable(m_selectedIds[i] != "-1");
		}
	}
}
