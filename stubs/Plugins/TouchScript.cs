// Stand-in for TouchScript (TouchScript.Gestures, TouchScript.Layers): a gesture follows one finger, the pointer (UnityEngine.StandIn.Pointer):
// a drag begun on its object starts it, each frame the finger moves it pans by that much (no pinch: the scale stays 1), the drag's end completes it.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;

namespace TouchScript.Gestures
{
	public class TransformGesture : MonoBehaviour, IBeginDragHandler, IEndDragHandler
	{
		public event EventHandler<EventArgs> TransformStarted;
		public event EventHandler<EventArgs> Transformed;
		public event EventHandler<EventArgs> TransformCompleted;

		public Vector3 DeltaPosition { get; private set; }
		public float DeltaScale { get; private set; } = 1f;

		bool touching;
		Vector3 last;

		// the finger is down on the gesture's object and starts to move
		public void OnBeginDrag(PointerEventData eventData)
		{
			touching = true;
			last = Pointer.position;
			DeltaPosition = Vector3.zero;
			TransformStarted?.Invoke(this, EventArgs.Empty);
		}

		void Update()
		{
			if (touching && Pointer.position != last) {
				DeltaPosition = Pointer.position - last;
				last = Pointer.position;
				Transformed?.Invoke(this, EventArgs.Empty);
			}
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			touching = false;
			TransformCompleted?.Invoke(this, EventArgs.Empty);
		}
	}
}

namespace TouchScript.Layers
{
	public class CameraLayer : MonoBehaviour
	{
	}
}
