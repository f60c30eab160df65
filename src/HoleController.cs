/*
 * Holds a hole's start and end points and its start markers; the markers switch on whenever the
 * hole is enabled, and CourseController hides them once the ball is placed.
 */
using UnityEngine;

public class HoleController : MonoBehaviour {

	public Transform _Start, _End;
	public GameObject[] _StartCubes;
    	
    public void OnEnable() {

        SetStartCubes(true);
    }

    public void SetStartCubes(bool state) {

        for(int i = 0; i < _StartCubes.Length; i++) {

            _StartCubes[i].SetActive(state);
        }
    }
}
