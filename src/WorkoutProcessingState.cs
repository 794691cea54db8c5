/// <summary>
/// Run state of the workout processor.
/// </summary>
public enum WorkoutProcessingState
{
	idle,
	inprocess,
	paused,
	stopped
}
