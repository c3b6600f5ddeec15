using UnityEngine;

/// <summary>
/// One chip slot of a journey lock: the card sprite (dark while the card was never found) and a
/// lock mark while the player lacks the chip.
/// </summary>
public class ChipsLock : MonoBehaviour {
	public tk2dBaseSprite m_cardSprite;
	public GameObject m_lockObj;

	public void setCardId(string _id, bool _owned, bool _isFound) {
		m_cardSprite.SetSprite(_id);
		m_cardSprite.color = _isFound ? Color.white : Color.black;
		m_lockObj.SetActive(!_owned);
	}
}
