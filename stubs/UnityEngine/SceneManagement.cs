// Stand-in for the Unity engine: scene loading. Scenes are engine assets and are not written: a load makes
// the scene's root object (tagged "GameScene") carrying the scene's component (see StandIn.Engine.LoadScene).
namespace UnityEngine.SceneManagement
{

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { StandIn.Engine.LoadScene(sceneName); }

		// as in Unity, the scene is there at once and who waits for the load goes on in the next frame
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			StandIn.Engine.LoadScene(sceneName);
			return new SceneLoad { frame = Time.frameCount };
		}

		class SceneLoad : AsyncOperation
		{
			internal int frame;
			public override bool isDone { get { return Time.frameCount > frame; } }
		}
	}
}
