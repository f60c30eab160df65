/*
 * Moves an object back and forth between its starting local position and _EndPosition. Each
 * physics step covers the fraction _Speed of the remaining gap, so it slows near each end.
 */
using UnityEngine;

public class MovingWallController : MonoBehaviour {

	public Vector3 _StartPosition;
	public Vector3 _EndPosition;

	public float _Speed;

	public bool _Direction;

	Transform _Transform;

	void Start () {
	
		_Transform = transform;
		// Any start value set in the inspector is replaced by the position at Start.
		_StartPosition = _Transform.localPosition;
		_Direction = false;
	}

	void FixedUpdate() {

		if(!_Direction) {

			// Lerp alone never reaches the target; with _Speed 0.1 the gap shrinks by 10% per
			// step, so the distance test below is what reverses the wall.
			_Transform.localPosition = Vector3.Lerp(_Transform.localPosition, _EndPosition, _Speed);

			// The wall turns once it is within 10% of its path's length from the target.
			if((_Transform.localPosition - _EndPosition).sqrMagnitude <= ((_EndPosition - _StartPosition) * 0.1f).sqrMagnitude) {

				_Direction = !_Direction;
			}
		}

		else {

			_Transform.localPosition = Vector3.Lerp(_Transform.localPosition, _StartPosition, _Speed);

			if((_Transform.localPosition - _StartPosition).sqrMagnitude <= ((_EndPosition - _StartPosition) * 0.1f).sqrMagnitude) {

				_Direction = !_Direction;
			}
		}
	}
}
