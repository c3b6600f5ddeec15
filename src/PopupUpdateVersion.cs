/*
 * Popup that shows a given title and message. Yes opens a market store URL and quits the
 * application; No destroys the popup.
 */
using UnityEngine;

public class PopupUpdateVersion : PopupBase{
	public tk2dTextMesh m_title;
	public tk2dTextMesh m_msg;
	
	public void setPopUpInfo(string _title, string _content)
	{
		Util.Settk2dTextMesh(m_title, _title);
		Util.Settk2dTextMesh(m_msg, _content);
	}
	
	private void OnYesClicked()
	{
		Application.OpenURL("market://details?id=com.evmevan.mobfish");
		Application.Quit();
	}
	
	private void OnNoClicked()
	{
		DestroyThePop();
	}
}
