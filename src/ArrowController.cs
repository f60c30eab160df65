/*
 * Keeps an arrow turned with the ball attachment and bobs it vertically, moving down first and
 * reversing direction each second.
 */
using UnityEngine;

public class ArrowController : MonoBehaviour {

	private Transform		_Transform;
	private Transform		BallAttachmentControllerTransform;
	private bool			_Direction;
	private float			_Timer;

	// Use this for initialization
	void Start () {
		_Transform = transform;
		// Relies on BallAttachmentController.Awake having set Instance, which runs before any
		// Start.
		BallAttachmentControllerTransform = BallAttachmentController.Instance._Transform;
		_Direction = false;
		_Timer = 0f;
	}
	
	// Update is called once per frame
	void Update () {
		_Transform.rotation = BallAttachmentControllerTransform.rotation;
		// The copied rotation overwrites the extra quarter turn, so it is reapplied every frame.
		_Transform.Rotate(0f, 0f, 90f);
		
		_Timer += Time.deltaTime;
		Vector3 position = _Transform.position;
		if (_Direction) {
			position.y += Time.deltaTime * 5f;
			// At 5 units per second, each one-second leg moves about 5 units, so the arrow swings
			// between its start and 5 below.
			if (_Timer > 1f) {
				_Timer = 0f;
				_Direction = !_Direction;
			}
		} else {
			position.y -= Time.deltaTime * 5f;
			if (_Timer > 1f) {
				_Timer = 0f;
				_Direction = !_Direction;
			}
		}
		_Transform.position = position;
	}
}
