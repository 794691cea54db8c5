/// <summary>
/// Which edition of the app is running.
/// </summary>
public enum AppFeatureMode
{
	lite,
	full,
	free
}
