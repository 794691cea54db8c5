/*
 * Checks that user options fall back to their defaults when the preferences file is absent, and
 * that values set through the shared manager still hold after the store is reloaded. It also
 * checks that the audio theme follows the chosen music style.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class UserOptionsTests : AppTest
{
    [Fact]
    public void optionsStartAtTheirDefaultsAndSurviveANewLaunch()
    {
        // Creating a temporary file and then deleting it leaves an unused path with no file, so
        // the first reload starts from defaults.
        string file = Path.GetTempFileName();
        File.Delete(file);
        System.Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", file);
        PlayerPrefs.reload();
        UserOptionsManager options = UserOptionsManager.sharedManager;
        Assert.Equal(("english", "ambient", "1", 2, 0.5f, 1, ""), (options.language, options.musicStyle, options.breathingCourse, options.workoutTiming_course, options.backgroundVolume, options.chimeAtEndOfWorkout, options.customSessions));

        options.musicStyle = "vedic";
        options.foregroundVolume = 0.3f;
        options.workoutLevel = 2;
        // Reloading stands in for a fresh launch and rereads what the setters saved.
        PlayerPrefs.reload();

        Assert.Equal(("vedic", 0.3f, 2, "vedic"), (options.musicStyle, options.foregroundVolume, options.workoutLevel, options.audioTheme.themeName));
        File.Delete(file);
    }
}
