// The start: serves the sample library, builds the scene and runs the player loop at 60 frames a
// second, reading one command a line from standard input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using LibraryServer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    private static readonly Stopwatch Clock = Stopwatch.StartNew();
    private static long frames;

    /// <summary>
    /// Usage: dotnet run --project example [DATA_FOLDER] (default ./data), then commands:
    /// click NAME [N] (a button's name or label; N-th of them), tap X Y, hold X Y SECONDS,
    /// drag X1 Y1 X2 Y2 SECONDS [HOLD], pinch X Y FROM TO SECONDS, swipe NAME DX DY SECONDS [N], key NAME,
    /// wait SECONDS, screen, quit.
    /// </summary>
    public static int Main(string[] args)
    {
        string data = Directory.CreateDirectory(args.Length > 0 ? args[0] : "./data").FullName;
        // The cached library keeps the pictures' full URLs: later runs serve on the port chosen at
        // the first one, kept in the data folder.
        string portFile = Path.Combine(data, "server-port");
        int port = File.Exists(portFile) ? int.Parse(File.ReadAllText(portFile)) : 0;
        using (LibraryServerStandIn server = LibraryServerStandIn.Start(port: port))
        {
            File.WriteAllText(portFile, server.Port.ToString());
            // A debug run: the scene's debug tools check the shell at start.
            SceneBuilder.Build(data, server.BaseUrl).DebugTools.SetActive(true);
            BlockingCollection<string> lines = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();

            Frame();
            while (!lines.IsCompleted)
            {
                if (!lines.TryTake(out string line))
                    Frame();
                else if (!Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)))
                    break;
            }
        }
        return 0;
    }

    /// <summary>
    /// Runs one command and a frame after it; false on quit.
    /// </summary>
    public static bool Run(string[] words)
    {
        if (words.Length == 0)
            return true;
        Console.WriteLine("> " + string.Join(" ", words));
        switch (words[0])
        {
            case "quit":
                return false;
            case "screen":
                Console.Write(ScreenText.Describe());
                return true;
            case "click":
                int count = words.Length, n;
                if (count > 2 && int.TryParse(words[count - 1], out n))
                    count--;
                else
                    n = 1;
                string name = string.Join(" ", words, 1, count - 1);
                Button button = FindButton(name, n);
                if (button == null)
                    Console.WriteLine("no active button " + name);
                else
                    button.Click();
                break;
            case "tap":
            case "hold":
                Vector2 point = new Vector2(Number(words, 1), Number(words, 2));
                Touches(TouchPhase.Began, point);
                if (words[0] == "hold")
                    Seconds(Number(words, 3));
                Touches(TouchPhase.Ended, point);
                break;
            case "drag":
            case "pinch":
                // drag X1 Y1 X2 Y2 SECONDS [HOLD]: one finger, held still HOLD seconds first; pinch X
                // Y FROM TO SECONDS: two fingers either side of (X, Y), FROM then TO pixels apart.
                bool pinch = words[0] == "pinch";
                Vector2 a = new Vector2(Number(words, 1), Number(words, 2)), b = pinch ? a : new Vector2(Number(words, 3), Number(words, 4));
                Vector2 from = pinch ? new Vector2(Number(words, 3) / 2, 0) : Vector2.zero, to = pinch ? new Vector2(Number(words, 4) / 2, 0) : Vector2.zero;
                int steps = Mathf.Max(1, Mathf.RoundToInt(Number(words, 5) * 60));
                for (int i = 0; i <= steps + 1; i++)
                {
                    float t = Mathf.Clamp01((float)i / steps);
                    Vector2 centre = Vector2.Lerp(a, b, t), half = Vector2.Lerp(from, to, t);
                    TouchPhase phase = i == 0 ? TouchPhase.Began : i > steps ? TouchPhase.Ended : TouchPhase.Moved;
                    if (pinch)
                        Touches(phase, centre - half, centre + half);
                    else
                        Touches(phase, centre);
                    if (i == 0 && !pinch)
                        Seconds(Number(words, 6));
                }
                break;
            case "swipe":
                // swipe NAME DX DY SECONDS [N]: the N-th active object of that name that handles drags
                // gets begin-drag, a drag each frame and end-drag, as the event system delivers them.
                string listName = words.Length > 1 ? words[1] : "";
                IDragHandler list = FindDragHandler(listName, words.Length > 5 ? (int)Number(words, 5) : 1);
                if (list == null)
                {
                    Console.WriteLine("no active list " + listName);
                    return true;
                }
                int dragFrames = Mathf.Max(1, Mathf.RoundToInt(Number(words, 4) * 60));
                PointerEventData e = new PointerEventData(null) { delta = new Vector2(Number(words, 2), Number(words, 3)) / dragFrames };
                (list as IBeginDragHandler)?.OnBeginDrag(e);
                for (int i = 0; i < dragFrames; i++)
                {
                    list.OnDrag(e);
                    Frame();
                }
                (list as IEndDragHandler)?.OnEndDrag(e);
                break;
            case "key":
                // key NAME: the key held for one frame (GetKeyDown in it), e.g. key A.
                if (words.Length < 2 || !Enum.TryParse(words[1], true, out KeyCode key))
                {
                    Console.WriteLine("no key " + (words.Length > 1 ? words[1] : ""));
                    return true;
                }
                Input.SetKey(key, true);
                Frame();
                Input.SetKey(key, false);
                break;
            case "wait":
                Seconds(Number(words, 1));
                return true;
            default:
                Console.WriteLine("commands: click NAME [N], tap X Y, hold X Y SECONDS, drag X1 Y1 X2 Y2 SECONDS [HOLD], pinch X Y FROM TO SECONDS, swipe NAME DX DY SECONDS [N], key NAME, wait SECONDS, screen, quit");
                return true;
        }
        Frame();
        return true;
    }

    private static float Number(string[] words, int index)
    {
        return words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : 0f;
    }

    /// <summary>
    /// Fingers at the points for one frame (the mouse follows the first, as Unity simulates it).
    /// </summary>
    private static void Touches(TouchPhase phase, params Vector2[] points)
    {
        Touch[] touches = new Touch[points.Length];
        for (int i = 0; i < points.Length; i++)
            touches[i] = new Touch { fingerId = i, position = points[i], phase = phase };
        Input.SetTouches(touches);
        Input.SetMouse(points[0], phase != TouchPhase.Ended);
        Frame();
    }

    private static void Seconds(float seconds)
    {
        for (int i = 0; i < Mathf.RoundToInt(seconds * 60); i++)
            Frame();
    }

    /// <summary>
    /// One player-loop step, paced to 60 a second of real time.
    /// </summary>
    private static void Frame()
    {
        UnityHost.Step();
        frames++;
        int ahead = (int)(frames * 1000 / 60 - Clock.ElapsedMilliseconds);
        if (ahead > 0)
            Thread.Sleep(ahead);
    }

    /// <summary>
    /// The n-th active button (in hierarchy order) named NAME, "NAME(Clone)", or labelled NAME.
    /// </summary>
    public static Button FindButton(string name, int n = 1)
    {
        List<Button> byName = new List<Button>(), byLabel = new List<Button>();
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
            if (go.transform.parent == null)
                Collect(go.transform, name, byName, byLabel);
        List<Button> found = byName.Count > 0 ? byName : byLabel;
        return n >= 1 && n <= found.Count ? found[n - 1] : null;
    }

    /// <summary>
    /// The n-th active, enabled component (in hierarchy order) that handles drags on an object named NAME.
    /// </summary>
    private static IDragHandler FindDragHandler(string name, int n)
    {
        List<IDragHandler> found = new List<IDragHandler>();
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
            if (go.transform.parent == null)
                found.AddRange(Array.FindAll(go.GetComponentsInChildren<IDragHandler>(), h => h is Behaviour b && b.enabled && b.name == name));
        return n >= 1 && n <= found.Count ? found[n - 1] : null;
    }

    private static void Collect(Transform t, string name, List<Button> byName, List<Button> byLabel)
    {
        if (!t.gameObject.activeInHierarchy)
            return;
        Button button = t.GetComponent<Button>();
        if (button != null && button.enabled)
        {
            if (t.name == name || t.name == name + "(Clone)")
                byName.Add(button);
            else if (Array.Exists(t.GetComponentsInChildren<Text>(), text => text.text == name))
                byLabel.Add(button);
        }
        for (int i = 0; i < t.childCount; i++)
            Collect(t.GetChild(i), name, byName, byLabel);
    }
}
