using UnityEngine;

/// <summary>
/// A zone's final collection reward: the power item's animation, name and description.
/// </summary>
public class CollectionFinalReward : MonoBehaviour
{
	public tk2dSpriteAnimator m_itemPic;
	public tk2dTextMesh m_itemTitle;
	public tk2dTextMesh m_itemDesc;

	public void setMapId(GlobalDefination.GameMap _mapId) {
		m_itemPic.Play(FishManager.Instance.getPowerItemDataFromMap(_mapId).ani_name);
		Util.Settk2dTextMesh(m_itemTitle, Language.Get(_mapId.ToString() + "_PNAME"));
		Util.Settk2dTextMesh(m_itemDesc, Language.Get(_mapId.ToString() + "_PDESC"));
	}
}
