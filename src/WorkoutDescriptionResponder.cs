/*
 * Shows the chosen workout's name at 60% opacity when a workout change arrives and hides it while
 * a workout runs. Before showing the name, it switches the sprite text formatting to match the
 * active language.
 */
using UnityEngine;

public class WorkoutDescriptionResponder : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		((SpriteText)GetComponent("SpriteText")).Text = string.Empty;
		iTween.FadeTo(gameObject, iTween.Hash("alpha",0.0f,"time", 0.0f));
	}
	
	private void workoutDidChange(Workout ev) {
		LanguagePack lang = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage;
		// Only japanese, korean, chinese and russian get their own format; any other languageName
		// falls back to normal.
		if(lang.languageName == "japanese"){
			UISpriteTextFormatManager.updatedLanguage("japanese");
		}
		else if(lang.languageName == "korean"){
			UISpriteTextFormatManager.updatedLanguage("korean");
		}
		else if(lang.languageName == "chinese"){
			UISpriteTextFormatManager.updatedLanguage("chinese");
		}
		else if(lang.languageName == "russian"){
			UISpriteTextFormatManager.updatedLanguage("russian");
		}
		else{
			//default
			UISpriteTextFormatManager.updatedLanguage("normal");
		}
		iTween.FadeTo(gameObject, iTween.Hash("alpha",0.60f,"time", 0.0f));
		// The text changes only for a non-null workout with a non-empty scratchName; otherwise the
		// previous name stays, though the label still becomes visible.
		if(ev != null && ev.session.scratchName.Length > 0)
			((SpriteText)GetComponent("SpriteText")).Text = ev.session.scratchName;
	}
	
	private void workoutDidBegin(Workout ev) {	
		iTween.FadeTo(gameObject, iTween.Hash("alpha",0.0f,"time", 0.35f));
	}
	
	private void workoutDidEnd(Workout ev) {
		iTween.FadeTo(gameObject, iTween.Hash("alpha",0.60f,"time", 0.35f));
	}
	
	private void languageDidChange(LanguagePack newLang){
	}
}
