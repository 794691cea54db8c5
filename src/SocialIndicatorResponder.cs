/*
 * Spins its object about the y axis at rotationalSpeed degrees per second, in the editor too, and
 * logs a press only while marked as the primary visual cue.
 */
using UnityEngine;
[ExecuteInEditMode()]

public class SocialIndicatorResponder : MonoBehaviour {
	public float rotationalSpeed;
	bool inPrimaryPosition_;
	
	// Use this for initialization
	void Start () {}
	
	void OnMouseUp () {
		if(inPrimaryPosition_){
			Debug.Log("social indicator was pressed");
		}
	}
	
	private void visualCueIsPrimary() {
		inPrimaryPosition_ = true;
	}
	
	private void visualCueIsSecondary() {
		inPrimaryPosition_ = false;
	}
	
	void Update () {
		transform.Rotate(0.0f, rotationalSpeed * Time.deltaTime, 0.0f);
	}
	
	private void workoutDidBegin(Workout ev) {

	}
	
	private void workoutDidEnd(Workout ev) {

	}
}
