/*
 * When anything enters this trigger, hides the ball for one second, then shows it at the exit
 * transform moving forward at 10 units per second.
 */
using UnityEngine;
using System.Collections;

public class ChuteController : MonoBehaviour {

	public Transform		_ExitTransform;

	void OnTriggerEnter(Collider other) {
		StartCoroutine(BallInChute());
	}
	
	IEnumerator BallInChute() {
		BallAttachmentController.Instance.PlayGoalInHoleAudio();
		// Clearing the velocities first means the ball reappears with only the exit velocity that
		// is set below.
		BallAttachmentController.Instance.ResetBall();
		BallAttachmentController.Instance._BallTransform.gameObject.SetActive(false);
		CourseController.Instance._IdleTimer = 0f;
		yield return new WaitForSeconds(1f);
		BallAttachmentController.Instance._BallTransform.gameObject.SetActive(true);
		BallAttachmentController.Instance._BallTransform.position = _ExitTransform.position;
		BallAttachmentController.Instance._BallRigidBody.velocity = _ExitTransform.forward * 10f;
	}
}
