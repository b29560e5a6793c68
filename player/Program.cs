// The player: does Unity's part and no more. Starts the stand-in server (unless GAME_SERVER_URL names a running one),
// loads the first scene (Boot), runs frames, prints the screen in text and reads taps from standard input.
using System;
using System.Collections.Generic;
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
			} else if (words[0] == "tap" && words.Length == 2 && words[1].StartsWith("@")) {
				if (TapObject(words[1].Substring(1))) {
					Step(FramesPerStep);
				}
			} else if (words[0] == "tap" && words.Length >= 2) {
				var on = words.Last().StartsWith("@") ? words.Last().Substring(1) : null;
				if (Tap(words[1], words.Skip(2).Take(words.Length - (on != null ? 3 : 2)).ToArray(), on)) {
					Step(FramesPerStep);
				}
			} else if (words[0] == "type" && words.Length >= 2) {
				var on = words.Length >= 3 && words.Last().StartsWith("@") ? words.Last().Substring(1) : null;
				var text = line.Trim().Substring(5);
				Type(on == null ? text : text.Substring(0, text.Length - on.Length - 1).TrimEnd(), on);
			} else if (words[0] == "drag" && words.Length >= 3 && float.TryParse(words[2], out var distance)) {
				Drag(words[1], distance, words.Length == 4 && words[3].StartsWith("@") ? words[3].Substring(1) : null);
			} else if ((words[0] == "swipe" && words.Length == 5 || words[0] == "cell" && words.Length == 3) && words.Skip(1).All(w => int.TryParse(w, out _))) {
				Board.Touch(words.Skip(1).Select(int.Parse).ToArray());
				Step(FramesPerStep);
			} else if (words[0] == "scene" && words.Length == 2) {
				Board.LoadScene(words[1]);
				Step(FramesPerStep);
			} else {
				Console.WriteLine("commands: tap Type.Method [args] [@object] | tap @object | type text [@field] | drag Type dy [@object] | swipe C R C R | cell C R | scene Name | frames N | quit");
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
		Number();
		var scene = GameObject.FindWithTag("GameScene");
		Console.WriteLine("== scene: " + (scene != null ? scene.name : "(none)") + "  frame " + Time.frameCount);
		foreach (var modal in Engine.Objects.Where(Shown).SelectMany(go => go.GetComponents<IModal>())) {
			Console.WriteLine("   modal: " + modal.GetType().Name);
		}
		foreach (var button in Engine.Objects.Where(Shown).SelectMany(go => go.GetComponents<Button>())) {
			Console.WriteLine("   button: " + Path(button.transform));
		}
		foreach (var text in Engine.Objects.Where(Shown).SelectMany(go => go.GetComponents<Text>()).Where(text => text.enabled)) {
			if (!string.IsNullOrEmpty(text.text)) {
				Console.WriteLine("   " + Path(text.transform) + ": " + text.text.Replace("\n", " "));
			}
		}
		PrintControls();
		foreach (var counter in Engine.Objects.Where(go => Shown(go) && go.GetComponentInParent<PuzzleHeader>() == null).SelectMany(go => go.GetComponents<ImageCounter>())) {
			Console.WriteLine("   " + Path(counter.transform) + ": " + Board.Shown(counter));
		}
		Board.Print();
		foreach (var error in Engine.Errors.Skip(errorsShown)) {
			Console.WriteLine("   error: " + error.Split('\n')[0]);
		}
		errorsShown = Engine.Errors.Count;
	}

	// on screen: active, and under no CanvasGroup faded out (alpha 0)
	static bool Shown(GameObject go)
	{
		if (!go.activeInHierarchy) {
			return false;
		}
		for (var t = go.transform; t != null; t = t.parent) {
			if (t.GetComponents<CanvasGroup>().Any(group => group.alpha == 0)) {
				return false;
			}
		}
		return true;
	}

	static string Path(Transform transform)
	{
		return transform.parent == null ? Label(transform.gameObject) : Path(transform.parent) + "/" + Label(transform.gameObject);
	}

	// several active objects of one name in one place (list rows, tabs) are told apart by their number: nodePrefab(Clone)#2
	static Dictionary<GameObject, int> numbers = new Dictionary<GameObject, int>();

	static void Number()
	{
		numbers = Engine.Objects.Where(go => go.activeInHierarchy).GroupBy(go => (go.transform.parent, go.name)).Where(g => g.Count() > 1)
			.SelectMany(g => g.Select((go, i) => (go, i))).ToDictionary(p => p.go, p => p.i + 1);
	}

	static string Label(GameObject go)
	{
		return numbers.TryGetValue(go, out var number) ? go.name + "#" + number : go.name;
	}

	// the active objects that a path names as the screen shows it, from its end (a name alone is any of its numbers); all if none
	static IEnumerable<GameObject> Named(string path)
	{
		Number();
		var names = path != null ? path.Split('/') : new string[0];
		return Engine.Objects.Where(go => go.activeInHierarchy).Where(go => {
			var t = go.transform;
			for (int i = names.Length - 1; i >= 0; i--, t = t.parent) {
				if (t == null || (names[i] != t.gameObject.name && names[i] != Label(t.gameObject))) {
					return false;
				}
			}
			return true;
		});
	}

	// what else a player sees: a list's rows that show no text (a picture: its components named), the toggles on or off,
	// the input fields' texts, the addresses opened (browser, store, mail)
	static int urlsShown;

	static void PrintControls()
	{
		foreach (var row in numbers.Keys.Where(go => Shown(go) && go.GetComponentInParent<ScrollRect>() != null && !go.GetComponentsInChildren<Text>().Any(text => !string.IsNullOrEmpty(text.text)))) {
			Console.WriteLine("   row: " + Path(row.transform) + " " + string.Join(" ", row.GetComponents<MonoBehaviour>().Where(c => c.GetType().Assembly != typeof(Text).Assembly).Select(c => c.GetType().Name)));
		}
		foreach (var toggle in Engine.Objects.Where(Shown).SelectMany(go => go.GetComponents<Toggle>())) {
			Console.WriteLine("   toggle: " + Path(toggle.transform) + (toggle.isOn ? " on" : " off"));
		}
		foreach (var field in Engine.Objects.Where(Shown).SelectMany(go => go.GetComponents<InputField>())) {
			Console.WriteLine("   field: " + Path(field.transform) + ": " + field.text);
		}
		foreach (var url in Application.openedURLs.Skip(urlsShown)) {
			Console.WriteLine("   opened: " + url);
		}
		urlsShown = Application.openedURLs.Count;
	}

	// the event system's data of a finger down where the pointer is, seen by the main camera (pressed on an object, if given)
	public static UnityEngine.EventSystems.PointerEventData Touch(GameObject press)
	{
		return new UnityEngine.EventSystems.PointerEventData { position = UnityEngine.StandIn.Pointer.position, pressPosition = UnityEngine.StandIn.Pointer.position, pressEventCamera = Camera.main, pointerPress = press };
	}

	// a tap on an object: the event system's click reaches the first handler from it up (a Button, a Toggle...)
	static bool TapObject(string path)
	{
		var target = Named(path).LastOrDefault();
		for (var t = target != null ? target.transform : null; t != null; t = t.parent) {
			var handler = t.GetComponents<MonoBehaviour>().Where(c => c.isActiveAndEnabled).OfType<UnityEngine.EventSystems.IPointerClickHandler>().FirstOrDefault();
			if (handler != null) {
				try {
					handler.OnPointerClick(Touch(t.gameObject));
				} catch (Exception e) {
					Debug.LogException(e);
				}
				return true;
			}
		}
		Console.WriteLine(target == null ? "no active " + path : "nothing at " + path + " takes a tap");
		return false;
	}

	// the keyboard: the text goes into the input field named (else the last on screen), which tells its listeners as Unity's does
	static void Type(string text, string path)
	{
		var field = Named(path).SelectMany(go => go.GetComponents<InputField>()).LastOrDefault();
		if (field == null) {
			Console.WriteLine("no active input field " + path);
			return;
		}
		field.text = text;
		field.onValueChanged.Invoke(text);
		field.onEndEdit.Invoke(text);
		Step(1);
	}

	// a finger moved up (dy > 0) or down across the object that carries Type (the one named @object, when several do)
	static void Drag(string typeName, float distance, string objectName)
	{
		var target = Named(objectName)
			.SelectMany(go => go.GetComponents<MonoBehaviour>())
			.LastOrDefault(c => c.GetType().Name == typeName);
		if (!(target is UnityEngine.EventSystems.IBeginDragHandler begin) || !(target is UnityEngine.EventSystems.IEndDragHandler end)) {
			Console.WriteLine("no active " + typeName + " to drag");
			return;
		}
		UnityEngine.StandIn.Pointer.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		// the event system's data: where the finger went down and where it is, seen by the main camera
		var data = Touch(null);
		data.dragging = true;
		begin.OnBeginDrag(data);
		for (int i = 0; i < 5; i++) {
			UnityEngine.StandIn.Pointer.position = UnityEngine.StandIn.Pointer.position + new Vector3(0, distance / 5, 0);
			data.position = UnityEngine.StandIn.Pointer.position;
			(target as UnityEngine.EventSystems.IDragHandler)?.OnDrag(data);
			Engine.RunFrame();
		}
		end.OnEndDrag(data);
		Step(FramesPerStep);
	}

	// what a tap on the button wired to Type.Method does: calls it on the active object that carries Type
	// (the one named @object, when several do)
	static bool Tap(string target, string[] args, string objectName)
	{
		var dot = target.LastIndexOf('.');
		if (dot < 0) {
			Console.WriteLine("tap Type.Method [args]");
			return false;
		}
		var typeName = target.Substring(0, dot);
		var methodName = target.Substring(dot + 1);
		var component = Named(objectName)
			.SelectMany(go => go.GetComponents<MonoBehaviour>())
			.LastOrDefault(c => c.GetType().Name == typeName);
		if (component == null) {
			Console.WriteLine("no active " + typeName);
			return false;
		}
		var method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
			.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
		object[] values;
		// an event system handler (OnPointerClick...) is given the event system's data of a tap where the pointer is
		var handler = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
			.FirstOrDefault(m => m.Name == methodName && args.Length == 0 && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(UnityEngine.EventSystems.PointerEventData));
		if (method == null && handler != null) {
			method = handler;
			values = new object[] { Touch(null) };
		} else if (method == null) {
			Console.WriteLine("no " + methodName + " with " + args.Length + " arguments on " + typeName);
			return false;
		} else {
			try {
				values = method.GetParameters().Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i]) : Convert.ChangeType(args[i], p.ParameterType)).ToArray();
			} catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException) {
				Console.WriteLine("cannot read " + string.Join(" ", args) + " as " + string.Join(", ", method.GetParameters().Select(p => p.ParameterType.Name)));
				return false;
			}
		}
		try {
			method.Invoke(component, values);
		} catch (TargetInvocationException e) {
			Debug.LogException(e.InnerException);
		}
		return true;
	}
}
