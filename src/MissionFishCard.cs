using UnityEngine;

/// <summary>
/// One fish card of a zone mission row; the fish sprite is fitted to m_size.
/// </summary>
public class MissionFishCard : MonoBehaviour {
	public tk2dBaseSprite m_fishSprite;
	public float m_size = 2f;

	public void SetFishSprite(tk2dSpriteCollectionData _data, string _spriteName) {
		m_fishSprite.SetSprite(_data, _spriteName);
		m_fishSprite.scale = Util.FishSpriteScaleRatio(m_fishSprite, m_size);
	}
}
