/*
 * Shows a fixed "Sharing disabled" label at 60% opacity while idle, fading it out over 0.35 s when
 * a workout begins and back in when it ends.
 */
using UnityEngine;

public class SharingIndicatorResponder : MonoBehaviour {
	

	// Use this for initialization
	void Start () {
		((SpriteText)GetComponent("SpriteText")).Text = "Sharing disabled";
		iTween.FadeTo(gameObject, iTween.Hash("alpha",0.60f,"time", 0.0f));
	}
	
	private void workoutDidBegin(Workout ev) {
		iTween.FadeTo(gameObject, iTween.Hash("alpha",0.0f,"time", 0.35f));
	}
	
	private void workoutDidEnd(Workout ev) {
		iTween.FadeTo(gameObject, iTween.Hash("alpha",0.60f,"time", 0.35f));
	}
}
