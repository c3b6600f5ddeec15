using System.Collections;
using UnityEngine;

/// <summary>
/// Journey scene start: like a zone, once the scene's objects have started the cards and the game
/// data are reset and the in-game UI starts.
/// </summary>
public class JourneyManager : MonoSingleton<JourneyManager>
{
	public IEnumerator StartTheGame() {
		yield return new WaitForEndOfFrame();
		CardSystem.Instance.InitGame();
		GameDataManager.Reset();
		InGameUIControl.Instance.StartTheGame();
	}
}
