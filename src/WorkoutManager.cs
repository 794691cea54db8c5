/// <summary>
/// Shared singleton that wraps a session and its playback options into a new Workout and holds no
/// other state.
/// </summary>
public class WorkoutManager
{
	private static readonly WorkoutManager _sharedInstance = new WorkoutManager();
	
	public static WorkoutManager sharedManager
	{
		get { return _sharedInstance; }
	}
	
	public Workout createWorkout (WorkoutSession session, WorkoutOptions options)
	{		
		Workout workout = new Workout();
		workout.session = session;
		workout.options = options;
		return workout;
	}
}
