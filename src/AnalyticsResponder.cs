/*
 * Builds analytics page-view paths of the form "/pranayama/<guid>/application/<version>/<event>",
 * writes each to the Unity log, and sends it to Google.analytics.logPageView. Start caches the
 * ApplicationController on the "Application" object and its soundPacks array. The event methods
 * read both, so they must not run before Start.
 */
using UnityEngine;


public class AnalyticsResponder : MonoBehaviour {
	
    private SoundPack[] soundPacks_;
    private ApplicationController controller_;
	
	public AnalyticsResponder() {
	}
	
    /// <summary>
    /// Linear search on packName that stops at the first match. It returns that position, or -1
    /// when no pack has the name or the array is empty.
    /// </summary>
    private int soundPackIndexFromName(string nm) {
        int idx = -1;
        for(int i = 0; idx == -1 && i < soundPacks_.Length; i++) {
            if(soundPacks_[i].packName == nm) {
                idx = i;
            }
        }
		return idx;
    }
	
	public void Start() {
		controller_ = GameObject.Find("Application").GetComponent("ApplicationController") as ApplicationController;
		soundPacks_ = controller_.soundPacks;
	}

	public void appIsReady() {
		var myUri = "/pranayama/" + controller_.guid + "/application/" + controller_.version + "/application-start";
		Debug.Log(myUri);
		Google.analytics.logPageView(myUri);
	}
	
	public void workoutDidBegin(Workout workout) {
        // If the stored musicStyle matches no pack, idx is -1 and the next line throws before
        // anything is logged or sent.
        int idx = soundPackIndexFromName(UserOptionsManager.sharedManager.musicStyle);
		var soundPackName = soundPacks_[idx].packName;
		var myUri = "/pranayama/" + controller_.guid + "/application/" + controller_.version + "/workout-did-begin/" + workout.session.scratchName + "/" + soundPackName;
		Debug.Log(myUri);
		Google.analytics.logPageView(myUri);
	}

	private void workoutDidStop(Workout workout) {
		var myUri = "/pranayama/" + controller_.guid + "/application/" + controller_.version + "/workout-did-stop-manually";
		Debug.Log(myUri);
		Google.analytics.logPageView(myUri);
	}

	public void workoutDidEnd(Workout workout) {
		var myUri = "/pranayama/" + controller_.guid + "/application/" + controller_.version + "/workout-did-end/" + workout.session.scratchName;
		Debug.Log(myUri);
		Google.analytics.logPageView(myUri);
	}
	
}
