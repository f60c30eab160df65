/*
 * Keeps WatchTarget visible by hiding mesh renderers between this object and it. Each frame it
 * first re-enables whatever it hid last frame, then casts one ray to the target against
 * OccluderMask and disables the MeshRenderer of each other hit collider, remembering it for the
 * next frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class HideObjects : MonoBehaviour {

	public Transform WatchTarget;

	public LayerMask OccluderMask;

	List<Transform> _LastTransforms;

	void Start () {
	
		_LastTransforms = new List<Transform>();
	}

	void Update () {
	
		if(_LastTransforms.Count > 0) {

			foreach(Transform t in _LastTransforms) {

				t.GetComponent<MeshRenderer>().enabled = true;
			}

			_LastTransforms.Clear();
		}

		RaycastHit[] raycastHits = Physics.RaycastAll(transform.position, WatchTarget.transform.position - transform.position, Vector3.Distance(WatchTarget.transform.position, transform.position), OccluderMask);

		if(raycastHits.Length > 0) {

			foreach(RaycastHit hit in raycastHits) {

				// Skips the target's own collider and colliders whose root transform is the
				// target.
				if(hit.collider.gameObject.transform != WatchTarget && hit.collider.transform.root != WatchTarget) {

					MeshRenderer meshRenderer = hit.collider.gameObject.GetComponent<MeshRenderer>();
				
					if(meshRenderer != null) {
				
						meshRenderer.enabled = false;
			
						_LastTransforms.Add(hit.collider.gameObject.transform);
					}

					else {

						// Occluders without a MeshRenderer stay visible and only have their name
						// logged.
						Debug.Log(hit.collider.gameObject.name);
					}
				}
			}
		}
	}
}
