using UnityEngine;

/// <summary>
/// The player's character sprite: the master hunter look from level 20, else the normal one.
/// </summary>
public class PlayerCharacter : MonoBehaviour
{
	public tk2dBaseSprite m_bodySprite;
	public string m_normalSprite;
	public string m_masterSprite;

	public void changeOutlook() {
		m_bodySprite.SetSprite(GameDataManager.PlayerLevel >= 20 ? m_masterSprite : m_normalSprite);
	}
}
