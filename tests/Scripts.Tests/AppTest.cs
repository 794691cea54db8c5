using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh install (empty PlayerPrefs, new session library), the console log
/// captured, web requests pointed at a closed local port unless a test serves them, and the lite
/// edition restored afterwards.
/// </summary>
public abstract class AppTest : IDisposable
{
    readonly TextWriter console_ = Console.Out;
    readonly StringWriter log_ = new StringWriter();

    protected AppTest()
    {
        Console.SetOut(log_);
        Environment.SetEnvironmentVariable("UNITY_WWW_HOST", "http://127.0.0.1:9");
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", null);
        PlayerPrefs.reload();
        Engine.Clear();
        Debug.clearErrors();
    }

    public virtual void Dispose()
    {
        setEdition(AppFeatureMode.lite);
        Console.SetOut(console_);
        Engine.Clear();
    }

    protected string log { get { return log_.ToString(); } }

    /// <summary>What a new process starts with: the session library is built again from the options.</summary>
    protected static void newLaunch()
    {
        typeof(WorkoutSessionLibrary).GetField("initialized_", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(WorkoutSessionLibrary.sharedManager, false);
    }

    /// <summary>Only a test may leave the lite edition, to reach the full edition's code.</summary>
    protected static void setEdition(AppFeatureMode mode)
    {
        typeof(ApplicationController).GetField("appFeatureMode_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, mode);
        typeof(WorkoutProcessor).GetField("appFeatureMode_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, mode);
    }

    /// <summary>
    /// Starts the app as a new process would (the session library built again) and waits until it is
    /// ready; without an image server the splash is skipped.
    /// </summary>
    protected static AppHost launch(params string[] args)
    {
        newLaunch();
        var host = new AppHost(args);
        host.start();
        waitFor(host, () => GameObject.Find("Application") != null).wait(0.1f);
        return host;
    }

    /// <summary>Launches the app and opens the menu on a tab (didSelectCourses, didSelectLog, ...).</summary>
    protected static AppHost openMenu(string tab)
    {
        AppHost host = launch();
        host.execute("send MenuBar didSelectMenuTitle");
        host.execute("send MenuSelector " + tab);
        host.execute("wait 0.2");
        return host;
    }

    /// <summary>Runs frames until the condition holds (at most 10 s of them).</summary>
    protected static AppHost waitFor(AppHost host, Func<bool> condition)
    {
        for (int i = 0; i < 100 && !condition(); i++) host.wait(0.1f);
        return host;
    }

    protected static T find<T>(string name) where T : class
    {
        GameObject go = GameObject.Find(name);
        Assert.True(go != null, "no active object " + name);
        return go.GetComponent<T>();
    }

    protected static string text(string name) { return find<SpriteText>(name).Text; }

    protected static void frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame(AppHost.frameTime);
    }

    protected static WorkoutExercise exercise(int repetitions, float pause, params WorkoutStep[] steps)
    {
        var ex = new WorkoutExercise { repetitions = repetitions, pauseDuration = pause };
        ex.steps.AddRange(steps);
        return ex;
    }
}
