// Stand-in for TouchScript (TouchScript.Gestures, TouchScript.Layers): no touch input reaches it, so a gesture holds its handlers and its last deltas (no move, no scale) and never fires.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
	public class TransformGesture : MonoBehaviour
	{
		// no touch input raises them
#pragma warning disable 0067
		public event EventHandler<EventArgs> TransformStarted;
		public event EventHandler<EventArgs> Transformed;
		public event EventHandler<EventArgs> TransformCompleted;
#pragma warning restore 0067

		public Vector3 DeltaPosition { get; private set; }
		public float DeltaScale { get; private set; } = 1f;
	}
}

namespace TouchScript.Layers
{
	public class CameraLayer : MonoBehaviour
	{
	}
}
