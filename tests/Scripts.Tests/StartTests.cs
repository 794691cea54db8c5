/*
 * Launches the app under different screen sizes and stored options, then checks the loaded level,
 * the first session shown, the dial material, the sound pack, the text format, and the PlayerPrefs
 * keys set at start. A second launch within one test sees what the first one stored, such as the
 * instance id and the first-run state.
 */
using UnityEngine;
using Xunit;

/// <summary>The splash without an image server, the app's start and the back button.</summary>
public class StartTests : AppTest
{
    [Fact]
    public void theSplashIsSkippedAndTheLayoutFollowsTheScreenAspect()
    {
        // A 768x1024 screen loads the tablet level, index 2, whose courses view has the extra
        // inhale text; 1080x1920 loads level 1 without it.
        launch("--screen", "768x1024");
        Assert.Equal(("main-tablet", 2), (Application.loadedLevelName, Application.loadedLevel));
        Assert.NotNull(find<CoursesViewController>("Courses").auxInhaleText);
        // Starting stores a last-run date, and the paid-run key is not set in this edition.
        Assert.NotEqual(string.Empty, PlayerPrefs.GetString("last_run_date_pranayama"));
        Assert.False(PlayerPrefs.HasKey("last_run_paid_pranayama"));

        launch("--screen", "1080x1920");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Null(find<CoursesViewController>("Courses").auxInhaleText);
    }

    [Fact]
    public void theAppStartsWithTheLastSessionAndWarnsOnlyOnTheFirstRun()
    {
        launch();

        Assert.Equal("Beginner - 1_2_ (4 counts)", text("Description"));
        Assert.Equal("7:00", text("DescriptionDuration"));
        Material dial = find<Renderer>("Dial").material;
        // The dial gets its step shares as a vector; the text forms are compared, so 1/3 and 2/3
        // need not match bit for bit.
        Assert.Equal(new Vector4(1f / 3, 0, 2f / 3, 0).ToString(), dial.GetVector("_Percents").ToString());
        Assert.Equal(new Color(0, 0, 1), dial.GetColor("_InhaleColor"));
        Assert.Equal("ambient", find<AudioResponder>("Audio").soundPack.packName);
        Assert.Equal("normal", UISpriteTextFormatManager.currentFormat);
        string id = PlayerPrefs.GetString("instanceid");
        // The start event path carries the stored instance id and the app version.
        Assert.Contains("/pranayama/" + id + "/application/2.10.0/application-start", log);
        // The warning shows on the first run only, and the second launch keeps the same instance
        // id.
        Assert.True(GameObject.Find("warningPopup").activeSelf);
        launch();
        Assert.Null(GameObject.Find("warningPopup"));
        Assert.Equal(id, PlayerPrefs.GetString("instanceid"));
        Assert.Equal(0, Debug.errorCount);
    }

    [Fact]
    public void theWarningCloses()
    {
        AppHost host = launch();
        host.execute("send Application didCloseWarningPopupMessage");
        Assert.Null(GameObject.Find("warningPopup"));
    }

    [Fact]
    public void aStoredLanguageAndMusicStyleAreAppliedAtStart()
    {
        UserOptionsManager.sharedManager.language = "deutsch";
        UserOptionsManager.sharedManager.musicStyle = "vedic";
        launch();
        // The stored German and vedic choices are applied before the first description and sound
        // pack are shown.
        Assert.Equal("de_beginner - 1_2_ (4 de_counts)", text("Description"));
        Assert.Equal("vedic", find<AudioResponder>("Audio").soundPack.packName);

        UserOptionsManager.sharedManager.language = "japanese";
        launch();
        // Only the log after the last level load is searched: with Japanese stored, the normal
        // format is never set along the way.
        Assert.DoesNotContain("text format: normal", log.Substring(log.LastIndexOf("LoadLevel")));
        Assert.Equal("japanese", UISpriteTextFormatManager.currentFormat);
    }

    [Fact]
    public void theBackButtonQuits()
    {
        AppHost host = launch();
        // Escape is handled by quitting, which shows up in the log; execute returns false for this
        // key.
        Assert.False(host.execute("key escape"));
        Assert.Contains("Application.Quit", log);
    }
}
