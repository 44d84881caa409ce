using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading;
using RalbeVex.Public;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests' one engine world: saved data cleared, the tracker stand-in behind WWW_HOST, the
/// uploader's interval set to 1 s, and GameApp started as the engine starts it.
/// </summary>
static class World
{
    public static readonly TrackerStandIn Tracker;

    static World()
    {
        foreach (string folder in new[] { Application.persistentDataPath, Application.temporaryCachePath })
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        Tracker = new TrackerStandIn();
        Environment.SetEnvironmentVariable("WWW_HOST", Tracker.Url);
        AY_Data.SetInt("appparams", "gta_interval", 1);
        new GameObject("GameApp", typeof(GameApp));
    }

    public static void Start() { }

    /// <summary>Frames of simulated time, as fast as they run.</summary>
    public static void Steps(float seconds, float deltaTime = 0.05f)
    {
        for (float time = 0; time < seconds - 0.001f; time += deltaTime) EngineHost.Step(deltaTime);
    }

    /// <summary>Frames in real time (the uploader's gaps are wall-clock), until done or the time is up.</summary>
    public static void Run(float seconds, Func<bool> done = null)
    {
        var clock = Stopwatch.StartNew();
        double last = 0;
        while (clock.Elapsed.TotalSeconds < seconds && !(done?.Invoke() ?? false))
        {
            Thread.Sleep(10);
            double now = clock.Elapsed.TotalSeconds;
            EngineHost.Step((float)(now - last));
            last = now;
        }
    }

    /// <summary>Presses the button with that text drawn in the last frame, in the next frame.</summary>
    public static void ClickButton(string text)
    {
        Rect rect = EngineHost.Drawn.Last(d => d.kind == "Button" && d.text == text).rect;
        EngineHost.Click(rect.x + 1, rect.y + 1);
        EngineHost.Step();
    }

    /// <summary>The game's assembly loaded afresh, with the static state of a new start.</summary>
    public static Assembly NextStart() =>
        new AssemblyLoadContext("next start").LoadFromAssemblyPath(typeof(GameApp).Assembly.Location);
}
