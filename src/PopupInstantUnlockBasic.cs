/*
 * Shows the level required to unlock an item and a localized description that includes the item's
 * name.
 */
using UnityEngine;

public class PopupInstantUnlockBasic : PopupBase {
	public ComboSpriteNumber m_levelNumber;
	public tk2dTextMesh m_description;

	public void SetLevelRequiredToUnlock (int level) {
		// Shows the level as sprite digits; the false argument is passed through to
		// ComboSpriteNumber as given.
		m_levelNumber.PlayNumber (level, false);
	}

	public void SetUnlockItemName (string _name) {
		Util.Settk2dTextMesh (m_description, string.Format (Language.Get ("POP_MSG_UNLOCK_BASIC"), _name));
	}
}
