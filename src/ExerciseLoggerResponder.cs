/*
 * Keeps the latest workout elapsed time and, when the workout ends, records it through WorkoutLog
 * if it reached at least a minute.
 */
using UnityEngine;

public class ExerciseLoggerResponder : MonoBehaviour {
	
	private float duration_ = 0f;
	
	public void appIsReady()
	{
		duration_ = 0f;
	}
	
	public void workoutDidBegin( Workout workout )
	{
		duration_ = 0f;
	}
	
	public void workoutDidProgress( ActivityProgressNotificationData data )
	{
		duration_ = data.elapsedTime;
	}
	
	public void workoutDidEnd( Workout workout )
	{
		if (duration_ >= 60.0f) {
			// Seconds are truncated, so 95.7 s is logged as 95.
			WorkoutLog.logWorkout( workout, (int) duration_ );
		}
	}
}
