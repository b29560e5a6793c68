// Stand-in for the Unity engine: UI state and events (UnityEngine.UI, .Events, .EventSystems), the Animator
// (no clips: a trigger's clip lasts a third of a second and sends the clip's end event), audio and cameras (silent, blank).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase { }

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke() { foreach (var call in listeners.ToArray()) { call(); } }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke(T0 arg0) { foreach (var call in listeners.ToArray()) { call(arg0); } }
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		readonly List<UnityAction<T0, T1>> listeners = new List<UnityAction<T0, T1>>();
		public void AddListener(UnityAction<T0, T1> call) { listeners.Add(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { listeners.Remove(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke(T0 arg0, T1 arg1) { foreach (var call in listeners.ToArray()) { call(arg0, arg1); } }
	}
}

namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}

	public class Canvas : Behaviour
	{
		public int sortingOrder;
		public Camera worldCamera;
	}

	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}

	// an orthographic camera over the whole screen: orthographicSize is half the view's height in world units
	public class Camera : Behaviour
	{
		public static Camera main { get { return FindObjectOfType<Camera>(); } }
		public float orthographicSize = 5f;
		public RenderTexture targetTexture;

		// nothing is drawn
		public void Render() { }
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var center = transform.position;
			return new Vector3(
				(position.x - center.x) / (orthographicSize * aspect) * (Screen.width / 2f) + Screen.width / 2f,
				(position.y - center.y) / orthographicSize * (Screen.height / 2f) + Screen.height / 2f,
				position.z - center.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			var center = transform.position;
			return new Vector3(
				center.x + (position.x - Screen.width / 2f) / (Screen.width / 2f) * orthographicSize * aspect,
				center.y + (position.y - Screen.height / 2f) / (Screen.height / 2f) * orthographicSize,
				center.z + position.z);
		}
	}

	public static class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint); }

		// without a camera (an overlay canvas) a screen point is a world point; the rectangle's plane is not tilted
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector3 world = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
			localPoint = world - rect.position;
			return true;
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		// the length of every clip, in game time
		public const float ClipLength = 1f / 3f;

		// no clips: the trigger's clip lasts ClipLength; "Show"/"Hide" clips fade a CanvasGroup in or out,
		// and the clip's end event ("On<Trigger>Complete") reaches the object as the clip would send it
		public void SetTrigger(string name)
		{
			var owner = gameObject.GetComponents<MonoBehaviour>().FirstOrDefault();
			if (owner == null) {
				EndClip(name);
			} else {
				StandIn.Engine.StartCoroutine(owner, Clip(name));
			}
		}

		IEnumerator Clip(string name)
		{
			yield return new WaitForSeconds(ClipLength);
			EndClip(name);
		}

		void EndClip(string name)
		{
			var group = gameObject.GetComponent<CanvasGroup>();
			if (group != null && name == "Show") {
				group.alpha = 1f;
			} else if (group != null && name == "Hide") {
				group.alpha = 0f;
			}
			gameObject.SendMessage("On" + name + "Complete", SendMessageOptions.DontRequireReceiver);
		}

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && (bool)v; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void Play(string stateName) { }
		public float speed = 1f;
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();
		public bool SetFloat(string name, float value) { values[name] = value; return true; }
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
		public GameObject pointerPress;
		public bool dragging;
		public Vector2 pressPosition;
		public Camera pressEventCamera;
	}

	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IInitializePotentialDragHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface ISelectHandler { void OnSelect(BaseEventData eventData); }

	public class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : EventSystems.UIBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
		public virtual void SetNativeSize() { }
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
		public Font font;
		public bool resizeTextForBestFit;
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		public Type type;
		public bool preserveAspect;

		public enum Type { Simple, Sliced, Tiled, Filled }
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
	}

	public class Selectable : EventSystems.UIBehaviour
	{
		public bool interactable = true;
		public Image image;
		public ColorBlock colors;
	}

	public struct ColorBlock
	{
		public Color normalColor;
	}

	public class Dropdown : Selectable
	{
		public List<OptionData> options = new List<OptionData>();

		public class OptionData
		{
			public string text;
		}
	}

	// a tap (the event system's click) calls onClick, as Unity's does when the button is active and interactable
	public class Button : Selectable, EventSystems.IPointerClickHandler
	{
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public void OnPointerClick(EventSystems.PointerEventData eventData)
		{
			if (IsActive() && interactable) {
				onClick.Invoke();
			}
		}

		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }
	}

	// the toggles that share a group: one on at a time (none, if it allows switching off)
	public class ToggleGroup : EventSystems.UIBehaviour
	{
		public bool allowSwitchOff;
	}

	// a tap switches it (one of a group stays on unless the group allows switching off); turned on, the others of its group turn off
	public class Toggle : Selectable, EventSystems.IPointerClickHandler
	{
		bool value;
		public ToggleGroup group { get; set; }
		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn
		{
			get { return value; }
			set {
				if (this.value != value) {
					this.value = value;
					if (value && group != null) {
						foreach (var other in StandIn.Engine.Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<Toggle>())) {
							if (other != this && other.group == group) {
								other.isOn = false;
							}
						}
					}
					onValueChanged.Invoke(value);
				}
			}
		}

		public void OnPointerClick(EventSystems.PointerEventData eventData)
		{
			if (IsActive() && interactable && !(isOn && group != null && !group.allowSwitchOff)) {
				isOn = !isOn;
			}
		}

		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }
	}

	public class InputField : Selectable
	{
		public string text = "";
		public int characterLimit;
		public Graphic placeholder;
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();

		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }
	}

	// a drag moves the content with the finger, within its length past the view, and calls onValueChanged with the new
	// normalized position (1: the top shown). A placeholder's viewport is its content: the view then hides all the content.
	public class ScrollRect : EventSystems.UIBehaviour, EventSystems.IBeginDragHandler, EventSystems.IDragHandler, EventSystems.IEndDragHandler
	{
		public RectTransform content;
		public RectTransform viewport;
		public bool horizontal;
		public bool vertical = true;
		// a new scroll view shows its top
		public float verticalNormalizedPosition = 1f;
		public Vector2 velocity;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		Vector2 contentStart;

		public void OnBeginDrag(EventSystems.PointerEventData eventData)
		{
			contentStart = content.anchoredPosition;
		}

		public void OnDrag(EventSystems.PointerEventData eventData)
		{
			if (!vertical) {
				return;
			}
			var hidden = content.rect.height - (viewport == content ? 0 : viewport.rect.height);
			var y = Mathf.Clamp(contentStart.y + eventData.position.y - eventData.pressPosition.y, 0, Mathf.Max(0, hidden));
			if (y != content.anchoredPosition.y) {
				content.anchoredPosition = new Vector2(content.anchoredPosition.x, y);
				verticalNormalizedPosition = hidden > 0 ? 1 - y / hidden : 1;
				onValueChanged.Invoke(new Vector2(0, verticalNormalizedPosition));
			}
		}

		public void OnEndDrag(EventSystems.PointerEventData eventData) { }

		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }
	}

	public class HorizontalLayoutGroup : EventSystems.UIBehaviour { }
	public class ContentSizeFitter : EventSystems.UIBehaviour { }
	public class RectMask2D : EventSystems.UIBehaviour { }
}
