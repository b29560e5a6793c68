using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	// One game on the stand-ins: the stand-in server on a free loopback port, a fresh save folder, a clean engine.
	public sealed class GameHost : IDisposable
	{
		public readonly GameServer.Server server = new GameServer.Server(Settings.DataPath);
		public readonly int port = GameServer.Server.FreePort();
		readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

		public GameHost(bool startServer = true)
		{
			Engine.Reset();
			Settings.PersistentDataPath = saveFolder;
			Settings.ServerUrl = "http://127.0.0.1:" + port + "/";
			if (startServer) {
				server.Start(port);
			}
		}

		// the app starts from its first scene, as Unity loads it, and the player taps the title (unless a test taps it later)
		public void Boot(bool tapTitle = true)
		{
			Engine.LoadScene("Boot");
			if (tapTitle) {
				TapTitle();
			}
		}

		// the title that waits for the player's tap is tapped
		public void TapTitle()
		{
			Assert.True(Engine.RunUntil(() => Find<TitleScene>() != null && !Field<bool>(Find<TitleScene>(), "isTapped")), "no title waits. " + string.Join("\n", Engine.Errors));
			Find<TitleScene>().OnClickStartButton();
		}

		// the app is closed and started again on the same device
		public void Restart(bool tapTitle = true)
		{
			Engine.Reset();
			Boot(tapTitle);
		}

		public GameManager gameManager { get { return UnityEngine.Object.FindObjectOfType<GameManager>(); } }

		public string scene
		{
			get {
				var root = GameObject.FindWithTag("GameScene");
				return root != null ? root.name : null;
			}
		}

		// the scene manager's loading tips cover the screen
		public bool tipsShown
		{
			get { return gameManager.transform.Find("sceneManager/tipsView").gameObject.activeInHierarchy; }
		}

		public bool RunUntilScene(string name)
		{
			return Engine.RunUntil(() => scene == name);
		}

		public bool RunUntilErrorShown()
		{
			return Engine.RunUntil(() => Find<ErrorModal>() != null && Find<ErrorModal>().isOpening);
		}

		// runs frames until an active component of the type is on screen, and gives it
		public T RunUntilShown<T>() where T : Component
		{
			Assert.True(Engine.RunUntil(() => Find<T>() != null), typeof(T).Name + " is not shown. " + string.Join("\n", Engine.Errors));
			return Find<T>();
		}

		// runs frames until a modal of the type opens (the newest one), and gives it
		public T RunUntilOpen<T>() where T : IModal
		{
			Assert.True(Engine.RunUntil(() => Newest<T>() != null && Newest<T>().isOpening), typeof(T).Name + " is not open. " + string.Join("\n", Engine.Errors));
			return Newest<T>();
		}

		// the newest active component of a type: the modal opened last
		public T Newest<T>() where T : Component
		{
			return Engine.Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<T>()).LastOrDefault();
		}

		// a serialized field's value, as the Inspector holds it (declared on the type or a base)
		public static object Field(object target, string name)
		{
			for (var t = target.GetType(); t != null; t = t.BaseType) {
				var field = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (field != null) {
					return field.GetValue(target);
				}
			}
			return null;
		}

		public static T Field<T>(object target, string name)
		{
			return (T)Field(target, name);
		}

		// the text shown by a child of a component
		public static string Shown(Component component, string child)
		{
			return component.transform.Find(child).GetComponent<UnityEngine.UI.Text>().text;
		}

		// the active component of a type, as on screen
		public T Find<T>() where T : Component
		{
			return Engine.Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<T>()).FirstOrDefault();
		}

		public void Dispose()
		{
			server.Stop();
			Engine.Reset();
			Engine.Scenes.Clear();
			if (Directory.Exists(saveFolder)) {
				Directory.Delete(saveFolder, true);
			}
		}
	}
}
