/// <summary>
/// Breath phase whose messages are prefixed "exhale".
/// </summary>
public class ExhaleActivity : BreathActivity
{
	public ExhaleActivity(string name, float duration, int ratio) : base("exhale", name, duration, ratio)
	{
	}
}
