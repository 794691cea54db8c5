/*
 * Shows the remaining workout time as m:ss. It is set to the full duration at begin, counted down
 * from progress messages, and replaced by a "pausing" countdown between exercises. End clears the
 * text.
 */
using UnityEngine;

public class WorkoutDurationResponder : MonoBehaviour {
	
	Workout workout_;
	float workoutDuration_;
	
	// Use this for initialization
	void Start () {
		((SpriteText)GetComponent("SpriteText")).Text = string.Empty;
	}
	
	private void workoutDidProgress(ActivityProgressNotificationData ev) {
		// Relies on workoutDidBegin having stored workoutDuration_. The added second matters: at
		// 90 s with 0.2 s elapsed it gives 90.8 and shows 1:30 rather than 1:29.
		float time =workoutDuration_ - ev.elapsedTime + 1.0f;
		int minutes =(int)(time / 60);
		int seconds =(int)(time - (minutes * 60));
		((SpriteText)GetComponent("SpriteText")).Text = minutes.ToString("D1") + ":" + seconds.ToString("D2");	
	}
	
	private void pauseBetweenExerciseDidProgress(float timeLeft) {
		int minutes =(int)(timeLeft / 60);
		int seconds =(int)(timeLeft - (minutes * 60));
		((SpriteText)GetComponent("SpriteText")).Text = "pausing " + minutes.ToString("D1") + ":" + seconds.ToString("D2");
	}
	
	private void workoutDidBegin(Workout ev) {
		workout_ = ev;
		workoutDuration_ = workout_.duration();
		int minutes =(int)(workoutDuration_ / 60);
		int seconds =(int)(workoutDuration_ - (minutes * 60));
		((SpriteText)GetComponent("SpriteText")).Text = minutes.ToString("D1") + ":" + seconds.ToString("D2");
	}
	
	private void workoutDidEnd(Workout ev) {
		// workoutDuration_ keeps its last value after the workout ends.
		workout_ = null;
		((SpriteText)GetComponent("SpriteText")).Text = string.Empty;
	}
}
