/*
 * Keeps the user's settings in one static instance whose properties go straight to PlayerPrefs,
 * under keys equal to their names. Nothing is cached, so a value that is set is seen by the next
 * read. A default is returned only while its key is absent.
 */
using UnityEngine;

/// <summary>
/// Single shared instance holding the user's settings; each option is read from and written to
/// PlayerPrefs on every access, under a key equal to its name.
/// </summary>
public class UserOptionsManager
{
	/// <summary>
	/// Created once, during static initialisation of the class, and handed out by sharedManager.
	/// </summary>
	private static readonly UserOptionsManager sharedInstance_ = new UserOptionsManager();
	
	public static UserOptionsManager sharedManager
	{
		get { return sharedInstance_; }
	}
	
	public string language
	{
		get { return PlayerPrefs.GetString("language", "english"); }
		set { PlayerPrefs.SetString("language", value); }
	}
	
	public string musicStyle
	{
		// The default, ambient, is one of the music styles Scenes builds sound packs for.
		get { return PlayerPrefs.GetString("musicStyle", "ambient"); }
		set { PlayerPrefs.SetString("musicStyle", value); }
	}
	
	public string breathingCourse
	{
		get { return PlayerPrefs.GetString("breathingCourse", "1"); }
		set { PlayerPrefs.SetString("breathingCourse", value); }
	}
	
	public int workoutLevel
	{
		get { return PlayerPrefs.GetInt("workoutLevel", 0); }
		set { PlayerPrefs.SetInt("workoutLevel", value); }
	}
	
	public int workoutPattern_course
	{
		get { return PlayerPrefs.GetInt("workoutPattern_course", 0); }
		set { PlayerPrefs.SetInt("workoutPattern_course", value); }
	}
	
	public int workoutTiming_course
	{
		get { return PlayerPrefs.GetInt("workoutTiming_course", 2); }
		set { PlayerPrefs.SetInt("workoutTiming_course", value); }
	}
	
	public int workoutDuration_course
	{
		get { return PlayerPrefs.GetInt("workoutDuration_course", 0); }
		set { PlayerPrefs.SetInt("workoutDuration_course", value); }
	}
	
	public float foregroundVolume
	{
		get { return PlayerPrefs.GetFloat("foregroundVolume", 1.0f); }
		set { PlayerPrefs.SetFloat("foregroundVolume", value); }
	}
	
	public float backgroundVolume
	{
		get { return PlayerPrefs.GetFloat("backgroundVolume", 0.5f); }
		set { PlayerPrefs.SetFloat("backgroundVolume", value); }
	}
	
	/// <summary>
	/// Stored as an int with a default of 1, as is chimeBetweenExercise.
	/// </summary>
	public int chimeAtEndOfWorkout
	{
		get { return PlayerPrefs.GetInt("chimeAtEndOfWorkout", 1); }
		set { PlayerPrefs.SetInt("chimeAtEndOfWorkout", value); }
	}
	
	public int chimeBetweenExercise
	{
		get { return PlayerPrefs.GetInt("chimeBetweenExercise", 1); }
		set { PlayerPrefs.SetInt("chimeBetweenExercise", value); }
	}
	
	public float anatomicalOpacity
	{
		get { return PlayerPrefs.GetFloat("anatomicalOpacity", 1.0f); }
		set { PlayerPrefs.SetFloat("anatomicalOpacity", value); }
	}
	
	/// <summary>
	/// An empty string is returned when no custom sessions have been saved.
	/// </summary>
	public string customSessions
	{
		get { return PlayerPrefs.GetString("customSessions", string.Empty); }
		set { PlayerPrefs.SetString("customSessions", value); }
	}
	
	public string primaryVisualCue
	{
		// Read-only here: this class offers no setter for this key.
		get { return PlayerPrefs.GetString("primaryVisualCue", "dial"); }
	}
	
	public AudioTheme audioTheme
	{
		// Derived on every read from the stored musicStyle, so setting musicStyle also changes
		// this value.
		get { return AudioTheme.themeFromName(musicStyle); }
	}
}
