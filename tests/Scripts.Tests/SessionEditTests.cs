/*
 * Loads an exercise into the editor, presses its pickers, and reads both the labels and the pie
 * texture. Picker changes write straight into the passed exercise, so loading it again shows the
 * same values. The pie is redrawn from the exercise's steps.
 */
using UnityEngine;
using Xunit;

/// <summary>The exercise editor and its pie, drawn by DialRenderer.</summary>
public class SessionEditTests : AppTest
{
    /// <summary>
    /// Joins the editor's seven labels with "|" in this order: name, duration, pause, then the
    /// inhale, inhale retain, exhale and exhale retain counts.
    /// </summary>
    static string labels()
    {
        Transform editor = find<Transform>("SessionEdit");
        string[] names = { "sessionLabel", "durationLabel", "pauseDurationLabel", "inhaleCountLabel", "inhaleRetainCountLabel", "exhaleCountLabel", "exhaleRetainCountLabel" };
        return string.Join("|", System.Array.ConvertAll(names, name => editor.FindChild(name).GetComponent<SpriteText>().Text));
    }

    [Fact]
    public void thePickersEditTheExerciseAndThePieShowsItsSteps()
    {
        AppHost host = launch();
        var exercise = AppTest.exercise(1, 0f, new InhaleActivity("inhale", 1f, 2), new ExhaleActivity("exhale", 1f, 2));
        exercise.selectedDuration = 1f;
        find<SessionEditViewController>("SessionEdit").setExercise("Evening", 1, exercise);
        Assert.Equal("Evening - Exercise 1|1 minutes|0 seconds|2|-|2|-", labels());
        var pie = (Texture2D)find<Renderer>("patternPie").material.mainTexture;
        // Two equal steps split the pie into halves, with inhale blue on the right and exhale red
        // on the left.
        Assert.Equal((new Color(0, 0, 1), new Color(1, 0, 0)), (pie.GetPixel(192, 128), pie.GetPixel(64, 128)));

        // Inhale left takes 2 to 12, inhale retain right then left adds and removes that step,
        // exhale retain left adds it at 12, duration left takes 1 to 30 minutes, and pause right
        // takes 0 to 5 seconds.
        foreach (string picker in new[] { "InhaleLeft", "InhaleRetainRight", "InhaleRetainLeft", "ExhaleRetainLeft", "DurationLeft", "PauseRight" })
            host.execute("send SessionEdit didSelect" + picker);

        Assert.Equal("Evening - Exercise 1|30 minutes|5 seconds|12|-|2|12", labels());
        Assert.Equal((30f, 5f), (exercise.selectedDuration, exercise.pauseDuration));
        find<SessionEditViewController>("SessionEdit").setExercise("Evening", 1, exercise);
        Assert.Equal("Evening - Exercise 1|30 minutes|5 seconds|12|-|2|12", labels());
        Assert.Equal("InhaleActivity 12, ExhaleActivity 2, ExhaleRetainActivity 12", string.Join(", ", exercise.steps.ConvertAll(s => s.GetType().Name + " " + s.ratio)));
        // With ratios 12, 2 and 12 the pie shows blue, red and yellow at these points, and the
        // corner outside the circle is transparent.
        Assert.Equal((new Color(0, 0, 1), new Color(1, 0, 0), new Color(1, 1, 0)), (pie.GetPixel(200, 128), pie.GetPixel(128, 20), pie.GetPixel(20, 128)));
        Assert.Equal(new Color(1, 1, 1, 0), pie.GetPixel(0, 0));

        // A new inhale retain step goes in between inhale and exhale.
        host.execute("send SessionEdit didSelectInhaleRetainRight");
        Assert.Equal("InhaleActivity InhaleRetainActivity ExhaleActivity ExhaleRetainActivity", string.Join(" ", exercise.steps.ConvertAll(s => s.GetType().Name)));
    }
}
