/*
 * Journey gate that needs specific chip cards, possibly several copies of one card, to pass.
 * setLock counts the required copies per card id and fills each lock slot as owned or missing. If
 * every copy is owned, the button spends them all, raises m_onChipsRemovedEvent, saves and closes.
 * Otherwise it opens a card-purchase popup, adds bought cards to the inventory and saves. When
 * that popup closes, updateStatus runs again so the slots reflect the new amounts.
 */
using UnityEngine;


public class PopupJourneyChipsLock : PopupBase {
	public ChipsLock[] m_chipsLocks;

	public GlobalDefination.onVoidFunction m_onChipsRemovedEvent;

	protected bool m_applicable;
	/// <summary>
	/// Maps each card id to the number of copies the lock needs.
	/// </summary>
	protected System.Collections.Generic.Dictionary<string,int> m_cardPairs;

	protected ChipsLockLevel m_currentLockData;

	public void setLock(GlobalDefination.JourneyLevelLock _lock){
		m_currentLockData = MonoSingleton<JourneySystem>.Instance.getChipsLockLevel(_lock);
		string[] _chips = m_currentLockData.Chips;

		m_cardPairs = new System.Collections.Generic.Dictionary<string, int>();
		// Duplicate ids are counted; for example, chips [a, b, a] become {a: 2, b: 1}.
		for (int i = 0; i < _chips.Length; i++) {
			if (m_cardPairs.ContainsKey(_chips[i])){
				m_cardPairs[_chips[i]]++;
			}else{
				m_cardPairs.Add(_chips[i],1);
			}
		}

		updateStatus();
	}

	private void updateStatus () {
		// Hides the player info bar while the lock is shown; the purchase path tweens it back in.
		if (Singleton<PlayerGameInfoUI>.Instance.m_isShown) {
			Singleton<PlayerGameInfoUI>.Instance.TweenOut(0.3f);
		}

		bool _isFound;
		int _i = 0;
		int _amount;
		// Starts true and becomes false if any required copy is missing.
		m_applicable = true;
		// Slot index _i walks in dictionary order, so each slot shows the id it counts, with
		// duplicate ids side by side.
		foreach (System.Collections.Generic.KeyValuePair<string,int> _pair in m_cardPairs) {
			_isFound = MonoSingleton<CardSystem>.Instance.getCardIsFound(_pair.Key);
			_amount = MonoSingleton<CardSystem>.Instance.getCardAmount(_pair.Key);
			// Each required copy takes one from the owned amount. For example, needing 2 of "a"
			// while owning 1 leaves 0 for the first slot, shown owned, and -1 for the second,
			// shown missing. m_chipsLocks must have at least as many slots as there are chips in
			// total.
			for (int i = 0; i < _pair.Value; i++) {
				_amount--;
				if (_amount >= 0) {
					m_chipsLocks[_i].setCardId(_pair.Key, true, _isFound);
				} else {
					m_chipsLocks[_i].setCardId(_pair.Key, false, _isFound);
					if (m_applicable) {
						m_applicable = false;
					}
				}
				_i++;
			}
		}
	}

	private void OnButtonClicked () {
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect (Audio.SFX_BUTTON_CLICK);
		if (m_applicable) {
			foreach (System.Collections.Generic.KeyValuePair<string,int> _pair in m_cardPairs) {
				// Deducts every required copy for each id in one call.
				MonoSingleton<CardSystem>.Instance.deductCardAmount(_pair.Key, _pair.Value);
			}
			if (m_onChipsRemovedEvent != null) {
				m_onChipsRemovedEvent ();
			}
			GameSystem.Instance.GameSave.SaveGame ();
			CloseThePop ();
		} else {
			Singleton<PlayerGameInfoUI>.Instance.TweenIn(0.3f);
			PopupBuyCard _popUpBuyCard = PopupSystem.Instance.OpenPop (PopupSystem.PopupWindowType.BUY_CARD, GlobalDefination.PopInsertType.IMMEDIATE, GlobalDefination.PopUpMethod.MOVE_TOP_CENTER) as PopupBuyCard;
			_popUpBuyCard.setTitle(Language.Get("POP_TITLE_NO_CARD"));
			_popUpBuyCard.m_onSuccessPurchaseCards += onSuccessPurchaseCards;
			// Re-evaluates the slots when the purchase popup closes, whether or not anything was
			// bought.
			_popUpBuyCard.m_onCloseCallback += updateStatus;
		}
	}

	private void onSuccessPurchaseCards(CardData[] cards){
		for (int i = 0; i < cards.Length; i++) {
			MonoSingleton<CardSystem>.Instance.addCardAmount(cards[i].id);
		}
		GameSystem.Instance.GameSave.SaveGame ();
	}
}
