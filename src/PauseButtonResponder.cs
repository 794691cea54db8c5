/*
 * Shows, hides and moves a pause button as workout and menu messages reach it. Start records the
 * button's y, makes it transparent and disables it. Workout begin and resume fade it to 60%
 * opacity and enable it, while pause and end disable it and fade it to zero. Pause and an opening
 * menu park it at y = -10, and resume, end or a closing menu put it back at initialY_.
 */
using UnityEngine;

public class PauseButtonResponder : MonoBehaviour {
	
	/// <summary>
	/// The y captured in Start; every restore returns here, so the button's starting placement is
	/// its shown position.
	/// </summary>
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
		((UIButton)GetComponent("UIButton")).controlIsEnabled = false;
		iTween.FadeTo(gameObject, iTween.Hash("alpha",0.0f,"time", 0.35f));	
		Vector3 pos = transform.position;
		pos.y = -10;
		transform.position = pos;
	}
	
	private void workoutDidResume(Workout ev) {
		((UIButton)GetComponent("UIButton")).controlIsEnabled = true;
		iTween.FadeTo(gameObject, iTween.Hash("alpha",0.60f,"time", 0.35f));	
		Vector3 pos = transform.position;
		pos.y = initialY_;
		transform.position = pos;
	}
	
	private void workoutDidEnd(Workout ev) {
		Vector3 pos = transform.position;
		pos.y = initialY_;
		transform.position = pos;
		((UIButton)GetComponent("UIButton")).controlIsEnabled = false;
		// Restores y before fading out, so after the 0.6 s fade the button sits invisible at its
		// starting place, and fadeOutDidComplete is called on completion.
		iTween.FadeTo(gameObject, iTween.Hash("alpha",0, "time", 0.6f, "oncomplete", "fadeOutDidComplete", "oncompletetarget",gameObject));	
	}
}
