/*
 * Drives the courses screen through text commands sent to a running app host, then reads labels,
 * toggle states and stored options. Each test opens the menu on the courses tab, changes the
 * selection, and closes the menu to see what reaches the main description. The waits between
 * commands give the screen's timed updates room to land before the next assertion.
 */
using UnityEngine;
using Xunit;

/// <summary>The courses screen of the lite edition.</summary>
public class CoursesTests : AppTest
{
    /// <summary>
    /// Joins the four stock count labels in breathing order with single spaces, so one string such
    /// as "4 - 8 -" captures the whole pattern; the expected strings show "-" where a retain step
    /// has no count.
    /// </summary>
    static string counts()
    {
        return string.Join(" ", text("stockInhaleCountLabel"), text("stockInhaleRetainCountLabel"), text("stockExhaleCountLabel"), text("stockExhaleRetainCountLabel"));
    }

    [Fact]
    public void aStockSessionShowsCountsByPaceAndIsPublishedWhenTheMenuCloses()
    {
        AppHost host = openMenu("didSelectCourses");
        Assert.Equal(("Beginner", "7 minutes", "4 - 8 -", "3.75 breathsPerMin"), (text("levelLabel"), text("durationLabel"), counts(), text("bpmLabel")));
        Assert.Equal(("unselected", "selected"), (find<UIStateToggleBtn>("easyButton").StateName, find<UIStateToggleBtn>("hardButton").StateName));

        // The three pie moves end on pattern 1, which the disabled right arrow below marks as the
        // last one; the easy button then sets timing 0.
        host.execute("send Courses didSelectPieLeft");
        host.execute("send Courses didSelectPieRight");
        host.execute("send Courses didSelectPieRight");
        host.execute("send Courses didSelectEasy");
        host.execute("wait 0.1");
        Assert.Equal(("2 2 4 -", "5.22 breathsPerMin"), (counts(), text("bpmLabel")));
        Assert.Equal((true, false), (find<UIButton>("pieLeftArrow").enabled, find<UIButton>("pieRightArrow").enabled));
        Assert.Equal((1, 0), (UserOptionsManager.sharedManager.workoutPattern_course, UserOptionsManager.sharedManager.workoutTiming_course));

        // Closing the menu publishes the chosen session, but the description keeps the old text at
        // 0.4 s and only shows the new pattern by 0.6 s, so these two waits must stay in this
        // order and length.
        host.execute("send MenuBar didSelectMenuTitle");
        host.execute("wait 0.4");
        Assert.Equal("Beginner - 1_2_ (4 counts)", text("Description"));
        host.execute("wait 0.2");
        Assert.Equal("Beginner - 112_ (2 counts)", text("Description"));
        Assert.Equal("7:00", text("DescriptionDuration"));
    }

    [Fact]
    public void theSecondLevelOffersTheFullVersionAndPublishesNothing()
    {
        AppHost host = openMenu("didSelectCourses");
        // From Beginner, level left lands on the purchase page in the lite edition: the ad views
        // replace the stock views, and the ad press shows up in the log as an OpenURL call.
        host.execute("send Courses didSelectLevelLeft");
        host.execute("wait 0.1");
        Assert.Equal("Buy full version", text("levelLabel"));
        CoursesViewController courses = find<CoursesViewController>("Courses");
        Assert.Equal((true, false), (courses.liteVersionAdViews.activeSelf, courses.stockCourseViews.activeSelf));
        host.execute("send Courses didSelectLiteAd");
        Assert.Contains("OpenURL http://vendor.example/c5t3", log);

        // Closing the menu from the purchase page leaves the description on the earlier Beginner
        // session; reopening and stepping right returns to Beginner.
        host.execute("send MenuBar didSelectMenuTitle");
        host.execute("wait 1");
        Assert.Equal("Beginner - 1_2_ (4 counts)", text("Description"));
        host.execute("send MenuBar didSelectMenuTitle");
        host.execute("send Courses didSelectLevelRight");
        host.execute("wait 0.1");
        Assert.Equal("Beginner", text("levelLabel"));
    }
}
