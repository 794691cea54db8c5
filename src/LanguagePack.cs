/*
 * Holds one language's interface strings and two settings as public fields of a Unity component;
 * it has no methods, so it only carries values for other code to read.
 */
using UnityEngine;

public class LanguagePack : MonoBehaviour {
	/// <summary>
	/// No field has an initializer, so every value must come from serialized component data or some
	/// other assignment.
	/// </summary>
	public bool unicode;
	public int infoViewFormat;
	public string languageName;
	public string translatedLanguageName;
	
	public string info_pranayama;
	public string info_breathing;
	public string info_exercise;
	public string info_music;
	public string info_animation;
	
	public string music;
	public string nature;
	public string classical;
	public string ambient;
	
	public string vedic;
	public string serenity;
	
	public string beginner;
	public string intermediate;
	public string advanced;
	
	public string addCustomSession;
	
	public string breathsPerMin;
	public string minutes;
	public string inhale;
	public string retain;
	public string exhale;
	public string sustain;
	public string create;
	public string newSessionName;
	
	public string paused;
	public string counts;
	public string reset;
	public string timeSpent;
	public string atLevel;
	
	public string style;
	public string foregroundVolume;
	public string backgroundVolume;
	
	public string chimeBetweenExercises;
	public string chimeAtEndOfWorkout;
	
	public string buyFullVersion;
	public string language;
	public string blogError;
	public string demo;
	public string username;
	public string password;
	
	public string noLoginText;
	public string noSubscriptionText;
	
	public string submit;
	public string login;
	public string logout;
	public string loggedInAs;
	
	public string starting;

	public string breathingCourse;
}
