/*
 * Popup that only displays a localized slogan line.
 */
using UnityEngine;

public class PopupCardIntro : PopupBase {
	public tk2dTextMesh m_sloganText;

	public void setSloganText (string _text) {
		Util.Settk2dTextMesh (m_sloganText, _text);
	}
}
