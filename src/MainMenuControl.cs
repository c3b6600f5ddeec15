using UnityEngine;
using System.Collections;

/// <summary>
/// Main menu scene: starts the map page, the weapon (boost) page and the background map, and shows
/// the page GameSystem.MenuState names.
/// </summary>
public class MainMenuControl : MonoSingleton<MainMenuControl>
{
	public MapMenuController m_mapMenu;
	public WeaponSelectionController m_weaponMenu;
	public MainMenuBgController m_bgController;
	public CardInventory m_cardInventory;
	// Shown y of the logo, given to the map menu (its y becomes -m_logoLocation).
	public float m_logoLocation;

	public IEnumerator StartGame() {
		bool _isTutorial = TutorialSystem.Instance != null && TutorialSystem.Instance.m_isTutorialRunning;
		yield return StartCoroutine(m_mapMenu.Init(_isTutorial, m_logoLocation));
		yield return StartCoroutine(m_weaponMenu.Init());
		m_bgController.updateZoneButtons();
		m_bgController.placeMapChar(false);
		// Back from a game (or a pause's home) opens the weapon page again.
		if(GameSystem.Instance.MenuState == MainMenuState.BOOST_TO_PLAY) {
			GameSystem.Instance.MenuState = MainMenuState.BOOST;
		}
		UpdateMainMenu();
		// Purchases the store reported while the transition showed are granted now.
		MonoSingleton<ShopSystem>.Instance.checkIAPProcessStart();
	}

	public void UpdateMainMenu() {
		switch(GameSystem.Instance.MenuState) {
		case MainMenuState.MAP:
			m_weaponMenu.hide();
			m_mapMenu.showMapMenu();
			break;
		case MainMenuState.BOOST:
			m_mapMenu.hideMapMenu();
			m_weaponMenu.show();
			break;
		case MainMenuState.BOOST_TO_PLAY:
			m_weaponMenu.hide();
			break;
		}
	}

	// Switches between the map and the weapon page.
	public void UpdateMainMenuFromInputReceiver() {
		GameSystem.Instance.MenuState = GameSystem.Instance.MenuState == MainMenuState.MAP ? MainMenuState.BOOST : MainMenuState.MAP;
		UpdateMainMenu();
	}

	public void openSelectionInventory(CardSelectionPanel _panel) {
		m_cardInventory.m_selectionPanel = _panel;
		m_cardInventory.show(true, false);
		m_weaponMenu.onCardInventoryOpen();
	}

	public void onBackButton() {
		if(m_cardInventory.IsShown) {
			m_cardInventory.hide();
		} else if(GameSystem.Instance.MenuState == MainMenuState.BOOST) {
			m_weaponMenu.onBack();
		} else {
			Application.Quit();
		}
	}
}
