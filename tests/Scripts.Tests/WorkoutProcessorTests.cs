/*
 * Builds workouts from sessions through WorkoutManager with default options. It checks the total
 * duration, then runs a WorkoutProcessor frame by frame and compares the messages its notification
 * target logs with the expected order. A recorder component captures the payload that one step
 * sends when it reports progress.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorkoutProcessorTests : AppTest
{
    /// <summary>
    /// The step reaches this private method by its message name, so renaming it would leave last
    /// unset.
    /// </summary>
    class ProgressRecorder : MonoBehaviour
    {
        public ActivityProgressNotificationData last;
        void exhaleRetainStepDidProgress(ActivityProgressNotificationData data) { last = data; }
    }

    static Workout workout(params WorkoutExercise[] exercises)
    {
        var session = new WorkoutSession();
        session.exercises.AddRange(exercises);
        // Each call builds a new session, so the helper's workouts share no exercise list.
        return WorkoutManager.sharedManager.createWorkout(session, new WorkoutOptions());
    }

    [Fact]
    public void durationIsEachExerciseTimesItsRepetitions()
    {
        // 21 matches 3 repetitions × (2 + 4) plus 2 repetitions × 1.5. This reads each activity's
        // first number as its length.
        Workout w = workout(exercise(3, 10f, new InhaleActivity("inhale", 2f, 1), new ExhaleActivity("exhale", 4f, 2)),
                            exercise(2, 0f, new InhaleRetainActivity("inhale retain", 1.5f, 1)));
        Assert.Equal(21f, w.duration());
    }

    [Fact]
    public void aTwoExerciseWorkoutRunsThroughItsMessagesToTheEnd()
    {
        var target = new GameObject("target");
        // The target carries a DebugResponder, a SpriteText and a duration responder. The
        // processor's messages reach it, the log picks up the "did" lines, and the label shows the
        // pausing countdown.
        target.AddComponent<DebugResponder>();
        target.AddComponent<SpriteText>();
        target.AddComponent<WorkoutDurationResponder>();
        var processor = new GameObject("processor").AddComponent<WorkoutProcessor>();
        processor.notificationTarget = target;
        WorkoutExercise first = exercise(2, 1f, new InhaleActivity("inhale", 0.5f, 1), new ExhaleActivity("exhale", 0.5f, 1));
        first.name = "first";
        WorkoutExercise second = exercise(1, 0f, new InhaleActivity("inhale", 0.5f, 1), new ExhaleRetainActivity("exhale retain", 0.5f, 1));
        second.name = "second";
        Workout w = workout(first, second);

        Assert.True(processor.begin(w));
        // A second begin while the workout is running is refused.
        Assert.False(processor.begin(w));
        string pausing = null;
        // The 1000-frame cap makes a processor that never returns to idle fail the test instead of
        // hanging it.
        for (int i = 0; i < 1000 && processor.processingState != WorkoutProcessingState.idle; i++)
        {
            frames(1);
            // Only the last pausing text is kept, so the assert sees the final countdown value.
            if (text("target").StartsWith("pausing")) pausing = text("target");
        }

        Assert.Equal(WorkoutProcessingState.idle, processor.processingState);
        Assert.Equal("pausing 0:00", pausing);
        string[] expected = {
            "Workout did begin", "Workout exercise did begin: first (duration: 1)", "Workout exercise repetition did change: 1",
            "   inhale step did begin", "   inhale step did end", "   exhale step did begin", "   exhale step did end",
            "Workout exercise repetition did change: 2",
            "   inhale step did begin", "   inhale step did end", "   exhale step did begin", "   exhale step did end",
            "Workout exercise did end: first",
            "Workout exercise did begin: second (duration: 1)", "Workout exercise repetition did change: 1",
            "   inhale step did begin", "   inhale step did end", "   exhale retain step did begin", "   exhale retain step did end",
            "Workout exercise did end: second", "Workout did end" };
        // Only lines containing "did " are compared. Trailing carriage returns are trimmed so CRLF
        // logs match too.
        Assert.Equal(expected, log.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Contains("did ")).ToArray());
        Assert.Equal(0, Debug.errorCount);
    }

    [Fact]
    public void stepProgressCarriesTheStepAndItsTimes()
    {
        var target = new GameObject("target");
        var recorder = target.AddComponent<ProgressRecorder>();
        var step = new ExhaleRetainActivity("exhale retain", 4f, 2);

        // The four numbers are elapsed step time, step fraction, elapsed exercise time and
        // exercise fraction, in the order the recorder's fields are compared below.
        step.stepDidProgress(target, 1f, 0.25f, 3f, 0.5f);

        Assert.Same(step, recorder.last.data);
        Assert.Equal(new[] { 1f, 0.25f, 3f, 0.5f }, new[] { recorder.last.elapsedTime, recorder.last.percentComplete, recorder.last.elapsedExerciseTime, recorder.last.percentExerciseComplete });
    }
}
