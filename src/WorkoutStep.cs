/*
 * Abstract base for a workout step. Each instance gets a new Guid and its own
 * progress-notification object when constructed, and keeps a name, duration and ratio. Subclasses
 * must implement the will/did hooks for begin, pause, end and progress, each aimed at a
 * GameObject.
 */
using UnityEngine;
using System;
abstract public class WorkoutStep {
	private Guid		guid_; // stores a unique id for each instance of WorkoutStep
	private float		duration_;
	private int			ratio_;
	private string		name_;
	private ActivityProgressNotificationData progressNotificationData_;

	/// <summary>
	/// Defaults are a ratio of 1, zero duration and a placeholder name.
	/// </summary>
	public WorkoutStep(){
		guid_ = Guid.NewGuid();
		
		ratio = 1;
		duration = 0.0f;
		name = "workoutStep: no name";
		progressNotificationData_ = new ActivityProgressNotificationData();
	}
	
	/// <summary>
	/// Values are stored as given with no checks, so a zero or negative duration or ratio is
	/// accepted.
	/// </summary>
	public WorkoutStep(string n, float d, int r){

		guid_ = Guid.NewGuid();
		duration = d;
		name = n;
		ratio = r;
		progressNotificationData_ = new ActivityProgressNotificationData();
	}
	
	/// <summary>
	/// Has no setter, so two steps with equal fields still differ by identity.
	/// </summary>
	public Guid guid
	{
		get{return guid_;}
	}
	
	public float duration{
		get{return duration_;}set{duration_ = value;}
	}
	
	public string name{
		get{return name_;}set{name_ = value;}
	}
	
	public int ratio{
		get{return ratio_;}set{ratio_=value;}
	}
	
	public ActivityProgressNotificationData progressNotificationData{
		get{return progressNotificationData_;}
	}
	
	abstract public void stepWillBegin(GameObject notificationTarget);
	
	abstract public void stepDidBegin(GameObject notificationTarget);
	
	abstract public void stepWillPause(GameObject notificationTarget);
	
	abstract public void stepDidPause(GameObject notificationTarget);
	
	abstract public void stepWillEnd(GameObject notificationTarget);
	
	abstract public void stepDidEnd(GameObject notificationTarget);

	abstract public void stepDidProgress(GameObject notificationTarget, float inProcessTime, float inProcessPercentage, float inProcessExerciseTime, float inProcessExercisePercentage);
}
