/*
 * Popup with a feedback button that opens the game's store page through Application.OpenURL.
 */
using UnityEngine;

public class PopupJourneyEndGate : PopupBase {

	public PopupJourneyEndGate () {
	}	

	private void onFeedbackClick () {
		Application.OpenURL("market://details?id=com.evmevan.mobfish");
	}
}
