/// <summary>
/// Breath phase whose messages are prefixed "inhale".
/// </summary>
public class InhaleActivity : BreathActivity
{
	public InhaleActivity(string name, float duration, int ratio) : base("inhale", name, duration, ratio)
	{
	}
}
