/*
 * Keeps a text label in step with the workout. It is cleared at Start, workout begin, resume and
 * end, shows the active language's paused word during a pause, and shows the word for each inhale,
 * exhale or retain step as it begins. Each handler finds the Application object by name and reads
 * ApplicationController.activeLanguage at that moment, so a language switch shows up on the next
 * message. Start also subscribes languageDidChange to
 * ApplicationController.updateLanguageForPanels.
 */
using UnityEngine;

public class PhaseLabelResponder : MonoBehaviour {
	
	
	// Use this for initialization
	void Start () {
		((SpriteText)GetComponent("SpriteText")).Text = string.Empty;
		ApplicationController.updateLanguageForPanels += languageDidChange;
	}
	
	/// <summary>
	/// Has an empty body, so both the subscription and the call from workoutDidBegin have no
	/// effect.
	/// </summary>
	public void languageDidChange(LanguagePack newLang){
	}
	
	private void skinDidChange(AppSkin skin){

	}
	
	private void workoutDidBegin(Workout ev) {
		languageDidChange(((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage);
		((SpriteText)GetComponent("SpriteText")).Text = string.Empty;
	}
	
	private void workoutDidPause(Workout ev) {
		((SpriteText)GetComponent("SpriteText")).Text =  ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage.paused;
	}
	
	private void workoutDidResume(Workout ev) {
		((SpriteText)GetComponent("SpriteText")).Text = string.Empty;
	}
	
	private void workoutDidEnd(Workout ev) {
		((SpriteText)GetComponent("SpriteText")).Text = string.Empty;
	}
	
	private void inhaleStepDidBegin(InhaleActivity ev) {
		((SpriteText)GetComponent("SpriteText")).Text = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage.inhale;
	}
	
	/// <summary>
	/// Step end handlers leave the text as it is, so the word stays until the next step begins or
	/// the workout changes state.
	/// </summary>
	private void inhaleStepDidEnd(InhaleActivity ev) {
	}

	private void exhaleStepDidBegin(ExhaleActivity ev) {
		((SpriteText)GetComponent("SpriteText")).Text = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage.exhale;
	}
	
	private void exhaleStepDidEnd(ExhaleActivity ev) {
	}

	private void inhaleRetainStepDidBegin(InhaleRetainActivity ev) {
		((SpriteText)GetComponent("SpriteText")).Text = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage.retain;
	}
	
	private void exhaleRetainStepDidBegin(ExhaleRetainActivity ev) {
		((SpriteText)GetComponent("SpriteText")).Text = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage.sustain;
	}
}
