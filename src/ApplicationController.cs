/*
 * Central MonoBehaviour that starts the app, holds the active skin, language, sound pack and
 * workout, and relays option changes. Start runs startApplication directly, or on the web player
 * runs initWebUser, which fetches a user name and then preferences from a web service and starts
 * the application only when both calls report success. startApplication fixes the order: instance
 * id, skin, default then stored language and settings, text format, then the WorkoutProcessor
 * component, which must exist before activeWorkout is assigned. Button and option handlers change
 * state through that processor and UserOptionsManager, and announce changes by BroadcastMessage to
 * notificationTarget, where missing receivers are allowed.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;
using UnityEngine;

public class ApplicationController : MonoBehaviour
{
    /// <summary>
    /// Raised by languageDidChange with the newly chosen pack, after its broadcast, and only when
    /// at least one handler is subscribed.
    /// </summary>
    public delegate void panelLanguageUpdater(LanguagePack newLang);
    public static event panelLanguageUpdater updateLanguageForPanels;

    /// <summary>
    /// Root object that receives every BroadcastMessage sent from this class; it must be assigned
    /// before startApplication runs, since the skin setter and initApplicationSettings broadcast to
    /// it at once.
    /// </summary>
    public GameObject notificationTarget;

    /// <summary>
    /// The default indexes pick the starting skin and language from these inspector arrays and must
    /// lie within their bounds.
    /// </summary>
    public AppSkin[] skins;
    public int defaultSkinIndex;
    public LanguagePack[] languages;
    public int defaultLanguageIndex;
    

    /// <summary>
    /// Written by the activeLanguage property and also directly by initApplicationSettings, which
    /// sends no languageDidChange broadcast.
    /// </summary>
    LanguagePack activeLanguage_;
    
    AppSkin activeSkin_;

    public SoundPack[] soundPacks;

    public GameObject warningPopupMessage;
    public TextAsset strings;

    /// <summary>
    /// Chosen by name from soundPacks in initApplicationSettings and musicStyleDidChange, then sent
    /// with the musicStyleDidChange broadcast.
    /// </summary>
    private SoundPack activeSoundPack_;
    /// <summary>
    /// Created as a component in startApplication; the activeWorkout setter and the button handlers
    /// use it without a null check, so they need startApplication to have reached that point.
    /// </summary>
    WorkoutProcessor workoutProcessor_;
    Workout activeWorkout_;
    string webUser_userName_;
    string webUser_userCode_;
    /// <summary>
    /// Non-null only after both web requests in initWebUser succeed; that check decides whether the
    /// app starts or leaves for the level named none.
    /// </summary>
    JsonData webUser_prefs_;
    
    string guid_;
    public static string version_ = "2.10.0";
	
	/// <summary>
	/// Nothing in this class changes the mode, so both feature-mode properties report lite, which
	/// turns on the ad calls in the begin and stop handlers and is read by Bootstrap.
	/// </summary>
	private static AppFeatureMode appFeatureMode_ = AppFeatureMode.lite;

    void Awake()
    {
        // Keeps the screen from dimming or locking while the app runs, including during a workout.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    /// <summary>
    /// Expects the page address to carry usercode= right after the first '?'. The code is sent to
    /// fetch the user name, then name and code fetch the preferences; the app starts only when both
    /// replies parse and report success. A request error, a failed reply or a missing parameter
    /// leaves webUser_prefs null and loads the level named none.
    /// </summary>
    System.Collections.IEnumerator initWebUser()
    {
        string[] args = Application.srcValue.Split('?');

        if (args != null && args.Length > 1 && args[1].StartsWith("usercode="))
        {
            string userCode = args[1].Substring("usercode=".Length);
            string prefix = "https://www.seltadex.com";
            string url = prefix + "/images/stories/seltadex/registered/pranayama/pranayama_get_username.php?usercode=" + userCode;

            WWW svc = new WWW(url);
            yield return svc;
            if (svc.error == null)
            {
                JsonData result = JsonMapper.ToObject(svc.text);
                Debug.Log(result.ToJson());
                if ((bool)result["success"] == true)
                {
                    webUser_userCode = userCode;
                    webUser_userName = (string)result["username"];

                    // The user name comes from the server reply, so it is escaped before going
                    // into the query string.
                    url = prefix + "/images/stories/seltadex/registered/pranayama/pranayama_get_userprefs.php?user=" + WWW.EscapeURL(webUser_userName) + "&usercode=" + userCode;
                    WWW svc2 = new WWW(url);
                    yield return svc2;
                    if (svc2.error == null)
                    {
                        Debug.Log(svc2.text);
                        JsonData prefs = JsonMapper.ToObject(svc2.text);
                        if ((bool)prefs["success"] == true)
                        {
                            webUser_prefs = prefs;                           
                            // Started from here rather than from Start, so on the web player the
                            // app begins only after the preferences are stored.
                            StartCoroutine(startApplication());
                        }
                    }
                }
            }
        }
    
        // Checked once the requests above have finished, whether they succeeded or not.
        if (webUser_prefs == null)
        {
            Debug.Log("Valid user not found...ending");
            Application.LoadLevel("none");
        }
    }

    public string webUser_userCode
    {
        get { return webUser_userCode_; }
        set { webUser_userCode_ = value; }
    }

    public string webUser_userName
    {
        get { return webUser_userName_; }
        set { webUser_userName_ = value; }
    }

    public JsonData webUser_prefs
    {
        get { return webUser_prefs_; }
        set { webUser_prefs_ = value; }
    }
    

	public AppFeatureMode appFeatureMode{
		get {
			return staticAppFeatureMode;
		}
	}

    public static AppFeatureMode staticAppFeatureMode{
        get {
			return appFeatureMode_;
		}
	}
	
    public string version {
        get {
            return version_;
        }
    }


	public string guid {
        get {
            return guid_;
        }
    }
    
    /// <summary>
    /// Assigning broadcasts skinDidChange with the new skin, even when it equals the current one.
    /// </summary>
    public AppSkin activeSkin {
        get {
            return activeSkin_;
        }
        set {
            activeSkin_ = value;
            notificationTarget.BroadcastMessage("skinDidChange", activeSkin_, SendMessageOptions.DontRequireReceiver);
        }
    }

    public AppSkin[] availableSkins {
        get {
            return skins;
        }
    }
    
    public LanguagePack activeLanguage {
        get {
            return activeLanguage_;
        }
        set {
            activeLanguage_ = value;
        }
    }
    
    /// <summary>
    /// Before switching, the processor is ended when it is paused, or when it is in process and a
    /// workout is already set. The new value must be non-null, and workoutDidChange is broadcast
    /// only when its session has at least one exercise.
    /// </summary>
    public Workout activeWorkout {
        get {
            return activeWorkout_;
        }
        set {
            if ((activeWorkout_ != null && workoutProcessor_.processingState == WorkoutProcessingState.inprocess) || workoutProcessor_.processingState == WorkoutProcessingState.paused) {
                workoutProcessor_.end();
            }
            activeWorkout_ = value;
            if (activeWorkout_.session.exercises.Count > 0) notificationTarget.BroadcastMessage("workoutDidChange", activeWorkout_, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Reading needs an active workout. Setting swaps the session inside the current workout and
    /// then reassigns that workout through activeWorkout, so a running or paused workout is ended
    /// and the change is broadcast again.
    /// </summary>
    public WorkoutSession activeSession {
        get {
            return activeWorkout_.session;
        }
        set {
            if (activeWorkout_ != null) {
                activeWorkout_.session = value;
            }
            activeWorkout = activeWorkout_;
        }
    }

    /// <summary>
    /// Coroutine wrapper around the activeSession setter that yields once afterwards.
    /// </summary>
    public System.Collections.IEnumerator activateSession(WorkoutSession s) {
        activeSession = s;
        yield return 0;
    }
    
    void didCloseWarningPopupMessage()
    {
        Destroy(warningPopupMessage);
    }

    /// <summary>
    /// Copies the visual cue and audio theme from stored user options into a fresh WorkoutOptions,
    /// used to build the startup workout.
    /// </summary>
    WorkoutOptions workoutOptionsFromUserOptions() {
        var um = UserOptionsManager.sharedManager;
        var wo = new WorkoutOptions();
        wo.primaryVisualCue = um.primaryVisualCue;
        wo.audioTheme = um.audioTheme;
        
        return wo;
    }
	
	/// <summary>
	/// Returns the stored instance id, or a newly generated GUID the first time, and writes it back
	/// so later launches return the same value.
	/// </summary>
	private string getAppUniqueId() {
        string guid = PlayerPrefs.GetString("instanceid", Guid.NewGuid().ToString());
        PlayerPrefs.SetString("instanceid", guid);	
		return guid;
	}
    
    public System.Collections.IEnumerator startApplication()
    {
		guid_ = getAppUniqueId();
        // Assigned through the property so skinDidChange is broadcast.
        activeSkin = skins[defaultSkinIndex];
        // The stored user language replaces this default in initApplicationSettings, before the
        // text format is chosen for it.
        activeLanguage = languages[defaultLanguageIndex];
        initApplicationSettings();


        // Japanese, Korean, Chinese and Russian each get the text format of the same name; every
        // other language uses normal.
        if (activeLanguage.languageName == "japanese")
        {
            UISpriteTextFormatManager.updatedLanguage("japanese");
        }
        else if (activeLanguage.languageName == "korean")
        {
            UISpriteTextFormatManager.updatedLanguage("korean");
        }
        else if (activeLanguage.languageName == "chinese")
        {
            UISpriteTextFormatManager.updatedLanguage("chinese");
        }
        else if (activeLanguage.languageName == "russian")
        {
            UISpriteTextFormatManager.updatedLanguage("russian");
        }
        else
        {
            UISpriteTextFormatManager.updatedLanguage("normal");
        }
        
        // Must precede the activeWorkout assignment below, whose setter reads the processor's
        // state.
        workoutProcessor_ = gameObject.AddComponent("WorkoutProcessor") as WorkoutProcessor;
        workoutProcessor_.notificationTarget = notificationTarget;

        WorkoutOptions options = workoutOptionsFromUserOptions();
        // The startup workout is rebuilt from the last performed session with the current options.
        WorkoutSession session = WorkoutSessionLibrary.sharedManager.getLastPerformedSession();
        activeWorkout = WorkoutManager.sharedManager.createWorkout(session, options);
        
        // Yields one frame before the first-run popup and the appIsReady broadcast.
        yield return 1;

        // The flag defaults to 1, so the warning popup appears on the first launch only; the flag
        // is cleared before the popup is shown.
        if (PlayerPrefs.GetInt("first_time_run", 1) == 1) {
            PlayerPrefs.SetInt("first_time_run", 0);
            warningPopupMessage.SetActive(true);

        }
        notificationTarget.BroadcastMessage("appIsReady", null, SendMessageOptions.DontRequireReceiver);
    
        yield return 0;
    }
    
    public void Start()
    {
        // The web player signs the user in first; initWebUser starts the application.
        if (Application.isWebPlayer)
            StartCoroutine(initWebUser());
        else
	    StartCoroutine(startApplication());
    }

    

    /// <summary>
    /// Picks the sound pack and language whose names match the stored options, then broadcasts both
    /// volumes and the sound pack. The language goes straight into the field, so no
    /// languageDidChange broadcast or event fires here. Stored names are expected to match an entry
    /// in each array.
    /// </summary>
    public void initApplicationSettings() {
        activeSoundPack_ = soundPacks[soundPackIndexFromName(UserOptionsManager.sharedManager.musicStyle)];
        activeLanguage_ = languages[languageIndexFromName(UserOptionsManager.sharedManager.language)];        
        notificationTarget.BroadcastMessage("foregroundVolumeDidChange", UserOptionsManager.sharedManager.foregroundVolume, SendMessageOptions.DontRequireReceiver);
        notificationTarget.BroadcastMessage("backgroundVolumeDidChange", UserOptionsManager.sharedManager.backgroundVolume, SendMessageOptions.DontRequireReceiver);
        notificationTarget.BroadcastMessage("musicStyleDidChange", activeSoundPack_, SendMessageOptions.DontRequireReceiver);
    }
    
    /// <summary>
    /// Logs the ended session and takes the stop path, which in lite mode also shows an
    /// interstitial ad.
    /// </summary>
    public void workoutDidEnd(Workout workout)
    {
        Debug.Log("-->"+workout.session.scratchName);
        stopButtonWasSelected();
    }
    
    /// <summary>
    /// Linear search returning the index of the first pack with a matching name, or -1. The loop
    /// condition stops at the first hit: packs named a, b, a searched for a return 0.
    /// </summary>
    int soundPackIndexFromName(string nm)
    {
        int idx = -1;
        for (var i = 0; idx == -1 && i < soundPacks.Length; i++)
        {
            if (soundPacks[i].packName == nm) idx = i;
        }
        
        return idx;
    }

    /// <summary>
    /// Same first-match search over languages, returning -1 when no name matches.
    /// </summary>
    int languageIndexFromName(string nm)
    {
        int idx = -1;
        for (var i = 0; idx == -1 && i < languages.Length; i++)
        {
            if (languages[i].languageName == nm) idx = i;
        }

        return idx;
    }

    /// <summary>
    /// Unknown names are ignored; a known name is made active, stored in user options, broadcast,
    /// then passed to panel subscribers.
    /// </summary>
    public void languageDidChange(string lang)
    {
        int idx = languageIndexFromName(lang);

        if (idx != -1)
        {
            activeLanguage = languages[idx];
            UserOptionsManager.sharedManager.language = lang;
            notificationTarget.BroadcastMessage("languageDidChange", activeLanguage_, SendMessageOptions.DontRequireReceiver);

            if (updateLanguageForPanels!=null) updateLanguageForPanels(activeLanguage_);
        }
    }

    /// <summary>
    /// In lite mode an interstitial ad is requested on every begin, even without a workout, and the
    /// stop handler later displays it.
    /// </summary>
    public void beginButtonWasSelected()
    {
        if (activeWorkout != null)
        {
            workoutProcessor_.begin(activeWorkout);
        }
		
		if(appFeatureMode == AppFeatureMode.lite){
			
			AdMobAndroid.requestInterstital("YOUR_ADMOB_INTERSTITIAL_UNIT_ID");
		}
    }

    /// <summary>
    /// Pauses only a workout that is in process; other states are left alone.
    /// </summary>
    public void pauseButtonWasSelected()
    {
        if (activeWorkout != null)
        {
            if (workoutProcessor_.processingState == WorkoutProcessingState.inprocess)
            {
                workoutProcessor_.pause();
            }
        }
    }

    /// <summary>
    /// Resumes only a paused workout.
    /// </summary>
    public void resumeButtonWasSelected()
    {
        if (activeWorkout != null)
        {
            if (workoutProcessor_.processingState == WorkoutProcessingState.paused)
            {
                workoutProcessor_.resume();
            }
        }
    }

    /// <summary>
    /// Ends the workout and, in lite mode, logs whether the interstitial requested at begin has
    /// loaded and asks to display it either way.
    /// </summary>
    public void stopButtonWasSelected()
    {
        if (activeWorkout != null)
        {
            workoutProcessor_.end();
			
			if(appFeatureMode == AppFeatureMode.lite){
					
				bool isReady = AdMobAndroid.isInterstitalReady();
				Debug.Log("is interstitial ready? "+isReady);
				AdMobAndroid.displayInterstital();
			}
        }
    }
	
	/// <summary>
	/// The Escape key quits the app.
	/// </summary>
	void Update(){
		if (Input.GetKeyDown (KeyCode .Escape)){
			Application.Quit ();
		}
	}
	
	/// <summary>
	/// Follows the device between the two landscape orientations; portrait, flat or unknown device
	/// orientations leave the screen as it is.
	/// </summary>
	void FixedUpdate(){
        if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeLeft)
        {
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }
        if (Input.deviceOrientation == DeviceOrientation.LandscapeRight && Screen.orientation != ScreenOrientation.LandscapeRight)
        {
            Screen.orientation = ScreenOrientation.LandscapeRight;
        }
    }

    /// <summary>
    /// Stores the level in user options and relays it unchanged to the notification target.
    /// </summary>
    public void foregroundVolumeDidChange(float level)
    {
        UserOptionsManager.sharedManager.foregroundVolume = level;
        notificationTarget.BroadcastMessage("foregroundVolumeDidChange", level, SendMessageOptions.DontRequireReceiver);
    }

    public void backgroundVolumeDidChange(float level)
    {
        UserOptionsManager.sharedManager.backgroundVolume = level;
        notificationTarget.BroadcastMessage("backgroundVolumeDidChange", level, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// The option is stored as 1 or 0, while the broadcast carries the bool.
    /// </summary>
    public void chimeAtEndOfWorkoutDidChange(bool shouldChime)
    {
        UserOptionsManager.sharedManager.chimeAtEndOfWorkout = shouldChime ? 1 : 0;
        notificationTarget.BroadcastMessage("chimeAtEndOfWorkoutDidChange", shouldChime, SendMessageOptions.DontRequireReceiver);
    }

    public void chimeBetweenExerciseDidChange(bool shouldChime)
    {
        UserOptionsManager.sharedManager.chimeBetweenExercise = shouldChime ? 1 : 0;
        notificationTarget.BroadcastMessage("chimeBetweenExerciseDidChange", shouldChime, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Stores the style and looks up its pack by name, so the style must match a pack name.
    /// </summary>
    public void musicStyleDidChange(string style)
    {
        UserOptionsManager.sharedManager.musicStyle = style;
        activeSoundPack_ = soundPacks[soundPackIndexFromName(UserOptionsManager.sharedManager.musicStyle)];
        notificationTarget.BroadcastMessage("musicStyleDidChange", activeSoundPack_, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Changing the course resets the session library, unlike the options below, which are only
    /// stored.
    /// </summary>
    public void breathingCourseDidChange(string courseType)
    {
        UserOptionsManager.sharedManager.breathingCourse = courseType;
        WorkoutSessionLibrary.sharedManager.resetLibrary();
    }

    public void workoutLevelDidChange(int level)
    {
        UserOptionsManager.sharedManager.workoutLevel = level;
    }

    public void workoutPattern_CourseDidChange(int pattern)
    {
        UserOptionsManager.sharedManager.workoutPattern_course = pattern;
    }

    public void workoutTiming_CourseDidChange(int timing)
    {
        UserOptionsManager.sharedManager.workoutTiming_course = timing;
    }

    public void workoutDuration_CourseDidChange(int duration)
    {
        UserOptionsManager.sharedManager.workoutDuration_course = duration;
    }

    public void anatomicalOpacityDidChange(float opacity)
    {
        UserOptionsManager.sharedManager.anatomicalOpacity = opacity;
    }
}
