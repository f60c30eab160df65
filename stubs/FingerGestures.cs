// Stand-in for the FingerGestures plug-in's drag gesture: how far the finger moved, in pixels.
using UnityEngine;

public class DragGesture {
	public Vector2 DeltaMove;
}
