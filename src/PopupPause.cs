/*
 * In-game pause menu built on the settings popup. Opening it pauses the game, stops looping sounds
 * and shows the power cards in use. Closing it records whether the player chose resume or home,
 * and TerminatePop acts on that once teardown is done. Home loads the main menu. Resume starts a
 * ready countdown and resumes play only when it ends. The static m_isShowing is shared by every
 * pause popup. A countdown therefore resumes play only if no other pause popup has opened
 * meanwhile.
 */
using UnityEngine;

public class PopupPause : PopupSettings {

	private enum PopupPauseState {
		RESUME,
		HOME,
		NONE
	}

	/// <summary>
	/// Stays NONE for any close not made through Resume or Restart, and TerminatePop then does
	/// nothing extra.
	/// </summary>
	private PopupPauseState m_pausedState = PopupPauseState.NONE;

	private GameObject m_readyCounter;

	[System.NonSerialized]
	public System.Action m_onCallback;

	/// <summary>
	/// Static, so a countdown started by one pause popup sees whether a newer pause popup is open.
	/// </summary>
	private static bool m_isShowing = true;

	public CardItem[] m_inUsedPowerCards;
	public JourneyInGameInfo m_journeyGameInfo;
	public Collider m_homeBtnCollider;
	public tk2dUIDimItem m_homeBtnDimItem;

	/// <summary>
	/// Overridden with an empty body, so the inherited Start logic does not run for this popup.
	/// </summary>
	protected override void Start () {
	}

	public override void ReadyThePop () {
		base.ReadyThePop ();
		updateSoundStatus ();
		updateMusicStatus ();

		// Fills each slot from CardSystem.m_usedCards at the same index; an id of "-1" marks the
		// slot as unavailable. m_usedCards must be at least as long as m_inUsedPowerCards.
		for (int i = 0; i < m_inUsedPowerCards.Length; i++) {
			m_inUsedPowerCards [i].setId (MonoSingleton<CardSystem>.Instance.m_usedCards [i]);
			m_inUsedPowerCards [i].setAvailable (MonoSingleton<CardSystem>.Instance.m_usedCards [i] != "-1");
		}
		if (m_journeyGameInfo != null) {
			m_journeyGameInfo.updateInfo ();
			m_journeyGameInfo.setItIn ();
		}

		// The tutorial scene cannot be left through the home button.
		if(GameSystem.Instance.CurrentScene == GlobalDefination.GameScene.TUTORIAL) {
			m_homeBtnCollider.enabled = false;
			m_homeBtnDimItem.setDim();
		}
	}

	protected override void OnShowActivePop () {
		base.OnShowActivePop ();
		GameSystem.setPause (true);
		m_isShowing = true;
		// Looping sounds are only stopped temporarily; OnCounterTimeUp resumes them.
		MonoSingleton<AudioManager>.Instance.TemporaryStopAllLoopSound ();
	}

	public override void OnBackPressed () {
		Resume ();
	}

	public void Resume () {
		m_pausedState = PopupPauseState.RESUME;
		CloseThePop ();
	}

	/// <summary>
	/// Sets the menu state to BOOST and takes the HOME path, stopping all sound before the main
	/// menu loads.
	/// </summary>
	private void Restart () {
		GameSystem.Instance.MenuState = MainMenuState.BOOST;
		
		m_pausedState = PopupPauseState.HOME;
		
		MonoSingleton<AudioManager>.Instance.StopAllLoopSound ();
		MonoSingleton<AudioManager>.Instance.StopBGM (true);
		CloseThePop ();
	}

	protected override void TerminatePop () {
		// Base teardown runs first: it fires the close callback, updates PopupSystem and destroys
		// the object, and only then does this popup's own action follow.
		base.TerminatePop ();
		switch (m_pausedState) {
			case PopupPauseState.HOME:
				GameSystem.Instance.LoadScene (GlobalDefination.GameScene.MAIN_MENU);
				// Restores the time scale as well, since leaving for the menu skips the countdown
				// that would otherwise resume play.
				GameSystem.setTimeScaleResume ();
				break;

			case PopupPauseState.RESUME:
				// The countdown is a new object, so it outlives this destroyed popup and calls
				// OnCounterTimeUp when it finishes.
				m_readyCounter = Instantiate (MonoSingleton<PrefabManager>.Instance.m_readyCounter) as GameObject;
				m_readyCounter.GetComponent<ReadyCounter> ().m_onTimeUpCallback += OnCounterTimeUp;
				MonoSingleton<PlayerControlSystem>.Instance.m_mineIndicator.SetActive (true);
				break;
		}

		if (m_onCallback != null) {
			m_onCallback ();
		}
		m_isShowing = false;
	}

	private void OnCounterTimeUp () {
		Destroy (m_readyCounter);
		MonoSingleton<PlayerControlSystem>.Instance.m_mineIndicator.SetActive (false);
		// If another pause popup opened during the countdown, the game stays paused and sounds
		// stay off.
		if (!m_isShowing) {
			GameSystem.setResume (true);
			MonoSingleton<AudioManager>.Instance.ResumeAllLoopSound ();
		}
	}
}
