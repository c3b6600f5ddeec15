using UnityEngine;
using static GlobalDefination;

/// <summary>
/// The player in a zone: its character, and the mine indicator shown during a ready countdown. The
/// back key closes the top popup, else pauses.
/// </summary>
public class PlayerControlSystem : MonoSingleton<PlayerControlSystem>
{
	public GameObject m_mineIndicator;
	public PlayerCharacter m_playerChar;

	public void onBackButton() {
		if(PopupSystem.Instance.HasAnyPopAppear()) {
			PopupSystem.Instance.CloseFirstPopUp();
			return;
		}
		PopupSystem.PopupWindowType _type = GameSystem.Instance.CurrentScene == GameScene.JOURNEY ? PopupSystem.PopupWindowType.JOURNEY_PAUSE : PopupSystem.PopupWindowType.PAUSED;
		PopupSystem.Instance.OpenPop(_type, PopInsertType.IMMEDIATE, PopUpMethod.MOVE_TOP_CENTER);
	}
}
