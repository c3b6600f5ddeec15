/// <summary>
/// Credit scene: Home (back key or the home button) returns to the main menu's map.
/// </summary>
public class CreditManager : MonoSingleton<CreditManager>
{
	public void Home() {
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		GameSystem.Instance.MenuState = MainMenuState.MAP;
		GameSystem.Instance.LoadScene(GlobalDefination.GameScene.MAIN_MENU, true);
	}
}
