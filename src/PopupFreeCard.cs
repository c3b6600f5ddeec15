/*
 * Offers a free card pack of the type given to setCardType and grants it on click. INTRO packs use
 * CardSystem's fixed intro list. Other packs draw random counts of active, A and B cards within
 * the shop data's ranges and ask CardSystem for that many cards. The granted cards are shown in an
 * unlock popup, added to the inventory, and the game is saved before this popup closes.
 */
using UnityEngine;

public class PopupFreeCard : PopupBase {
	public tk2dSprite m_shopIcon;
	public tk2dTextMesh m_shopTitle;
	public tk2dTextMesh m_shopMsg;
	public tk2dTextMesh m_popTitle;

	/// <summary>
	/// Set by setCardType; onClicked reads it, so setCardType must be called first.
	/// </summary>
	protected ShopCardData m_data;

	public void setPopTitle (string _text) {
		Util.Settk2dTextMesh (m_popTitle, _text);
	}

	public void setCardType (ShopCardType _cardType) {
		m_data = MonoSingleton<ShopSystem>.Instance.getCardDataFromType (_cardType);

		m_shopIcon.SetSprite (m_data.sprite_name);
		Util.Settk2dTextMesh (m_shopTitle, Language.Get(_cardType.ToString(), "shop"));
		Util.Settk2dTextMesh (m_shopMsg, string.Format (Language.Get ("UI_CARD_AMOUNT"), m_data.total_card.ToString ()));
	}

	protected virtual void onClicked () {
		CardData[] _list;
		if (m_data.type == ShopCardType.INTRO) {
			_list = MonoSingleton<CardSystem>.Instance.getIntroFreeCards ();
		} else {
			// Random.Range with integers excludes its upper bound, so +1 makes each maximum
			// reachable; for example, min_active 1 and max_active 2 yield 1 or 2.
			int _active = UnityEngine.Random.Range (m_data.min_active, m_data.max_active + 1);
			int _b = UnityEngine.Random.Range (m_data.min_B, m_data.max_B + 1);
			int _a = UnityEngine.Random.Range (m_data.min_A, m_data.max_A + 1);
			_list = MonoSingleton<CardSystem>.Instance.buyCards (m_data.total_card, _active, _a, _b);
		}

		// The cast result is used without a check, so the popup opened for UNLOCK_INGAME_CARD must
		// be an UnlockCards.
		UnlockCards _popUnlockCard = Singleton<UnlockSystem>.Instance.OpenPop (UnlockSystem.UnlockWindowType.UNLOCK_INGAME_CARD, GlobalDefination.PopInsertType.IMMEDIATE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) as UnlockCards;
		_popUnlockCard.setCards (_list, false);
		_popUnlockCard.setButtonText (Language.Get ("UI_DONE"));
		_popUnlockCard.setText (Language.Get ("POP_MSG_CARD_RECEIVE"));
		
		// Each entry adds one copy, so a card that appears twice in the list is added twice.
		for (int i = 0; i < _list.Length; i++) {
			MonoSingleton<CardSystem>.Instance.addCardAmount (_list [i].id);
		}

		GameSystem.Instance.GameSave.SaveGame ();
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect (Audio.SFX_IAP_SUCCESS);
		CloseThePop ();
	}

	/// <summary>
	/// Back claims the pack instead of dismissing it.
	/// </summary>
	public override void OnBackPressed () {
		onClicked ();
	}
}
