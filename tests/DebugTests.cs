/*
 * Checks the debug controller over two starts. Without debug mode the console button is absent,
 * but logged values still collect in the Console text, one per line. With DebugMode set before the
 * first frame, the button appears. The debug tools' TestScript then logs two errors, and pressing
 * A fills its RawImage with a black, screen-sized capture.
 */
using System;
using System.IO;
using System.Linq;
using Elronex.Core.Helpers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DebugTests : GameTest
{
    [Fact]
    public void ConsoleButtonShellCheckAndScreenCapture()
    {
        UnityHost.Step();
        Assert.Null(Program.FindButton("DebugButton"));
        Singleton<DebugController>.Instance.Log("first");
        Singleton<DebugController>.Instance.Log(42);
        Assert.Equal("first\n42\n", UnityEngine.Object.FindObjectsOfType<Text>().First(t => t.name == "Console").text);

        Restart();
        SceneBuilder.Set(UnityEngine.Object.FindObjectOfType<DebugController>(), "DebugMode", true);
        UnityHost.Step();
        Assert.NotNull(Program.FindButton("DebugButton"));

        GameObject tools = Scene.DebugTools;
        tools.SetActive(true);
        TestScript capture = tools.AddComponent<TestScript>();
        SceneBuilder.Set(capture, "image", new GameObject("Shot").AddComponent<RawImage>());
        UnityHost.Step();
        // The second error's first line must be this boolean as text: whether any ':'-separated
        // PATH directory holds a file named keytool.
        bool keytool = Environment.GetEnvironmentVariable("PATH").Split(':').Any(p => File.Exists(Path.Combine(p, "keytool")));
        Assert.Equal(new[] { "-c keytool", keytool.ToString() }, Errors.Select(e => e.Split('\n')[0]));
        Assert.Null(capture.image.texture);

        Input.SetKey(KeyCode.A, true);
        UnityHost.Step();
        Input.SetKey(KeyCode.A, false);
        Texture2D shot = (Texture2D)capture.image.texture;
        Assert.Equal((Screen.width, Screen.height), (shot.width, shot.height));
        Assert.Equal(new Color(0f, 0f, 0f), shot.GetPixel(0, 0));
        Assert.Equal(2, Errors.Count);
        // GameTest.Dispose fails the test if any logged error is left, so the two checked ones are
        // cleared.
        Errors.Clear();
    }
}
