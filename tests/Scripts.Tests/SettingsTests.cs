/*
 * Presses the settings screen's buttons and sets its sliders and checkbox, then checks the labels,
 * the stored options, and what the app logs once a workout begins. Language choices give the label
 * keys a prefix and change the text format. Music style and course choices reach the audio's sound
 * pack and the session library.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The settings screen.</summary>
public class SettingsTests : AppTest
{
    [Fact]
    public void theLanguageChangesTheLabelsAndTheTextFormat()
    {
        AppHost host = openMenu("didSelectMusic");
        Assert.Equal(("English", "language"), (text("languageValue"), text("languageText")));

        host.execute("send Music languageDidSelectRightButton");
        // German labels read as prefixed keys, and the change carries over to other tabs: the
        // courses labels switch as well.
        Assert.Equal(("Deutsch", "de_language", "de_ambient"), (text("languageValue"), text("languageText"), text("musicLabel")));
        Assert.Equal("deutsch", UserOptionsManager.sharedManager.language);
        host.execute("send MenuSelector didSelectCourses");
        host.execute("wait 0.1");
        Assert.Equal(("de_inhale", "de_beginner"), (text("inhaleText"), text("levelLabel")));
        host.execute("send MenuSelector didSelectMusic");

        // Two left steps from German reach Japanese, which also switches the text format.
        host.execute("send Music languageDidSelectLeftButton");
        host.execute("send Music languageDidSelectLeftButton");
        Assert.Equal(("Japanese", "ja_language", "japanese"), (text("languageValue"), text("languageText"), UserOptionsManager.sharedManager.language));
        Assert.Equal("japanese", UISpriteTextFormatManager.currentFormat);
        Assert.Equal(0, Debug.errorCount);
    }

    [Fact]
    public void theMusicStyleAndTheCourseChangeTheSoundPackAndTheLibrary()
    {
        AppHost host = openMenu("didSelectMusic");
        // Left selects vedic, two rights from vedic reach classical, and the audio's pack follows
        // each choice.
        host.execute("send Music musicDidSelectLeftButton");
        Assert.Equal(("vedic", "vedic"), (text("musicLabel"), find<AudioResponder>("Audio").soundPack.packName));
        host.execute("send Music musicDidSelectRightButton");
        host.execute("send Music musicDidSelectRightButton");
        Assert.Equal(("classical", "classical"), (UserOptionsManager.sharedManager.musicStyle, find<AudioResponder>("Audio").soundPack.packName));

        host.execute("send Music breathingDidSelectRightButton");
        // Course 2 adds the "1_21" pattern to the stock beginner sessions.
        Assert.Equal(("2", "2"), (text("breathingValue"), UserOptionsManager.sharedManager.breathingCourse));
        Assert.Equal(new[] { "1_2_", "1_21" }, WorkoutSessionLibrary.sharedManager.stockBeginnerSessions().Select(s => s.name));

        // Beginning a workout logs the chosen pack's background loop and a begin event naming the
        // level and the style.
        host.execute("send Application beginButtonWasSelected");
        host.execute("wait 0.1");
        Assert.Contains("audio: classical.backgroundLoop", log);
        Assert.Contains("workout-did-begin/Beginner/classical", log);
    }

    [Fact]
    public void volumesAndChimesAreStoredAndReachTheAudio()
    {
        AppHost host = openMenu("didSelectMusic");
        // Setting foreground to 0.25 and taking one right step stores 0.35; six left steps take
        // background to 0, and it stays there.
        host.execute("set foregroundVol 0.25");
        host.execute("wait 0.1");
        for (int i = 0; i < 6; i++) host.execute("send Music bgVolumeDidSelectLeftButton");
        host.execute("send Music fgVolumeDidSelectRightButton");
        // Unchecking the end chime stores 0 and leaves the between-exercise chime at 1.
        host.execute("set chimeAtEnd Unchecked");
        host.execute("wait 0.1");
        Assert.Equal((0.35f, 0f), (UserOptionsManager.sharedManager.foregroundVolume, UserOptionsManager.sharedManager.backgroundVolume), new ToleranceComparer());
        Assert.Equal((0, 1), (UserOptionsManager.sharedManager.chimeAtEndOfWorkout, UserOptionsManager.sharedManager.chimeBetweenExercise));

        host.execute("send Application beginButtonWasSelected");
        host.execute("wait 0.1");
        // The audio log shows the stored volumes on each channel.
        Assert.Contains("audio: ambient.backgroundLoop (background-music, volume 0)", log);
        Assert.Contains("audio: ambient.inhaleShortFadeIn (foreground-music, volume 0.35", log);
    }

    /// <summary>
    /// Compares the float pairs within 1e-5, because 0.25 plus a 0.1 step need not be exactly 0.35
    /// in float.
    /// </summary>
    sealed class ToleranceComparer : System.Collections.Generic.IEqualityComparer<(float, float)>
    {
        public bool Equals((float, float) a, (float, float) b) { return System.Math.Abs(a.Item1 - b.Item1) < 1e-5 && System.Math.Abs(a.Item2 - b.Item2) < 1e-5; }
        /// <summary>
        /// Every pair hashes to 0, so equal pairs always share a hash and the check falls to
        /// Equals.
        /// </summary>
        public int GetHashCode((float, float) v) { return 0; }
    }
}
