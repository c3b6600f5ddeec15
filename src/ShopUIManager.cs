/// <summary>
/// Shop scene: the premium tab's rows and the way home (to the weapon page when the shop was opened
/// from it, else to the map).
/// </summary>
public class ShopUIManager : MonoSingleton<ShopUIManager>
{
	public ShopPremiumType[] m_consumableType;
	public ShopListPremiumConsumableItem[] m_consumableItems;
	public ShopPremiumType[] m_nonConsumableType;
	public ShopListPremiumNonConsumableItem[] m_nonConsumableItems;

	void Start() {
		readyItems(m_consumableItems, m_consumableType);
		readyItems(m_nonConsumableItems, m_nonConsumableType);
	}

	// Matched by index, as PopUpNoEnough readies its packs; a tap buys the row's store item.
	void readyItems(ShopListPremiumNonConsumableItem[] _items, ShopPremiumType[] _types) {
		for(int i = 0; i < _items.Length; i++) {
			_items[i].setData(ShopSystem.Instance.getPremiumDataFromType(_types[i]));
			_items[i].updateData();
			_items[i].GetComponent<tk2dUIItem>().OnClickUIItem += onItemClicked;
		}
	}

	void onItemClicked(tk2dUIItem _item) {
		ShopSystem.Instance.startIAPProcess(ShopType.PREMIUM, _item.GetComponent<ShopListPremiumNonConsumableItem>().IAPIndentifier, null);
	}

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
