using UnityEngine;

/// <summary>
/// Draws an exercise as a pie: one wedge per step, sized by its share of the exercise's duration,
/// starting at 12 o'clock and going clockwise. Either the whole disc or only its rim is painted.
/// </summary>
public class DialRenderer
{
	static Color CLEAR_COLOR = new Color(1f, 1f, 1f, 0f);
	
	private Texture2D texture_;
	private AppSkin skin_;
	private WorkoutExercise exercise_;
	private bool filled_;
	private int thickness_;
	
	public DialRenderer(int textureDim, bool filled, int thickness)
	{
		filled_ = filled;
		thickness_ = thickness;
		texture_ = new Texture2D(textureDim, textureDim);
	}
	
	public AppSkin skin
	{
		get { return skin_; }
		set { skin_ = value; }
	}
	
	public Texture2D texture
	{
		get { return texture_; }
		set { texture_ = value; }
	}
	
	public WorkoutExercise exercise
	{
		get { return exercise_; }
		set { exercise_ = value; }
	}
	
	public void render()
	{
		int width = texture_.width;
		int height = texture_.height;
		Color[] pixels = new Color[width * height];
		for (int i = 0; i < pixels.Length; i++)
			pixels[i] = CLEAR_COLOR;
		
		if (exercise_ != null && skin_ != null) {
			float radius = width / 2;
			float centreX = width / 2.0f;
			float centreY = height / 2.0f;
			float totalDuration = exercise_.duration();
			
			for (int y = 0; y < height; y++) {
				for (int x = 0; x < width; x++) {
					float dx = x + 0.5f - centreX;
					float dy = y + 0.5f - centreY;
					float r = Mathf.Sqrt(dx * dx + dy * dy);
					if (r > radius || (!filled_ && r <= radius - thickness_))
						continue;
					
					// Clockwise angle from 12 o'clock, in [0, 2π).
					float angle = Mathf.Atan2(dx, dy);
					if (angle < 0)
						angle += 2 * Mathf.PI;
					float time = angle / (2 * Mathf.PI) * totalDuration;
					
					float stepEnd = 0.0f;
					foreach (WorkoutStep step in exercise_.steps) {
						stepEnd += step.duration;
						if (time < stepEnd) {
							pixels[y * width + x] = Helper.colorForActivity(skin_, step);
							break;
						}
					}
				}
			}
		}
		
		texture_.SetPixels(pixels);
		texture_.Apply();
	}
}
