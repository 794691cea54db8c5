/*
 * Drives the breathing-course menu. The user picks a level, a stock or custom session, a session
 * length and a count multiplier, and can edit a custom session's exercises step by step. init
 * builds the option lists and caches the pie materials; appIsReady runs init, restores saved
 * selections from UserOptionsManager and schedules a redraw. The didSelect handlers change the
 * shared index fields, report changes to ApplicationController and start updateVisuals, which
 * clamps indices, toggles view groups by feature mode and level, and writes labels and pie shader
 * data. menuDidDisappear persists custom sessions and hands the chosen session to
 * ApplicationController.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CoursesViewController : MonoBehaviour {

	public SpriteText	levelLabel;
	public SpriteText	durationLabel;
	public SpriteText	customDurationLabel;
	public SpriteText	customPauseLabel;
	public SpriteText	bpmLabel;
	public SpriteText	customBpmLabel;
	public SpriteText	pieLabel;

	public SpriteText	freeVersionLevelLabel;
	public SpriteText	freeVersionDurationLabel;

	public SpriteText	stockInhaleCountLabel;
	public SpriteText	stockInhaleRetainCountLabel;
	public SpriteText	stockExhaleCountLabel;
	public SpriteText	stockExhaleRetainCountLabel;
	
	public UITextField		customSessionNameTextField;
	public SpriteText		customSessionNameEntryField;
	
	/// <summary>
	/// Skin used for mini pies whose slot has no exercise, so empty slots draw in different colors
	/// from real ones.
	/// </summary>
	public AppSkin disabledPieSkin_;
	
	public SpriteText	customInhaleCountLabel;
	public SpriteText	customInhaleRetainCountLabel;
	public SpriteText	customExhaleCountLabel;
	public SpriteText	customExhaleRetainCountLabel;

	public SpriteText	inhaleText;
	public SpriteText	inhaleRetainText;
	public SpriteText	exhaleText;
	public SpriteText	exhaleRetainText;
	
	public SpriteText 	auxInhaleText;
	public SpriteText 	auxInhaleRetainText;
	public SpriteText 	auxExhaleText;
	public SpriteText 	auxExhaleRetainText;
	
	public SpriteText	createText;
	public SpriteText	newSessionNameText;

	public UIStateToggleBtn		easyButton;
	public UIStateToggleBtn		mediumButton;
	public UIStateToggleBtn		hardButton;
		
	public UIButton		pieLeftArrow;
	public UIButton		pieRightArrow;

	/// <summary>
	/// View groups switched on and off by updateVisuals and panelDidBecomeActive according to
	/// feature mode and level index.
	/// </summary>
	public GameObject	commonViews;
	public GameObject	stockCourseViews;
	public GameObject	customCourseViews;
	public GameObject	editCustomViews;
	public GameObject	createNewSessionViews;
	public GameObject	liteVersionAdViews;

	public GameObject	levelSelector;
	public GameObject	stockDurationSelector;
	
	public UISlider		easyHardSlider;
	
	public GameObject		primaryPie;
	private Material		primaryPieMaterial_;
	public GameObject		customEditPie;
	private Material		customEditPieMaterial_;

	/// <summary>
	/// One mini pie per custom-exercise slot; the didSelectMiniPie handlers address slots 0 to 5,
	/// and miniPieFocusRings is indexed in step with this array.
	/// </summary>
	public GameObject[]		miniPies;
	public GameObject[]		miniPieFocusRings;
	
	/// <summary>
	/// Per-pie material instances cached by init, written by setSkinOnPie and
	/// updatePieWithExercise.
	/// </summary>
	private Material[]		miniPiesMaterial_;
	
	private ApplicationController				appController_;

	/// <summary>
	/// Index into durations_, a list of minute values as strings; saved through
	/// workoutDuration_CourseDidChange.
	/// </summary>
	private int									durationIdx_;
	private List<string>						durations_;

	private int									customDurationIdx_;
	private List<string>						customDurations_;

	/// <summary>
	/// Index into customPauseDurations_, whose entries are seconds in steps of 5.
	/// </summary>
	private int									customPauseDurationIdx_;
	private List<string>						customPauseDurations_;

	/// <summary>
	/// Position in levels_. In full mode 0 to 2 are the stock levels, 3 up to Count - 2 are custom
	/// sessions, and the last entry is the "add custom session" page.
	/// </summary>
	private int									levelIdx_;
	private List<string>						levels_;

	/// <summary>
	/// Index into sessionList_. For a custom level it equals levelIdx_ - 3, because the custom list
	/// holds every custom session.
	/// </summary>
	private int									sessionIdx_;
	private List<WorkoutSession>				sessionList_;

	/// <summary>
	/// Exercise shown in the main pie; for custom sessions it is also the highlighted mini-pie slot
	/// (0 to 5).
	/// </summary>
	private int									exerciseIdx_;
	/// <summary>
	/// Count multiplier for stock sessions: 2, 3 or 4 for easy, medium or hard. It is saved as
	/// diff_ - 2, so the stored value ranges 0 to 2.
	/// </summary>
	private int									diff_;

	private bool								editModeEnabled_;

	private int									inhaleIdx_;
	private List<string>						inhaleCounts_;

	private int									inhaleRetainIdx_;
	/// <summary>
	/// Entry 0 is "-", standing for "no retain step"; the retain handlers remove the step when the
	/// index reaches 0.
	/// </summary>
	private List<string>						inhaleRetainCounts_;
	
	private int									exhaleIdx_;
	private List<string>						exhaleCounts_;
	
	private int									exhaleRetainIdx_;
	private List<string>						exhaleRetainCounts_;
	
	private AppSkin								activeSkin_;
	
	/// <summary>
	/// Text of bpmLabel captured when the slider is pressed and compared on release, so the label
	/// throbs only after a real change.
	/// </summary>
	private string								bpmBeforeChange_;
	
	private LanguagePack						activeLanguage_;

	// Use this for initialization
	public void Start () {
		// updateLanguage has an empty body, so this subscription has no visible effect; translated
		// text is applied through languageDidChange.
		ApplicationController.updateLanguageForPanels += new ApplicationController.panelLanguageUpdater(updateLanguage);		
	}
	
	/// <summary>
	/// Must run before anything reads levels_, durations_ or the pie materials; appIsReady calls it
	/// first.
	/// </summary>
	public void init() {
		appController_ = GameObject.Find("Application").GetComponent<ApplicationController>();
		editModeEnabled_ = false;
		
		durations_ = new List<string>();
		// Free and lite builds offer a single 7-minute length; full builds offer nine lengths from
		// 5 to 60.
		if (appController_.appFeatureMode == AppFeatureMode.free || appController_.appFeatureMode == AppFeatureMode.lite) {
			durations_.Add("7");
		}
		else {
			durations_.Add("5");
			durations_.Add("10");
			durations_.Add("15");
			durations_.Add("20");
			durations_.Add("25");
			durations_.Add("30");
			durations_.Add("40");
			durations_.Add("50");
			durations_.Add("60");
		}

		// Strings "1" to "30" (minutes). They are matched by text against an exercise's
		// selectedDuration, e.g. 5f formats as "5", which is index 4.
		customDurations_ = new List<string>();
		for (int i = 0; i < 30; i++)
			customDurations_.Add((i + 1).ToString());

		customPauseDurations_ = new List<string>();
		// Strings "0" to "120" in steps of 5 (seconds), matched by text against pauseDuration.
		for (int i = 0; i < 25; i++)
			customPauseDurations_.Add((i * 5).ToString());

		// Entry order matters: languageDidChange overwrites the fixed entries by position, and
		// every level check in this class compares against these positions.
		levels_ = new List<string>();
		if (appController_.appFeatureMode == AppFeatureMode.free) {
			levels_.Add("Beginner");
		}
		else if (appController_.appFeatureMode == AppFeatureMode.lite) {
			levels_.Add("Beginner");
			levels_.Add("Buy full version");
		}
		else {
			levels_.Add("Beginner");
			levels_.Add("Intermediate");
			levels_.Add("Advanced");
			
			// custom sessions
			List<WorkoutSession>		sl = WorkoutSessionLibrary.sharedManager.customSessions();
			// Custom session names sit between Advanced and the final add entry, so level 3 + i
			// shows custom session i.
			for (int i = 0; i < sl.Count; i++)
				levels_.Add(sl[i].name);
			
			levels_.Add("add custom session");
		}
		
		inhaleCounts_ = new List<string>();
		// 59 entries "2" to "60", so an inhale ratio r sits at index r - 2.
		for (int i = 2; i < 61; i++)
			inhaleCounts_.Add(i.ToString());
		
		inhaleRetainCounts_ = new List<string>();
		// 61 entries; index 0 is "-" and index n is "n", so a retain ratio sits at its own value.
		for (int i = 0; i < 61; i++)
			inhaleRetainCounts_.Add(i == 0 ? "-" : i.ToString());
		
		exhaleCounts_ = new List<string>();
		for (int i = 2; i < 61; i++)
			exhaleCounts_.Add(i.ToString());
		
		exhaleRetainCounts_ = new List<string>();
		for (int i = 0; i < 61; i++)
			exhaleRetainCounts_.Add(i == 0 ? "-" : i.ToString());

		// All three toggles start unselected; appIsReady selects the one matching diff_.
		easyButton.SetToggleState("unselected");
		mediumButton.SetToggleState("unselected");;
		hardButton.SetToggleState("unselected");
		
		// Reading renderer.material gives each object its own material instance, so colors and
		// percents set later affect only that pie.
		primaryPieMaterial_ = primaryPie.renderer.material;
		customEditPieMaterial_ = customEditPie.renderer.material;
		
		miniPiesMaterial_ = new Material[miniPies.Length];
		for (int i = 0; i < miniPies.Length; i++)
			miniPiesMaterial_[i] = miniPies[i].renderer.material;
		
		updateLanguage(GameObject.Find("Application").GetComponent<ApplicationController>().activeLanguage);
	}
	
	/// <summary>
	/// Applies one skin to the primary, edit and mini pie materials alike.
	/// </summary>
	private void setSkinsOnPies(AppSkin skin) {
		setSkinOnPie(skin, primaryPieMaterial_);
		setSkinOnPie(skin, customEditPieMaterial_);
	
		for (int i = 0; i < miniPies.Length; i++)
			setSkinOnPie(skin, miniPiesMaterial_[i]);
	}
	
	/// <summary>
	/// Writes the four phase colors into the shader; the same materials get their slice sizes
	/// through _Percents in updatePieWithExercise.
	/// </summary>
	private void setSkinOnPie(AppSkin skin, Material pie) {
		pie.SetColor("_InhaleColor", skin.dialInhaleColor);
		pie.SetColor("_InhaleRetainColor", skin.dialInhaleRetainColor);
		pie.SetColor("_ExhaleColor", skin.dialExhaleColor);
		pie.SetColor("_ExhaleRetainColor", skin.dialExhaleRetainColor);
	}
	
	/// <summary>
	/// Order matters: init must fill the lists and materials before the saved indices are used and
	/// before sessionList_ is loaded.
	/// </summary>
	public void appIsReady() {
		init();
	
		activeSkin_ = GameObject.Find("Application").GetComponent<ApplicationController>().activeSkin;
		setSkinsOnPies(activeSkin_);
		
		// init values
		levelIdx_ = UserOptionsManager.sharedManager.workoutLevel;
		sessionIdx_ = UserOptionsManager.sharedManager.workoutPattern_course;
		durationIdx_ = UserOptionsManager.sharedManager.workoutDuration_course;
	
		// Free mode has one level and one duration, so every saved index is forced to 0.
		if (appController_.appFeatureMode == AppFeatureMode.free)
			levelIdx_ = sessionIdx_ = durationIdx_ = 0;
	
		// Must precede any redraw, since updateVisuals indexes sessionList_.
		sessionList_ = sessionListFromLevel(levelIdx_);
		
		exerciseIdx_ = 0;
		
		customDurationIdx_ = 0;
		customPauseDurationIdx_ = 0;

		// updateVisuals yields once before its body runs, so the body executes after this method
		// finishes, including languageDidChange below, which fills activeLanguage_ for the labels.
		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.all));
		
		// Saved timing 0, 1 or 2 maps to 2, 3 or 4 counts; for example a stored 1 selects medium
		// with diff_ 3.
		diff_ = 2 + UserOptionsManager.sharedManager.workoutTiming_course;
		easyButton.SetToggleState(diff_ == 2 ? "selected" : "unselected");
		mediumButton.SetToggleState(diff_ == 3 ? "selected" : "unselected");;
		hardButton.SetToggleState(diff_ == 4 ? "selected" : "unselected");

		// some weirdness animating on the first exit, this will happen once to fix
		StartCoroutine(again());
		
		languageDidChange(GameObject.Find("Application").GetComponent<ApplicationController>().activeLanguage);
	}

	/// <summary>
	/// Re-applies the difficulty toggle states one frame later; yielding any ordinary value in a
	/// Unity coroutine waits one frame.
	/// </summary>
	private IEnumerator again() {
		yield return 1;
		
 		easyButton.SetToggleState(diff_ == 2 ? "selected" : "unselected");
		mediumButton.SetToggleState(diff_ == 3 ? "selected" : "unselected");;
		hardButton.SetToggleState(diff_ == 4 ? "selected" : "unselected");
	}
	
	private void updateLanguage(LanguagePack newLang) {
	}
	
	/// <summary>
	/// Stores the language for later label text and translates the fixed level entries by position.
	/// Custom session names are left as the user typed them.
	/// </summary>
	public void languageDidChange(LanguagePack newLang) {
		activeLanguage_ = newLang;

		// change level strings we use
		if (appController_.appFeatureMode == AppFeatureMode.free) {
			levels_[0] = newLang.beginner;
		}
		else if (appController_.appFeatureMode == AppFeatureMode.lite) {
			levels_[0] = newLang.beginner;
			levels_[1] = newLang.buyFullVersion;
		}
		else {
			// Full mode translates positions 0 to 2 and the final add entry; the custom names in
			// between are untouched.
			levels_[0] = newLang.beginner;
			levels_[1] = newLang.intermediate;
			levels_[2] = newLang.advanced;

			// last one is \"add custom session\"
			levels_[levels_.Count - 1] = newLang.addCustomSession;
		}
		
		inhaleText.Text = newLang.inhale;
		inhaleRetainText.Text = newLang.retain;
		exhaleText.Text = newLang.exhale;
		exhaleRetainText.Text = newLang.sustain;

		// The four aux labels are optional. A null auxInhaleText is also the test used elsewhere
		// for whether edit views and customBpmLabel exist.
		if (auxInhaleText != null) {
			auxInhaleText.Text = newLang.inhale;
			auxInhaleRetainText.Text = newLang.retain;
			auxExhaleText.Text = newLang.exhale;
			auxExhaleRetainText.Text = newLang.sustain;
		}
		
		createText.Text = newLang.create;
		newSessionNameText.Text = newLang.newSessionName;
		
		if (appController_.appFeatureMode == AppFeatureMode.free && freeVersionLevelLabel != null) {
			freeVersionLevelLabel.Text = newLang.beginner;
	    }
		
		// Redraw so that labels built from activeLanguage_ (minutes, breaths per minute) pick up
		// the new language.
		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.all));
	}
	
	/// <summary>
	/// activeSkin_ is set only in appIsReady, so it doubles as a flag that the panel has been
	/// initialized; before that, activation does nothing.
	/// </summary>
	public void panelDidBecomeActive(UIPanel panel) {
		if (activeSkin_ != null) {
			// Reload, because custom sessions may have been added or removed since the list was
			// last fetched.
			sessionList_ = sessionListFromLevel(levelIdx_);
			
			// change our language in case it was changed
			languageDidChange(GameObject.Find("Application").GetComponent<ApplicationController>().activeLanguage);
			
			// Common views show on every level except the final add page. A single-entry list
			// (free mode) always shows them; for example with 6 levels, indices 0 to 4 show and 5
			// hides.
			commonViews.SetActive(levelIdx_ < (levels_.Count - 1) || levels_.Count == 1);
			
			// often times will always be this way, but it gives us flexibility
			if (appController_.appFeatureMode == AppFeatureMode.full) {
				// Full mode: indices 0 to 2 are stock, 3 up to Count - 2 custom, and the last
				// entry is the create page.
				stockCourseViews.SetActive(levelIdx_ < 3);
				customCourseViews.SetActive(levelIdx_ >= 3 && levelIdx_ < (levels_.Count - 1));
				createNewSessionViews.SetActive(levelIdx_ == (levels_.Count - 1) && !(levels_.Count == 1));
			}
			else if (appController_.appFeatureMode == AppFeatureMode.lite) {
				stockCourseViews.SetActive(levelIdx_ < 1);
				customCourseViews.SetActive(false);
				createNewSessionViews.SetActive(false);
			}
			else if (appController_.appFeatureMode == AppFeatureMode.free) {
				stockCourseViews.SetActive(levelIdx_ < 1);
				customCourseViews.SetActive(false);
				createNewSessionViews.SetActive(false);
			}
			
			// In lite mode level 1 is the "buy full version" entry, which shows the ad views
			// instead of a course.
			liteVersionAdViews.SetActive(appController_.appFeatureMode == AppFeatureMode.lite && levelIdx_ == 1);
			
			// do we need edit mode?
			if (auxInhaleText != null)
				editCustomViews.SetActive(editModeEnabled_);
			else
				editCustomViews.SetActive(false);
			
			// A focus ring appears only on custom-session levels, and only on the ring whose slot
			// matches exerciseIdx_.
			for (int i = 0; i < miniPieFocusRings.Length; i++)
				miniPieFocusRings[i].SetActive(levelIdx_ >= 3 && levelIdx_ != (levels_.Count - 1) && exerciseIdx_ == i);

			// The session flag forces the primary pie and every mini pie to redraw.
			StartCoroutine(updateVisuals(UpdateVisualsDescriptor.session));
			
			easyButton.SetToggleState(diff_ == 2 ? "selected" : "unselected");
			mediumButton.SetToggleState(diff_ == 3 ? "selected" : "unselected");;
			hardButton.SetToggleState(diff_ == 4 ? "selected" : "unselected");
		}
	}
	
	/// <summary>
	/// Joins the step ratios with " : ", e.g. ratios 4, 7, 8 give "4 : 7 : 8"; an exercise with no
	/// steps gives an empty string.
	/// </summary>
	public string stringWithPattern(WorkoutExercise ex) {
		string ret = string.Empty;
		for (int i = 0; i < ex.steps.Count; i++)
			ret += (ret.Length > 0 ? " : " : string.Empty) + ex.steps[i].ratio.ToString();
		return ret;
	}
	
	public void menuWillAppear() {}
	
	/// <summary>
	/// Persists custom edits and publishes the chosen session to the application when this menu
	/// closes. Stock sessions get a display name built from level, session name and counts; the
	/// lite ad page and the "add custom session" page publish nothing.
	/// </summary>
	public void menuDidDisappear() {
		editCustomViews.SetActive(false);

		// Reload, since the level may now point at a different list than the one last edited.
		sessionList_ = sessionListFromLevel(levelIdx_);

		WorkoutSessionLibrary.sharedManager.persistCustomSessions();

		// Keeps sessionIdx_ within the list when sessions have been removed.
		if (sessionIdx_ >= sessionList_.Count)
			sessionIdx_ = (sessionList_.Count - 1);

		// Stock levels; in lite mode level 1 is the ad page, and that path publishes nothing.
		if (levelIdx_ < 3) {
			bool showingAd = appController_.appFeatureMode == AppFeatureMode.lite && levelIdx_ == 1;

			if (!showingAd) {
				// Refreshes activeLanguage_ and the level names so the display name below uses the
				// current language.
				languageDidChange(GameObject.Find("Application").GetComponent<ApplicationController>().activeLanguage);
				
				string levelName = levels_[levelIdx_];
				// Builds e.g. "Beginner - name (3 counts)", with the word for counts taken from
				// activeLanguage_.counts and the number from diff_.
				sessionList_[sessionIdx_].scratchName = levelName + " - " + sessionList_[sessionIdx_].name + " (" + diff_.ToString() + " " + activeLanguage_.counts + ")";
				GameObject.Find("Application").GetComponent<ApplicationController>().activeSession = sessionList_[sessionIdx_];
			}
		}
		else if (levelIdx_ < levels_.Count - 1) {
			// update the exercise reps in case the duration changed
			for (int i = 0; i < sessionList_[sessionIdx_].exercises.Count; i++) {
				// Repetitions = selected minutes × 60 / exercise.duration(), rounded up; e.g. 5
				// min with duration() 14 gives 300/14 = 21.4, so 22.
				float numReps = ((sessionList_[sessionIdx_].exercises[i].selectedDuration * 60) / sessionList_[sessionIdx_].exercises[i].duration());
				sessionList_[sessionIdx_].exercises[i].repetitions = (int)Mathf.Ceil(numReps);
			}
			
			GameObject.Find("Application").GetComponent<ApplicationController>().activeSession = sessionList_[sessionIdx_];
		}
	}
	
	/// <summary>
	/// Waits a frame, then draws slot idx. A slot past the session's exercises shows a default
	/// 2-and-3 exercise in the disabled skin.
	/// </summary>
	private IEnumerator updateMiniPie(int idx) {
		yield return 0;
	
		if (idx < sessionList_[sessionIdx_].exercises.Count)
			updatePieWithExercise(miniPiesMaterial_[idx], sessionList_[sessionIdx_].exercises[idx]);
		else
			updatePieWithExercise(miniPiesMaterial_[idx], WorkoutSessionLibrary.sharedManager.sessionWithHash(iTween.Hash(
						"stock", false, 
						"name", string.Empty, "scratch_name", string.Empty, 
						"inhale", 2, "exhale", 3)).exercises[0]);
		
		setSkinOnPie(idx < sessionList_[sessionIdx_].exercises.Count ? activeSkin_ : disabledPieSkin_, miniPiesMaterial_[idx]);

		// Slots up to and including Count (every existing exercise plus the next free slot) are
		// opaque, later ones faded; with 2 exercises, slots 0 to 2 get alpha 1 and slots 3 to 5
		// get 0.3.
		miniPies[idx].renderer.material.color = new Color(0.5f, 0.5f, 0.5f, idx < sessionList_[sessionIdx_].exercises.Count + 1 ? 1 : 0.3f);

		yield return 0;
	}
	
	/// <summary>
	/// Returns the ratio of the first step matching type ("inhale", "inhaleretain", "exhale" or
	/// "exhaleretain"), or -1 if none matches; the ret == -1 test stops the loop at the first
	/// match.
	/// </summary>
	private int stepRatioByType(WorkoutExercise ex, string type) {
		int ret = -1;
		
		for (int i = 0; i < ex.steps.Count && ret == -1; i++) {
			if (type == "inhale" && ex.steps[i] as InhaleActivity != null)
				ret = ex.steps[i].ratio;
			else if (type == "inhaleretain" && ex.steps[i] as InhaleRetainActivity != null)
				ret = ex.steps[i].ratio;
			else if (type == "exhale" && ex.steps[i] as ExhaleActivity != null)
				ret =ex.steps[i].ratio;
			else if (type == "exhaleretain" && ex.steps[i] as ExhaleRetainActivity != null)
				ret = ex.steps[i].ratio;
		}
		
		return ret;
	}
	
	/// <summary>
	/// Exact string search; returns the first matching index, or -1 when the value is not in the
	/// list.
	/// </summary>
	private int indexForStringInList(string str, List<string> lst) {
		int ret = -1;
		for (int i = 0; ret == -1 && i < lst.Count; i++) {
			if (lst[i] == str)
				ret = i;
		}
		return ret;
	}
	
	/// <summary>
	/// Same search as stepRatioByType, but returns the step's position, which addStep uses to
	/// insert a retain step right after its phase.
	/// </summary>
	private int stepIndexByType(WorkoutExercise ex, string type) {
		int ret = -1;
		
		for (int i = 0; i < ex.steps.Count && ret == -1; i++) {
			if (type == "inhale" && ex.steps[i] as InhaleActivity != null)
				ret = i;
			else if (type == "inhaleretain" && ex.steps[i] as InhaleRetainActivity != null)
				ret = i;
			else if (type == "exhale" && ex.steps[i] as ExhaleActivity != null)
				ret = i;
			else if (type == "exhaleretain" && ex.steps[i] as ExhaleRetainActivity != null)
				ret = i;
		}
		
		return ret;
	}

	/// <summary>
	/// Each phase's share of exercise.duration(). Inhale 2.5 s and exhale 3.75 s with duration()
	/// 6.25 give (0.4, 0, 0.6, 0). Missing phases stay 0; a null exercise leaves the material
	/// unchanged.
	/// </summary>
	private void updatePieWithExercise(Material pie, WorkoutExercise exercise) {
		if (exercise != null) {
			float inhalePercent = 0, inhaleRetainPercent = 0, exhalePercent = 0, exhaleRetainPercent = 0;
			float duration = exercise.duration();
			foreach(WorkoutStep step in exercise.steps) {
					if (step as InhaleActivity != null)
						inhalePercent = step.duration / duration;
					else if (step as InhaleRetainActivity != null)
						inhaleRetainPercent= step.duration / duration;
					else if (step as ExhaleActivity != null)
						exhalePercent= step.duration / duration;
					else if (step as ExhaleRetainActivity != null)
						exhaleRetainPercent= step.duration / duration;
			}
			
			pie.SetVector("_Percents", new Vector4(inhalePercent, inhaleRetainPercent, exhalePercent, exhaleRetainPercent));
		}
	}

	/// <summary>
	/// Redraws the panel one frame after it is started. Labels and view groups are always
	/// rewritten; the descriptor flags decide only which pies are redrawn.
	/// </summary>
	private IEnumerator updateVisuals(UpdateVisualsDescriptor updateDesc) {
		yield return 0;
		
		// Out-of-range indices fall back to 0, for instance a saved level past the end of a
		// shorter levels_ list.
		levelIdx_ = (levelIdx_ < 0 || levelIdx_ > levels_.Count - 1 ? 0 : levelIdx_);
		durationIdx_ = (durationIdx_ < 0 || durationIdx_ > durations_.Count - 1 ? 0 : durationIdx_);

		levelLabel.Text = levels_[levelIdx_];
		commonViews.SetActive(levelIdx_ < (levels_.Count - 1) || levels_.Count == 1);
		
		// often times will always be this way, but it gives us flexibility
		if (appController_.appFeatureMode == AppFeatureMode.full) {
			stockCourseViews.SetActive(levelIdx_ < 3);
			customCourseViews.SetActive(levelIdx_ >= 3 && levelIdx_ < (levels_.Count - 1));
			createNewSessionViews.SetActive(levelIdx_ == (levels_.Count - 1) && !(levels_.Count == 1));
		}
		else if (appController_.appFeatureMode == AppFeatureMode.lite) {
			stockCourseViews.SetActive(levelIdx_ < 1);
			customCourseViews.SetActive(false);
			createNewSessionViews.SetActive(false);
		}
		else if (appController_.appFeatureMode == AppFeatureMode.free) {
			stockCourseViews.SetActive(levelIdx_ < 1);
			customCourseViews.SetActive(false);
			createNewSessionViews.SetActive(false);
		}

		// do we need edit mode?
		if (auxInhaleText != null)
			editCustomViews.SetActive(editModeEnabled_);
		else
			editCustomViews.SetActive(false);

		// Keeps sessionIdx_ inside the current list before it is used to index sessionList_.
		if (sessionIdx_ >= sessionList_.Count)
			sessionIdx_ = (sessionList_.Count - 1);
		
		
		int ratio = 0;
		
		// Stock levels display ratio × diff_, e.g. ratio 2 on medium (3) shows "6"; a missing
		// phase shows "-".
		if (levelIdx_ < 3) {
			durationLabel.Text = durations_[durationIdx_] + " " + activeLanguage_.minutes;
			
			ratio = stepRatioByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "inhale");
			stockInhaleCountLabel.Text = (ratio == -1 ? "-" : (ratio * diff_).ToString());
			ratio = stepRatioByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "inhaleretain");
			stockInhaleRetainCountLabel.Text = (ratio == -1 ? "-" : (ratio * diff_).ToString());
			ratio = stepRatioByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "exhale");
			stockExhaleCountLabel.Text = (ratio == -1 ? "-" : (ratio * diff_).ToString());
			ratio = stepRatioByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "exhaleretain");
			stockExhaleRetainCountLabel.Text = (ratio == -1 ? "-" : (ratio * diff_).ToString());
			
			// Stock arrows move between sessions, so they disable at the first and last session.
			enableUIButtonAtGameObject(pieLeftArrow, sessionIdx_ > 0);
			enableUIButtonAtGameObject(pieRightArrow, sessionIdx_ < sessionList_.Count - 1);
			
			if (freeVersionDurationLabel != null)			
				freeVersionDurationLabel.gameObject.SetActive(appController_.appFeatureMode == AppFeatureMode.free || (appController_.appFeatureMode == AppFeatureMode.lite && levelIdx_ == 0));
			
			// The duration selector appears only in full mode, since free and lite have a single
			// fixed length.
			stockDurationSelector.SetActive(appController_.appFeatureMode == AppFeatureMode.free || appController_.appFeatureMode == AppFeatureMode.lite ? false : true);
		}
		else if (levelIdx_ < levels_.Count - 1) {
			ratio = stepRatioByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "inhale");
			stockInhaleCountLabel.Text = (ratio == -1 ? "-" : ratio.ToString());
			customInhaleCountLabel.Text = (ratio == -1 ? "-" : ratio.ToString());
			ratio = stepRatioByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "inhaleretain");
			stockInhaleRetainCountLabel.Text = (ratio == -1 ? "-" : ratio.ToString());
			customInhaleRetainCountLabel.Text = (ratio == -1 ? "-" : ratio.ToString());
			ratio = stepRatioByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "exhale");
			stockExhaleCountLabel.Text = (ratio == -1 ? "-" : ratio.ToString());
			customExhaleCountLabel.Text = (ratio == -1 ? "-" : ratio.ToString());
			ratio = stepRatioByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "exhaleretain");
			stockExhaleRetainCountLabel.Text = (ratio == -1 ? "-" : ratio.ToString());
			customExhaleRetainCountLabel.Text = (ratio == -1 ? "-" : ratio.ToString());
			int durIdx = indexForStringInList(sessionList_[sessionIdx_].exercises[exerciseIdx_].selectedDuration.ToString(), customDurations_);
			// Appends "s" above one minute: "1 min", "2 mins".
			customDurationLabel.Text = customDurations_[durIdx] + " min" + (int.Parse(customDurations_[durIdx]) > 1 ? "s" : string.Empty);
			int pauseIdx = indexForStringInList(sessionList_[sessionIdx_].exercises[exerciseIdx_].pauseDuration.ToString(), customPauseDurations_);
			customPauseLabel.Text = customPauseDurations_[pauseIdx] + " sec";
			
			enableUIButtonAtGameObject(pieLeftArrow, exerciseIdx_ > 0);
			// Custom arrows move between exercise slots 0 to 5.
			enableUIButtonAtGameObject(pieRightArrow, exerciseIdx_ < 5);
			
			// Outside edit mode the focus ring follows the current exercise.
			if (editModeEnabled_ == false) {
				for (int i = 0; i < miniPieFocusRings.Length; i++)
					miniPieFocusRings[i].SetActive(exerciseIdx_ == i);
			}
		}

		liteVersionAdViews.SetActive(appController_.appFeatureMode == AppFeatureMode.lite && levelIdx_ == 1);

		if (freeVersionLevelLabel != null)
			freeVersionLevelLabel.gameObject.SetActive(appController_.appFeatureMode == AppFeatureMode.free ? true : false);

		levelSelector.SetActive(appController_.appFeatureMode == AppFeatureMode.free ? false : true);

		// The add-session page has no session to draw, so the step recomputation and pie drawing
		// are skipped there.
		if (levelIdx_ < levels_.Count - 1 || levels_.Count == 1) {
			// Must run before the pies are drawn, because it rewrites the step durations that
			// updatePieWithExercise reads.
			propogateExerciseChange();
			
			// Duration and difficulty alone skip this redraw: stock durations all scale by the
			// same diff_, so the slice proportions do not change.
			if ((updateDesc & UpdateVisualsDescriptor.session) == UpdateVisualsDescriptor.session ||
				(updateDesc & UpdateVisualsDescriptor.exercise) == UpdateVisualsDescriptor.exercise ||
				(updateDesc & UpdateVisualsDescriptor.pie) == UpdateVisualsDescriptor.pie)
				updatePieWithExercise(primaryPieMaterial_, sessionList_[sessionIdx_].exercises[exerciseIdx_]);
			
			// In edit mode the edit pie is redrawn on every update; otherwise custom levels redraw
			// mini pies instead.
			if (editModeEnabled_) {
				updatePieWithExercise(customEditPieMaterial_, sessionList_[sessionIdx_].exercises[exerciseIdx_]);
			}
			else if (levelIdx_ >= 3 && levelIdx_ < (levels_.Count - 1)) {
				// Session and exercise changes redraw every mini pie; a pie-only change redraws
				// just the focused slot.
				for (int i = 0; i < miniPies.Length; i++) {
					if ((updateDesc & UpdateVisualsDescriptor.session) == UpdateVisualsDescriptor.session ||
						(updateDesc & UpdateVisualsDescriptor.exercise) == UpdateVisualsDescriptor.exercise ||
						((updateDesc & UpdateVisualsDescriptor.pie) == UpdateVisualsDescriptor.pie && exerciseIdx_ == i))
						StartCoroutine(updateMiniPie(i));
				}
			}
		}
		
		yield return 0;
	}
	
	/// <summary>
	/// Levels 0, 1 and 2 map to the three stock lists; any level 3 or above returns the whole
	/// custom list, with the session chosen by sessionIdx_. A negative level yields null.
	/// </summary>
	private List<WorkoutSession> sessionListFromLevel(int level) {
		List<WorkoutSession>	s = null;
		if (level == 0)
			s = WorkoutSessionLibrary.sharedManager.stockBeginnerSessions();
		else if (level == 1)
			s = WorkoutSessionLibrary.sharedManager.stockIntermediateSessions();
		else if (level == 2)
			s = WorkoutSessionLibrary.sharedManager.stockAdvancedSessions();
		else if (level >= 3)
			s = WorkoutSessionLibrary.sharedManager.customSessions();
		
		return s;
	}
	
	/// <summary>
	/// Recomputes the current exercise's step durations from their ratios, shows breaths per
	/// minute, and for stock levels sets repetitions from the chosen length.
	/// </summary>
	public void propogateExerciseChange() {
		if (sessionIdx_ < sessionList_.Count && sessionList_[sessionIdx_].exercises.Count > 0) {
			for (int i = 0; i < sessionList_[sessionIdx_].exercises[exerciseIdx_].steps.Count; i++) {
				// Stock: duration = ratio × 1.25 × diff_, e.g. ratio 2 on medium gives 7.5 s.
				// Custom: ratio × 1.25, and counts ends up holding the ratio of the last step
				// visited.
				if (levelIdx_ < 3) {
					sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[i].duration = 
						sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[i].ratio * (1.25f * diff_);
					sessionList_[sessionIdx_].counts = diff_;
				}
				else {
					sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[i].duration = 
						sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[i].ratio * 1.25f;
					sessionList_[sessionIdx_].counts = sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[i].ratio;
				}
			}
			
			// Adds 0.5 s per step to the cycle time; steps of 2.5 s and 3.75 s give 60 / (6.25 +
			// 1.0) ≈ 8.28, shown as "8.28" by the "F" format.
			float bpm = 60 / (sessionList_[sessionIdx_].exercises[exerciseIdx_].duration() + (0.5f * sessionList_[sessionIdx_].exercises[exerciseIdx_].steps.Count));
			bpmLabel.Text = bpm.ToString("F") + " " + activeLanguage_.breathsPerMin;
			if (auxInhaleText != null)
				customBpmLabel.Text = bpm.ToString("F") + " " + activeLanguage_.breathsPerMin;
			
			// The session's scratch name becomes the visible level label; menuDidDisappear
			// overwrites it for stock sessions.
			sessionList_[sessionIdx_].scratchName = levelLabel.Text;
			
			// Stock repetitions are truncated rather than rounded up; e.g. 10 minutes with
			// duration() 18.75 gives 600 / 18.75 = 32.
			if (levelIdx_ < 3)
				sessionList_[sessionIdx_].exercises[exerciseIdx_].repetitions = (int)(float.Parse(durations_[durationIdx_]) * 60 / sessionList_[sessionIdx_].exercises[exerciseIdx_].duration());
		}
	}
	/// <summary>
	/// Remembers the label on press and throbs it on release only when the text differs.
	/// </summary>
	private void bpmSliderDelegate(ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) {
			bpmBeforeChange_ = bpmLabel.Text;
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) {
			if (bpmLabel.Text != bpmBeforeChange_) {
				StartCoroutine(throbBreathsPerMin());
			}
		}
	}
	
	/// <summary>
	/// Inserts a retain step directly after its inhale or exhale step, with duration ratio × 1.25.
	/// If the base phase is missing nothing is inserted; the result is true either way.
	/// </summary>
	private bool addStep(string type, int ratio) {
		int	loc;
		if (type == "inhaleretain") {
			if ((loc = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "inhale")) != -1)
				sessionList_[sessionIdx_].exercises[exerciseIdx_].steps.Insert(loc + 1, new InhaleRetainActivity("inhaleretain", ratio * 1.25f, ratio));
		}
		else 	if (type == "exhaleretain") {
			if ((loc = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "exhale")) != -1)
				sessionList_[sessionIdx_].exercises[exerciseIdx_].steps.Insert(loc + 1, new ExhaleRetainActivity("exhaleretain", ratio * 1.25f, ratio));
		}
		
		return true;
	}
	
	/// <summary>
	/// Removes the first step of the given type; the loc test ends the loop once a step is removed.
	/// Returns whether anything was found.
	/// </summary>
	private bool removeStep(string type) {
		int loc = -1;

		for (int i = 0; loc == -1 && i < sessionList_[sessionIdx_].exercises[exerciseIdx_].steps.Count; i++) {
			if (type == "inhale" && sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[i] as InhaleActivity != null)
				loc = i;
			else if (type == "inhaleretain" && sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[i] as InhaleRetainActivity != null)
				loc = i;
			else if (type == "exhale" && sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[i] as ExhaleActivity != null)
				loc = i;
			else if (type == "exhaleretain" && sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[i] as ExhaleRetainActivity != null)
				loc = i;
			
			if (loc != -1)
				sessionList_[sessionIdx_].exercises[exerciseIdx_].steps.RemoveAt(loc);
		}
		
		return loc != -1;
	}
	
	/// <summary>
	/// Wraps from level 0 to the last entry.
	/// </summary>
	private void didSelectLevelLeft() {
		levelIdx_ = (levelIdx_ - 1 < 0 ? levels_.Count - 1 : levelIdx_ - 1);
		
		sessionList_ = sessionListFromLevel(levelIdx_);

		// A custom level n selects custom session n - 3; stock levels and the add page start at
		// session 0. For example, level 4 selects session 1.
		sessionIdx_ = levelIdx_ > 2 && levelIdx_ != (levels_.Count - 1) ? levelIdx_ - 3 : 0;
		exerciseIdx_ = 0;
		
		// Saves the new level and session through ApplicationController.
		GameObject.Find("Application").GetComponent<ApplicationController>().workoutLevelDidChange(levelIdx_);
		GameObject.Find("Application").GetComponent<ApplicationController>().workoutPattern_CourseDidChange(sessionIdx_);
		
		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.session));
	}
	
	/// <summary>
	/// Wraps from the last entry back to level 0, with the same level-to-session mapping as
	/// didSelectLevelLeft.
	/// </summary>
	private void didSelectLevelRight() {
		levelIdx_ = (levelIdx_ + 1 > levels_.Count - 1 ? 0 : levelIdx_ + 1);
	
		sessionIdx_ = levelIdx_ > 2 && levelIdx_ != (levels_.Count - 1) ? levelIdx_ - 3 : 0;
		sessionList_ = sessionListFromLevel(levelIdx_);
		exerciseIdx_ = 0;
		
		GameObject.Find("Application").GetComponent<ApplicationController>().workoutLevelDidChange(levelIdx_);
		GameObject.Find("Application").GetComponent<ApplicationController>().workoutPattern_CourseDidChange(sessionIdx_);
		
		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.session));
	}
	
	/// <summary>
	/// Turns off the button component and halves its alpha, so disabled arrows look dimmed.
	/// </summary>
	private void enableUIButtonAtGameObject(UIButton obj, bool enable) {
		obj.enabled = enable;
		obj.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, enable ? 1 : 0.5f);
	}
	
	/// <summary>
	/// Appends the first exercise of a freshly built session with inhale 2 and exhale 3, the same
	/// defaults updateMiniPie shows for empty slots.
	/// </summary>
	private void addNewCustomPie() {
		sessionList_[sessionIdx_].exercises.Add(WorkoutSessionLibrary.sharedManager.sessionWithHash(iTween.Hash(
				"stock", false, 
				"name", string.Empty, "scratch_name", string.Empty, 
				"inhale", 2, "exhale", 3)).exercises[0]);
	}
	
	/// <summary>
	/// Stock levels step to the previous session; custom levels step to the previous exercise. Both
	/// stop at 0 instead of wrapping.
	/// </summary>
	private void didSelectPieLeft() {
		if (levelIdx_ < 3)
			sessionIdx_ = (sessionIdx_ - 1 < 0 ? 0 : sessionIdx_ - 1);
		else {
			exerciseIdx_ = (exerciseIdx_ - 1 < 0 ? 0 : exerciseIdx_ - 1);

			if (exerciseIdx_ > sessionList_[sessionIdx_].exercises.Count - 1)
				addNewCustomPie();
		}

		GameObject.Find("Application").GetComponent<ApplicationController>().workoutPattern_CourseDidChange(sessionIdx_);
		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.exercise));
	}
	
	/// <summary>
	/// Stock levels stop at the last session. On custom levels, moving past slot 5 jumps to the
	/// last exercise, and stepping one slot past the exercises appends a default one; e.g. 3
	/// exercises at index 2 go to 3 and a fourth is added.
	/// </summary>
	private void didSelectPieRight() {
		if (levelIdx_ < 3)
			sessionIdx_ = (sessionIdx_ + 1 > sessionList_.Count - 1 ? sessionList_.Count - 1 : sessionIdx_ + 1);
		else {
			exerciseIdx_ = (exerciseIdx_ + 1 > 5 ? sessionList_[sessionIdx_].exercises.Count - 1 : exerciseIdx_ + 1);

			if (exerciseIdx_ > sessionList_[sessionIdx_].exercises.Count - 1)
				addNewCustomPie();
		}
		
		GameObject.Find("Application").GetComponent<ApplicationController>().workoutPattern_CourseDidChange(sessionIdx_);
		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.exercise));
	}
	
	/// <summary>
	/// Wraps through durations_ and saves the new index.
	/// </summary>
	private void didSelectDurationLeft() {
		durationIdx_ = (durationIdx_ - 1 < 0 ? durations_.Count - 1 : durationIdx_ - 1);
		
		GameObject.Find("Application").GetComponent<ApplicationController>().workoutDuration_CourseDidChange(durationIdx_);
		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.duration));
	}
	
	/// <summary>
	/// Wraps from the longest length back to the first.
	/// </summary>
	private void didSelectDurationRight() {
		durationIdx_ = (durationIdx_ + 1 > durations_.Count - 1 ? 0 : durationIdx_ + 1);
		
		GameObject.Find("Application").GetComponent<ApplicationController>().workoutDuration_CourseDidChange(durationIdx_);
		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.duration));
	}
	
	private void didSelectClearCustomPie() {
		// Deleting the last exercise deletes the whole custom session and its level entry, then
		// steps back one level, to that level's session, and persists right away.
		sessionList_[sessionIdx_].exercises.RemoveAt(exerciseIdx_);

		// Pulls the index back after a removal; e.g. removing the third of three exercises at
		// index 2 leaves index 1.
		if (exerciseIdx_ > (sessionList_[sessionIdx_].exercises.Count - 1))
			exerciseIdx_ = sessionList_[sessionIdx_].exercises.Count - 1;

		if (sessionList_[sessionIdx_].exercises.Count == 0) {
			sessionList_.RemoveAt(sessionIdx_);
			exerciseIdx_ = 0;
			// Removing the level entry along with the session keeps level indices aligned with
			// session positions (level - 3).
			levels_.RemoveAt(levelIdx_);
			levelIdx_--;
			sessionIdx_ = levelIdx_ > 2 ? levelIdx_ - 3 : 0;
			sessionList_ = sessionListFromLevel(levelIdx_);
			GameObject.Find("Application").GetComponent<ApplicationController>().workoutLevelDidChange(levelIdx_);
			GameObject.Find("Application").GetComponent<ApplicationController>().workoutPattern_CourseDidChange(sessionIdx_);

			WorkoutSessionLibrary.sharedManager.persistCustomSessions();
		}
		
		editModeEnabled_ = false;
		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.session));
	}
	
	/// <summary>
	/// Reads the current index from the exercise's own value and steps back, wrapping from "1" to
	/// "30".
	/// </summary>
	private void didSelectCustomDurationLeft() {
		customDurationIdx_ = indexForStringInList(sessionList_[sessionIdx_].exercises[exerciseIdx_].selectedDuration.ToString(), customDurations_);
		customDurationIdx_ = (customDurationIdx_ - 1 < 0 ? customDurations_.Count - 1 : customDurationIdx_ - 1);
		
		// for repetitions, we'll recalc at menuDidDisappear, but do it anyway here so the correct value is reflected in duration label
		float numReps = ((float.Parse(customDurations_[customDurationIdx_]) * 60) / sessionList_[sessionIdx_].exercises[exerciseIdx_].duration());
		sessionList_[sessionIdx_].exercises[exerciseIdx_].repetitions = (int)Mathf.Ceil(numReps);
		sessionList_[sessionIdx_].exercises[exerciseIdx_].selectedDuration = float.Parse(customDurations_[customDurationIdx_]);

		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.duration));
	}
	
	/// <summary>
	/// Steps forward, wrapping from "30" to "1", and recomputes repetitions the same way.
	/// </summary>
	private void didSelectCustomDurationRight() {
		customDurationIdx_ = indexForStringInList(sessionList_[sessionIdx_].exercises[exerciseIdx_].selectedDuration.ToString(), customDurations_);
		customDurationIdx_ = (customDurationIdx_ + 1 > customDurations_.Count - 1 ? 0 : customDurationIdx_ + 1);

		// for repetitions, we'll recalc at menuDidDisappear, but do it anyway here so the correct value is reflected in duration label
		float numReps = ((float.Parse(customDurations_[customDurationIdx_]) * 60) / sessionList_[sessionIdx_].exercises[exerciseIdx_].duration());
		sessionList_[sessionIdx_].exercises[exerciseIdx_].repetitions = (int)Mathf.Ceil(numReps);
		sessionList_[sessionIdx_].exercises[exerciseIdx_].selectedDuration = float.Parse(customDurations_[customDurationIdx_]);

		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.duration));
	}

	/// <summary>
	/// Steps the pause back through 0 to 120 seconds, wrapping from 0 to 120.
	/// </summary>
	private void didSelectCustomPauseLeft() {
		customPauseDurationIdx_ = indexForStringInList(sessionList_[sessionIdx_].exercises[exerciseIdx_].pauseDuration.ToString(), customPauseDurations_);
		customPauseDurationIdx_ = (customPauseDurationIdx_ - 1 < 0 ? customPauseDurations_.Count - 1 : customPauseDurationIdx_ - 1);
		
		sessionList_[sessionIdx_].exercises[exerciseIdx_].pauseDuration = float.Parse(customPauseDurations_[customPauseDurationIdx_]);
		
		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.duration));
	}
	
	/// <summary>
	/// Steps the pause forward, wrapping from 120 back to 0.
	/// </summary>
	private void didSelectCustomPauseRight() {
		customPauseDurationIdx_ = indexForStringInList(sessionList_[sessionIdx_].exercises[exerciseIdx_].pauseDuration.ToString(), customPauseDurations_);
		customPauseDurationIdx_ = (customPauseDurationIdx_+ 1 > customPauseDurations_.Count - 1 ? 0 : customPauseDurationIdx_ + 1);
		
		sessionList_[sessionIdx_].exercises[exerciseIdx_].pauseDuration = float.Parse(customPauseDurations_[customPauseDurationIdx_]);

		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.duration));
	}
	
	/// <summary>
	/// Raises the inhale ratio one step through inhaleCounts_, stopping at 60 rather than wrapping.
	/// </summary>
	private void didSelectCustomInhalePlus() {
		int loc = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "inhale");
		int idx = indexForStringInList(sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[loc].ratio.ToString(), inhaleCounts_);
		
		idx = (idx + 1 > inhaleCounts_.Count - 1 ? inhaleCounts_.Count - 1 : idx + 1);
		sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[loc].ratio = int.Parse(inhaleCounts_[idx]);
		
		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.pie));
	}
	
	/// <summary>
	/// Lowers the inhale ratio, stopping at 2.
	/// </summary>
	private void didSelectCustomInhaleMinus() {
		int loc = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "inhale");
		int idx = indexForStringInList(sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[loc].ratio.ToString(), inhaleCounts_);
		
		idx = (idx - 1 < 0 ? 0 : idx - 1);
		sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[loc].ratio = int.Parse(inhaleCounts_[idx]);
		
		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.pie));
	}
	
	/// <summary>
	/// If there is no retain step yet, one is added with ratio 0 and idx stays 0, so the first
	/// press yields ratio 1. Stops at 60.
	/// </summary>
	private void didSelectCustomInhaleRetainPlus() {
		int idx = 0;

		int loc = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "inhaleretain");
		if (loc == -1) {
			addStep("inhaleretain", 0);
			loc = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "inhaleretain");
		}
		else {
			idx = indexForStringInList(sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[loc].ratio.ToString(), inhaleRetainCounts_);
		}
		
		idx = (idx + 1 > inhaleRetainCounts_.Count - 1 ? inhaleRetainCounts_.Count - 1 : idx + 1);
		
		// Index 0 is the "-" entry, so reaching it removes the retain step instead of storing
		// ratio 0.
		if (idx == 0) {
			removeStep("inhaleretain");
		}
		else
			sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[loc].ratio = (idx == 0 ? 0 : int.Parse(inhaleRetainCounts_[idx]));
		
		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.pie));
	}
	
	/// <summary>
	/// Going down from ratio 1 reaches index 0 and removes the step. When no step exists, one is
	/// added and then removed again, leaving the exercise unchanged.
	/// </summary>
	private void didSelectCustomInhaleRetainMinus() {
		int idx = 0;

		int loc = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "inhaleretain");
		if (loc == -1) {
			addStep("inhaleretain", 0);
			loc = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "inhaleretain");
		}
		else {
			idx = indexForStringInList(sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[loc].ratio.ToString(), inhaleRetainCounts_);
		}
		
		idx = (idx - 1 < 0 ? 0 : idx - 1);
		
		if (idx == 0) {
			removeStep("inhaleretain");
		}
		else
			sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[loc].ratio = (idx == 0 ? 0 : int.Parse(inhaleRetainCounts_[idx]));
		
		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.pie));
	}
	
	/// <summary>
	/// inhaleCounts_ and exhaleCounts_ both hold 59 entries, so the upper limit here is the same
	/// index either way.
	/// </summary>
	private void didSelectCustomExhalePlus() {
		int loc = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "exhale");
		int idx = indexForStringInList(sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[loc].ratio.ToString(), exhaleCounts_);
		
		idx = (idx + 1 > inhaleCounts_.Count - 1 ? inhaleCounts_.Count - 1 : idx + 1);
		sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[loc].ratio = int.Parse(exhaleCounts_[idx]);
		
		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.pie));
	}
	
	/// <summary>
	/// Lowers the exhale ratio, stopping at 2.
	/// </summary>
	private void didSelectCustomExhaleMinus() {
		int loc = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "exhale");
		int idx = indexForStringInList(sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[loc].ratio.ToString(), exhaleCounts_);
		
		idx = (idx - 1 < 0 ? 0 : idx - 1);
		sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[loc].ratio = int.Parse(exhaleCounts_[idx]);
		
		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.pie));
	}
	
	/// <summary>
	/// Same add-or-step logic as the inhale retain handlers, applied to the exhale retain step.
	/// </summary>
	private void didSelectCustomExhaleRetainPlus() {
		int idx = 0;

		int loc = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "exhaleretain");
		if (loc == -1) {
			addStep("exhaleretain", 0);
			loc = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "exhaleretain");
		}
		else {
			idx = indexForStringInList(sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[loc].ratio.ToString(), exhaleRetainCounts_);
		}
		
		idx = (idx + 1 > exhaleRetainCounts_.Count - 1 ? exhaleRetainCounts_.Count - 1 : idx + 1);
		
		if (idx == 0) {
			removeStep("exhaleretain");
		}
		else
			sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[loc].ratio = (idx == 0 ? 0 : int.Parse(exhaleRetainCounts_[idx]));
		
		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.pie));
	}
	
	/// <summary>
	/// Lowering from ratio 1, or pressing with no step, leaves the exercise without an exhale
	/// retain step.
	/// </summary>
	private void didSelectCustomExhaleRetainMinus() {
		int idx = 0;
		
		int loc = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "exhaleretain");
		if (loc == -1) {
			addStep("exhaleretain", 0);
			loc = stepIndexByType(sessionList_[sessionIdx_].exercises[exerciseIdx_], "exhaleretain");
		}
		else {
			idx = indexForStringInList(sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[loc].ratio.ToString(), exhaleRetainCounts_);
		}
		
		idx = (idx - 1 < 0 ? 0 : idx - 1);
		
		if (idx == 0) {
			removeStep("exhaleretain");
		}
		else
			sessionList_[sessionIdx_].exercises[exerciseIdx_].steps[loc].ratio = (idx == 0 ? 0 : int.Parse(exhaleRetainCounts_[idx]));

		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.pie));
	}
	
	/// <summary>
	/// Acts only on the final add page. An empty name becomes "My Session".
	/// </summary>
	private void didSelectCreateSession() {
		if (levelIdx_ == levels_.Count - 1) {
			string name = customSessionNameEntryField.Text;
			if (name.Length == 0)
				name = "My Session";
	
			WorkoutSession ws = WorkoutSessionLibrary.sharedManager.createNewSession(name);
			// The name is inserted at the current index, ahead of the add entry, so levelIdx_ now
			// points at the new session and the add page moves one place later.
			levels_.Insert(levelIdx_, ws.name);
			sessionList_ = sessionListFromLevel(levelIdx_);
			// Uses the same level-to-session mapping as the level handlers.
			sessionIdx_ = levelIdx_ - 3;
			exerciseIdx_ = 0;
			
			// Clears the name field for the next session.
			customSessionNameTextField.Text = string.Empty;
			
			StartCoroutine(updateVisuals(UpdateVisualsDescriptor.session));
		}
	}
	
	/// <summary>
	/// Edit mode shows the edit views and edit pie; the full redraw applies that.
	/// </summary>
	private void didSelectEditCustomPie() {		
		editModeEnabled_ = true;
		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.all));
	}
	
	private void didSelectDoneEditing() {
		editModeEnabled_ = false;
		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.all));
	}
	
	private void didSelectEditSession() {
	}
	
	/// <summary>
	/// Scales the label back to normal size; throbBreathsPerMin names this method by string as its
	/// completion callback, so renaming it breaks that link.
	/// </summary>
	private void throbDidComplete() {
		iTween.ScaleTo(bpmLabel.gameObject, iTween.Hash("time", 0.2f, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.linear, "scale", new Vector3(1, 1, 1)));
	}
	
	/// <summary>
	/// Grows the label to 1.2× over 0.2 s, then throbDidComplete shrinks it back, giving a short
	/// pulse.
	/// </summary>
	private IEnumerator throbBreathsPerMin() {
		iTween.ScaleTo(bpmLabel.gameObject, iTween.Hash("time", 0.2f, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.linear, "scale", new Vector3(1.2f, 1.2f, 1.2f),
			"oncompletetarget", gameObject, "oncomplete", "throbDidComplete"));
		yield return 0;
	}

	/// <summary>
	/// Easy is 2 counts, saved as timing 0; the throb signals the changed breaths-per-minute
	/// figure.
	/// </summary>
	private void didSelectEasy() {
		diff_ = 2;

		easyButton.SetToggleState("selected");
		mediumButton.SetToggleState("unselected");;
		hardButton.SetToggleState("unselected");

		GameObject.Find("Application").GetComponent<ApplicationController>().workoutTiming_CourseDidChange(diff_ - 2);
		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.difficulty));
		StartCoroutine(throbBreathsPerMin());
	}
	
	/// <summary>
	/// Medium is 3 counts, saved as timing 1.
	/// </summary>
	private void didSelectMedium() {
		diff_ = 3;
		
		easyButton.SetToggleState("unselected");
		mediumButton.SetToggleState("selected");;
		hardButton.SetToggleState("unselected");

		GameObject.Find("Application").GetComponent<ApplicationController>().workoutTiming_CourseDidChange(diff_ - 2);
		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.difficulty));
		StartCoroutine(throbBreathsPerMin());
	}
	
	/// <summary>
	/// Hard is 4 counts, saved as timing 2.
	/// </summary>
	private void didSelectHard() {
		diff_ = 4;

		easyButton.SetToggleState("unselected");
		mediumButton.SetToggleState("unselected");;
		hardButton.SetToggleState("selected");

		GameObject.Find("Application").GetComponent<ApplicationController>().workoutTiming_CourseDidChange(diff_ - 2);
		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.difficulty));
		StartCoroutine(throbBreathsPerMin());
	}
	
	private void easyHardSliderDidChange() {
	
	}
	
	private void didSelectMiniPie1() {
		exerciseIdx_ = 0;
		
		StartCoroutine(updateVisuals(UpdateVisualsDescriptor.pie));
	}
	
	/// <summary>
	/// A slot is accepted only if it holds an exercise or is the next free slot; the next free slot
	/// gets a default exercise appended. With 2 exercises, pie 3 adds one and pie 4 is ignored.
	/// </summary>
	private void didSelectMiniPie2() {
		int cnt = sessionList_[sessionIdx_].exercises.Count;
		
		if ((cnt + 1) > 1) {
			if (cnt < 2)
				addNewCustomPie();
			
			exerciseIdx_ = 1;
			StartCoroutine(updateVisuals(UpdateVisualsDescriptor.pie));
		}
	}
	
	/// <summary>
	/// Slot index 2: needs at least 2 exercises, and appends one when exactly 2 exist.
	/// </summary>
	private void didSelectMiniPie3() {
		int cnt = sessionList_[sessionIdx_].exercises.Count;
		
		if ((cnt + 1) > 2) {
			if (cnt < 3)
				addNewCustomPie();
			
			exerciseIdx_ = 2;
			StartCoroutine(updateVisuals(UpdateVisualsDescriptor.pie));
		}
	}
	
	/// <summary>
	/// Slot index 3: needs at least 3 exercises, and appends one when exactly 3 exist.
	/// </summary>
	private void didSelectMiniPie4() {
		int cnt = sessionList_[sessionIdx_].exercises.Count;
		
		if ((cnt + 1) > 3) {
			if (cnt < 4)
				addNewCustomPie();
			
			exerciseIdx_ = 3;
			StartCoroutine(updateVisuals(UpdateVisualsDescriptor.pie));
		}
	}
	
	/// <summary>
	/// Slot index 4: needs at least 4 exercises, and appends one when exactly 4 exist.
	/// </summary>
	private void didSelectMiniPie5() {
		int cnt = sessionList_[sessionIdx_].exercises.Count;
		
		if ((cnt + 1) > 4) {
			if (cnt < 5)
				addNewCustomPie();
			
			exerciseIdx_ = 4;
			StartCoroutine(updateVisuals(UpdateVisualsDescriptor.pie));
		}
	}
	
	/// <summary>
	/// Slot index 5, the last slot the arrows reach: needs at least 5 exercises.
	/// </summary>
	private void didSelectMiniPie6() {
		int cnt = sessionList_[sessionIdx_].exercises.Count;
		
		if ((cnt + 1) > 5) {
			if (cnt < 6)
				addNewCustomPie();
			
			exerciseIdx_ = 5;
			StartCoroutine(updateVisuals(UpdateVisualsDescriptor.pie));
		}
	}
	
	/// <summary>
	/// Opens a fixed external web address through Application.OpenURL.
	/// </summary>
	private void didSelectLiteAd() {
		Application.OpenURL("http://vendor.example/c5t3");
	}

}
