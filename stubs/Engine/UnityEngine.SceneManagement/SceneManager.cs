// Stand-in for the Unity engine: SceneManager as a plain holder of the scene last loaded (LoadScene records the name).
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		static Scene active = new Scene { name = "Main" };
		public static Scene GetActiveScene() { return active; }
		public static void LoadScene(string sceneName) { active = new Scene { name = sceneName }; }
	}
}
