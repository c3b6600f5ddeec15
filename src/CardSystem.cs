using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// The player's power cards: the catalogue from Resources GameData/Card/CardData, the amount held of
/// each card, the ids ever found, and the cards in use this game (m_usedCards, "-1" = empty slot).
/// </summary>
public class CardSystem : MonoSingleton<CardSystem>
{
	const int USED_CARD_SLOTS = 3;

	public string[] m_usedCards;

	protected Dictionary<string, CardData> m_cards;
	protected string[] m_introCards;
	protected Dictionary<string, int> m_amounts;
	protected List<string> m_found;
	protected bool m_giveFreeCards;

	private class Catalogue
	{
		public CardData[] cards;
		public string[] intro;
	}

	protected override void init()
	{
		DontDestroyOnLoad(gameObject);
		base.init();
		m_cards = new Dictionary<string, CardData>();
		m_introCards = new string[0];
		resetData();
	}

	public void InitCards()
	{
		TextAsset _textAsset = Resources.Load("GameData/Card/CardData") as TextAsset;
		Catalogue _catalogue = JsonConvert.DeserializeObject<Catalogue>(_textAsset.text);
		m_cards.Clear();
		foreach (CardData _card in _catalogue.cards) {
			m_cards[_card.id] = _card;
		}
		m_introCards = _catalogue.intro;
	}

	/// <summary>
	/// Start of a zone game. The cards in use were chosen and paid for on the weapon page; card
	/// effects are not modelled, so nothing changes here.
	/// </summary>
	public void InitGame()
	{
	}

	public void resetData()
	{
		m_amounts = new Dictionary<string, int>();
		m_found = new List<string>();
		m_giveFreeCards = false;
		m_usedCards = new string[USED_CARD_SLOTS];
		for (int i = 0; i < USED_CARD_SLOTS; i++) {
			m_usedCards[i] = "-1";
		}
	}

	public CardSaveData getSaveData()
	{
		return new CardSaveData() {
			cards = new Dictionary<string, int>(m_amounts),
			found = new List<string>(m_found),
			giveFreeCards = m_giveFreeCards
		};
	}

	public void setCardSaveData(CardSaveData _data)
	{
		if (_data == null) {
			resetData();
			return;
		}
		m_amounts = new Dictionary<string, int>(_data.cards);
		m_found = new List<string>(_data.found);
		m_giveFreeCards = _data.giveFreeCards;
	}

	public void setCardSaveData(CardSaveDataV210 _data)
	{
		resetData();
		for (int i = 0; i < _data.ids.Length; i++) {
			m_amounts[_data.ids[i]] = _data.amounts[i];
			if (_data.amounts[i] > 0) {
				m_found.Add(_data.ids[i]);
			}
		}
	}

	/// <summary>
	/// A save from before cards existed: the intro cards are owed (cleared by getIntroFreeCards).
	/// </summary>
	public void setCheckGiveFreeCards()
	{
		m_giveFreeCards = true;
	}

	public CardData getCardFromId(string _id)
	{
		CardData _card;
		m_cards.TryGetValue(_id, out _card);
		return _card;
	}

	public int getCardAmount(string _id)
	{
		int _amount;
		m_amounts.TryGetValue(_id, out _amount);
		return _amount;
	}

	public bool getCardIsFound(string _id)
	{
		return m_found.Contains(_id);
	}

	public void addCardAmount(string _id, int _amount = 1)
	{
		m_amounts[_id] = getCardAmount(_id) + _amount;
		if (!m_found.Contains(_id)) {
			m_found.Add(_id);
		}
	}

	public void deductCardAmount(string _id, int _amount = 1)
	{
		m_amounts[_id] = getCardAmount(_id) - _amount;
	}

	/// <summary>
	/// Makes _total random cards without granting them: _levelA of grade A, then _levelB of grade
	/// B, the rest grade C; _active of them, at random places, are active cards.
	/// </summary>
	public CardData[] buyCards(int _total, int _active, int _levelA, int _levelB)
	{
		List<int> _places = new List<int>();
		for (int i = 0; i < _total; i++) {
			_places.Add(i);
		}
		bool[] _isActive = new bool[_total];
		for (int i = 0; i < _active; i++) {
			int _pick = Random.Range(0, _places.Count);
			_isActive[_places[_pick]] = true;
			_places.RemoveAt(_pick);
		}

		CardData[] _list = new CardData[_total];
		for (int i = 0; i < _total; i++) {
			int _grade = (i < _levelA) ? 3 : ((i < _levelA + _levelB) ? 2 : 1);
			List<CardData> _pool = new List<CardData>();
			foreach (CardData _card in m_cards.Values) {
				if (_card.grade == _grade && _card.active == _isActive[i]) {
					_pool.Add(_card);
				}
			}
			_list[i] = _pool[Random.Range(0, _pool.Count)];
		}
		return _list;
	}

	public CardData[] getIntroFreeCards()
	{
		m_giveFreeCards = false;
		CardData[] _list = new CardData[m_introCards.Length];
		for (int i = 0; i < _list.Length; i++) {
			_list[i] = getCardFromId(m_introCards[i]);
		}
		return _list;
	}

	/// <summary>
	/// A reward of _amount random grade C cards: granted at once and shown in the cards popup.
	/// </summary>
	public void generateFreeCard(int _amount)
	{
		CardData[] _list = buyCards(_amount, Random.Range(0, _amount + 1), 0, 0);
		UnlockCards _pop = Singleton<UnlockSystem>.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_INGAME_CARD, GlobalDefination.PopInsertType.QUEUE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) as UnlockCards;
		_pop.setCards(_list, false);
		_pop.setButtonText(Language.Get("UI_DONE"));
		_pop.setText(Language.Get("POP_MSG_CARD_RECEIVE"));
		// Added after the announcement is set, so a card found for the first time shows as new.
		for (int i = 0; i < _list.Length; i++) {
			addCardAmount(_list[i].id);
		}
	}
}
