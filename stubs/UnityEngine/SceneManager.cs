// Stand-in for the Unity engine: UnityEngine.SceneManagement (scenes are built by the host's registered builders).
using System;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single }

	public struct Scene
	{
		readonly string sceneName;
		internal Scene(string name) { sceneName = name; }
		public string name { get { return sceneName ?? ""; } }
		/// <summary>The scene's live root objects, inactive ones included.</summary>
		public GameObject[] GetRootGameObjects() { return Engine.Roots(); }
	}

	public static class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		internal static void RaiseLoaded(Scene s)
		{
			if (sceneLoaded != null)
				foreach (Action<Scene, LoadSceneMode> h in sceneLoaded.GetInvocationList())
					try { h(s, LoadSceneMode.Single); } catch (Exception e) { Debug.LogException(e); }
		}
		public static Scene GetActiveScene() { return Engine.activeScene; }
		/// <summary>Replaces the scene: at once outside a frame, at the end of the frame inside one.</summary>
		public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
	}
}
