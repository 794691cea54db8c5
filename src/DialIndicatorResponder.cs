/*
 * Drives a pie-style dial through shader properties on this object's material: _Percents holds
 * each breathing phase's share of the current exercise, the four phase colors come from the skin,
 * and _Progress holds the share still to go. Workout and exercise events choose which exercise to
 * show, and each step progress event sets _Progress to one minus the exercise's completion, so it
 * falls from 1 toward 0 over each exercise.
 */
using UnityEngine;

public class DialIndicatorResponder : MonoBehaviour {

	private bool inPrimaryPosition_ = false;
	private WorkoutExercise exercise_;
	private Material pieMaterial_;

	void Start() {		
		// Reading renderer.material gives this renderer its own material instance, so the property
		// changes affect only this dial; the handlers that use pieMaterial_ need Start to have run
		// first.
		pieMaterial_ = gameObject.renderer.material;
	}
	
	void OnMouseUp()
	{
		if (inPrimaryPosition_) {
			Debug.Log( "dial indicator was pressed" );
		}
	}
	
	void skinDidChange( AppSkin skin ) {
		pieMaterial_.SetColor("_InhaleColor", skin.dialInhaleColor);
		pieMaterial_.SetColor("_InhaleRetainColor", skin.dialInhaleRetainColor);
		pieMaterial_.SetColor("_ExhaleColor", skin.dialExhaleColor);
		pieMaterial_.SetColor("_ExhaleRetainColor", skin.dialExhaleRetainColor);
		// Reapplies the current exercise's shares; with no exercise yet, only the colors change.
		updateWithExercise( exercise_ );
	}
	
	/// <summary>
	/// With several steps of the same phase, the last one's share replaces the earlier ones instead
	/// of adding to them. If duration() gives 12 for steps of 4, 2 and 6 s (inhale, inhale retain,
	/// exhale), _Percents becomes (0.33, 0.17, 0.5, 0). A null exercise leaves everything
	/// unchanged.
	/// </summary>
	void updateWithExercise( WorkoutExercise exercise ) {
		if (exercise != null) {
			exercise_ = exercise;
		
			float inhalePct = 0f;
			float inhaleRetainPct = 0f;
			float exhalePct = 0f;
			float exhaleRetainPct = 0f;
			
			float totalDuration = exercise.duration();
			
			foreach( WorkoutStep step in exercise.steps ) {
				if (step is InhaleActivity) { 
					inhalePct = step.duration / totalDuration;
				}
				else if (step is InhaleRetainActivity) { 
					inhaleRetainPct = step.duration / totalDuration;
				}
				else if (step is ExhaleActivity) { 
					exhalePct = step.duration / totalDuration;
				}
				else if (step is ExhaleRetainActivity) { 
					exhaleRetainPct = step.duration / totalDuration;
				}
			}
			
			pieMaterial_.SetVector("_Percents", new Vector4(inhalePct, inhaleRetainPct, exhalePct, exhaleRetainPct));
		}
	}
	
	void visualCueIsPrimary() {
		inPrimaryPosition_ = true;
	}
	
	void visualCueIsSecondary() {
		inPrimaryPosition_ = false;
	}
	
	void Update() {
	}
	
	void workoutDidChange( Workout ev ) 
	{
		// Shows the session's first exercise at full progress; the session must hold at least one
		// exercise.
		exercise_ = ev.session.exercises[0];
		pieMaterial_.SetFloat("_Progress", 1f);
		updateWithExercise( exercise_ );
	}
	
	void workoutDidBegin( Workout ev ) 
	{		
		// _Progress stays at 0 until the first step progress event sets it.
		pieMaterial_.SetFloat("_Progress", 0f);
	}
	
	void workoutDidEnd( Workout ev ) 
	{
		exercise_ = ev.session.exercises[0];
		pieMaterial_.SetFloat("_Progress", 1f);
		updateWithExercise( exercise_ );
	}
	
	void workoutExerciseDidBegin( WorkoutExercise exercise ) 
	{
		exercise_ = exercise;
		updateWithExercise(exercise_);
	}
	
	void workoutExerciseRepetitionDidChange( int rep ) 
	{
		// Recomputes the shares for the same exercise on each repetition.
		updateWithExercise(exercise_);
	}
	
	void inhaleStepDidBegin( InhaleActivity ev ) {
	}
	
	void inhaleStepDidProgress( ActivityProgressNotificationData ev ) {
		pieMaterial_.SetFloat("_Progress", 1f - ev.percentExerciseComplete);		
	}
	
	void inhaleRetainStepDidBegin( InhaleRetainActivity ev ) {
	}
	
	void exhaleStepDidBegin( ExhaleActivity ev ) {
	}
	
	void exhaleStepDidProgress( ActivityProgressNotificationData ev ) {
		pieMaterial_.SetFloat("_Progress", 1f - ev.percentExerciseComplete);		
	}
	
	void inhaleRetainStepDidProgress( ActivityProgressNotificationData ev ) {
		pieMaterial_.SetFloat("_Progress", 1f - ev.percentExerciseComplete);		
	}
	
	void exhaleRetainStepDidBegin( ExhaleRetainActivity ev ) {
	}
	
	void exhaleRetainStepDidProgress( ActivityProgressNotificationData ev ) {
		pieMaterial_.SetFloat("_Progress", 1f - ev.percentExerciseComplete);		
	}	
	
	void workoutDidProgress( ActivityProgressNotificationData ev )
	{
		// Exact float comparison: _Progress snaps back to 1 only when completion is reported as
		// exactly 1.
		if (ev.percentExerciseComplete == 1f) {
			pieMaterial_.SetFloat("_Progress", 1f);
		}
	}
	
}
