using UnityEngine;

/// <summary>
/// Card details: sprite (named by the id), name and description (section "card", keys id and
/// id + "_DESC"), grade stars and the active mark. A card not found yet shows as a dark
/// silhouette named UI_UNKNOWN.
/// </summary>
public class CardInfoUI : MonoBehaviour {
	public tk2dBaseSprite m_cardSprite;
	public tk2dTextMesh m_txtName;
	public tk2dTextMesh m_txtDesc;
	public GameObject[] m_gradeStars;
	public GameObject m_activeMark;

	public void setCardInfo(CardData _data) {
		setCardInfo(_data, true);
	}

	public void setCardInfo(string _id) {
		setCardInfo(MonoSingleton<CardSystem>.Instance.getCardFromId(_id), MonoSingleton<CardSystem>.Instance.getCardIsFound(_id));
	}

	public void setCardInfo(CardData _data, bool _isFound) {
		m_cardSprite.SetSprite(_data.id);
		m_cardSprite.color = _isFound ? Color.white : Color.black;
		Util.Settk2dTextMesh(m_txtName, _isFound ? Language.Get(_data.id, "card") : Language.Get("UI_UNKNOWN"));
		Util.Settk2dTextMesh(m_txtDesc, _isFound ? Language.Get(_data.id + "_DESC", "card") : string.Empty);
		for(int i = 0; i < m_gradeStars.Length; i++)
			m_gradeStars[i].SetActive(i < _data.grade);
		m_activeMark.SetActive(_data.active);
	}
}
