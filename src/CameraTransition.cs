using UnityEngine;

/// <summary>
/// Covers the screen while a scene changes: BeginLoad shows m_transitionObject and opens the loading
/// scene, which hides it again once the next scene has started.
/// </summary>
public class CameraTransition : MonoBehaviour
{
	public GameObject m_transitionObject;

	public void BeginLoad() {
		m_transitionObject.SetActive(true);
		UnityEngine.SceneManagement.SceneManager.LoadScene(MobfishHunter.SceneManager.LOADING_SCENE);
	}
}
