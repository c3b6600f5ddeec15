/// <summary>
/// In-game scenes' UI start: play runs unpaused (a pause's home leaves IsPaused set) and the
/// player shows its look.
/// </summary>
public class InGameUIControl : MonoSingleton<InGameUIControl>
{
	public void StartTheGame() {
		GameSystem.setResume(true);
		MonoSingleton<PlayerControlSystem>.Instance.m_mineIndicator.SetActive(false);
		MonoSingleton<PlayerControlSystem>.Instance.m_playerChar.changeOutlook();
	}
}
