/*
 * Holds one breathing exercise: an ordered list of steps played once per repetition, a repetition
 * count, the pause that follows it, and a chosen duration in minutes that the session library
 * turns into repetitions.
 */
using System.Collections.Generic;

public class WorkoutExercise
{
	private string name_;
	private string description_;
	private List<WorkoutStep> steps_;
	private int repetitions_;
	private float pauseDuration_;
	private float selectedDuration_;
   
	public WorkoutExercise ()
	{
		name_ = string.Empty;
		description_ = string.Empty;
		steps_ = new List<WorkoutStep>();
	}
	
	public string name
	{
		get { return name_; }
		set { name_ = value; }
	}
	
	public string description
	{
		get { return description_; }
		set { description_ = value; }
	}
	
	/// <summary>
	/// Returned by reference with no setter, so callers add steps to this list directly.
	/// </summary>
	public List<WorkoutStep> steps
	{
		get { return steps_; }
	}
	
	public int repetitions
	{
		get { return repetitions_; }
		set { repetitions_ = value; }
	}
	
	public float pauseDuration
	{
		get { return pauseDuration_; }
		set { pauseDuration_ = value; }
	}
	
	public float selectedDuration
	{
		get { return selectedDuration_; }
		set { selectedDuration_ = value; }
	}
	
	/// <summary>
	/// Gives the length of one repetition in seconds as the sum of the step durations; for example,
	/// steps of 2.5 s and 3.75 s give 6.25 s.
	/// </summary>
	public float duration() 
	{
		float totalDuration = 0.0f;
		foreach(WorkoutStep step in steps_)
			totalDuration += step.duration;
		return totalDuration;
	}
}
