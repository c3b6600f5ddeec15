/*
 * Shows a two-button alert dialog whose title, body and button labels are set by the caller. A
 * click on either button reports its index, 0 or 1, through m_OnButtonClicked and then starts the
 * popup's close animation.
 */
using UnityEngine;

public class PopupAlertDialog : PopupBase {
	public tk2dUIItem m_btn1;
	public tk2dUIItem m_btn2;

	public tk2dTextMesh m_btn1Text;
	public tk2dTextMesh m_btn2Text;

	public tk2dTextMesh m_title;
	public tk2dTextMesh m_body;

	public System.Action<int> m_OnButtonClicked;

	private void OnButton1Clicked () {
		if (m_OnButtonClicked != null) {
			m_OnButtonClicked (0);
		}
		DestroyThePop ();
	}
	
	private void OnButton2Clicked () {
		if (m_OnButtonClicked != null) {
			m_OnButtonClicked (1);
		}
		DestroyThePop ();
	}

	public void SetTitle (string title) {
		m_title.text = title.ToString ();
		// maxChars is set to the string's length so the whole title fits; for example, a
		// 12-character title allows exactly 12 characters.
		m_title.maxChars = title.Length;
	}

	public void SetBody (string body) {
		m_body.text = body.ToString ();
		m_body.maxChars = body.Length;
	}

	public void SetButtonText (int btnIndex, string btnText) {
		// Any index other than 1 falls through the default label into case 0 and sets the first
		// button.
		switch (btnIndex){ 
			default:
			case 0:
				m_btn1Text.text = btnText.ToString ();
				m_btn1Text.maxChars = btnText.Length;
				break;

			case 1:
				m_btn2Text.text = btnText.ToString ();
				m_btn2Text.maxChars = btnText.Length;
				break;
		}
	}
}
