/*
 * Singleton source of stock and custom breathing sessions, built lazily on the first accessor
 * call. Stock sessions come from fixed phase tables chosen by the breathing course. Custom
 * sessions are read from, and written back to, a JSON string in UserOptionsManager.
 * getLastPerformedSession picks a session from the user's level, pattern, timing and duration
 * options, then sets step durations and repetition counts on that shared instance. Lists and
 * sessions are returned by reference, so callers see these in-place changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class WorkoutSessionLibrary
{
	/// <summary>
	/// Set only by init. createNewSession, deleteCustomSessionAtIndex and persistCustomSessions use
	/// customSessions_ without checking this flag, so one of the initializing accessors must run
	/// first.
	/// </summary>
	private bool initialized_ = false;
	
	private List<WorkoutSession> stockBeginnerSessions_ = null;
	private List<WorkoutSession> stockIntermediateSessions_ = null;
	private List<WorkoutSession> stockAdvancedSessions_ = null;
	private List<WorkoutSession> customSessions_ = null;
	
	private static readonly WorkoutSessionLibrary _sharedInstance = new WorkoutSessionLibrary();
	
	public static WorkoutSessionLibrary sharedManager
	{
		get { return _sharedInstance; }
	}
		
	/// <summary>
	/// Levels 0 to 2 pick a stock session and scale it; level 3 picks a custom session by
	/// workoutPattern_course. The returned session is the library's own instance, not a copy.
	/// </summary>
	public WorkoutSession getLastPerformedSession ()
	{
		if (!initialized_) {
			init ();
		}
		WorkoutSession session = null;	
		
		//bounds checking for customSessions fetch.
		if(UserOptionsManager.sharedManager.workoutLevel == 3 && UserOptionsManager.sharedManager.workoutPattern_course > (customSessions_.Count - 1))
		{
			UserOptionsManager.sharedManager.workoutLevel = 0;
			UserOptionsManager.sharedManager.workoutPattern_course = 0;
			UserOptionsManager.sharedManager.workoutTiming_course = 2;
		}

		if(UserOptionsManager.sharedManager.workoutLevel < 3)
		{			
		ApplicationController app = GameObject.Find ("Application").GetComponent<ApplicationController> ();
		List<string> sessionCategories = new List<string>();
        LanguagePack activeLanguage = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage;
		
		
		// Category labels are indexed by workoutLevel; lite and free modes force level 0, so only
		// the beginner label is used.
		if(app.appFeatureMode == AppFeatureMode.full)
		{
			sessionCategories.Add(activeLanguage.beginner);
			sessionCategories.Add(activeLanguage.intermediate);
			sessionCategories.Add(activeLanguage.advanced);
		}
		else if (app.appFeatureMode == AppFeatureMode.lite)
		{
			UserOptionsManager.sharedManager.workoutLevel = 0;
			sessionCategories.Add(activeLanguage.beginner);
			sessionCategories.Add(activeLanguage.buyFullVersion);
		}
		else if (app.appFeatureMode == AppFeatureMode.free)
		{
			UserOptionsManager.sharedManager.workoutLevel = 0;
			sessionCategories.Add(activeLanguage.beginner);
		}
        
        // Index i holds the label i + 2, which equals the multiplier used for step durations
        // below.
        List<string> sessionTimings = new List<string>();
        sessionTimings.Add("2");
        sessionTimings.Add("3");
        sessionTimings.Add("4");
        sessionTimings.Add("5");
        sessionTimings.Add("6");
        
        List<string> sessionDurations = new List<string>();
		if(app.appFeatureMode == AppFeatureMode.free || app.appFeatureMode == AppFeatureMode.lite)
		{
			// Free and lite modes force duration index 0, which is the single 7-minute choice.
			UserOptionsManager.sharedManager.workoutDuration_course = 0;
        	sessionDurations.Add("7");
		}
		else
		{
	        sessionDurations.Add("5");
	        sessionDurations.Add("10");
	        sessionDurations.Add("15");
	        sessionDurations.Add("20");
	        sessionDurations.Add("25");
	        sessionDurations.Add("30");
	        sessionDurations.Add("40");
	        sessionDurations.Add("50");
	        sessionDurations.Add("60");
		}
        
        session = courseSessionFromUserOptions();
        // For example, level 0 with timing index 1 gives the beginner label, the session name and
        // "(3 " followed by the counts text.
        session.scratchName = sessionCategories[UserOptionsManager.sharedManager.workoutLevel] + " - " + session.name + " (" + sessionTimings[UserOptionsManager.sharedManager.workoutTiming_course] + " " + activeLanguage.counts + ")";
        
        for (int i = 0; i < session.exercises[0].steps.Count; i++) {
			// Each ratio unit lasts 1.25 s times (timing index + 2); for example, index 1 gives
			// 3.75 s, so a step with ratio 2 lasts 7.5 s. Only the first exercise is scaled.
			session.exercises [0].steps [i].duration = session.exercises [0].steps [i].ratio * (1.25f * (UserOptionsManager.sharedManager.workoutTiming_course + 2));
        }
        // Counts the whole repetitions that fit in the chosen minutes, truncated; for example,
        // inhale 1 and exhale 2 at index 0 take 2.5 + 5 = 7.5 s, and 5 minutes give 300 / 7.5 =
        // 40.
        session.exercises [0].repetitions = (int)((float.Parse(sessionDurations[UserOptionsManager.sharedManager.workoutDuration_course]) * 60.0f) / session.exercises [0].duration ());
		}
		else
		{
			if(UserOptionsManager.sharedManager.workoutPattern_course > (customSessions_.Count - 1))
			{
				session = null;
			}
			else
			{
				session = customSessions_[(UserOptionsManager.sharedManager.workoutPattern_course > (customSessions_.Count - 1))?0:UserOptionsManager.sharedManager.workoutPattern_course];			
				for(int i=0;i < session.exercises.Count; i++)
				{
					// Custom repetitions are rounded up instead; for example, 1 minute over a 7 s
					// exercise gives 8.57, so 9 repetitions.
					float reps = (session.exercises[i].selectedDuration * 60.0f) / session.exercises[i].duration();
					session.exercises[i].repetitions = (int)Mathf.Ceil(reps);
				}	
			}
		}
		
		return session;	
	}
	
	// use this to force a reinitialization of the library
	public void resetLibrary ()
	{
		// Rebuilds all lists as new objects, so lists handed out earlier stop reflecting the
		// library; custom sessions are reloaded from the stored JSON.
		initialized_ = false;
		getLastPerformedSession ();
	}
	
	public WorkoutSession createNewSession(string name)
	{
		// Creates a custom session with inhale 2 and exhale 3, that is steps of 2.5 s and 3.75 s,
		// and saves it at once.
		WorkoutSession session = sessionWithHash(iTween.Hash ("stock", false, "name", name,"scratch_name",name, "inhale", 2, "exhale", 3));
		customSessions_.Add(session);
		persistCustomSessions();
		return session;
	}
	
	public List<WorkoutSession>deleteCustomSessionAtIndex(int idx)
	{
		// Indices at or past the end are ignored; a negative index reaches RemoveAt, which throws.
		if(idx < customSessions_.Count)
		{
			customSessions_.RemoveAt(idx);	
			persistCustomSessions();
		}
		return customSessions_;
	}
	
	/// <summary>
	/// Returns null for level 3 or above. Levels 0 and 1 index their lists unchecked, so an
	/// out-of-range pattern throws there, while level 2 is clamped to its last session.
	/// </summary>
	private WorkoutSession courseSessionFromUserOptions ()
	{
		WorkoutSession workoutSession = null;	

		if(UserOptionsManager.sharedManager.workoutLevel < 3)
		{
			if (UserOptionsManager.sharedManager.workoutLevel == 0)
				workoutSession = stockBeginnerSessions_ [UserOptionsManager.sharedManager.workoutPattern_course];
			else if (UserOptionsManager.sharedManager.workoutLevel == 1)
				workoutSession = stockIntermediateSessions_ [UserOptionsManager.sharedManager.workoutPattern_course];
			else if (UserOptionsManager.sharedManager.workoutLevel == 2) {
				//hack fix for advanced till we get all this sorted out
				if(UserOptionsManager.sharedManager.workoutPattern_course >= stockAdvancedSessions_.Count)
					UserOptionsManager.sharedManager.workoutPattern_course = stockAdvancedSessions_.Count-1;
				workoutSession = stockAdvancedSessions_ [UserOptionsManager.sharedManager.workoutPattern_course];
			}
		}
		return workoutSession;
	}
	
	/// <summary>
	/// Builds a one-exercise session; each given phase value is the step's ratio, timed at 1.25 s a
	/// unit as custom steps are, and phases are added in a fixed order regardless of hash order.
	/// </summary>
	public WorkoutSession sessionWithHash (Hashtable info)
	{		
		//return a session for the given info that we can put on the legit custom exercise list
		WorkoutSession session = new WorkoutSession ();
		// The name key is required, and the stock, stock-id and phase values must be boxed bool
		// and int or the casts throw.
		session.name = info ["name"].ToString ();
		if (info.ContainsKey("scratch_name"))
			session.scratchName = info ["scratch_name"].ToString ();
		
		// The "stock" key's value sets isStock.
		if(info.ContainsKey("stock"))
		{
			session.isStock = (bool)info["stock"];
			if(info.ContainsKey("stock-id"))
				session.stockId = (int)info["stock-id"];
		}
		
		WorkoutExercise exercise = new WorkoutExercise ();
		exercise.name = string.Empty;
		// getLastPerformedSession later overwrites these repetitions.
		exercise.repetitions = 1;
		exercise.selectedDuration = 1.0f;
		exercise.pauseDuration = 0.0f;
		if (info.ContainsKey ("inhale"))
			exercise.steps.Add (new InhaleActivity ("inhale", 1.25f * (int)info ["inhale"], (int)info ["inhale"]));
		if (info.ContainsKey ("inhaleretain"))
			exercise.steps.Add (new InhaleRetainActivity ("inhale retain", 1.25f * (int)info ["inhaleretain"], (int)info ["inhaleretain"]));
		if (info.ContainsKey ("exhale"))
			exercise.steps.Add (new ExhaleActivity ("exhale", 1.25f * (int)info ["exhale"], (int)info ["exhale"]));
		if (info.ContainsKey ("exhaleretain"))
			exercise.steps.Add (new ExhaleRetainActivity ("exhale retain", 1.25f * (int)info ["exhaleretain"], (int)info ["exhaleretain"]));
		
		
		session.exercises.Add (exercise);
		
		return session;
	}
	
	private void init ()
	{
		initStockSessions ();
		initCustomSessions ();
		initialized_ = true;
	}
	
	/// <summary>
	/// Saves each session's names and each exercise's phase ratios keyed by step type, with the
	/// selected and pause durations truncated to int. Step durations and step order are not stored
	/// and are rebuilt on load; exercise names are saved empty.
	/// </summary>
	public void persistCustomSessions ()
	{
		ArrayList serializationArray = new ArrayList();
		for(int i=0;i<customSessions_.Count;i++)
		{
			Hashtable ht = new Hashtable();
			ht.Add("name",customSessions_[i].name);
			ht.Add("scratch_name",customSessions_[i].scratchName);
			ArrayList exes = new ArrayList();
			for(int j=0;j<customSessions_[i].exercises.Count;j++)
			{
				Hashtable eht = new Hashtable();
				eht.Add("name",string.Empty);
				eht.Add("selectedduration",(int)customSessions_[i].exercises[j].selectedDuration);
				eht.Add("pauseduration",(int)customSessions_[i].exercises[j].pauseDuration);
				// Two steps of the same type in one exercise would add the same key twice, which
				// Hashtable.Add rejects with an exception.
				for(int k=0;k<customSessions_[i].exercises[j].steps.Count;k++)
				{
					if(customSessions_[i].exercises[j].steps[k] is InhaleActivity)
						eht.Add("inhale",customSessions_[i].exercises[j].steps[k].ratio);
					if(customSessions_[i].exercises[j].steps[k] is InhaleRetainActivity)
						eht.Add("inhaleretain",customSessions_[i].exercises[j].steps[k].ratio);
					if(customSessions_[i].exercises[j].steps[k] is ExhaleActivity)
						eht.Add("exhale",customSessions_[i].exercises[j].steps[k].ratio);
					if(customSessions_[i].exercises[j].steps[k] is ExhaleRetainActivity)
						eht.Add("exhaleretain",customSessions_[i].exercises[j].steps[k].ratio);

				}
				exes.Add(eht);
			}
			ht.Add("exercises",exes);
			serializationArray.Add(ht);
		}
		string serializedSessionsData = JsonMapper.ToJson(serializationArray);
		// The whole list is rewritten on every call.
		UserOptionsManager.sharedManager.customSessions = serializedSessionsData;
	}
	
	/// <summary>
	/// Returns null when the key is missing or inp is not a JSON object, so callers can test
	/// optional keys without an exception escaping.
	/// </summary>
	private JsonData helper_getAttribute(JsonData inp, string key)
	{
		JsonData ret = null;
		try
		{
			ret = inp[key];
		}
		catch(Exception)
		{
			
		}
		return ret;
	}
	
	/// <summary>
	/// Appends an exercise with inhale 2 and exhale 2 (2.5 s steps) taken from a throwaway session;
	/// it does not persist anything, so callers must save through persistCustomSessions.
	/// </summary>
	public void addExerciseToSession(WorkoutSession sess)
	{
		WorkoutSession session = sessionWithHash (iTween.Hash ("name", string.Empty, "inhale", 2, "exhale", 2));
		sess.exercises.Add(session.exercises[0]);
	}
	
	private void initCustomSessions ()
	{
		customSessions_ = new List<WorkoutSession>();
		string custSessions = UserOptionsManager.sharedManager.customSessions;
		// An empty stored string leaves the custom list empty, while malformed JSON makes ToObject
		// throw.
		if(custSessions.Length > 0)
		{
			JsonData sessionJSON = JsonMapper.ToObject(custSessions);
			for(int i=0;i < sessionJSON.Count;i++)
			{
				WorkoutSession session = new WorkoutSession();
				session.name = (string)sessionJSON[i]["name"];
				session.scratchName = (string)sessionJSON[i]["scratch_name"];
				for(int j=0;j < sessionJSON[i]["exercises"].Count;j++)
				{
					WorkoutExercise ex = new WorkoutExercise();
					// Stored names are ignored, and exercises are renamed by position starting at
					// "Pattern 1".
					ex.name = "Pattern " + (j+1);
					ex.selectedDuration = 1.0f;
					ex.pauseDuration = 0.0f;
					if(helper_getAttribute(sessionJSON[i]["exercises"][j],"inhale") != null)
						ex.steps.Add(new InhaleActivity("inhale",1.0f,(int)sessionJSON[i]["exercises"][j]["inhale"]));
					if(helper_getAttribute(sessionJSON[i]["exercises"][j],"inhaleretain") != null)
						ex.steps.Add(new InhaleRetainActivity("inhale retain",1.0f,(int)sessionJSON[i]["exercises"][j]["inhaleretain"]));
					if(helper_getAttribute(sessionJSON[i]["exercises"][j],"exhale") != null)
						ex.steps.Add(new ExhaleActivity("exhale",1.0f,(int)sessionJSON[i]["exercises"][j]["exhale"]));
					if(helper_getAttribute(sessionJSON[i]["exercises"][j],"exhaleretain") != null)
						ex.steps.Add(new ExhaleRetainActivity("exhale retain",1.0f,(int)sessionJSON[i]["exercises"][j]["exhaleretain"]));
					if(helper_getAttribute(sessionJSON[i]["exercises"][j],"selectedduration") != null)
						ex.selectedDuration = (int)sessionJSON[i]["exercises"][j]["selectedduration"];
					if(helper_getAttribute(sessionJSON[i]["exercises"][j],"pauseduration") != null)
						ex.pauseDuration = (int)sessionJSON[i]["exercises"][j]["pauseduration"];
					
					for(int k=0;k < ex.steps.Count;k++)
					{
						// Uses the same 1.25 s per ratio unit as sessionWithHash; for example,
						// ratio 3 gives 3.75 s.
						ex.steps[k].duration = ex.steps[k].ratio * (1.25f);
					}
					// getLastPerformedSession recomputes this from selectedDuration before play.
					ex.repetitions = 1;
					session.exercises.Add(ex);
				}
				customSessions_.Add(session);
			}
		}
	}
	
	private void initStockSessions ()
	{
		stockBeginnerSessions_ = new List<WorkoutSession> ();
		stockIntermediateSessions_ = new List<WorkoutSession> ();
		stockAdvancedSessions_ = new List<WorkoutSession> ();
		
		// Course "2" gets its own tables, and every other course value shares the second set; the
		// stock-id values are the ones WorkoutLog turns into log keys.
		if(UserOptionsManager.sharedManager.breathingCourse == "2")
		{		
			stockBeginnerSessions_.Add (sessionWithHash (iTween.Hash ("stock",true,"stock-id",1,"name","1_2_","inhale", 1, "exhale", 2)));
			stockBeginnerSessions_.Add (sessionWithHash (iTween.Hash ("stock",true,"stock-id",2,"name","1_21","inhale", 1, "exhale", 2, "exhaleretain", 1)));
			
			stockIntermediateSessions_.Add (sessionWithHash (iTween.Hash ("stock",true,"stock-id",10,"name","1_22","inhale", 1, "exhale", 2, "exhaleretain", 2)));
			stockIntermediateSessions_.Add (sessionWithHash (iTween.Hash ("stock",true,"stock-id",11,"name","1_23","inhale", 1, "exhale", 2, "exhaleretain", 3)));
			stockIntermediateSessions_.Add (sessionWithHash (iTween.Hash ("stock",true,"stock-id",12,"name","1121","inhale", 1,"inhaleretain",1, "exhale", 2, "exhaleretain", 1)));
			
			stockAdvancedSessions_.Add (sessionWithHash (iTween.Hash ("stock",true,"stock-id",20,"name","1221","inhale", 1, "inhaleretain", 2, "exhale", 2, "exhaleretain", 1)));
			stockAdvancedSessions_.Add (sessionWithHash (iTween.Hash ("stock",true,"stock-id",21,"name","1322","inhale", 1, "inhaleretain", 3, "exhale", 2, "exhaleretain", 2)));
			stockAdvancedSessions_.Add (sessionWithHash (iTween.Hash ("stock",true,"stock-id",22,"name","1432","inhale", 1, "inhaleretain", 4, "exhale", 3, "exhaleretain", 2)));
		}
		else
		{
			stockBeginnerSessions_.Add (sessionWithHash (iTween.Hash ("stock",true,"stock-id",1,"name","1_2_","inhale", 1, "exhale", 2)));
			// Exhale is listed before inhaleretain here, yet sessionWithHash still orders the
			// steps inhale, inhale retain, exhale.
			stockBeginnerSessions_.Add (sessionWithHash (iTween.Hash ("stock",true,"stock-id",2,"name","112_","inhale", 1, "exhale", 2, "inhaleretain", 1)));
			
			stockIntermediateSessions_.Add (sessionWithHash (iTween.Hash ("stock",true,"stock-id",10,"name","122_","inhale", 1, "exhale", 2, "inhaleretain", 2)));
			stockIntermediateSessions_.Add (sessionWithHash (iTween.Hash ("stock",true,"stock-id",11,"name","132_","inhale", 1, "exhale", 2, "inhaleretain", 3)));
			stockIntermediateSessions_.Add (sessionWithHash (iTween.Hash ("stock",true,"stock-id",12,"name","142_","inhale", 1,"inhaleretain",4, "exhale", 2)));
			
			stockAdvancedSessions_.Add (sessionWithHash (iTween.Hash ("stock",true,"stock-id",21,"name","1321","inhale", 1, "inhaleretain", 3, "exhale", 2, "exhaleretain", 1)));
			stockAdvancedSessions_.Add (sessionWithHash (iTween.Hash ("stock",true,"stock-id",22,"name","1421","inhale", 1, "inhaleretain", 4, "exhale", 2, "exhaleretain", 1)));
		}
		
	}
	
	/// <summary>
	/// Each accessor initializes on first use and returns the internal list itself.
	/// </summary>
	public List<WorkoutSession> stockBeginnerSessions ()
	{
		if (!initialized_) {
			init ();
		}
		return stockBeginnerSessions_;
	}	
	
	public List<WorkoutSession> stockIntermediateSessions ()
	{
		if (!initialized_) {
			init ();
		}
		return stockIntermediateSessions_;
	}
	
	public List<WorkoutSession> stockAdvancedSessions ()
	{
		if (!initialized_) {
			init ();
		}
		return stockAdvancedSessions_;
	}
	
	public List<WorkoutSession> customSessions ()
	{
		if (!initialized_) {
			init ();
		}
		return customSessions_;
	}
	
	/// <summary>
	/// The stock session of that name from the current course's lists, or null when there is none.
	/// </summary>
	public WorkoutSession stockSessionByName (string name)
	{
		// Calling stockBeginnerSessions first makes init run before the other two fields are read;
		// Find returns the first session with a matching name.
		List<WorkoutSession> stock = new List<WorkoutSession> (stockBeginnerSessions ());
		stock.AddRange (stockIntermediateSessions_);
		stock.AddRange (stockAdvancedSessions_);
		return stock.Find (s => s.name == name);
	}
	
}
