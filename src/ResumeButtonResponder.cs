/*
 * A resume button that is enabled and fully visible only while a workout is paused. Start records
 * its y, then hides and disables it. Pause fades it to full opacity at initialY_. Resume disables
 * it, fades it out and parks it at y = -10. Menu messages move it to -10 and back.
 */
using UnityEngine;

public class ResumeButtonResponder : MonoBehaviour {
	float initialY_;
	
	// Use this for initialization
	void Start () {
		initialY_ = transform.position.y;
		//hide the button for now
		iTween.FadeTo(gameObject, 0.0f, 0.0f);
		((UIButton)GetComponent("UIButton")).controlIsEnabled = false;
		fadeOutDidComplete();
	}
	
	private void menuPreparingToAppear() {
		Vector3 pos = transform.position;
		pos.y = -10;
		transform.position = pos;
	}

	
	private void menuPreparingToDisappear() {
		Vector3 pos = transform.position;
		pos.y = initialY_;
		transform.position = pos;
	}
	
	private void skinDidChange(AppSkin skin){
		
	}
	
	private void fadeOutDidComplete() {
		
	}
	
	private void workoutDidPause(Workout ev) {
		((UIButton)GetComponent("UIButton")).controlIsEnabled = true;
		iTween.FadeTo(gameObject, iTween.Hash("alpha",1.0f, "time",0.35f));
		Vector3 pos = transform.position;
		pos.y = initialY_;
		transform.position = pos;
	}
	
	private void workoutDidResume(Workout ev) {
		((UIButton)GetComponent("UIButton")).controlIsEnabled = false;
		iTween.FadeTo(gameObject, iTween.Hash("alpha",0.0f,"time", 0.35f, "oncomplete", "fadeOutDidComplete", "oncompletetarget",gameObject));	
		Vector3 pos = transform.position;
		pos.y = -10;
		transform.position = pos;
	}
	
	private void workoutDidEnd(Workout ev) {
		Vector3 pos = transform.position;
		pos.y = initialY_;
		transform.position = pos;
		((UIButton)GetComponent("UIButton")).controlIsEnabled = false;
		// End returns the button to initialY_, but disabled and at alpha 0, so it stays in place
		// for the next pause.
		iTween.FadeTo(gameObject, iTween.Hash("alpha",0, "time", 0.6f, "oncomplete", "fadeOutDidComplete", "oncompletetarget",gameObject));	
	}
}
