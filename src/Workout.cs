/// <summary>
/// A session paired with the options it is run with.
/// </summary>
public class Workout
{
	private WorkoutSession session_;
	private WorkoutOptions options_;
	
	public WorkoutSession session
	{
		get { return session_; }
		set { session_ = value; }
	}
	
	public WorkoutOptions options
	{
		get { return options_; }
		set { options_ = value; }
	}
	
	/// <summary>
	/// Total length in seconds: each exercise's duration times its repetitions.
	/// </summary>
	public float duration()
	{
		float totalDuration = 0.0f;
		foreach(WorkoutExercise exercise in session_.exercises)
			totalDuration += exercise.duration() * exercise.repetitions;
		return totalDuration;
	}
}
