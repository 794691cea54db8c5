/*
 * Keeps a practice log for each course in PlayerPrefs as a JSON object that maps "stockId-counts"
 * keys to accumulated seconds, and can also fetch a log from a web service. logWorkout reads the
 * stored object, adds a finished stock session's duration to its key and writes the whole object
 * back. Sessions that are not stock leave the log untouched. The server fetch is a coroutine that
 * reports its result through SendMessage.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using LitJson;
	
public class WorkoutLog : MonoBehaviour
	{
	
	/// <summary>
	/// This is a serialized empty JSON object, so a course with no stored log reads as an empty
	/// log.
	/// </summary>
	private static string defaultValues_ = "{ }";
	private JsonData	webResult_;
	
	public static void  resetLog ()
	{
		PlayerPrefs.SetString (UserOptionsManager.sharedManager.breathingCourse + "Log", defaultValues_);
	}
	
	/// <summary>
	/// Must be run through StartCoroutine; the method named by function on del receives the result
	/// once the request finishes.
	/// </summary>
	public static IEnumerator getLogDataFromServer (GameObject del, string function)
	{
		// The user name and user code are read from the ApplicationController on the GameObject
		// named Application.
		ApplicationController app = (ApplicationController)GameObject.Find ("Application").GetComponent ("ApplicationController");
		String prefix = "https://www.breathing-app.example";
		String url = prefix + "/images/stories/vendor/registered/pranayama/pranayama_get_traditional_log.php?user=" + WWW.EscapeURL(app.webUser_userName) + "&usercode=" + app.webUser_userCode;
		WWW svc = new WWW (url);
		yield return svc;
		if (svc.error == null) {
			// Receiver gets the parsed JSON on success and null on any request error or an answer
			// that is no JSON, so it must handle both.
			JsonData result = null;
			try {
				result = JsonMapper.ToObject(svc.text);
			} catch (JsonException) {
			}
			del.SendMessage (function, result);
		} else {							
			del.SendMessage (function, null);
		}
	}
	
	public static JsonData getLogData (string course)
	{
		// The key is the course id plus "Log", the same key that resetLog and
		// writeWorkoutToLocalLog write.
		string serializedLog = PlayerPrefs.GetString (course + "Log", defaultValues_);
		return JsonMapper.ToObject(serializedLog);
	}
	
	
	/// <summary>
	/// Returns 0 when the key is absent or its value is not an int, because the indexer or the cast
	/// throws and the exception is swallowed.
	/// </summary>
	static int getDurationForExerciseAndCount (JsonData log, int ex, int count)
	{
		int duration = 0;
		try {
			duration = (int)log [ex.ToString () + "-" + count.ToString ()];
		} catch (Exception) {
		}
		
		return duration;
	}
	
	static void  writeWorkoutToLocalLog (Workout workout, int duration)
	{
		if (workout.session.isStock) {
			int stockID = workout.session.stockId;
			JsonData previousValues = getLogData (UserOptionsManager.sharedManager.breathingCourse);
			// Adds duration to the running total for this stock id and breath count; for example,
			// id 10, counts 3, a stored 120 and a duration of 60 give "10-3" = 180.
			if (stockID == 1) {
				previousValues ["1-" + workout.session.counts.ToString ()] = (getDurationForExerciseAndCount (previousValues, 1, workout.session.counts) + duration);
			} else if (stockID == 2) {
				previousValues ["2-" + workout.session.counts.ToString ()] = (getDurationForExerciseAndCount (previousValues, 2, workout.session.counts) + duration);
			} else if (stockID == 10) {
				previousValues ["10-" + workout.session.counts.ToString ()] = (getDurationForExerciseAndCount (previousValues, 10, workout.session.counts) + duration);
			} else if (stockID == 11) {
				previousValues ["11-" + workout.session.counts.ToString ()] = (getDurationForExerciseAndCount (previousValues, 11, workout.session.counts) + duration);
			} else if (stockID == 12) {
				previousValues ["12-" + workout.session.counts.ToString ()] = (getDurationForExerciseAndCount (previousValues, 12, workout.session.counts) + duration);
			}
			else if (stockID == 20) {
				previousValues ["20-" + workout.session.counts.ToString ()] = (getDurationForExerciseAndCount (previousValues, 20, workout.session.counts) + duration);
			}
			else if (stockID == 21) {
				previousValues ["21-" + workout.session.counts.ToString ()] = (getDurationForExerciseAndCount (previousValues, 21, workout.session.counts) + duration);
			}
			else if (stockID == 22) {
				previousValues ["22-" + workout.session.counts.ToString ()] = (getDurationForExerciseAndCount (previousValues, 22, workout.session.counts) + duration);
			}
			// The whole object is written back even when the stock id matched no branch, in which
			// case its content is unchanged.
			string serializedLog = JsonMapper.ToJson(previousValues);
			PlayerPrefs.SetString (UserOptionsManager.sharedManager.breathingCourse + "Log", serializedLog);
		}
	}
	
	public static void  logWorkout (Workout workout, int duration)
	{
		writeWorkoutToLocalLog(workout, duration);
	}
}
