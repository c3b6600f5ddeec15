/*
 * Yes/no confirmation that reports the answer through m_OnActionReturned as true or false, then
 * closes with the animated DestroyThePop.
 */
using UnityEngine;

public class PopupRemoveActive : PopupBase {
	public System.Action<bool> m_OnActionReturned;

	private void OnYesClicked () {
		if (m_OnActionReturned != null) {
			m_OnActionReturned (true);
		}
		DestroyThePop ();
	}

	private void OnNoClicked () {
		if (m_OnActionReturned != null) {
			m_OnActionReturned (false);
		}
		DestroyThePop ();
	}
}
