/*
 * Each frame casts a ray from this object toward the ball, up to DistanceToPlayer long, and sets
 * alpha to 0.8 on every hit object in the _Walls layers, so walls in between become see-through; a
 * gizmo draws the same ray.
 */
using UnityEngine;

public class ClearSight : MonoBehaviour {
	
	public LayerMask		_Walls;
	public float 			DistanceToPlayer = 5.0f;
	
	void Update() {
		Vector3 direction = BallAttachmentController.Instance._BallTransform.position - transform.position;
		// After normalizing, DistanceToPlayer is the ray length in world units; for example, 5
		// reaches five units toward the ball.
		direction.Normalize();
		RaycastHit[] hits = Physics.RaycastAll(transform.position, direction, DistanceToPlayer, _Walls);
		foreach (RaycastHit hit in hits) {
			Renderer rend = hit.collider.renderer;
			if (rend == null) {
				continue;
			}
			
			Color color = rend.material.color;
			color.a = 0.8f;
			rend.material.color = color;
		}
	}

	void OnDrawGizmos() {
		// The editor draws gizmos outside play mode too, before any Awake has set Instance.
		if(BallAttachmentController.Instance == null) {
			return;
		}
		Vector3 direction = BallAttachmentController.Instance._BallTransform.position - transform.position;
		direction.Normalize();
		Gizmos.DrawRay(transform.position, direction * DistanceToPlayer);
	}
}
