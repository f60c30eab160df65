/*
 * Sets every animation state on this object to _AnimationSpeed once, at start.
 */
using UnityEngine;

public class AnimationSpeedController : MonoBehaviour {

	public float				_AnimationSpeed = 1.0f;

	void Start() {
		foreach(AnimationState state in animation) {
			state.speed = _AnimationSpeed; 
		}
	}
}
