// The test host: a fresh scene from the example's SceneBuilder against the library server
// stand-in, in a data folder of its own; the engine's static state is reset around each test.
using System;
using System.Collections.Generic;
using System.IO;
using EasyMobile;
using GoogleMobileAds.Api;
using LibraryServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string Data = Path.Combine(Path.GetTempPath(), "pixelart-test-" + Guid.NewGuid().ToString("N"));
    protected readonly LibraryServerStandIn Server = LibraryServerStandIn.Start();
    /// <summary>Exceptions and errors logged by the game (Unity logs them instead of throwing).</summary>
    protected readonly List<string> Errors = new List<string>();
    protected Scene Scene;

    protected GameTest()
    {
        Application.logMessageReceived += OnLog;
        Reset();
        Scene = SceneBuilder.Build(Data, Server.BaseUrl);
    }

    /// <summary>A second start of the game on the same data folder.</summary>
    protected void Restart()
    {
        UnityHost.Reset();
        Scene = SceneBuilder.Build(Data, Server.BaseUrl);
    }

    protected void Run(float seconds) => UnityHost.RunSeconds(seconds);

    protected bool RunUntil(Func<bool> condition, float maxSeconds = 5f) => UnityHost.RunUntil(condition, maxSeconds);

    /// <summary>Starts the game and accepts the privacy screen, as a first run does.</summary>
    protected void StartAndAccept()
    {
        Run(1f);
        Click("AcceptPrivacy");
        Run(1f);
    }

    /// <summary>Clicks the n-th active button of that name or label, then runs a frame.</summary>
    protected void Click(string name, int n = 1)
    {
        Button button = Program.FindButton(name, n);
        Assert.True(button != null, "no active button " + name);
        Assert.True(button.Click(), "button not clickable: " + name);
        UnityHost.Step();
    }

    /// <summary>One finger down at the screen point for the given time, then up.</summary>
    protected void Touch(Vector2 point, float seconds = 0f)
    {
        Input.SetTouches(new Touch { fingerId = 0, position = point, phase = TouchPhase.Began });
        Input.SetMouse(point, true);
        UnityHost.Step();
        Run(seconds);
        Input.SetTouches(new Touch { fingerId = 0, position = point, phase = TouchPhase.Ended });
        Input.SetMouse(point, false);
        UnityHost.Step();
    }

    private void OnLog(string message, string stackTrace, LogType type)
    {
        if (type == LogType.Exception || type == LogType.Error)
            Errors.Add(message + "\n" + stackTrace);
    }

    private static void Reset()
    {
        UnityHost.Reset();
        AnalyticsLog.Clear();
        MobileAds.Log.Clear();
        InAppPurchasing.ResetForTest();
        Notifications.Pending.Clear();
        Notifications.Delivered.Clear();
    }

    public void Dispose()
    {
        Reset();
        Application.logMessageReceived -= OnLog;
        Server.Stop();
        try { Directory.Delete(Data, true); } catch (IOException) { }
    }
}
