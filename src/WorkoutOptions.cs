/// <summary>
/// Playback options for a workout: an audio theme, which is null by default, and the primary visual
/// cue, which defaults to "dial".
/// </summary>
public class WorkoutOptions
{
	private AudioTheme audioTheme_;
	private string primaryVisualCue_;
	
	public WorkoutOptions ()
	{
		audioTheme = null;
		primaryVisualCue = "dial";
	}
	
	public AudioTheme audioTheme
	{
		get { return audioTheme_; }
		set { audioTheme_ = value; }
	}
	
	public string primaryVisualCue
	{
		get { return primaryVisualCue_; }
		set { primaryVisualCue_ = value; }
	}
}
