/// <summary>
/// Breath phase whose messages are prefixed "exhaleRetain".
/// </summary>
public class ExhaleRetainActivity : BreathActivity
{
	public ExhaleRetainActivity(string name, float duration, int ratio) : base("exhaleRetain", name, duration, ratio)
	{
	}
}
