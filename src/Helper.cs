using UnityEngine;

/// <summary>
/// Shared drawing helpers.
/// </summary>
public static class Helper
{
	/// <summary>
	/// The skin's dial colour for the step's breath phase; transparent for any other kind of step.
	/// </summary>
	public static Color colorForActivity(AppSkin skin, WorkoutStep step)
	{
		if (step is InhaleActivity)
			return skin.dialInhaleColor;
		if (step is InhaleRetainActivity)
			return skin.dialInhaleRetainColor;
		if (step is ExhaleActivity)
			return skin.dialExhaleColor;
		if (step is ExhaleRetainActivity)
			return skin.dialExhaleRetainColor;
		return new Color(1f, 1f, 1f, 0f);
	}
}
