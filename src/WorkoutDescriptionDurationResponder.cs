/*
 * Shows the selected workout's total length as m:ss, fading it out while a workout runs and back
 * to 60% opacity afterward.
 */
using UnityEngine;

public class WorkoutDescriptionDurationResponder : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		((SpriteText)GetComponent("SpriteText")).Text = string.Empty;
		iTween.FadeTo(gameObject, iTween.Hash("alpha",0.60f,"time", 0.0f));
	}
	
	private void workoutDidChange(Workout ev) {
		float duration = ev.duration();
		// Splits seconds into minutes and whole seconds; for example, 125.7 gives 2 and 5, shown
		// as 2:05.
		int minutes =(int)(duration / 60);
		int seconds =(int)(duration - (minutes * 60));
		((SpriteText)GetComponent("SpriteText")).Text = minutes.ToString("D1") + ":" + seconds.ToString("D2");	
	}
	
	private void workoutDidBegin(Workout ev) {
		iTween.FadeTo(gameObject, iTween.Hash("alpha",0.0f,"time", 0.35f));
	}
	
	private void workoutDidEnd(Workout ev) {
		iTween.FadeTo(gameObject, iTween.Hash("alpha",0.60f,"time", 0.35f));
	}
}
