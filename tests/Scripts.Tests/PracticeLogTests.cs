/*
 * Runs workouts or writes log JSON straight into PlayerPrefs, then checks what the log view
 * lights. Each course keeps its log under its own key, a JSON object whose entries map to seconds
 * practised. The view picks a chart by course and gives each logged cell a material by tier.
 */
using UnityEngine;
using Xunit;

/// <summary>A workout of a minute or more is logged; the log screen shows it as lotus tiers.</summary>
public class PracticeLogTests : AppTest
{
    [Fact]
    public void aMinuteOfPracticeIsLoggedAndShownAsALotus()
    {
        AppHost host = launch();
        host.execute("send Application beginButtonWasSelected");
        host.execute("wait 66");
        host.execute("send Application stopButtonWasSelected");
        // Sixty-six seconds give one entry under "1-4"; the pattern accepts any value from 60 to
        // 69.
        Assert.Matches("^\\{\"1-4\":6[0-9]\\}$", PlayerPrefs.GetString("1Log"));

        host.execute("send MenuBar didSelectMenuTitle");
        host.execute("send MenuSelector didSelectLog");
        LogViewController logView = find<LogViewController>("Log");
        // That entry lights lotus cell 2 with the first tier's material, and cells without entries
        // stay hidden.
        Assert.True(logView.seltadexLotus[2].renderer.enabled);
        Assert.Same(logView.materials[0], logView.seltadexLotus[2].renderer.material);
        Assert.False(logView.seltadexLotus[0].renderer.enabled);

        // Reset writes "{ }" and hides the cell.
        host.execute("send Log didSelectReset");
        Assert.Equal("{ }", PlayerPrefs.GetString("1Log"));
        Assert.False(logView.seltadexLotus[2].renderer.enabled);
    }

    [Fact]
    public void shortOrCustomWorkoutsAreNotLogged()
    {
        AppHost host = launch();
        host.execute("send Application beginButtonWasSelected");
        host.execute("wait 30");
        host.execute("send Application stopButtonWasSelected");
        var custom = new WorkoutSession { name = "mine" };
        // A custom session passed to the log with 600 seconds adds nothing, and the 30 s stock
        // workout before it was too short to be logged.
        WorkoutLog.logWorkout(WorkoutManager.sharedManager.createWorkout(custom, new WorkoutOptions()), 600);
        Assert.Equal("{}", WorkoutLog.getLogData("1").ToJson());
    }

    [Fact]
    public void lotusTiersFollowTheTimeSpent()
    {
        // Each entry's value picks a tier: 1800, 3600, 10800, 28800 and 28801 seconds light their
        // cells with materials 0 to 4, so 28800 and 28801 land in different tiers.
        PlayerPrefs.SetString("1Log", "{\"1-2\":1800,\"2-3\":3600,\"10-4\":10800,\"11-2\":28800,\"12-3\":28801}");
        openMenu("didSelectLog");
        LogViewController logView = find<LogViewController>("Log");
        int[] cells = { 0, 6, 12, 15, 21 };
        for (int tier = 0; tier < 5; tier++)
            Assert.Same(logView.materials[tier], logView.seltadexLotus[cells[tier]].renderer.material);
        Assert.False(logView.traditionalChart.activeSelf);
    }

    [Fact]
    public void theTraditionalCourseHasItsOwnLogAndChart()
    {
        // With course 2 stored, the view reads "2Log" and shows the traditional chart; "22-4"
        // lights traditional cell 37, and the course 1 entry is not shown.
        UserOptionsManager.sharedManager.breathingCourse = "2";
        PlayerPrefs.SetString("1Log", "{\"1-2\":100}");
        PlayerPrefs.SetString("2Log", "{\"22-4\":100}");
        openMenu("didSelectLog");
        LogViewController logView = find<LogViewController>("Log");
        Assert.True(logView.traditionalChart.activeSelf);
        Assert.False(logView.seltadexChart.activeSelf);
        Assert.True(logView.traditionalLotus[37].renderer.enabled);
        Assert.False(logView.traditionalLotus[0].renderer.enabled);
        Assert.False(logView.seltadexLotus[0].renderer.enabled);
    }
}
