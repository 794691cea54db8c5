/// <summary>
/// Breath phase whose messages are prefixed "inhaleRetain".
/// </summary>
public class InhaleRetainActivity : BreathActivity
{
	public InhaleRetainActivity(string name, float duration, int ratio) : base("inhaleRetain", name, duration, ratio)
	{
	}
}
