/*
 * Fades a stop button in and enables it when a workout begins, brightens it from 60% to full
 * opacity while paused, and disables it and fades it out when the workout ends. Start records its
 * y, then hides and disables it, and menu messages move it to y = -10 and back to initialY_.
 * Unlike the pause and resume buttons, its workout handlers never change its position.
 */
using UnityEngine;

public class StopButtonResponder : MonoBehaviour {
	float initialY_;
	
	// Use this for initialization
	void Start () {
		initialY_ = transform.position.y;
		//hide the button for now
		iTween.FadeTo(gameObject, 0.0f, 0.0f);
		((UIButton)GetComponent("UIButton")).controlIsEnabled = false;
		fadeOutDidComplete();
	}
	
	private void skinDidChange(AppSkin skin){
		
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
	
	private void fadeOutDidComplete() {
		
	}
	
	private void workoutDidBegin(Workout ev) {
		((UIButton)GetComponent("UIButton")).controlIsEnabled = true;
		iTween.FadeTo(gameObject, iTween.Hash("alpha",0.60f,"time", 0.75f));	
	}
	
	private void workoutDidPause(Workout ev) {
		iTween.FadeTo(gameObject, iTween.Hash("alpha",1.0f, "time",0.35f));
	}
	
	private void workoutDidResume(Workout ev) {
		iTween.FadeTo(gameObject, iTween.Hash("alpha",0.60f, "time",0.35f));
	}
	
	private void workoutDidEnd(Workout ev) {
		((UIButton)GetComponent("UIButton")).controlIsEnabled = false;
		iTween.FadeTo(gameObject, iTween.Hash("alpha",0, "time", 0.6f, "oncomplete", "fadeOutDidComplete", "oncompletetarget",gameObject));	
	}
}
