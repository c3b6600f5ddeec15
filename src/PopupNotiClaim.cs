/*
 * Shows how many coins the player has to claim. Claiming opens a coin unlock popup for that
 * amount, adds the coins to the gold bank and closes.
 */
using UnityEngine;

public class PopupNotiClaim : PopupBase {
	public tk2dTextMesh m_popMsg;

	private int m_notiCoinCount;

	public void setNotiClaimInfo (int _notiCount) {
		m_notiCoinCount = _notiCount;
		Util.Settk2dTextMesh (m_popMsg, string.Format(Language.Get("UI_NOTI_MSG", "in_game"), _notiCount));
	}

	protected virtual void onClicked () {
        UnlockIAP _popUnlockIAP = Singleton<UnlockSystem>.Instance.OpenPop (UnlockSystem.UnlockWindowType.UNLOCK_IAP_MONEY, GlobalDefination.PopInsertType.IMMEDIATE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) as UnlockIAP;
		_popUnlockIAP.setMoney (GlobalDefination.MissionRewardType.COIN, m_notiCoinCount);

		GameSystem.AddGoldToGoldBank (m_notiCoinCount);

		// Zeroed after the gold is added, so a repeated click before the popup is gone adds
		// nothing more.
		m_notiCoinCount = 0;

		CloseThePop ();
	}

	/// <summary>
	/// Back claims the coins instead of dismissing them.
	/// </summary>
	public override void OnBackPressed () {
		onClicked ();
	}
}
