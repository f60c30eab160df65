/*
 * On each collision, asks the shared ball controller to play its wall-hit sound.
 */
using UnityEngine;

public class CollisionController : MonoBehaviour {

	void OnCollisionEnter(Collision collision) {
		BallAttachmentController.Instance.HitWall();
	}
}
