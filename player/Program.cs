// The player: does Unity's part and no more. Starts the stand-in server (unless GAME_SERVER_URL names a running one),
// loads the first scene (Boot), runs frames, prints the screen in text and reads taps from standard input.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

static class Program
{
	const int FramesPerStep = 90;

	static int Main(string[] args)
	{
		GameServer.Server server = null;
		if (string.IsNullOrEmpty(Settings.ServerUrl)) {
			server = new GameServer.Server(Settings.DataPath);
			server.Start();
			Settings.ServerUrl = server.Url;
			if (Environment.GetEnvironmentVariable("GAME_SAVE_DIR") == null) {
				// a new server knows no user yet: the device starts new too
				Settings.PersistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-save-" + server.Port);
			}
		}
		Console.WriteLine("server " + Settings.ServerUrl + ", data " + Settings.DataPath + ", save " + Settings.PersistentDataPath);

		if (Environment.GetEnvironmentVariable("GAME_LOG") != null) {
			Debug.Output = Console.Out;
		}
		Engine.LoadScene("Boot");
		Step(FramesPerStep);

		string line;
		while ((line = Console.ReadLine()) != null) {
			var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) {
				continue;
			}
			if (words[0] == "quit") {
				break;
			} else if (words[0] == "frames" && words.Length == 2 && int.TryParse(words[1], out var count)) {
				Step(count);
			} else if (words[0] == "tap" && words.Length >= 2) {
				if (Tap(words[1], words.Skip(2).ToArray())) {
					Step(FramesPerStep);
				}
			} else {
				Console.WriteLine("commands: tap Type.Method [args] | frames N | quit");
			}
		}
		server?.Stop();
		return 0;
	}

	static int errorsShown;

	static void Step(int frames)
	{
		Engine.RunFrames(frames);
		PrintScreen();
	}

	// the screen: the scene, the modals open, the texts shown, and what the game logged as errors
	static void PrintScreen()
	{
		var scene = GameObject.FindWithTag("GameScene");
		Console.WriteLine("== scene: " + (scene != null ? scene.name : "(none)") + "  frame " + Time.frameCount);
		foreach (var modal in Engine.Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<IModal>())) {
			Console.WriteLine("   modal: " + modal.GetType().Name);
		}
		foreach (var button in Engine.Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<Button>())) {
			Console.WriteLine("   button: " + Path(button.transform));
		}
		foreach (var text in Engine.Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<Text>())) {
			if (!string.IsNullOrEmpty(text.text)) {
				Console.WriteLine("   " + Path(text.transform) + ": " + text.text.Replace("\n", " "));
			}
		}
		foreach (var error in Engine.Errors.Skip(errorsShown)) {
			Console.WriteLine("   error: " + error.Split('\n')[0]);
		}
		errorsShown = Engine.Errors.Count;
	}

	static string Path(Transform transform)
	{
		return transform.parent == null ? transform.gameObject.name : Path(transform.parent) + "/" + transform.gameObject.name;
	}

	// what a tap on the button wired to Type.Method does: calls it on the active object that carries Type
	static bool Tap(string target, string[] args)
	{
		var dot = target.LastIndexOf('.');
		if (dot < 0) {
			Console.WriteLine("tap Type.Method [args]");
			return false;
		}
		var typeName = target.Substring(0, dot);
		var methodName = target.Substring(dot + 1);
		var component = Engine.Objects.Where(go => go.activeInHierarchy)
			.SelectMany(go => go.GetComponents<MonoBehaviour>())
			.LastOrDefault(c => c.GetType().Name == typeName);
		if (component == null) {
			Console.WriteLine("no active " + typeName);
			return false;
		}
		var method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
			.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
		if (method == null) {
			Console.WriteLine("no " + methodName + " with " + args.Length + " arguments on " + typeName);
			return false;
		}
		var values = method.GetParameters().Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i]) : Convert.ChangeType(args[i], p.ParameterType)).ToArray();
		try {
			method.Invoke(component, values);
		} catch (TargetInvocationException e) {
			Debug.LogException(e.InnerException);
		}
		return true;
	}
}
