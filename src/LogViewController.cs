/*
 * Shows logged practice durations as a grid of lotus buttons; each button is visible only when its
 * exercise and count have a logged duration, and its material reflects the duration band. Each
 * time it appears, it picks the traditional chart when breathingCourse is "2" and the other chart
 * otherwise, then loads the local log through WorkoutLog.getLogData and redraws. On the web player
 * it also requests the server log, which webLogRequestDidComplete reshapes into the same
 * "exercise-count" keyed object before redrawing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class LogViewController : MonoBehaviour {

	public SpriteText countsText;
	public SpriteText timeSpentText;
	public SpriteText atEachLevelText;
	
	public Material[] materials;
	
	public UIButton[] traditionalLotus;
	public UIButton[] seltadexLotus;

	public GameObject traditionalChart;
	public GameObject seltadexChart;
	
	UIButton[] currentLotus_;
	JsonData log_;
	
	/// <summary>
	/// Subscribes to the shared language event, then applies the current language once.
	/// </summary>
	public void Start() {
		ApplicationController.updateLanguageForPanels += languageDidChange;
		languageDidChange( ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage );
	}

	/// <summary>
	/// Reads the key "ex-count", so ex 1 with count 3 reads "1-3". Any exception while reading,
	/// such as an absent key, yields 0, which hides that lotus.
	/// </summary>
	int getDurationForExerciseAndCount(JsonData log, int ex, int count)
	{
		int dur = 0;
		
		try{
			dur = (int)log[ex +"-"+ count];
		}catch(System.Exception)
		{
		}
		
		return dur;
	}
	
	public void menuWillAppear()
	{
		if(UserOptionsManager.sharedManager.breathingCourse == "2")
		{
			seltadexChart.SetActive(false);
			traditionalChart.SetActive(true);
			currentLotus_ = traditionalLotus;
		}else{
			seltadexChart.SetActive(true);
			traditionalChart.SetActive(false);
			currentLotus_ = seltadexLotus;
		}

		StartCoroutine( updateVisual() );
		
	}
	
	public void panelDidBecomeActive( UIPanel panel)
	{
		if(UserOptionsManager.sharedManager.breathingCourse == "2")
		{
			seltadexChart.SetActive(false);
			traditionalChart.SetActive(true);
			currentLotus_ = traditionalLotus;
		}else{
			seltadexChart.SetActive(true);
			traditionalChart.SetActive(false);
			currentLotus_ = seltadexLotus;
		}
		
		StartCoroutine( updateVisual() );
		if(Application.isWebPlayer) StartCoroutine( WorkoutLog.getLogDataFromServer(gameObject, "webLogRequestDidComplete") );
		
	}
	
	public void didSelectReset()
	{
		WorkoutLog.resetLog();
		StartCoroutine( updateVisual() );
	}
	
	void doUpdate() {
		LanguagePack pack = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage;
		
		languageDidChange(pack);
		
		countsText.Text = pack.counts;
		timeSpentText.Text = pack.timeSpent;
		atEachLevelText.Text = pack.atLevel;
		
		// Row r, column i shows one exercise id at count i+2; the ids by row are 1, 2, 10, 11, 12,
		// 20, 21, and 22 only on course "2".
		for(int i = 0; i < 3 ; i ++) {
			updateLotusAtPositionWithDuration(0, i, getDurationForExerciseAndCount(log_, 1, (i+2)));	
		}
		
		for(int i = 0; i < 3 ; i ++) {
			updateLotusAtPositionWithDuration(1, i, getDurationForExerciseAndCount(log_, 2, (i+2)));	
		}							
		
		for(int i = 0; i < 3 ; i ++) {
			updateLotusAtPositionWithDuration(2, i, getDurationForExerciseAndCount(log_, 10, (i+2) ));	
		}
		
		for(int i = 0; i < 3 ; i ++) {
			updateLotusAtPositionWithDuration(3, i, getDurationForExerciseAndCount(log_,11, (i+2)));	
		}								
		
		for(int i = 0; i < 3 ; i ++) {
			updateLotusAtPositionWithDuration(4, i, getDurationForExerciseAndCount(log_,12, (i+2)));	
		}
		
		for(int i = 0; i < 3 ; i ++) {
			updateLotusAtPositionWithDuration(5, i, getDurationForExerciseAndCount(log_, 20, (i+2)));	
		}
		
		for(int i = 0; i < 3 ; i ++) {
			updateLotusAtPositionWithDuration(6, i, getDurationForExerciseAndCount(log_, 21, (i+2)));	
		}								
		
		if(UserOptionsManager.sharedManager.breathingCourse == "2")
		{
			for(int i = 0; i < 3 ; i ++) {
				updateLotusAtPositionWithDuration(7, i, getDurationForExerciseAndCount(log_, 22, (i+2)));	
			}		
		}
	}
	
	public void languageDidChange(LanguagePack newLang)	
	{
	}
	
	/// <summary>
	/// Server entries carry pattern, count and duration as strings; each becomes a key
	/// "pattern-count" with the duration times 60. For example, pattern "1", count "3" and duration
	/// "5" give "1-3":300. int.Parse makes "01" and "1" produce the same key. A null log leaves the
	/// display unchanged.
	/// </summary>
	public void webLogRequestDidComplete(JsonData log)
	{
		if(log != null) {
			log_ = log["exercises"];
			
			Debug.Log(log_);
			
			string logJSON = "{";
			for(int i=0; i<log_.Count; i++)
			{
				if (logJSON.Length > 1) logJSON += ",";
				logJSON = logJSON + "\"" + int.Parse((string)log_[i]["pattern"]) + "-" + int.Parse((string)log_[i]["count"]) + "\":"+ int.Parse((string)log_[i]["duration"])*60;
			}
			logJSON += "}";
			
			log_ = JsonMapper.ToObject(logJSON);
			doUpdate();
		}
		
	}
	
	/// <summary>
	/// All work happens before the first yield, so the redraw completes in the frame it starts.
	/// </summary>
	IEnumerator updateVisual() {
		log_ = WorkoutLog.getLogData(UserOptionsManager.sharedManager.breathingCourse);
		Debug.Log(log_.ToJson());
		doUpdate();
		yield return 0;
	}
	
	/// <summary>
	/// Buttons are indexed r*5+c, so each row takes five slots of currentLotus_. A zero duration
	/// hides the button. Otherwise bands ending at 1800, 3600, 10800 and 28800, plus anything
	/// above, pick materials 0 to 4, so 2000 picks materials[1]. Every button in the other chart's
	/// array is hidden on each call.
	/// </summary>
	void updateLotusAtPositionWithDuration(int r, int c, float duration) {
		currentLotus_[r*5+c].renderer.enabled = duration > 0 ? true : false;
		
		if( duration > 0 ) {
			Debug.Log( r*5+c +" = "+ duration);
			
			if(duration > 0 && duration <= 1800) {
				 currentLotus_[r*5+c].renderer.material = materials[0];
			} else if(duration > 1800 && duration <= 3600) {
				currentLotus_[r*5+c].renderer.material = materials[1];
			} else if(duration > 3600 && duration <= 10800) {
				currentLotus_[r*5+c].renderer.material = materials[2];
			} else if(duration > 10800 && duration <= 28800) {
				currentLotus_[r*5+c].renderer.material = materials[3];
			} else if(duration > 28800) {
				currentLotus_[r*5+c].renderer.material = materials[4];
			}
		}
		
		UIButton[] other = (currentLotus_ == seltadexLotus) ? traditionalLotus : seltadexLotus;
		
		for(int i = 0; i < other.Length; i ++)
		{
			other[i].renderer.enabled = false;
		}		
	}
}
