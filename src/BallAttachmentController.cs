/*
 * Acts as a single shared instance that follows the ball and drives its physics and sounds. Other
 * scripts reach it through Instance to place the ball at a hole start, aim it, hit it with an
 * impulse, and play wall, out-of-bounds and goal audio. LateUpdate moves this object onto the ball
 * unless _IsOverView is set, so child objects such as its camera trail the ball after physics has
 * moved it.
 */
using UnityEngine;
using System.Collections;

public class BallAttachmentController : MonoBehaviour {
	
	public static BallAttachmentController Instance;

	public Transform		_Transform;
	public Transform		_BallTransform;
	public Rigidbody		_BallRigidBody;
	public AudioSource		_BallAudioSource;
	public AudioSource		_BallAttachmentAudioSource;
	public AudioClip		_BallHit;
	public AudioClip		_BallInGoal;
	public AudioClip		_Ah;
	public AudioClip		_Applause;
	public AudioClip		_Shots;

	public AudioClip		_ballGoal;

	public bool				_IsOverView;
	public Camera			_Camera;
	
	void Awake() {
		_IsOverView = false;
		_Transform = transform;
		Instance = this;
		// _BallTransform must be assigned in the inspector, since the ball's AudioSource is looked
		// up through it here.
		_BallAudioSource = _BallTransform.GetComponent<AudioSource>();
		_BallAttachmentAudioSource = GetComponent<AudioSource>();
		_Camera = GetComponentInChildren<Camera>();
	}
	
	void LateUpdate() {
		if (!_IsOverView) {
			_Transform.position = _BallTransform.position;
		}
	}
	
	public void InitBall() {
		ResetBall();
		_BallRigidBody.isKinematic = true;
	}
	
	public void SetBall(HoleController holeController) {
		_BallAudioSource.volume = 0f;
		_BallTransform.gameObject.active = true;
		_Transform.position = _BallTransform.position;
		_BallRigidBody.isKinematic = false;
		_BallTransform.position = holeController._Start.position;
		_BallTransform.rotation = holeController._Start.rotation;
		// Builds a quaternion from only the y and w parts of the start rotation, discarding pitch
		// and roll so the attachment stays level.
		_Transform.rotation = new Quaternion(0f, _BallTransform.rotation.y, 0f, _BallTransform.rotation.w);
	}
	
	public void AlignToHole(Transform holePosition) {
		_Transform.LookAt(holePosition);
		_Transform.rotation = new Quaternion(0f, _Transform.rotation.y, 0f, _Transform.rotation.w);
		Debug.Log("AlignToHole: " + _Transform.rotation);
	}
	
	public void HitBall(float power) {
		_BallAudioSource.volume = 1f;
		_BallAudioSource.PlayOneShot(_BallHit);
		_BallRigidBody.isKinematic = false;
		Vector3 direction = _Transform.forward;
		// Flattening y before normalizing keeps the impulse horizontal and at full strength when
		// the attachment is tilted; power 10 gives a 10-unit impulse along the ground.
		direction.y = 0f;
		_BallRigidBody.AddForce(direction.normalized * power, ForceMode.Impulse);
	}

	public void InGoal(bool holeInOne) {
		StartCoroutine(InGoalCoroutine(holeInOne));
	}
	
	/// <summary>
	/// Pauses the course music, plays the goal clip and waits for its length, then plays the
	/// in-goal clip and waits again before resuming the music.
	/// </summary>
	IEnumerator InGoalCoroutine(bool holeInOne) {
		CourseController.Instance.audio.Pause();
		if (holeInOne) {
			_BallAttachmentAudioSource.PlayOneShot(_Applause);
			_BallAttachmentAudioSource.PlayOneShot(_Shots);
		}
		_BallAudioSource.volume = 4f;
		_BallAudioSource.PlayOneShot(_ballGoal);

		yield return new WaitForSeconds(_ballGoal.length);
		_BallAudioSource.volume = 0.25f;
		_BallAudioSource.PlayOneShot(_BallInGoal);

		yield return new WaitForSeconds(_BallInGoal.length);
		CourseController.Instance.audio.Play();
	}
	
	public void HitWall() {
		// Skipping while the ball source is already playing stops rapid repeated collisions from
		// stacking hit sounds.
		if (!_BallAudioSource.isPlaying) {
			_BallAudioSource.volume = 1f;
			_BallAudioSource.PlayOneShot(_BallHit);
		}
	}
	
	bool IsInLayerMask(GameObject obj, LayerMask layerMask) {
		// Builds the bit for the object's layer; for example, layer 8 gives 256, which is then
		// tested against the mask.
		var objLayerMask = (1 << obj.layer);
		if ((layerMask.value & objLayerMask) > 0) {
			return true;
		} else {
			return false;
		}
	}
	
	public void OutOfBounds() {
		_BallAudioSource.volume = 1f;
		_BallAudioSource.PlayOneShot(_Ah);
	}
	
	public void PlayGoalInHoleAudio() {
		_BallAudioSource.PlayOneShot(_BallInGoal);
	}
	public void ResetBall() {
		_BallRigidBody.velocity = Vector3.zero;
		_BallRigidBody.angularVelocity = Vector3.zero;
	}

}
