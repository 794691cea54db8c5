/*
 * Runs the courses screen in the full edition, where every stock level and duration is offered and
 * custom sessions can be built, and also calls the session library directly. Commands go to the
 * Courses view through a helper that waits once after a batch, and closing the menu publishes the
 * selection to the description. Custom sessions are kept as JSON in the stored options, so the
 * tests read that text back, relaunch, and find the same sessions. Level stepping wraps between
 * the stock levels and the add-session page.
 */
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>The full edition's courses screen, custom sessions and the session library's calls.</summary>
public class FullEditionTests : AppTest
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test here starts in the full edition
    /// before it launches anything.
    /// </summary>
    public FullEditionTests() { setEdition(AppFeatureMode.full); }

    /// <summary>
    /// Closes the menu and waits 0.6 s so the close animation ends and the description has updated
    /// before the caller reads it.
    /// </summary>
    static AppHost closeMenu(AppHost host)
    {
        host.execute("send MenuBar didSelectMenuTitle");
        host.execute("wait 0.6");
        return host;
    }

    static string customCounts()
    {
        return string.Join(" ", text("customInhaleCountLabel"), text("customInhaleRetainCountLabel"), text("customExhaleCountLabel"), text("customExhaleRetainCountLabel"));
    }

    /// <summary>
    /// Sends each named Courses message in turn, then waits 0.1 s once, so the labels read after a
    /// batch show the state after its last message.
    /// </summary>
    static void send(AppHost host, params string[] methods)
    {
        foreach (string method in methods) host.execute("send Courses " + method);
        host.execute("wait 0.1");
    }

    [Fact]
    public void allStockLevelsAndDurationsAreOffered()
    {
        AppHost host = openMenu("didSelectCourses");
        Assert.Equal(("Beginner", "5 minutes"), (text("levelLabel"), text("durationLabel")));
        // Two level steps reach Advanced, and one pie step shows its second pattern with all four
        // counts filled.
        send(host, "didSelectLevelRight", "didSelectLevelRight", "didSelectPieRight");
        Assert.Equal(("Advanced", "4 16 8 4"), (text("levelLabel"), string.Join(" ", text("stockInhaleCountLabel"), text("stockInhaleRetainCountLabel"), text("stockExhaleCountLabel"), text("stockExhaleRetainCountLabel"))));
        // One more step passes the last stock level and opens the add-session page, which hides
        // the views shared by the session pages.
        send(host, "didSelectLevelRight");
        Assert.Equal("add custom session", text("levelLabel"));
        Assert.False(find<CoursesViewController>("Courses").commonViews.activeSelf);
        // Closing the menu on the add-session page publishes nothing new and logs no error.
        closeMenu(host);
        Assert.Equal(("Beginner - 1_2_ (4 counts)", 0), (text("Description"), Debug.errorCount));
        host.execute("send MenuBar didSelectMenuTitle");
        // Level right wraps from the add-session page back to Beginner; duration left wraps from 5
        // minutes to 60 minutes, which is stored as duration index 8.
        send(host, "didSelectLevelRight", "didSelectDurationLeft");
        Assert.Equal(("Beginner", "60 minutes", 8), (text("levelLabel"), text("durationLabel"), UserOptionsManager.sharedManager.workoutDuration_course));

        closeMenu(host);
        Assert.Equal(("Beginner - 1_2_ (4 counts)", "60:00"), (text("Description"), text("DescriptionDuration")));
    }

    [Fact]
    public void aCustomSessionIsCreatedEditedAndKeptAcrossLaunches()
    {
        AppHost host = openMenu("didSelectCourses");
        // Level left from Beginner wraps to the add-session page, where create makes "My Session"
        // with one default exercise.
        send(host, "didSelectLevelLeft", "didSelectCreateSession");
        Assert.Equal(("My Session", "2 - 3 -"), (text("levelLabel"), customCounts()));
        // Net effect on the first exercise: inhale up by one, exhale down to 2, exhale retain
        // added at 1, inhale retain added and removed again, and duration and pause each one step
        // up.
        send(host, "didSelectCustomInhalePlus", "didSelectCustomExhaleMinus", "didSelectCustomExhaleMinus", "didSelectCustomExhaleRetainPlus",
             "didSelectCustomInhaleRetainPlus", "didSelectCustomInhaleRetainMinus", "didSelectCustomDurationRight", "didSelectCustomPauseRight");
        Assert.Equal(("3 - 2 1", "2 mins", "5 sec"), (customCounts(), text("customDurationLabel"), text("customPauseLabel")));
        // Choosing the second mini pie shows a second exercise with the default counts and 1 min,
        // and the stored session then holds two exercises.
        send(host, "didSelectMiniPie2");
        Assert.Equal(("2 - 3 -", "1 min"), (customCounts(), text("customDurationLabel")));

        // Closing publishes the session by name; its duration text is 3:02 for the two exercises
        // together.
        closeMenu(host);
        Assert.Equal(("My Session", "3:02"), (text("Description"), text("DescriptionDuration")));
        // The stored options hold the sessions as a JSON array, and each exercise keeps its
        // counts, duration and pause under the keys read here.
        JsonData stored = JsonMapper.ToObject(UserOptionsManager.sharedManager.customSessions);
        Assert.Equal("My Session", (string)stored[0]["name"]);
        Assert.Equal((3, 2, 1, 2, 5), ((int)stored[0]["exercises"][0]["inhale"], (int)stored[0]["exercises"][0]["exhale"], (int)stored[0]["exercises"][0]["exhaleretain"], (int)stored[0]["exercises"][0]["selectedduration"], (int)stored[0]["exercises"][0]["pauseduration"]));
        Assert.Equal(2, stored[0]["exercises"].Count);

        // Reopening selects the stored session and shows its first exercise.
        host = openMenu("didSelectCourses");
        Assert.Equal(("My Session", "3 - 2 1"), (text("levelLabel"), customCounts()));
        Assert.Equal("3:02", text("DescriptionDuration"));
        // A name typed before create becomes the new session's name, and the field is emptied
        // afterwards.
        host.execute("set customSessionNameTextField Evening");
        send(host, "didSelectLevelRight", "didSelectCreateSession");
        Assert.Equal(new[] { "My Session", "Evening" }, WorkoutSessionLibrary.sharedManager.customSessions().Select(s => s.name));
        Assert.Equal(string.Empty, text("customSessionNameTextField"));
    }

    [Fact]
    public void aSessionHoldsSixExercisesAndGoesWithItsLastOne()
    {
        AppHost host = openMenu("didSelectCourses");
        send(host, "didSelectLevelLeft", "didSelectCreateSession");
        // Each pie right on the last exercise of a custom session adds one exercise; at six the
        // right arrow is disabled.
        for (int i = 0; i < 6; i++) send(host, "didSelectPieRight");
        WorkoutSession session = WorkoutSessionLibrary.sharedManager.customSessions()[0];
        Assert.Equal(6, session.exercises.Count);
        Assert.False(find<UIButton>("pieRightArrow").enabled);

        // Edit mode shows the edit views; five clears leave one exercise and leave edit mode.
        send(host, "didSelectEditCustomPie");
        Assert.True(find<CoursesViewController>("Courses").editCustomViews.activeSelf);
        for (int i = 0; i < 5; i++) send(host, "didSelectClearCustomPie");
        Assert.Equal(("My Session", 1), (text("levelLabel"), session.exercises.Count));
        Assert.False(find<CoursesViewController>("Courses").editCustomViews.activeSelf);
        // Clearing the only exercise deletes the session itself and moves back to Advanced; the
        // stored list is then empty.
        send(host, "didSelectClearCustomPie");
        Assert.Equal(("Advanced", "[]"), (text("levelLabel"), UserOptionsManager.sharedManager.customSessions));
    }

    [Fact]
    public void clearingTheLastSessionsOnlyExerciseGoesBackToThePreviousSessionAndKeepsItChosen()
    {
        AppHost host = openMenu("didSelectCourses");
        send(host, "didSelectLevelLeft");
        // Creates sessions A, B and C, stepping right after each create.
        foreach (string name in new[] { "A", "B", "C" })
        {
            host.execute("set customSessionNameTextField " + name);
            send(host, "didSelectCreateSession", "didSelectLevelRight");
        }
        // Editing C, stepping away and coming back checks that C is stored as level 5 with pattern
        // 2 chosen.
        send(host, "didSelectLevelLeft", "didSelectLevelLeft", "didSelectCustomInhalePlus", "didSelectLevelRight");
        Assert.Equal(("C", 5, 2), (text("levelLabel"), UserOptionsManager.sharedManager.workoutLevel, UserOptionsManager.sharedManager.workoutPattern_course));

        // Clearing C's only exercise deletes C and selects B with its counts; B stays the active
        // session after closing and after a relaunch, with no errors.
        send(host, "didSelectClearCustomPie");
        Assert.Equal(("B", "3 - 3 -"), (text("levelLabel"), customCounts()));
        closeMenu(host);
        Assert.Equal("B", find<ApplicationController>("Application").activeSession.name);

        launch();
        Assert.Equal(("B", 0), (text("Description"), Debug.errorCount));
    }

    [Fact]
    public void theLibraryCallsWorkOnTheirOwn()
    {
        WorkoutSessionLibrary library = WorkoutSessionLibrary.sharedManager;
        // A new session starts with one exercise of ratios 2 3, and addExerciseToSession appends
        // one of 2 2; their durations are 6.25 and 5.
        WorkoutSession created = library.createNewSession("Morning");
        library.addExerciseToSession(created);
        Assert.Equal(new[] { "2 3", "2 2" }, created.exercises.Select(e => string.Join(" ", e.steps.Select(s => s.ratio))));
        Assert.Equal(new[] { 6.25f, 5f }, created.exercises.Select(e => e.duration()));
        Assert.Contains("\"name\":\"Morning\"", UserOptionsManager.sharedManager.customSessions);
        // An index past the end deletes nothing and returns the one remaining session; index 0
        // returns an empty list and stores "[]".
        Assert.Single(library.deleteCustomSessionAtIndex(5));
        Assert.Empty(library.deleteCustomSessionAtIndex(0));
        Assert.Equal("[]", UserOptionsManager.sharedManager.customSessions);

        // Stock lookup depends on the breathing course: "1_21" is missing in course 1 and is found
        // as stock id 2 once course 2 is stored and the app relaunched.
        Assert.Equal(10, library.stockSessionByName("122_").stockId);
        Assert.Null(library.stockSessionByName("1_21"));
        UserOptionsManager.sharedManager.breathingCourse = "2";
        newLaunch();
        Assert.Equal(2, library.stockSessionByName("1_21").stockId);
    }
}
