// Stand-in for the Unity engine: the player loop (frames, lifecycle messages, coroutines, destruction),
// cloning, scene roots and the blank placeholders that stand for the Inspector's serialized references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal float waitTime = -1f;
		internal Coroutine waitCoroutine;
		internal AsyncOperation waitOperation;
		internal bool endOfFrame;
		// started by InvokeRepeating: CancelInvoke stops it
		internal bool invoke;
		// the frame it last ran in: it goes on in a later one
		internal int frame;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	// the stand-in's frames are its clock: real time is game time
	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.time + time; }
		public override bool keepWaiting { get { return Time.time < until - StandIn.Engine.DeltaTime / 2; } }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Every operation of this base class is done at once with progress 1; Unity's operations
		/// report progress until their work finishes.
		/// </summary>
		public virtual bool isDone { get { return true; } }
		public virtual float progress { get { return isDone ? 1f : 0f; } }
	}
}

namespace UnityEngine.StandIn
{
	// What the player and the tests call to run the engine: frames, and a clean start.
	public static class Engine
	{
		/// <summary>
		/// Each frame advances the clock by exactly this, 1/30 s; Unity's frame time varies from
		/// frame to frame.
		/// </summary>
		public const float DeltaTime = 1f / 30f;
		const int ArrayLength = 16;
		const int AssetArrayLength = 64;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		// scene components by scene name, besides the game's own "<name>Scene" classes (a test's own scene)
		public static readonly Dictionary<string, Type> Scenes = new Dictionary<string, Type>();

		// errors and exceptions the game logged, as Unity's console would show them
		public static readonly List<string> Errors = new List<string>();

		public static IEnumerable<GameObject> Objects { get { return objects.Where(go => !go.destroyed); } }

		/// <summary>
		/// Every object and component is only marked destroyed: no OnDisable or OnDestroy runs, and
		/// pending destructions are dropped.
		/// </summary>
		public static void Reset()
		{
			foreach (var go in objects.ToArray()) {
				go.destroyed = true;
				foreach (var c in go.components) {
					c.destroyed = true;
				}
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			doomed.Clear();
			Errors.Clear();
			Time.Reset();
			Random.Reset();
		}

		// one frame: Start, Update, coroutines, LateUpdate, end of frame, destruction
		public static void RunFrame()
		{
			Time.Advance(DeltaTime);
			foreach (var mono in behaviours.ToArray()) {
				if (!mono.started && mono.isActiveAndEnabled) {
					mono.started = true;
					var result = Call(mono, "Start");
					if (result is IEnumerator routine) {
						StartCoroutine(mono, routine);
					}
				}
			}
			foreach (var mono in behaviours.ToArray()) {
				if (mono.started && mono.isActiveAndEnabled) {
					Call(mono, "Update");
				}
			}
			foreach (var coroutine in coroutines.ToArray()) {
				if (!coroutine.done && !coroutine.endOfFrame && coroutine.frame < Time.frameCount && Ready(coroutine)) {
					Step(coroutine);
				}
			}
			foreach (var mono in behaviours.ToArray()) {
				if (mono.started && mono.isActiveAndEnabled) {
					Call(mono, "LateUpdate");
				}
			}
			foreach (var coroutine in coroutines.ToArray()) {
				if (!coroutine.done && coroutine.endOfFrame) {
					coroutine.endOfFrame = false;
					Step(coroutine);
				}
			}
			coroutines.RemoveAll(c => c.done);
			foreach (var entry in doomed.ToArray()) {
				if (entry.Value <= Time.time) {
					doomed.Remove(entry);
					DestroyNow(entry.Key);
				}
			}
		}

		// runs frames until the condition holds; false when the frames ran out first
		public static bool RunUntil(Func<bool> condition, int maxFrames = 3000)
		{
			for (int i = 0; i < maxFrames; i++) {
				if (condition()) {
					return true;
				}
				RunFrame();
			}
			return condition();
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++) {
				RunFrame();
			}
		}

		static bool Ready(Coroutine c)
		{
			if (c.waitCoroutine != null) {
				return c.waitCoroutine.done;
			}
			if (c.waitOperation != null) {
				return c.waitOperation.isDone;
			}
			return c.waitTime <= Time.time;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) {
				return null;
			}
			var coroutine = new Coroutine { owner = owner, routine = routine };
			coroutine.stack.Push(routine);
			coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		static void Step(Coroutine c)
		{
			c.waitTime = -1f;
			c.waitCoroutine = null;
			c.waitOperation = null;
			c.frame = Time.frameCount;
			while (true) {
				if (c.done || !c.owner || !c.owner.gameObject.activeInHierarchy) {
					c.done = true;
					return;
				}
				var top = c.stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					c.done = true;
					return;
				}
				if (!moved) {
					c.stack.Pop();
					if (c.stack.Count == 0) {
						c.done = true;
						// a coroutine that waits on this one goes on at once, as in Unity
						foreach (var waiter in coroutines.Where(w => w.waitCoroutine == c && !w.done).ToArray()) {
							Step(waiter);
						}
						return;
					}
					continue;
				}
				var current = top.Current;
				if (top is CustomYieldInstruction) {
					return;
				}
				switch (current) {
					case null:
						return;
					case WaitForSeconds wait:
						// The wait ends on the nearest whole frame, up to half a frame before
						// Unity's would: 0.1 s yielded at time 1.0 sets 1.0833 and resumes on the
						// third frame, at about 1.1, even if float sums land just under 1.1.
						c.waitTime = Time.time + wait.seconds - DeltaTime / 2;
						return;
					case WaitForEndOfFrame _:
						c.endOfFrame = true;
						return;
					case Coroutine other:
						if (other.done) {
							continue;
						}
						c.waitCoroutine = other;
						return;
					case AsyncOperation operation:
						if (operation.isDone) {
							continue;
						}
						c.waitOperation = operation;
						return;
					case IEnumerator nested:
						c.stack.Push(nested);
						continue;
					default:
						return;
				}
			}
		}

		internal static void StopCoroutine(MonoBehaviour owner, Coroutine coroutine)
		{
			if (coroutine != null) {
				coroutine.done = true;
			}
		}

		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (var c in coroutines.Where(c => c.owner == (object)owner && c.routine == routine)) {
				c.done = true;
			}
		}

		internal static void StopAllCoroutines(MonoBehaviour owner)
		{
			foreach (var c in coroutines.Where(c => c.owner == (object)owner)) {
				c.done = true;
			}
		}

		internal static void InvokeRepeating(MonoBehaviour owner, string methodName, float time, float repeatRate)
		{
			var coroutine = StartCoroutine(owner, Repeat(owner, methodName, time, repeatRate));
			coroutine.invoke = true;
		}

		static IEnumerator Repeat(MonoBehaviour owner, string methodName, float time, float repeatRate)
		{
			yield return new WaitForSeconds(time);
			while (true) {
				Call(owner, methodName);
				yield return new WaitForSeconds(repeatRate);
			}
		}

		internal static void StopInvokes(MonoBehaviour owner)
		{
			foreach (var c in coroutines.Where(c => c.owner == (object)owner && c.invoke)) {
				c.done = true;
			}
		}

		static MethodInfo Method(Type type, string name)
		{
			var key = type.FullName + "." + name;
			if (!methods.TryGetValue(key, out var method)) {
				for (var t = type; t != null && method == null; t = t.BaseType) {
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				}
				methods[key] = method;
			}
			return method;
		}

		// calls a message method (Awake, Update, an animation event...) as Unity does: exceptions are logged
		internal static object Call(Component component, string name, object value = null)
		{
			var method = Method(component.GetType(), name);
			if (method == null) {
				return null;
			}
			try {
				return method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static void SendMessage(GameObject go, string name, object value)
		{
			foreach (var component in go.components.OfType<MonoBehaviour>().ToArray()) {
				Call(component, name, value);
			}
		}

		internal static Component AddComponent(GameObject go, Type type, bool fill, int depth = 0)
		{
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (!go.components.Any(c => require.m_Type0.IsInstanceOfType(c))) {
					AddComponent(go, require.m_Type0, fill, depth);
				}
			}
			// A Transform or RectTransform asked for is the object's own transform and nothing is
			// added; Unity also keeps a single transform per object.
			if (type == typeof(Transform) || type == typeof(RectTransform)) {
				return go.transform;
			}
			var component = (Component)Activator.CreateInstance(type, true);
			component.Attach(go);
			go.components.Add(component);
			// With fill, serialized references get blank placeholders and the Inspector's values
			// are set; a component Unity adds at run time keeps its field initializers and null
			// references.
			if (fill) {
				Fill(component, depth);
				Inspector.Apply(component);
			}
			if (component is MonoBehaviour mono) {
				behaviours.Add(mono);
				if (go.activeInHierarchy) {
					Wake(mono);
				}
			}
			return component;
		}

		static void Wake(MonoBehaviour mono)
		{
			if (!mono.awoken) {
				mono.awoken = true;
				Call(mono, "Awake");
			}
			if (mono.enabled && !mono.destroyed && mono.gameObject.activeInHierarchy) {
				Call(mono, "OnEnable");
			}
		}

		internal static void Activate(GameObject go)
		{
			foreach (var mono in go.components.OfType<MonoBehaviour>().ToArray()) {
				Wake(mono);
			}
			foreach (var child in go.transform.children.ToArray()) {
				if (child.gameObject.activeSelf) {
					Activate(child.gameObject);
				}
			}
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (var mono in go.components.OfType<MonoBehaviour>().ToArray()) {
				if (mono.awoken && mono.enabled) {
					Call(mono, "OnDisable");
				}
				StopAllCoroutines(mono);
			}
			foreach (var child in go.transform.children.ToArray()) {
				if (child.gameObject.activeSelf) {
					Deactivate(child.gameObject);
				}
			}
		}

		internal static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) {
				return;
			}
			list.AddRange(go.components.Where(c => !c.destroyed).OfType<T>());
			foreach (var child in go.transform.children) {
				Collect(child.gameObject, includeInactive, list);
			}
		}

		internal static Transform TransformOf(Object obj)
		{
			return obj is GameObject go ? go.transform : obj is Component c ? c.transform : null;
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (obj) {
				doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) {
				return;
			}
			if (obj is GameObject go) {
				foreach (var child in go.transform.children.ToArray()) {
					DestroyNow(child.gameObject);
				}
				var active = go.activeInHierarchy;
				foreach (var component in go.components.ToArray()) {
					if (component is MonoBehaviour mono) {
						if (active && mono.awoken && mono.enabled) {
							Call(mono, "OnDisable");
						}
						if (mono.awoken) {
							Call(mono, "OnDestroy");
						}
						StopAllCoroutines(mono);
						behaviours.Remove(mono);
					}
					component.destroyed = true;
				}
				go.destroyed = true;
				if (go.transform.parent != null) {
					go.transform.parent.children.Remove(go.transform);
				}
				objects.Remove(go);
			} else if (obj is Component component) {
				if (component is MonoBehaviour mono) {
					if (mono.awoken && mono.isActiveAndEnabled) {
						Call(mono, "OnDisable");
					}
					if (mono.awoken) {
						Call(mono, "OnDestroy");
					}
					StopAllCoroutines(mono);
					behaviours.Remove(mono);
				}
				component.gameObject.components.Remove(component);
				component.destroyed = true;
			} else {
				obj.destroyed = true;
			}
		}

		// scene loading (Single): every root that is not kept goes, and the scene's main camera and root come, the root tagged "GameScene",
		// carrying the scene's component "<name>Scene" with blank placeholders in its serialized fields;
		// like a placeholder it holds the other components the code asks of it (PuzzleScene's AudioSource)
		public static GameObject LoadScene(string sceneName)
		{
			// The old roots are destroyed and the new scene built within this call; Unity's
			// SceneManager.LoadScene finishes loading in the next frame.
			foreach (var go in objects.Where(go => go.transform.parent == null && !go.keep && !go.prefab).ToArray()) {
				DestroyNow(go);
			}
			// every scene holds its main camera
			new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
			var root = new GameObject(sceneName);
			root.tag = "GameScene";
			root.self = false;
			root.placeholder = true;
			Type type;
			if (!Scenes.TryGetValue(sceneName, out type)) {
				type = FindType(sceneName + "Scene");
			}
			if (type != null) {
				AddComponent(root, type, true);
			}
			root.SetActive(true);
			return root;
		}

		static bool scriptsLoaded;

		public static Type FindType(string name)
		{
			if (!scriptsLoaded) {
				// as Unity does, every script assembly beside the engine is loaded
				scriptsLoaded = true;
				foreach (var file in System.IO.Directory.GetFiles(AppContext.BaseDirectory, "*.dll")) {
					try {
						Assembly.Load(AssemblyName.GetAssemblyName(file));
					} catch (Exception) {
						// not a .NET assembly
					}
				}
			}
			// Assembly.GetType needs the namespace-qualified name, so the "<name>Scene" lookup
			// finds only a class outside any namespace; the first assembly holding the name wins.
			return AppDomain.CurrentDomain.GetAssemblies()
				.Select(a => a.GetType(name, false))
				.FirstOrDefault(t => t != null);
		}

		static bool Serialized(FieldInfo field)
		{
			return !field.IsStatic && !field.IsInitOnly && !field.IsNotSerialized
				&& (field.IsPublic || field.IsDefined(typeof(SerializeField), true));
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType) {
				foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (Serialized(field)) {
						yield return field;
					}
				}
			}
		}

		// fills the serialized fields of an object the stand-in made, as the scene or prefab would hold them
		static void Fill(object target, int depth, Component owner = null)
		{
			owner = owner ?? target as Component;
			foreach (var field in SerializedFields(target.GetType())) {
				var type = field.FieldType;
				var current = field.GetValue(target);
				if (current != null && !(current is Object) && !(current is IList empty && empty.Count == 0 && type.IsGenericType)) {
					continue;
				}
				if (type == typeof(string)) {
					field.SetValue(target, "");
				} else if (type.IsArray) {
					// the Inspector's arrays are as long as the code indexes them
					var element = type.GetElementType();
					// blank assets (sprites of a tile set...) are cheap and indexed further: longer arrays of them
					var length = typeof(Object).IsAssignableFrom(element) && element != typeof(GameObject) && !typeof(Component).IsAssignableFrom(element) ? AssetArrayLength : ArrayLength;
					// So a Sprite[] field gets 64 blank sprites, while a GameObject[] or component
					// array gets 16 entries; Unity's arrays are as long as the scene saved them.
					var array = Array.CreateInstance(element, length);
					for (int i = 0; i < length; i++) {
						if (element == typeof(string)) {
							array.SetValue("", i);
						} else if (typeof(Object).IsAssignableFrom(element) && owner != null && depth < 8) {
							array.SetValue(Placeholder(owner, field.Name + i, element, depth), i);
						} else if (element.IsClass && element.IsDefined(typeof(SerializableAttribute), false) && depth < 8 && element.GetConstructor(Type.EmptyTypes) != null) {
							var value = Activator.CreateInstance(element);
							Fill(value, depth + 1, owner);
							array.SetValue(value, i);
						}
					}
					field.SetValue(target, array);
				} else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
					// a list of references holds as many as an array
					var list = (IList)Activator.CreateInstance(type);
					var element = type.GetGenericArguments()[0];
					for (int i = 0; typeof(Object).IsAssignableFrom(element) && owner != null && depth < 8 && i < ArrayLength; i++) {
						list.Add(Placeholder(owner, field.Name + i, element, depth));
					}
					field.SetValue(target, list);
				} else if (typeof(Object).IsAssignableFrom(type)) {
					// Past depth 8 a reference stays null, which ends placeholders that fill their
					// own fields with further placeholders.
					if (owner != null && depth < 8) {
						field.SetValue(target, Placeholder(owner, field.Name, type, depth));
					}
				} else if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && depth < 8 && type.GetConstructor(Type.EmptyTypes) != null) {
					var value = Activator.CreateInstance(type);
					Fill(value, depth + 1, owner);
					field.SetValue(target, value);
				}
			}
		}

		static Object Placeholder(Component owner, string fieldName, Type type, int depth)
		{
			if (type == typeof(GameObject) || type == typeof(Object)) {
				var go = new GameObject(fieldName) { placeholder = true };
				go.transform.SetParent(owner.transform, false);
				return go;
			}
			if (typeof(Component).IsAssignableFrom(type)) {
				// a reference to a component above it in the hierarchy is that component; a widget (image, text, button), or a game component's transform (a container), is its own
				var widget = typeof(UI.Graphic).IsAssignableFrom(type) || typeof(UI.Selectable).IsAssignableFrom(type)
					|| (typeof(Transform).IsAssignableFrom(type) && !(owner.GetType().Namespace ?? "").StartsWith("UnityEngine"));
				for (var t = owner.transform; t != null && !widget; t = t.parent) {
					var above = t.gameObject.components.FirstOrDefault(c => type.IsInstanceOfType(c));
					if (above != null) {
						return above;
					}
				}
				var concrete = Concrete(type, fieldName);
				if (concrete == null) {
					return null;
				}
				var go = new GameObject(fieldName) { placeholder = true };
				go.transform.SetParent(owner.transform, false);
				return AddComponent(go, concrete, true, depth + 1);
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type)) {
				if (type.IsAbstract) {
					return null;
				}
				var asset = ScriptableObject.CreateInstance(type);
				Fill(asset, depth + 1);
				return asset;
			}
			return Blank(type, fieldName);
		}

		// an abstract component type stands for the concrete class whose name the field names
		static Type Concrete(Type type, string fieldName)
		{
			if (!type.IsAbstract) {
				return type;
			}
			return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
				.FirstOrDefault(t => !t.IsAbstract && type.IsAssignableFrom(t) && string.Equals(t.Name, fieldName, StringComparison.OrdinalIgnoreCase));
		}

		// an abstract component asked of a placeholder (a list's node prefab) is the subclass whose name shares the
		// longest beginning with the components it lies under (FriendNode under FriendListController)
		internal static Type Concrete(GameObject go, Type type)
		{
			var candidates = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
				.Where(t => !t.IsAbstract && type.IsAssignableFrom(t)).ToArray();
			for (var t = go.transform.parent; t != null; t = t.parent) {
				foreach (var owner in t.gameObject.components.Select(c => c.GetType().Name)) {
					var best = candidates.OrderByDescending(c => Shared(c.Name, owner)).FirstOrDefault();
					// FriendNode under FriendListController shares "Friend", 6 letters, and is
					// taken; a best match under 3 letters moves the search on to the next
					// component or parent.
					if (best != null && Shared(best.Name, owner) >= 3) {
						return best;
					}
				}
			}
			return null;
		}

		static int Shared(string a, string b)
		{
			int n = 0;
			while (n < a.Length && n < b.Length && a[n] == b[n]) {
				n++;
			}
			return n;
		}

		// a blank asset: Sprite, Texture, AudioClip, Font...
		public static Object Blank(Type type, string name)
		{
			Object asset;
			if (type == typeof(GameObject)) {
				// a prefab asset: no live object where it lies, active where it is instantiated
				asset = new GameObject(name) { placeholder = true, prefab = true, self = false };
			} else if (type == typeof(Sprite)) {
				// Every blank sprite and texture is 1 x 1 pixels, whatever size the art has in
				// Unity.
				asset = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
			} else if (type == typeof(Texture) || type == typeof(Texture2D)) {
				asset = new Texture2D(1, 1);
			} else if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) {
				return null;
			} else {
				asset = (Object)Activator.CreateInstance(type, true);
			}
			asset.name = name;
			return asset;
		}

		// Instantiate: clones the hierarchy and points references inside it at the clones
		internal static Object Clone(Object original, Transform parent)
		{
			if (original is GameObject go) {
				var map = new Dictionary<Object, Object>();
				var clone = CloneTree(go, map);
				foreach (var pair in map.ToArray()) {
					if (pair.Key is Component source && !(source is Transform)) {
						CopyFields(source, pair.Value, map);
					}
				}
				clone.name = go.name + "(Clone)";
				clone.transform.SetParent(parent, false);
				clone.self = go.self || go.prefab;
				// Awake and OnEnable run only after every clone's fields are copied, so they see
				// the copied references, as in Unity.
				if (clone.activeInHierarchy) {
					Activate(clone);
				}
				return clone;
			}
			if (original is Component component) {
				var clone = (GameObject)Clone(component.gameObject, parent);
				var index = component.gameObject.components.IndexOf(component);
				return clone.components[index];
			}
			if (original is ScriptableObject asset) {
				var copy = ScriptableObject.CreateInstance(asset.GetType());
				CopyFields(asset, copy, new Dictionary<Object, Object>());
				copy.name = asset.name + "(Clone)";
				return copy;
			}
			// Any other Object, a sprite or texture say, comes back as the original itself, while
			// Unity's Instantiate returns a copy.
			return original;
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(source.name) { tag = source.tag, layer = source.layer, placeholder = source.placeholder, self = false };
			map[source] = clone;
			map[source.transform] = clone.transform;
			// The casts need the source's transform to be a RectTransform, which in Unity only UI
			// objects have.
			var rect = (RectTransform)source.transform;
			var target = (RectTransform)clone.transform;
			target.localPosition = rect.localPosition;
			target.localScale = rect.localScale;
			target.localRotation = rect.localRotation;
			target.anchoredPosition = rect.anchoredPosition;
			target.sizeDelta = rect.sizeDelta;
			foreach (var component in source.components.Skip(1)) {
				var copy = (Component)Activator.CreateInstance(component.GetType(), true);
				copy.Attach(clone);
				clone.components.Add(copy);
				if (copy is Behaviour behaviour) {
					behaviour.enabled = ((Behaviour)component).enabled;
				}
				if (copy is MonoBehaviour mono) {
					behaviours.Add(mono);
				}
				map[component] = copy;
			}
			foreach (var child in source.transform.children) {
				var childClone = CloneTree(child.gameObject, map);
				childClone.transform.SetParent(clone.transform, false);
				childClone.self = child.gameObject.self;
			}
			return clone;
		}

		static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			foreach (var field in SerializedFields(source.GetType())) {
				field.SetValue(target, CopyValue(field.GetValue(source), map));
			}
			if (source is Component) {
				// the stand-in's own UI state (text, colors, sprites) lives in non-serialized members too
				for (var t = source.GetType(); t != null && t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); t = t.BaseType) {
					foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (!field.IsStatic && !field.IsInitOnly) {
							field.SetValue(target, CopyValue(field.GetValue(source), map));
						}
					}
				}
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object obj) {
				return map.TryGetValue(obj, out var mapped) ? mapped : obj;
			}
			if (value is Array array) {
				var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) {
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType) {
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (var item in list) {
					copy.Add(CopyValue(item, map));
				}
				return copy;
			}
			if (value != null && value.GetType().IsClass && value.GetType().IsDefined(typeof(SerializableAttribute), false) && !(value is string) && !(value is Delegate)) {
				var copy = Activator.CreateInstance(value.GetType(), true);
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}
	}
}
