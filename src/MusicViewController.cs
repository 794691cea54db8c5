/*
 * Settings panel for language, music style, breathing course, the two chime toggles and the two
 * volumes. Start copies the stored values from UserOptionsManager.sharedManager into index fields
 * and widgets. After that, each left/right handler steps its index with wraparound, updates its
 * label and passes the new choice to the ApplicationController, which is looked up on the
 * "Application" object on every call. Music labels are read from translatedMusicChoices_ with the
 * same index used for soundPacks_, so the two must line up. Volume changes go out a frame later
 * through a coroutine while the panel is active, and at once when it is not.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MusicViewController : MonoBehaviour {
	public SpriteText languageText;
	public SpriteText languageValue;
	public SpriteText styleText;
	public SpriteText chimeBetweenExercisesText;
	public SpriteText chimeAtEndOfWorkoutText;
	public SpriteText breathingLabel;
	public SpriteText breathingValue;
	public SpriteText musicLabel;
	public UISlider foregroundVol;
	public UISlider backgroundVol;
	public UIStateToggleBtn chimeAtEnd;
	public UIStateToggleBtn chimeBetween;
	
	/// <summary>
	/// Position in soundPacks_ and also in translatedMusicChoices_. After Start the latter holds
	/// exactly five names, so with more than five packs the music buttons would index past its end.
	/// </summary>
	private int musicIdx_;
    private SoundPack[] soundPacks_;
	private List<string> translatedMusicChoices_;
	
	/// <summary>
	/// Position in languageChoices_; it is -1 when the stored language is not in the list.
	/// </summary>
	private int langIdx_;
	private List<string> languageChoices_;
	
	private int breathingIdx_;
	private List<string> breathingChoices_;
	
	public void Start() {
		soundPacks_ = (GameObject.Find("Application").GetComponent("ApplicationController") as ApplicationController).soundPacks;
		musicIdx_ = soundPackIndexFromName(UserOptionsManager.sharedManager.musicStyle);
		translatedMusicChoices_ = new List<string>();
		languageChoices_ = new List<string>();
		// The buttons cycle through the languages in this order. "espanol" is added only when
		// appFeatureMode is not free, which shifts the index of every language after it between
		// the two modes.
		languageChoices_.Add("english");
		languageChoices_.Add("deutsch");
		if((GameObject.Find("Application").GetComponent("ApplicationController") as ApplicationController).appFeatureMode != AppFeatureMode.free) {
            languageChoices_.Add("espanol");	
        }
		languageChoices_.Add("francais");
		languageChoices_.Add("nederlands");
		languageChoices_.Add("italiano");
		languageChoices_.Add("portugues");
		languageChoices_.Add("chinese");
		languageChoices_.Add("russian");
		languageChoices_.Add("korean");
		languageChoices_.Add("japanese");
		
		breathingChoices_ = new List<string>();
		breathingChoices_.Add("1");
		breathingChoices_.Add("2");
		
		// This empty list is replaced by the five translated names when languageDidChange runs at
		// the end of Start.
		translatedMusicChoices_ = new List<string>();
		// Must run after languageChoices_ is filled, since the lookup searches that list.
		langIdx_ = languageIndexFromName(UserOptionsManager.sharedManager.language);
		// A toggle shows "Checked" only when its stored flag is exactly 1; any other value shows
		// "Unchecked".
		chimeAtEnd.SetToggleState(UserOptionsManager.sharedManager.chimeAtEndOfWorkout == 1 ? "Checked" : "Unchecked");
		chimeBetween.SetToggleState(UserOptionsManager.sharedManager.chimeBetweenExercise == 1 ? "Checked" : "Unchecked");
		foregroundVol.Value = UserOptionsManager.sharedManager.foregroundVolume;
		backgroundVol.Value = UserOptionsManager.sharedManager.backgroundVolume;
		// The sliders are set here and set again one frame later by waitingOnUpdatedGui.
		StartCoroutine(waitingOnUpdatedGui());
		
		// Any breathingCourse other than "1" maps to index 1, which displays "2".
		breathingIdx_ = UserOptionsManager.sharedManager.breathingCourse == "1" ? 0 : 1;
		breathingValue.Text = breathingChoices_[breathingIdx_];
		// Called last because it reads translatedMusicChoices_[musicIdx_]. If musicStyle matched
		// no pack, musicIdx_ is -1 and this call throws.
		languageDidChange((GameObject.Find("Application").GetComponent("ApplicationController") as ApplicationController).activeLanguage);
	}

    /// <summary>
    /// Yielding 1 waits one frame, then the slider values are copied again from the stored options.
    /// </summary>
    private IEnumerator waitingOnUpdatedGui() {
        yield return 1;
	    foregroundVol.Value = UserOptionsManager.sharedManager.foregroundVolume;
		backgroundVol.Value = UserOptionsManager.sharedManager.backgroundVolume;
    }

	
	public void panelDidBecomeActive(UIPanel panel) {
	}

	/// <summary>
	/// The text format is chosen from languageName: japanese, korean, chinese and russian each get
	/// their own format, and every other name gets "normal". Every label is then filled from the
	/// pack, and the music names are rebuilt in the fixed order ambient, classical, nature,
	/// serenity, vedic. That order has to match the order of soundPacks_.
	/// </summary>
	private void languageDidChange(LanguagePack newLang) {
        if(newLang.languageName == "japanese") {
            UISpriteTextFormatManager.updatedLanguage("japanese");
        } else if(newLang.languageName == "korean") {
            UISpriteTextFormatManager.updatedLanguage("korean");
        } else if(newLang.languageName == "chinese") {
            UISpriteTextFormatManager.updatedLanguage("chinese");
        } else if(newLang.languageName == "russian") {
            UISpriteTextFormatManager.updatedLanguage("russian");
        } else {
            UISpriteTextFormatManager.updatedLanguage("normal");
        }
        
        languageText.Text = newLang.language;
        languageValue.Text = newLang.translatedLanguageName;
        styleText.Text = newLang.style;
        chimeBetweenExercisesText.Text = newLang.chimeBetweenExercises;
        chimeAtEndOfWorkoutText.Text = newLang.chimeAtEndOfWorkout;
        breathingLabel.Text = newLang.breathingCourse;
        translatedMusicChoices_ = new List<string>();
        translatedMusicChoices_.Add(newLang.ambient);
        translatedMusicChoices_.Add(newLang.classical);
        translatedMusicChoices_.Add(newLang.nature);
        translatedMusicChoices_.Add(newLang.serenity);
        translatedMusicChoices_.Add(newLang.vedic);
        musicLabel.Text = translatedMusicChoices_[musicIdx_];
	}
	
	/// <summary>
	/// Returns the first matching position, or -1 when the name is not in the list.
	/// </summary>
	private int languageIndexFromName(string nm) {
		int idx = -1;
        for(int i = 0; idx == -1 && i < languageChoices_.Count; i++) {
            if(languageChoices_[i] == nm) {
                idx = i;
            }
        }
		return idx;
	}
	
	private int soundPackIndexFromName(string nm) {
        int idx = -1;
        for(int i = 0; idx == -1 && i < soundPacks_.Length; i++) {
            if(soundPacks_[i].packName == nm) {
                idx = i;
            }
        }
		return idx;
	}
	
	public void languageDidSelectLeftButton() {
		// Wraps to the end. From 0 it goes to Count-1; from -1 (unknown language) it also goes to
		// the last entry, because -2 < 0. The right button goes from the last entry, or from -1,
		// to 0.
		langIdx_ = langIdx_ - 1 < 0 ? languageChoices_.Count - 1 : langIdx_ - 1;
		// The label shows the list key, such as "deutsch", rather than the translatedLanguageName
		// that languageDidChange takes from a LanguagePack.
		languageValue.Text = languageChoices_[langIdx_];
		(GameObject.Find("Application").GetComponent("ApplicationController") as ApplicationController).languageDidChange(languageChoices_[langIdx_]);
	}
	
	public void languageDidSelectRightButton() {
		langIdx_ = langIdx_ + 1 > languageChoices_.Count - 1 ? 0 : langIdx_ + 1;
		languageValue.Text = languageChoices_[langIdx_];
		(GameObject.Find("Application").GetComponent("ApplicationController") as ApplicationController).languageDidChange(languageChoices_[langIdx_]);
	}
	
	/// <summary>
	/// With only "1" and "2" in the list, both buttons toggle between the two entries.
	/// </summary>
	public void breathingDidSelectLeftButton() {
		breathingIdx_ = breathingIdx_ - 1 < 0 ? breathingChoices_.Count - 1 : breathingIdx_ - 1;
		breathingValue.Text = breathingChoices_[breathingIdx_];
        GameObject.Find("Application").GetComponent<ApplicationController>().breathingCourseDidChange(breathingChoices_[breathingIdx_]);
	}
	
	public void breathingDidSelectRightButton() {
		breathingIdx_ = breathingIdx_ + 1 > breathingChoices_.Count - 1 ? 0 : breathingIdx_ + 1;
		breathingValue.Text = breathingChoices_[breathingIdx_];
		GameObject.Find("Application").GetComponent<ApplicationController>().breathingCourseDidChange(breathingChoices_[breathingIdx_]);
	}	
	
	public void musicDidSelectLeftButton() {
		// Wraps over soundPacks_.Length but reads the label from translatedMusicChoices_ with the
		// same index. The controller receives the pack's packName, not the translated label.
		musicIdx_ = musicIdx_ - 1 < 0 ? soundPacks_.Length - 1 : musicIdx_ - 1;
		musicLabel.Text = translatedMusicChoices_[musicIdx_];
		(GameObject.Find("Application").GetComponent("ApplicationController") as ApplicationController).musicStyleDidChange(soundPacks_[musicIdx_].packName);
	}
	
	public void musicDidSelectRightButton() {
		musicIdx_ = musicIdx_ + 1 > soundPacks_.Length - 1 ? 0 : musicIdx_ + 1;
		musicLabel.Text = translatedMusicChoices_[musicIdx_];
		(GameObject.Find("Application").GetComponent("ApplicationController") as ApplicationController).musicStyleDidChange(soundPacks_[musicIdx_].packName);
	}
	
	/// <summary>
	/// v is captured when the coroutine starts, and the controller receives it after one frame.
	/// </summary>
	private IEnumerator propagateForegroundChange(float v) {
        yield return 0;
		(GameObject.Find("Application").GetComponent("ApplicationController") as ApplicationController).foregroundVolumeDidChange(v);
        yield return 0;
    }
	
	public void didChangeForegroundVolume() {
        // Unity cannot start a coroutine on an inactive GameObject, so when the panel is inactive
        // the controller is called directly.
        if(gameObject.activeInHierarchy){
		   StartCoroutine(propagateForegroundChange(foregroundVol.Value));
        } else {
		   (GameObject.Find("Application").GetComponent("ApplicationController") as ApplicationController).foregroundVolumeDidChange(foregroundVol.Value);
        }
	}
	private IEnumerator propagateBackgroundChange(float v) {
        yield return 0;
		(GameObject.Find("Application").GetComponent("ApplicationController") as ApplicationController).backgroundVolumeDidChange(v);
        yield return 0;
    }
	
	public void didChangeBackgroundVolume() {
        if(gameObject.activeInHierarchy){
		   StartCoroutine(propagateBackgroundChange(backgroundVol.Value));
        } else {
		   (GameObject.Find("Application").GetComponent("ApplicationController") as ApplicationController).backgroundVolumeDidChange(backgroundVol.Value);
        }
	}
	
	/// <summary>
	/// Moves the slider by 0.1, then forwards whatever Value the slider holds after that change.
	/// </summary>
	private void bgVolumeDidSelectLeftButton() {
		backgroundVol.Value -= .1f;
        if(gameObject.activeInHierarchy){
		   StartCoroutine(propagateBackgroundChange(backgroundVol.Value));
        } else {
		   (GameObject.Find("Application").GetComponent("ApplicationController") as ApplicationController).backgroundVolumeDidChange(backgroundVol.Value);
        }
	}
	
	private void bgVolumeDidSelectRightButton() {
		backgroundVol.Value += .1f;
        if(gameObject.activeInHierarchy){
		   StartCoroutine(propagateBackgroundChange(backgroundVol.Value));
        } else {
		   (GameObject.Find("Application").GetComponent("ApplicationController") as ApplicationController).backgroundVolumeDidChange(backgroundVol.Value);
        }
	}
	
	private void fgVolumeDidSelectRightButton() {
	    foregroundVol.Value += .1f;
        if(gameObject.activeInHierarchy){
		   StartCoroutine(propagateForegroundChange(foregroundVol.Value));
        } else {
		   (GameObject.Find("Application").GetComponent("ApplicationController") as ApplicationController).foregroundVolumeDidChange(foregroundVol.Value);
        }
	}
	
	private void fgVolumeDidSelectLeftButton() {
		foregroundVol.Value -= .1f;
        if(gameObject.activeInHierarchy){
		   StartCoroutine(propagateForegroundChange(foregroundVol.Value));
        } else {
		   (GameObject.Find("Application").GetComponent("ApplicationController") as ApplicationController).foregroundVolumeDidChange(foregroundVol.Value);
        }
	}
	
	public void didSelectPlaySample() {
		
	}
	
	/// <summary>
	/// Passes true only when StateName is exactly "Checked", the same string Start uses to set the
	/// toggle.
	/// </summary>
	public void chimeAtEndDidChange() {
        (GameObject.Find("Application").GetComponent("ApplicationController") as ApplicationController).chimeAtEndOfWorkoutDidChange(chimeAtEnd.StateName == "Checked");
	}
	
	public void chimeBetweenDidChange() {
        (GameObject.Find("Application").GetComponent("ApplicationController") as ApplicationController).chimeBetweenExerciseDidChange(chimeBetween.StateName == "Checked");
	}
}
