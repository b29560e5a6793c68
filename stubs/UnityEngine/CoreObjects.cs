// Stand-in for the Unity engine: objects, game objects, components and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's object model in memory. Game objects register in a shared engine list, and
	/// each starts with a rect transform as its first component. Activation, cloning, destruction,
	/// messages and coroutines are handed to the engine helper. Objects flagged as placeholders
	/// create the components and children asked of them.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		static int nextId = 1;
		readonly int instanceId = nextId++;
		internal bool destroyed;

		string objectName;

		// a component's name is its object's
		public string name
		{
			get { return this is Component c && c.gameObject != null ? c.gameObject.name : objectName; }
			set {
				if (this is Component c && c.gameObject != null) {
					c.gameObject.name = value;
				} else {
					objectName = value;
				}
			}
		}

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) {
				return IsNull(a) && IsNull(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }

		public override int GetHashCode() { return instanceId; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null); }

		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent); }

		/// <summary>
		/// The worldPositionStays argument is ignored here, while Unity uses it to keep either the
		/// clone's world or its local placement under the parent.
		/// </summary>
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Engine.Clone(original, parent); }

		/// <summary>
		/// Only the position is applied and the rotation argument is ignored, whereas Unity sets
		/// the clone's rotation too.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			var clone = (T)Engine.Clone(original, null);
			Engine.TransformOf(clone).position = position;
			return clone;
		}

		/// <summary>
		/// As above, the rotation argument is ignored, unlike Unity.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			var clone = (T)Engine.Clone(original, parent);
			Engine.TransformOf(clone).position = position;
			return clone;
		}

		public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }

		public static void DontDestroyOnLoad(Object target)
		{
			var transform = Engine.TransformOf(target);
			if (transform != null) {
				transform.root.gameObject.keep = true;
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().FirstOrDefault();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool self = true;
		internal bool keep;
		internal bool placeholder;
		internal bool prefab;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		/// <summary>
		/// Unlike Unity, which gives a plain game object a Transform, every object here gets a
		/// RectTransform.
		/// </summary>
		public GameObject(string name)
		{
			this.name = name;
			var rect = new RectTransform();
			rect.Attach(this);
			components.Add(rect);
			Engine.objects.Add(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (var type in components) {
				AddComponent(type);
			}
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (self == value) {
				return;
			}
			var before = activeInHierarchy;
			self = value;
			var after = activeInHierarchy;
			if (!before && after) {
				Engine.Activate(this);
			} else if (before && !after) {
				Engine.Deactivate(this);
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			return Engine.AddComponent(this, type, false);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			var found = components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
			// Unity returns null when no component matches, but in this stub a placeholder object
			// creates the asked-for component instead.
			if (found == null && placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsInterface) {
				// a placeholder stands for a prefab or scene object that holds what the code asks of it
				var concrete = type.IsAbstract ? Engine.Concrete(this, type) : type;
				found = concrete != null ? Engine.AddComponent(this, concrete, true) : null;
			}
			return found;
		}

		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			var found = GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
			if (found == null && placeholder) {
				// a placeholder holds what the code asks of it (on itself, active or not)
				found = (T)(object)GetComponent(typeof(T));
			}
			return found;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Engine.Collect(this, includeInactive, list);
			return list.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent) {
				var found = t.gameObject.components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
				if (found != null) {
					return found;
				}
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		/// <summary>
		/// The options are ignored, so no error is reported when nothing receives the message,
		/// whereas Unity logs one for RequireReceiver.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Engine.SendMessage(this, methodName, value);
		}

		public static GameObject FindWithTag(string tag)
		{
			return Engine.objects.FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		GameObject owner;

		internal void Attach(GameObject gameObject)
		{
			owner = gameObject;
			name = gameObject.name;
		}

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver) { owner.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set {
				if (isEnabled == value) {
					return;
				}
				isEnabled = value;
				if (gameObject.activeInHierarchy && this is MonoBehaviour mono && mono.awoken) {
					Engine.Call(mono, value ? "OnEnable" : "OnDisable");
				}
			}
		}

		public bool isActiveAndEnabled { get { return isEnabled && !destroyed && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Engine.StartCoroutine(this, routine);
		}

		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(this, routine); }

		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, routine); }

		public void StopAllCoroutines() { Engine.StopAllCoroutines(this); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.InvokeRepeating(this, methodName, time, repeatRate); }

		public void CancelInvoke() { Engine.StopInvokes(this); }

	}

	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
		public int childCount { get { return children.Count; } }
		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		public Vector3 position
		{
			// World position here only adds up parent offsets and ignores parent rotation and
			// scale, which Unity applies.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		/// <summary>
		/// In Unity the world rotation composes the parents' rotations, but here it is just the
		/// local rotation.
		/// </summary>
		public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			var world = position;
			var before = gameObject.activeInHierarchy;
			if (parentTransform != null) {
				parentTransform.children.Remove(this);
			}
			parentTransform = parent;
			if (parent != null) {
				parent.children.Add(this);
			}
			if (worldPositionStays) {
				position = world;
			}
			var after = gameObject.activeInHierarchy;
			if (!before && after) {
				Engine.Activate(gameObject);
			} else if (before && !after) {
				Engine.Deactivate(gameObject);
			}
		}

		public Transform GetChild(int index)
		{
			// a placeholder holds the children that the code asks of it, as the prefab or scene would
			while (index >= children.Count && gameObject.placeholder) {
				new GameObject("child" + children.Count) { placeholder = true }.transform.SetParent(this, false);
			}
			return children[index];
		}

		public Transform Find(string name)
		{
			Transform current = this;
			foreach (var part in name.Split('/')) {
				current = current.children.FirstOrDefault(c => c.gameObject.name == part);
				if (current == null) {
					return null;
				}
			}
			return current;
		}

		public void SetSiblingIndex(int index)
		{
			if (parentTransform != null) {
				parentTransform.children.Remove(this);
				parentTransform.children.Insert(Math.Max(0, Math.Min(index, parentTransform.children.Count)), this);
			}
		}

		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public void Translate(Vector3 translation) { localPosition += translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

		// a rotation is kept as its euler angles (see Quaternion): turning adds to them, in either space
		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) { localRotation = Quaternion.Euler(localRotation.x + xAngle, localRotation.y + yAngle, localRotation.z + zAngle); }

		// as position: a point in this transform's space, offset by its world position (no rotation, no scale)
		public Vector3 TransformPoint(Vector3 position) { return this.position + position; }

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta = new Vector2(100, 100);

		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer { }

	// no physics: a collider is a box around its object's position (no rotation, no scale)
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal virtual bool Overlaps(Vector3 center, Vector3 halfExtents)
		{
			var p = transform.position;
			return Mathf.Abs(p.x - center.x) <= halfExtents.x && Mathf.Abs(p.y - center.y) <= halfExtents.y && Mathf.Abs(p.z - center.z) <= halfExtents.z;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override bool Overlaps(Vector3 boxCenter, Vector3 halfExtents)
		{
			var p = transform.position + center;
			return Mathf.Abs(p.x - boxCenter.x) <= halfExtents.x + size.x / 2f
				&& Mathf.Abs(p.y - boxCenter.y) <= halfExtents.y + size.y / 2f
				&& Mathf.Abs(p.z - boxCenter.z) <= halfExtents.z + size.z / 2f;
		}
	}

	public static class Physics
	{
		// the enabled colliders of active objects that touch the axis-aligned box
		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents)
		{
			return Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<Collider>().Where(c => c.enabled && c.Overlaps(center, halfExtents)).ToArray();
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type)
		{
			var asset = (ScriptableObject)Activator.CreateInstance(type, true);
			asset.name = type.Name;
			return asset;
		}
	}
}
