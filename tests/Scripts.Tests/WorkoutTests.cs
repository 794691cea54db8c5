/*
 * Launches the app and presses the main screen's begin, pause, resume and stop buttons by sending
 * their messages to the Application object. It then reads the processor's state, the phase and
 * time labels, the button states, audio lines in the log and the ad display count. The helpers
 * find the processor on the Application object and read a button's enabled flag by name.
 */
using UnityEngine;
using Xunit;

/// <summary>Running, pausing and stopping the session from the main screen.</summary>
public class WorkoutTests : AppTest
{
    static WorkoutProcessingState state()
    {
        return find<WorkoutProcessor>("Application").processingState;
    }

    static bool enabled(string button) { return find<UIButton>(button).controlIsEnabled; }

    [Fact]
    public void aWorkoutRunsToItsEndOnItsOwn()
    {
        AppHost host = launch();
        // The ad count is captured before the workout so the assertion checks for exactly one new
        // display.
        int displays = AdMobAndroid.displayCount;
        host.execute("send Application beginButtonWasSelected");
        host.execute("wait 1");
        Assert.Equal(("inhale", "7:00"), (text("PhaseLabel"), text("RemainingTime")));
        Assert.Equal("inhale", find<SuperSprite>("Anatomical").animName);
        host.execute("wait 5.5");
        // Five and a half seconds later the phase has turned to exhale, and the remaining time has
        // dropped from 7:00 to 6:55.
        Assert.Equal(("exhale", "6:55"), (text("PhaseLabel"), text("RemainingTime")));
        Assert.True(find<UIProgressBar>("PhaseBar").Value > 0);
        Assert.True(find<Renderer>("Dial").material.GetFloat("_Progress") < 1);
        Assert.Contains("audio: ambient.backgroundLoop (background-music, volume 0.5)", log);
        Assert.Contains("audio: ambient.exhaleLongFadeIn (foreground-music, volume 1)", log);

        // 450 s exceeds the 6:55 (415 s) still left, so the workout finishes on its own within
        // this wait.
        host.execute("wait 450");

        Assert.Equal(WorkoutProcessingState.idle, state());
        // Exactly 28 repetitions run: the 28th is logged and no 29th.
        Assert.Contains("Workout exercise repetition did change: 28", log);
        Assert.DoesNotContain("repetition did change: 29", log);
        Assert.Contains("Workout did end", log);
        Assert.Contains("audio: chime.workout", log);
        Assert.Contains("workout-did-end/Beginner", log);
        Assert.Equal(displays + 1, AdMobAndroid.displayCount);
        Assert.Equal(("", ""), (text("PhaseLabel"), text("RemainingTime")));
        Assert.True(find<UIProgressBar>("PhaseBar").hidden);
        Assert.True(find<UIButton>("BeginButton").controlIsEnabled);
        Assert.Equal(0, Debug.errorCount);
    }

    [Fact]
    public void pauseRestartsTheRepetitionAndResumeGoesOn()
    {
        AppHost host = launch();
        host.execute("send Application pauseButtonWasSelected");
        // Pausing before a workout has begun leaves the processor idle.
        Assert.Equal(WorkoutProcessingState.idle, state());
        host.execute("send Application beginButtonWasSelected");
        host.execute("wait 6");

        host.execute("send Application pauseButtonWasSelected");
        host.execute("wait 0.5");
        Assert.Equal((WorkoutProcessingState.paused, "paused"), (state(), text("PhaseLabel")));
        Assert.Equal((false, true), (enabled("PauseButton"), enabled("ResumeButton")));
        Assert.Equal(0f, AudioListener.volume);
        // The remaining time is frozen at 6:55 while paused, and the listener volume is muted.
        Assert.Equal("6:55", text("RemainingTime"));

        // Splitting on the phrase yields one more piece than it has occurrences, which counts how
        // many times repetition 1 has begun.
        int before = log.Split("repetition did change: 1").Length;
        host.execute("send Application resumeButtonWasSelected");
        host.execute("wait 1");
        Assert.Equal((WorkoutProcessingState.inprocess, "inhale"), (state(), text("PhaseLabel")));
        Assert.Equal((true, false), (enabled("PauseButton"), enabled("ResumeButton")));
        // Resuming restarts repetition 1 from the beginning, so it is logged once more, and the
        // clock returns to 7:00.
        Assert.Equal(before + 1, log.Split("repetition did change: 1").Length);
        Assert.Equal("7:00", text("RemainingTime"));

        host.execute("send Application pauseButtonWasSelected");
        host.execute("wait 20");
        int loops = log.Split("ambient.backgroundLoop").Length;
        host.execute("send Application resumeButtonWasSelected");
        host.execute("wait 1");
        // After a long pause, resuming starts the background loop exactly once more.
        Assert.Equal(loops + 1, log.Split("ambient.backgroundLoop").Length);
    }

    [Fact]
    public void stopEndsTheWorkoutWithoutTheEndChimeAndShowsTheAd()
    {
        AppHost host = launch();
        int displays = AdMobAndroid.displayCount;
        host.execute("send Application beginButtonWasSelected");
        host.execute("wait 3");
        host.execute("send Application stopButtonWasSelected");
        host.execute("wait 0.1");

        Assert.Equal(WorkoutProcessingState.idle, state());
        // The manual-stop event is logged before the end message, and the end chime never plays.
        Assert.True(log.IndexOf("workout-did-stop-manually") < log.IndexOf("Workout did end"));
        Assert.DoesNotContain("chime.workout", log);
        Assert.Equal(displays + 1, AdMobAndroid.displayCount);
        Assert.Equal(("", ""), (text("PhaseLabel"), text("RemainingTime")));
        Assert.Equal((true, false, false), (enabled("BeginButton"), enabled("PauseButton"), enabled("StopButton")));
    }
}
