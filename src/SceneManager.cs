using System.Collections;
using UnityEngine;

namespace MobfishHunter
{
	/// <summary>
	/// Script of the two loading scenes. In LoadingScene it saves when asked, loads
	/// GameSystem.m_nextLoadSceneName and then runs GameSystem.OnLevelLoaded. In SplashScreenLoading
	/// (m_isSplash) it starts ParseManager and the data load, runs the update check, then goes to the
	/// main menu.
	/// </summary>
	public class SceneManager : MonoBehaviour
	{
		public const string LOADING_SCENE = "LoadingScene";

		// Set by callers that want the game saved while the next scene loads.
		public static bool m_saveGameHere = false;

		public bool m_isSplash = false;

		void Awake() {
			if(m_isSplash) {
				// ParseManager creates PFAgent, which the save load needs.
				MonoSingleton<ParseManager>.Instance.GetParseConfig();
			}
		}

		void Start() {
			if(m_isSplash) {
				StartCoroutine(startSplash());
			} else {
				// Runs on the lasting GameSystem, since this scene's objects go with the scene.
				GameSystem.Instance.StartCoroutine(loadNextScene());
			}
		}

		private IEnumerator startSplash() {
			// One frame, so GameSystem.Start has run.
			yield return null;
			GameSystem _game = GameSystem.Instance;
			if(!_game.m_isDataLoaded) {
				_game.StartLoadGameData();
			}
			while(!_game.m_isDataLoaded) {
				yield return null;
			}
			// The config fetch gives up after 6 x 0.5 s.
			for(int i = 0; i < 6 && !MonoSingleton<ParseManager>.Instance.m_checkVersionDone; i++) {
				yield return new WaitForSeconds(0.5f);
			}
			MonoSingleton<ParseManager>.Instance.checkUpdateVersion(onUpdateChecked);
		}

		private void onUpdateChecked() {
			GameSystem.Instance.LoadScene(GlobalDefination.GameScene.MAIN_MENU);
		}

		private static IEnumerator loadNextScene() {
			GameSystem _game = GameSystem.Instance;
			if(m_saveGameHere) {
				m_saveGameHere = false;
				_game.GameSave.SaveGame();
			}
			string _scene = _game.m_nextLoadSceneName;
			UnityEngine.SceneManagement.SceneManager.LoadScene(_scene);
			// The scene changes at the start of the next frame; its objects have had Awake and Start after it.
			yield return null;
			yield return _game.StartCoroutine(_game.OnLevelLoaded());
			// Left on when the new scene has already asked for another (the splash going on to the menu).
			if(_game.m_transition != null && _game.m_nextLoadSceneName == _scene) {
				_game.m_transition.m_transitionObject.SetActive(false);
			}
		}
	}
}
