/*
 * Google Play sign-in panel. The achievement and leaderboard buttons work only while the player is
 * signed in, and the main button toggles between signing in and signing out. A login result
 * arrives through onLogined, either from a login already running when the popup opened or from one
 * started here. It is handled a frame later: on success, the player's id is checked and the save
 * is compared with cloud data. On failure, the main button is re-enabled. While a login is pending
 * the main button's collider is disabled, and CloseThePop uses that to decide whether to
 * unregister the login callback.
 */
using UnityEngine;
using System.Collections;

public class PopupGooglePlay : PopupBase {
	public tk2dUIDimItem m_achievementBtnDim;
	public tk2dUIDimItem m_leaderboardBtnDim;

	public BoxCollider m_achievmeentBtnCollider;
	public BoxCollider m_leaderboardBtnCollider;
	public BoxCollider m_googleplayBtnCollider;

	public tk2dTextMesh m_gplayText;

	public override void ReadyThePop () {
		base.ReadyThePop ();
		refresh (false);

		// If a login is already in progress, the button is locked and this popup registers for its
		// result instead of starting a second login.
		if (GameAgent.Instance.isLoggingIn ()) {
			m_googleplayBtnCollider.enabled = false;
			GameAgent.Instance.addExtraLoginCallback(onLogined);
		}
	}

	private void refresh (bool _showSignedIn = false) {
		// When _showSignedIn is set, the signed-in state is shown even before the agent reports a login.
		if (GameAgent.Instance.isLogined () || _showSignedIn) {
			m_achievementBtnDim.releaseDim ();
			m_leaderboardBtnDim.releaseDim ();
			m_achievmeentBtnCollider.enabled = true;
			m_leaderboardBtnCollider.enabled = true;
			Util.Settk2dTextMesh (m_gplayText, Language.Get ("UI_SIGN_OUT", "in_game"));
		} else {
			m_achievementBtnDim.setDim ();
			m_leaderboardBtnDim.setDim ();
			m_achievmeentBtnCollider.enabled = false;
			m_leaderboardBtnCollider.enabled = false;
			Util.Settk2dTextMesh (m_gplayText, Language.Get ("UI_SIGN_IN", "in_game"));
		}
	}

	private void onAchievementClicked () {
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect (Audio.SFX_BUTTON_CLICK);
		GameAgent.Instance.showAchievementUI ();
	}

	private void onLeaderboardClicked () {
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect (Audio.SFX_BUTTON_CLICK);
		GameAgent.Instance.showDefaultLeaderBoardUI ();
	}

	private void onGooglePlayClicked () {
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect (Audio.SFX_BUTTON_CLICK);
		if (GameAgent.Instance.isLogined ()) {
			GameAgent.Instance.logout ();
			refresh (false);
		} else {
			// The button stays disabled until onLogined or onGPlayLoginChecked re-enables it, so
			// repeated clicks cannot start overlapping connects.
			m_googleplayBtnCollider.enabled = false;
			GameAgent.Instance.connect(onLogined, true);
		}
	}

	private void onLogined (GSCode _resultCode) {
		// The result is handled in a coroutine that waits for the end of the frame before touching
		// the UI.
		StartCoroutine (onLoginedSuccess (_resultCode));
	}

	private IEnumerator onLoginedSuccess (GSCode _resultCode) {
		yield return new WaitForEndOfFrame ();
		if (_resultCode == GSCode.SUCCESS) {
			MonoSingleton<ShopSystem>.Instance.checkUserIdInserted ();
			GameSystem.Instance.GameSave.checkGooglePlayLogin (onGPlayLoginChecked);
		} else {
			m_googleplayBtnCollider.enabled = true;
			refresh (false);
		}
	}

	private void onGPlayLoginChecked (bool _replaceData) {
		// When save data must be replaced, the found-new-data dialog is shown and the button is
		// left disabled.
		if (_replaceData) {
			GameSystem.Instance.GameSave.SetFoundNewDataDialog ();
		} else {
			m_googleplayBtnCollider.enabled = true;
			// Passing true shows the signed-in state right away, as the existing note on refresh
			// explains.
			refresh (true);
		}
	}

	public override void CloseThePop () {
		// A disabled button means a login callback may still be registered, so it is removed
		// before the popup is destroyed.
		if(m_googleplayBtnCollider.enabled == false) {
			GameAgent.Instance.removeExtraLoginCallback(onLogined);
		}		
		base.CloseThePop ();
	}
}
