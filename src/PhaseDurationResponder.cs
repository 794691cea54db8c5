/*
 * Drives a progress bar through a workout: hidden until the workout begins, hidden again when it
 * ends, and in between set to the percentComplete of whichever breathing step last reported
 * progress. All four step handlers write the same bar, so its value follows each new step from
 * that step's own progress.
 */
using UnityEngine;

public class PhaseDurationResponder : MonoBehaviour {
	private UIProgressBar progressBar_;
	// Use this for initialization
	void Start () {
		progressBar_ = (UIProgressBar)gameObject.GetComponent("UIProgressBar");
		progressBar_.Hide(true);
	}
	
	private void workoutDidBegin(Workout ev) {
		progressBar_.Hide(false);
	}
	
	private void workoutDidEnd(Workout ev) {
		progressBar_.Hide(true);
	}
	
	private void inhaleStepDidProgress(ActivityProgressNotificationData ev) {
		//adjusting it's display
		progressBar_.Value =ev.percentComplete;
	}
	
	private void exhaleStepDidProgress(ActivityProgressNotificationData ev) {
		//adjusting it's display
		progressBar_.Value =ev.percentComplete;
	}
	
	private void inhaleRetainStepDidProgress(ActivityProgressNotificationData ev) {
		//adjusting it's display
		progressBar_.Value =ev.percentComplete;
	}
	
	private void exhaleRetainStepDidProgress(ActivityProgressNotificationData ev) {
		//adjusting it's display
		progressBar_.Value =ev.percentComplete;
	}	
	
	/// <summary>
	/// When b is true, disables each Renderer on this object and its children; when false, enables
	/// them.
	/// </summary>
	private void hide(bool b) {
		Component[] comps = gameObject.GetComponentsInChildren(typeof(Renderer));
		for (int i = 0; i < comps.Length; i++)
		{
			((Renderer)comps[i]).enabled = !b;
		}		
	}
}
