/*
 * Instant-unlock popup that adds a priced button. Clicking it closes the popup and then fires
 * m_onClickInstantUnlockButton once.
 */
using UnityEngine;

public class PopupInstantUnlock : PopupInstantUnlockBasic {
	public tk2dUIItem m_buttonInstantUnlock;
	public tk2dTextMesh m_buttonInstantUnlockText;

	public System.Action m_onClickInstantUnlockButton;

	public void SetUnlockPrice (string price) {
		Util.Settk2dTextMesh (m_buttonInstantUnlockText, price);
	}

	public void OnClickInstantUnlock () {
		CloseThePop ();
		if (m_onClickInstantUnlockButton != null) {
			m_onClickInstantUnlockButton ();
			// Cleared after use so a second click cannot fire the unlock action again.
			m_onClickInstantUnlockButton = null;
		}
	}
}
