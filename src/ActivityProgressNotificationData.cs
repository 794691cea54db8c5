/// <summary>
/// Payload of the progress messages: the sender plus elapsed time and completion of the current
/// step or workout and of its exercise.
/// </summary>
public class ActivityProgressNotificationData
{
	private object data_;
	private float elapsedTime_;
	private float percentComplete_;
	private float elapsedExerciseTime_;
	private float percentExerciseComplete_;
	
	public object data
	{
		get { return data_; }
		set { data_ = value; }
	}
	
	public float elapsedTime
	{
		get { return elapsedTime_; }
		set { elapsedTime_ = value; }
	}
	
	public float percentComplete
	{
		get { return percentComplete_; }
		set { percentComplete_ = value; }
	}
	
	public float elapsedExerciseTime
	{
		get { return elapsedExerciseTime_; }
		set { elapsedExerciseTime_ = value; }
	}
	
	public float percentExerciseComplete
	{
		get { return percentExerciseComplete_; }
		set { percentExerciseComplete_ = value; }
	}
}
