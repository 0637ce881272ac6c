// Stand-in for the Unity engine (not Unity itself): scene loading. Scenes are not written: a loaded
// scene is empty but for the objects kept by DontDestroyOnLoad. See README.md.
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single
	}

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		internal static string activeScene = string.Empty;

		public static Scene GetActiveScene() { return new Scene { name = activeScene }; }

		/// <summary>At the end of this frame every object not kept by DontDestroyOnLoad goes, and the scene takes the name.</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.sceneToLoad = sceneName; }
	}
}
