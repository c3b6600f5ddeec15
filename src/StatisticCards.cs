using UnityEngine;

/// <summary>
/// The cards used for a score, one sprite per slot; "-1" and missing ids leave the slot hidden.
/// </summary>
public class StatisticCards : MonoBehaviour {
	public tk2dBaseSprite[] m_cards;

	public void setCards(string[] _ids) {
		for(int i = 0; i < m_cards.Length; i++) {
			bool _used = _ids != null && i < _ids.Length && _ids[i] != "-1";
			m_cards[i].gameObject.SetActive(_used);
			if(_used)
				m_cards[i].SetSprite(_ids[i]);
		}
	}

	public void setEmpty() {
		setCards(null);
	}
}
