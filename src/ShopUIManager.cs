/// <summary>
/// Shop scene: the premium tab's rows and the way home (to the weapon page when the shop was opened
/// from it, else to the map).
/// </summary>
public class ShopUIManager : MonoSingleton<ShopUIManager>
{
	public ShopListPremiumConsumableItem[] m_consumableItems;
	public ShopListPremiumNonConsumableItem[] m_nonConsumableItems;

	public void updatePriceOfPremiumTab() {
		for(int i = 0; i < m_consumableItems.Length; i++) {
			m_consumableItems[i].updateData();
		}
		for(int i = 0; i < m_nonConsumableItems.Length; i++) {
			m_nonConsumableItems[i].updateData();
		}
	}

	public void Home() {
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		GameSystem.Instance.MenuState = GameSystem.Instance.PreviousScene == GlobalDefination.GameScene.BOOST_MENU ? MainMenuState.BOOST : MainMenuState.MAP;
		GameSystem.Instance.LoadScene(GlobalDefination.GameScene.MAIN_MENU, true);
	}
}
