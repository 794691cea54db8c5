/*
 * Opens and closes the menu panel and switches its tabs, then checks the panel state, where the
 * playback buttons move, and which tab views stay active. After the menu closes, the chosen tab
 * view stays up for about 0.6 s before the scene is back on the courses view.
 */
using UnityEngine;
using Xunit;

/// <summary>The menu bar and the tab bar.</summary>
public class MenuTests : AppTest
{
    /// <summary>
    /// True when the tab button's selIndicator child is active.
    /// </summary>
    static bool indicator(string tab) { return find<Transform>(tab).FindChild("selIndicator").gameObject.activeSelf; }

    [Fact]
    public void theMenuOpensAndClosesWithItsTimedMessagesAndTheControlsMoveAside()
    {
        AppHost host = launch();
        host.execute("send MenuBar didSelectMenuTitle");
        Assert.True(find<UIPanel>("menuPanel").shown);
        // Opening the menu moves the pause and stop buttons to y -10; closing it brings the resume
        // button to y 1.
        Assert.Equal(-10f, find<Transform>("PauseButton").position.y);
        Assert.Equal(-10f, find<Transform>("StopButton").position.y);
        Assert.True(find<Transform>("Courses").gameObject.activeInHierarchy);
        host.execute("send MenuSelector didSelectLog");
        host.execute("wait 0.6");

        host.execute("send MenuBar didSelectMenuTitle");
        Assert.False(find<UIPanel>("menuPanel").shown);
        Assert.Equal(1f, find<Transform>("ResumeButton").position.y);
        // GameObject.Find returns only active objects, so the log view is still up right after
        // closing and gone 0.6 s later.
        Assert.True(GameObject.Find("Log") != null);
        host.execute("wait 0.6");
        Assert.Null(GameObject.Find("Log"));
        Assert.True(GameObject.Find("Courses") != null);
    }

    [Fact]
    public void oneTabIsShownAtATimeWithItsIndicator()
    {
        AppHost host = launch();
        host.execute("send MenuBar didSelectMenuTitle");
        Assert.Equal((true, false), (indicator("coursesButton"), indicator("logButton")));

        host.execute("send MenuSelector didSelectLog");
        Assert.Equal((false, true), (indicator("coursesButton"), indicator("logButton")));
        Assert.Null(GameObject.Find("Courses"));
        // The Sessions workout steps log no error and leave the log tab's indicator on.
        host.execute("send MenuSelector didSelectSessions");
        host.execute("send Sessions workoutDidSelectLeftButton");
        host.execute("send Sessions workoutDidSelectRightButton");
        Assert.Equal((true, "My Daily Workout", 0), (indicator("logButton"), text("workoutLabel"), Debug.errorCount));

        // The community tab replaces the log view, and no tab indicator is on for it.
        host.execute("send MenuSelector didSelectCommunity");
        host.execute("wait 0.1");
        Assert.Null(GameObject.Find("Log"));
        Assert.Equal("community", text("communityLabel"));
        Assert.Equal((false, false, false), (indicator("coursesButton"), indicator("logButton"), indicator("infoButton")));
    }
}
