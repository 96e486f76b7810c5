// The test host: a fresh scene from the example's SceneBuilder against the library server
// stand-in, in a data folder of its own; the engine's static state is reset around each test.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using EasyMobile;
using Elronex.ZALVALIN.Core;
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
    /// <summary>Exceptions and errors logged by the game (Unity logs them instead of throwing); a test that expects some clears them once checked, and none may be left at its end.</summary>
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

    /// <summary>Steps the frames that make up that many seconds.</summary>
    protected void Run(float seconds)
    {
        int frames = (int)Math.Ceiling(seconds / UnityHost.FrameTime - 1e-3);
        for (int i = 0; i < frames; i++)
            UnityHost.Step();
    }

    /// <summary>Steps until the condition holds (checked before each frame) or maxSeconds pass; returns whether it holds.</summary>
    protected bool RunUntil(Func<bool> condition, float maxSeconds = 5f)
    {
        for (float t = 0f; t < maxSeconds; t += UnityHost.FrameTime)
        {
            if (condition())
                return true;
            UnityHost.Step();
        }
        return condition();
    }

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
        Fingers(TouchPhase.Began, point);
        Run(seconds);
        Fingers(TouchPhase.Ended, point);
    }

    /// <summary>Fingers 0, 1... at the points in that phase for one frame; the mouse follows the first.</summary>
    protected void Fingers(TouchPhase phase, params Vector2[] points)
    {
        Input.SetTouches(points.Select((p, i) => new Touch { fingerId = i, position = p, phase = phase }).ToArray());
        Input.SetMouse(points[0], phase != TouchPhase.Ended);
        UnityHost.Step();
    }

    /// <summary>Fingers down at their start points, held, moved to their end points over the frames, then lifted.</summary>
    protected void Fingers(int frames, float hold, params (Vector2 from, Vector2 to)[] paths)
    {
        for (int i = 0; i <= frames + 1; i++)
        {
            Fingers(i == 0 ? TouchPhase.Began : i > frames ? TouchPhase.Ended : TouchPhase.Moved, paths.Select(p => Vector2.Lerp(p.from, p.to, (float)i / frames)).ToArray());
            if (i == 0)
                Run(hold);
        }
    }

    /// <summary>Two fingers about the centre, spread from one distance apart to the other over the frames.</summary>
    protected void Pinch(Vector2 centre, float from, float to, int frames)
    {
        Vector2 a = new Vector2(from / 2, 0), b = new Vector2(to / 2, 0);
        Fingers(frames, 0f, (centre - a, centre - b), (centre + a, centre + b));
    }

    /// <summary>A private field of the object, read as the scene file would have set it.</summary>
    protected static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

    /// <summary>The screen point of a board tile.</summary>
    protected Vector2 ScreenOf(Tile tile) => Scene.MainCamera.mainCamera.WorldToScreenPoint(tile.transform.position);

    /// <summary>Clicks the n-th picture of the list and waits for its board.</summary>
    protected void OpenPicture(int n = 1)
    {
        Click("Picture", n);
        Assert.True(RunUntil(() => Scene.Playfield.tiles.Count > 0));
    }

    /// <summary>The shown library cell of the picture, if any.</summary>
    protected static LibraryItem Cell(string id) =>
        UnityEngine.Object.FindObjectsOfType<LibraryItem>().SingleOrDefault(c => c.isActiveAndEnabled && c.Info?.ItemName == id);

    /// <summary>Writes a PNG of w x h pixels into the data folder; returns its path.</summary>
    protected string WritePng(string file, int w, int h, Func<int, int, Color> pixel)
    {
        string path = Path.Combine(Data, file);
        Texture2D t = new Texture2D(w, h);
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++)
                t.SetPixel(x, y, pixel(x, y));
        File.WriteAllBytes(path, t.EncodeToPNG());
        return path;
    }

    /// <summary>The PNG of that name in the data folder.</summary>
    protected Texture2D LoadPng(string name)
    {
        Texture2D t = new Texture2D(2, 2);
        Assert.True(t.LoadImage(File.ReadAllBytes(Path.Combine(Data, name + ".png"))));
        return t;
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
        try
        {
            Assert.Empty(Errors);
        }
        finally
        {
            Reset();
            Application.logMessageReceived -= OnLog;
            Server.Stop();
            try { Directory.Delete(Data, true); } catch (IOException) { }
        }
    }
}
