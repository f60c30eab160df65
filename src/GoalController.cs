/*
 * Ends the current hole: any collider entering this trigger calls IsInGoal on the shared
 * CourseController.
 */
using UnityEngine;

public class GoalController : MonoBehaviour {

    void OnTriggerEnter(Collider other) {

        CourseController.Instance.IsInGoal();
    }
}
