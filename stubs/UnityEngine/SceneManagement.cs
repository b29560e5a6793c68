// Stand-in for the Unity engine: scene loading. Scenes are engine assets and are not written: a load makes
// the scene's root object (tagged "GameScene") carrying the scene's component (see StandIn.Engine.LoadScene).
namespace UnityEngine.SceneManagement
{

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { StandIn.Engine.LoadScene(sceneName); }

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			StandIn.Engine.LoadScene(sceneName);
			return new AsyncOperation();
		}
	}
}
