// Stand-in for the Unity engine: scene loading (the scene list and each scene's root prefabs are set by the host through Engine).
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		readonly int m_index;
		internal Scene(int index) { m_index = index; }
		public string name => Engine.SceneName(m_index);
		public int buildIndex => m_index;
	}

	public static class SceneManager
	{
		// Applied at the start of the next frame, as Unity does.
		public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
		public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(sceneBuildIndex); }
		public static Scene GetActiveScene() { return new Scene(Engine.s_activeScene); }
	}
}
