// Stand-in for the game engine's scene manager: a load takes effect at the end of the frame and
// raises sceneLoaded, where the host builds that scene's objects.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName); }

		public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }

		internal static void RaiseLoaded(string name)
		{
			sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
		}
	}
}
