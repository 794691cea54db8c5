/*
 * Plays a Workout on fixed-update ticks, moving through its exercises, each exercise's repetitions
 * and each repetition's steps, and broadcasts progress messages to notificationTarget. begin sets
 * up the exercise enumerator and the state, and FixedUpdate then drives all timing. delayTimer_
 * inserts a 0.5 s gap after each step and each repetition, and the finished exercise's
 * pauseDuration between exercises. pause, resume and end change the state and broadcast; each step
 * object receives its own begin, progress and end callbacks.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorkoutProcessor : MonoBehaviour
{
	private GameObject notificationTarget_;
	private float elapsedStepTime_;
	private float elapsedExerciseTime_;
	private float totalElapsedTime_;
	private float exerciseDuration_;
	private WorkoutProcessingState state_;
	private int currentRep_;
	private float delayTimer_;
	private bool activeStepWaitingToBegin_;
	private bool exerciseWaitingToBeginNextRep_;
	
	private Workout activeWorkout_;
	private WorkoutExercise activeExercise_;
	private WorkoutStep activeStep_;
	/// <summary>
	/// List enumerators are structs, so they are kept in fields and advanced in place; changing the
	/// underlying list during a workout makes the next MoveNext throw.
	/// </summary>
	private List<WorkoutStep>.Enumerator stepsEnumerator_;
	private List<WorkoutExercise>.Enumerator exercisesEnumerator_;
	
	private ActivityProgressNotificationData progressNotificationData_;
	
	/// <summary>
	/// This field is never reassigned in this class, so the lite branch runs at the end of every
	/// completed workout.
	/// </summary>
	static AppFeatureMode appFeatureMode_ = AppFeatureMode.lite;
	
	public WorkoutProcessingState processingState
	{
		get { return state_; }
	}
	
	public GameObject notificationTarget
	{
		get { return notificationTarget_; }
		set { notificationTarget_ = value; }
	}
	
	public void Awake ()
	{
		state_ = WorkoutProcessingState.idle;
		activeStep_ = null;
		activeExercise_ = null;
		activeWorkout_ = null;
		progressNotificationData_ = new ActivityProgressNotificationData();
		progressNotificationData_.data = this;
		delayTimer_ = 0.0F;
		activeStepWaitingToBegin_ = false;
		exerciseWaitingToBeginNextRep_ = false;
	}
	
	/// <summary>
	/// Requires the active exercise to have at least one step. Restarts the step enumerator, begins
	/// the first step and restarts exercise timing, once for each repetition.
	/// </summary>
	private void prepareFirstExerciseStep ()
	{
		stepsEnumerator_ = activeExercise_.steps.GetEnumerator();
		stepsEnumerator_.MoveNext();
		activeStep_ = stepsEnumerator_.Current;	
		activeStep_.stepWillBegin(notificationTarget_);
		activeStep_.stepDidBegin(notificationTarget_);
		// Starts at one tick rather than zero because the calling tick does not add its own time
		// to the step afterwards.
		elapsedExerciseTime_ = Time.deltaTime;
		elapsedStepTime_ = Time.deltaTime;
		exerciseDuration_ = activeExercise_.duration();		
	}
	
	public void FixedUpdate ()
	{
		// While a gap runs, nothing else advances; the countdown is reported only when no step is
		// active, which is between exercises or while paused.
		if(delayTimer_ > 0)
		{
			delayTimer_ -= Time.deltaTime;
			if (activeStep_ == null)
				notificationTarget.BroadcastMessage("pauseBetweenExerciseDidProgress",delayTimer_,SendMessageOptions.DontRequireReceiver);
		}
		else if ((state_ == WorkoutProcessingState.inprocess) && (activeWorkout_ != null) && (activeExercise_ != null))
		{
			// No active step means either a new exercise or a resume after pause, and
			// workoutExerciseDidBegin is announced again in both cases.
			if (activeStep_ == null) {
				notificationTarget.BroadcastMessage ("workoutExerciseDidBegin", activeExercise_, SendMessageOptions.DontRequireReceiver);
			} 
			else if (activeStepWaitingToBegin_) {
				activeStepWaitingToBegin_ = false;
				elapsedStepTime_ = Time.deltaTime;
				activeStep_.stepWillBegin (notificationTarget_);
				activeStep_.stepDidBegin (notificationTarget_);
			}
			else if (exerciseWaitingToBeginNextRep_) {
				exerciseWaitingToBeginNextRep_ = false;
				notificationTarget.BroadcastMessage ("workoutExerciseRepetitionDidChange", currentRep_ + 1, SendMessageOptions.DontRequireReceiver);
				prepareFirstExerciseStep ();
			}
			
			// An exercise with 0 repetitions goes straight to the ending branch.
			if (currentRep_ < activeExercise_.repetitions) {
				totalElapsedTime_ += Time.deltaTime;
				elapsedExerciseTime_ += Time.deltaTime;
			
				progressNotificationData_.data = activeWorkout_;
				progressNotificationData_.elapsedTime = totalElapsedTime_;
				// This is the fraction of the current repetition, because elapsedExerciseTime_
				// restarts with each repetition's first step.
				progressNotificationData_.percentExerciseComplete = elapsedExerciseTime_ / activeExercise_.duration();
			
				notificationTarget.BroadcastMessage ("workoutDidProgress", progressNotificationData_, SendMessageOptions.DontRequireReceiver);							
					
				if (activeStep_ == null) {
					notificationTarget.BroadcastMessage ("workoutExerciseRepetitionDidChange", currentRep_ + 1, SendMessageOptions.DontRequireReceiver);
					prepareFirstExerciseStep ();
				} else {
					elapsedStepTime_ += Time.deltaTime;
				}
					
				// A step ends on the first tick on which its elapsed time reaches its duration, so
				// it can run over by up to one timestep.
				if (elapsedStepTime_ >= activeStep_.duration) {
					activeStep_.stepWillEnd (notificationTarget_);
					activeStep_.stepDidEnd (notificationTarget_);
					delayTimer_ = 0.5f;
			
					if (stepsEnumerator_.MoveNext ()) {
						activeStep_ = stepsEnumerator_.Current;
						activeStepWaitingToBegin_ = true;				
					} else {
						//just indicate the progress has incremented
						progressNotificationData_.percentExerciseComplete = 1.0f;
						notificationTarget.BroadcastMessage("workoutDidProgress",progressNotificationData_,SendMessageOptions.DontRequireReceiver);
				
						// After the last repetition no new delay is set here, so the 0.5 s gap
						// from above still runs before the exercise ends on a later tick.
						currentRep_++ ;
						if (currentRep_ < activeExercise_.repetitions) {
							delayTimer_ = 0.5f;
							exerciseWaitingToBeginNextRep_ = true;				
						}
					}
				} else {
					float elapsedPercent = elapsedStepTime_ / activeStep_.duration;
					if (elapsedPercent > 1.0f)
						elapsedPercent = 1.0f;
					activeStep_.stepDidProgress (notificationTarget_, elapsedStepTime_, elapsedPercent, elapsedExerciseTime_, elapsedExerciseTime_ / exerciseDuration_);
				}
			} 
			else 
			{
				notificationTarget.BroadcastMessage ("workoutExerciseDidEnd", activeExercise_, SendMessageOptions.DontRequireReceiver);				
				if (exercisesEnumerator_.MoveNext()) {
					// Read before activeExercise_ is replaced, so the pause used belongs to the
					// exercise that just finished.
					delayTimer_ = activeExercise_.pauseDuration;
					activeExercise_ = exercisesEnumerator_.Current;
					elapsedExerciseTime_ = 0.0f;
					activeStep_ = null;
					// Clearing the step makes the next tick announce the new exercise and begin
					// its first repetition.
					currentRep_ = 0;
				} else {
					state_ = WorkoutProcessingState.idle;
					notificationTarget.BroadcastMessage ("workoutDidEnd", activeWorkout_, SendMessageOptions.DontRequireReceiver);
					if(appFeatureMode_ == AppFeatureMode.lite)
					{
						bool isInterstitialReady = AdMobAndroid.isInterstitalReady();
						Debug.Log("is interstitial ready? " + isInterstitialReady);
						AdMobAndroid.displayInterstital();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns false and changes nothing unless the processor is idle; timing starts on the next
	/// FixedUpdate.
	/// </summary>
	public bool begin (Workout workout)
	{
		bool isValid = false;
		if (state_ == WorkoutProcessingState.idle) {
			currentRep_ = 0;
			elapsedStepTime_ = 0.0f;
			totalElapsedTime_ = 0.0f;
			activeStep_ = null;
			activeWorkout_ = workout;
			activeStepWaitingToBegin_ = false;
			exerciseWaitingToBeginNextRep_ = false;
			delayTimer_ = 0.0F;
			elapsedExerciseTime_ = 0.0f;
			
			exercisesEnumerator_ = workout.session.exercises.GetEnumerator();
			exercisesEnumerator_.MoveNext();
			// With an empty exercise list, Current is null and FixedUpdate's guard skips every
			// tick.
			activeExercise_ = exercisesEnumerator_.Current;
			
			state_ = WorkoutProcessingState.inprocess;
			isValid = true;
			notificationTarget.BroadcastMessage ("workoutDidBegin", workout, SendMessageOptions.DontRequireReceiver);
		}
		return isValid;
	}
	
	/// <summary>
	/// Always returns true. Clearing the active step and the waiting flags makes the current
	/// repetition restart from its first step on resume.
	/// </summary>
	public bool pause ()
	{	
		bool isValid = true;
		if((state_ == WorkoutProcessingState.inprocess))
		{
			notificationTarget.BroadcastMessage("workoutDidPause",activeWorkout_,SendMessageOptions.DontRequireReceiver);
			activeStep_ = null;
			activeStepWaitingToBegin_ = exerciseWaitingToBeginNextRep_ = false;
			// Removes the current repetition's time from the total, so the total does not count
			// time that will be played again.
			totalElapsedTime_ -= elapsedExerciseTime_;
			state_ = WorkoutProcessingState.paused;
		}
		return isValid;
	}
	
	public bool resume ()
	{	
		bool isValid = true;
		if((state_ == WorkoutProcessingState.paused))
		{
			notificationTarget.BroadcastMessage("workoutDidResume",activeWorkout_,SendMessageOptions.DontRequireReceiver);
			state_ = WorkoutProcessingState.inprocess;
		}
		return isValid;
	}
	
	/// <summary>
	/// Works only from inprocess or paused, broadcasting workoutDidStop before workoutDidEnd and
	/// leaving the processor idle.
	/// </summary>
	public bool end ()
	{
		bool isValid = false;
		if (state_ == WorkoutProcessingState.inprocess || state_ == WorkoutProcessingState.paused) {
			state_ = WorkoutProcessingState.stopped;			
			notificationTarget.BroadcastMessage("workoutDidStop",activeWorkout_,SendMessageOptions.DontRequireReceiver);
			notificationTarget.BroadcastMessage("workoutDidEnd",activeWorkout_,SendMessageOptions.DontRequireReceiver);
			state_ = WorkoutProcessingState.idle;
		}
		return isValid;
	}
}
