// Stand-in for the Unity engine: scene loading (UnityEngine.SceneManagement) over the scene builders
// registered with EngineHost.RegisterScene, and the UnityAction delegate of its sceneLoaded event.
namespace UnityEngine.Events
{
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
	using UnityEngine.Events;

	public enum LoadSceneMode { Single = 0 }

	// The build index is the order in which the scene was registered.
	public struct Scene
	{
		readonly string sceneName;
		readonly int index;

		internal Scene(string name, int buildIndex) { sceneName = name; index = buildIndex; }

		public string name { get { return sceneName ?? ""; } }
		public int buildIndex { get { return sceneName == null ? -1 : index; } }
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return EngineHost.activeScene; }

		// During a frame the load happens at its end; outside a frame at once. An unknown name logs one error.
		public static void LoadScene(string sceneName) { EngineHost.LoadScene(sceneName); }
		public static void LoadScene(int sceneBuildIndex) { EngineHost.LoadScene(sceneBuildIndex); }

		// Every load replaces the scene (Single): the game loads no scene additively.
		internal static void RaiseLoaded(Scene scene)
		{
			if (sceneLoaded == null) return;
			foreach (System.Delegate h in sceneLoaded.GetInvocationList())
				EngineHost.Guard(h, scene, LoadSceneMode.Single);
		}

		internal static void ClearEvents() { sceneLoaded = null; }
	}
}
