/// <summary>
/// Abstract workout step subtype that adds only a protected constructor calling the base one.
/// </summary>
public abstract class ActivityStep : WorkoutStep
{
    protected ActivityStep() : base() {

    }
}
