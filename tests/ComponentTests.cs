/*
 * Component tests build small objects by hand and set private serialized fields through
 * SceneBuilder.Set. They advance the clock with Run or Step to check timed behaviour: the progress
 * circle's stepped fill and events, the indicator panel's selection and colours, blob pooling and
 * its batch events, the splash particle's lifetime, and image loading. Prefab places objects under
 * an inactive parent so that they act as templates. Errors collects logged errors, and one test
 * expects and clears exactly one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Elronex.ZALVALIN.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests : GameTest
{
    private static readonly Color Red = new Color(1f, 0f, 0f), Green = new Color(0f, 1f, 0f), Blue = new Color(0f, 0f, 1f);

    [Fact]
    public void ProgressCircleFillsByStepsAndToValuesOverFrames()
    {
        // Built inactive so that its fields are set before it activates. Activation resets the 0.7
        // fill to 0.
        GameObject go = Inactive("Circle");
        Image image = go.AddComponent<Image>();
        image.fillAmount = 0.7f;
        ProgressCircle circle = go.AddComponent<ProgressCircle>();
        SceneBuilder.Set(circle, "circleImage", image, "fillTime", 0.5f);
        go.SetActive(true);
        Assert.Equal(0f, image.fillAmount);
        int updated = 0;
        circle.OnBarUpdated += () => updated++;

        // Updating before any steps are set logs one error and changes nothing.
        circle.UpdateCircle();
        Assert.Single(Errors);
        Errors.Clear();
        // With four steps, each update adds a quarter over fillTime 0.5 s. A quarter of a second
        // in, the fill is part way up; after the animation it is exactly 0.25.
        circle.SetCircle(4);
        circle.UpdateCircle();
        Run(0.25f);
        Assert.InRange(image.fillAmount, 0.05f, 0.2f);
        Run(0.5f);
        Assert.Equal(0.25f, image.fillAmount);
        // A second update started one frame after the first still counts, so three quarters are
        // reached.
        circle.UpdateCircle();
        UnityHost.Step();
        circle.UpdateCircle();
        Run(1f);
        Assert.Equal(0.75f, image.fillAmount, 4);
        Assert.Equal(2, updated);

        // After SetValue(2) a single update fills to 1.
        circle.SetValue(2f);
        Run(1f);
        circle.UpdateCircle();
        Run(1f);
        Assert.Equal(1f, image.fillAmount);
        Assert.Equal(3, updated);
        // ResetCircle empties the fill but keeps the four steps: the next update gives 0.25 again.
        circle.ResetCircle();
        Run(1f);
        circle.UpdateCircle();
        Run(1f);
        Assert.Equal(0.25f, image.fillAmount, 4);
        // SetCleanValue first shows a full circle, then settles at 0.5.
        circle.SetCleanValue(0.5f, 1f, 0.5f);
        Run(0.4f);
        Assert.Equal(1f, image.fillAmount);
        Run(1f);
        Assert.Equal(0.5f, image.fillAmount);
        // With true the reset is immediate, with no animation.
        circle.ResetCircle(true);
        Assert.Equal(0f, image.fillAmount);
        Assert.Equal(6, updated);
        circle.UpdateCircle();
        Run(1f);
        Assert.Equal(0.25f, image.fillAmount, 4);
    }

    [Fact]
    public void IndicatorPanelSelectsRecoloursAndInverts()
    {
        // A shiftTime of 0.2 lets every colour change settle within the 0.5 s runs.
        GameObject square = Prefab("Square");
        square.AddComponent<Image>();
        SceneBuilder.Set(square.AddComponent<IndicatorSquare>(), "shiftTime", 0.2f);
        IndicatorPanel panel = Panel(square);

        // The third argument 2 selects the middle square, while SetActiveToggle(0) selects the
        // first. Selected squares use alpha 0.85 and the rest 0.25.
        panel.SetupPanel(3, new Color(0.2f, 0.4f, 1f), 2);
        Run(0.5f);
        IndicatorSquare[] squares = panel.GetComponentsInChildren<IndicatorSquare>();
        Assert.Equal(new[] { 0.25f, 0.85f, 0.25f }, squares.Select(s => s.Color.a));
        panel.SetActiveToggle(0);
        Run(0.5f);
        Assert.Equal(new[] { true, false, false }, squares.Select(s => s.IsSelected));
        Assert.Equal(new[] { 0.85f, 0.25f, 0.25f }, squares.Select(s => s.Color.a));

        // ChangeColor replaces RGB and keeps each square's alpha.
        panel.ChangeColor(Red);
        Run(0.5f);
        Assert.Equal(new Color(1f, 0f, 0f, 0.85f), squares[0].Color);
        // Inverting red gives cyan at full alpha on the unselected square.
        panel.InverseColors();
        Run(0.5f);
        Assert.Equal(new Color(0f, 1f, 1f, 1f), squares[1].Color);
        panel.ChangeAndInverse(Blue);
        Run(0.5f);
        Color turned = squares[2].Color;
        Assert.Equal(new[] { 0.5f, 0.05f, 0f, 1f }, new[] { turned.r, turned.g, turned.b, turned.a }.Select(v => (float)Math.Round(v, 3)));
        Assert.Equal(Blue, panel.CurrentColor);

        // A second panel built from the same template: out-of-range index 9 selects its last
        // square. Selecting there clears the first panel's selection.
        IndicatorPanel other = Panel(square);
        other.SetupPanel(2, Color.white, 9);
        Run(0.5f);
        Assert.Equal(new[] { false, true }, other.GetComponentsInChildren<IndicatorSquare>().Select(s => s.IsSelected));
        Assert.DoesNotContain(squares, s => s.IsSelected);
    }

    [Fact]
    public void BlobsGrowFromThePoolAndReportTheirBatch()
    {
        GameObject blobView = Prefab("Blob");
        Blob prefab = blobView.AddComponent<Blob>();
        SceneBuilder.Set(prefab, "image", blobView.AddComponent<Image>());
        BlobController blobs = new GameObject("Blobs").AddComponent<BlobController>();
        SceneBuilder.Set(blobs, "prefab", prefab);
        Transform area = new GameObject("Area", typeof(RectTransform)).transform;
        new GameObject("Back", typeof(RectTransform)).transform.SetParent(area);
        new GameObject("Top", typeof(RectTransform)).transform.SetParent(area);
        List<bool> batches = new List<bool>();
        List<Color> colors = new List<Color>();
        blobs.OnBlobing += batches.Add;
        blobs.OnColorAssigned += colors.Add;

        // Blobs are laid out in the area at size 100 × 100.
        blobs.Init(area, new Vector2(100, 100), 0.2f);
        // Two blobs in quick succession raise the batch-start event (true) only once.
        blobs.StartBlob(new Vector3(10, 20), Red, 0f);
        blobs.StartBlob(new Vector3(30, 40), Green, 0.2f);
        Assert.Equal(new[] { true }, batches);
        Run(0.65f);
        Blob blob = blobs.LatestBlob;
        Assert.Same(area, blob.transform.parent);
        // A growing blob sits under the area just below "Top", which stays the last child.
        Assert.Equal(area.childCount - 2, blob.transform.GetSiblingIndex());
        Assert.Equal(Green, blob.Image.color);
        Assert.Equal(new Vector3(30, 40), blob.transform.position);
        Assert.InRange(blob.RectTransform.sizeDelta.x, 1f, 99f);
        // When the batch ends, both colours have been reported in order and false marks the end.
        // The blob is inactive, out of the area and back at full size for reuse, and the area
        // holds only Back and Top again.
        Run(1f);
        Assert.Equal(new[] { Red, Green }, colors);
        Assert.Equal(new[] { true, false }, batches);
        Assert.False(blob.gameObject.activeSelf);
        Assert.NotSame(area, blob.transform.parent);
        Assert.Equal(new Vector2(100, 100), blob.RectTransform.sizeDelta);
        Assert.Equal(2, area.childCount);
    }

    [Fact]
    public void SplashParticlePlaysAndHidesAfterItsLifeTime()
    {
        // Copied from the scene's template so the test owns its own particle.
        SplashParticle particle = UnityEngine.Object.Instantiate(Scene.Prefabs.GetComponentsInChildren<SplashParticle>(true)[0], Scene.Root.transform);
        ParticleSystem system = particle.GetComponent<ParticleSystem>();
        particle.SetColor(Red);
        particle.PlayParticle();
        Assert.True(particle.gameObject.activeSelf && system.isPlaying);
        Assert.Equal(Red, system.main.startColor.color);
        Run(0.3f);
        // Playing again at 0.3 s restarts the lifetime: it is still showing at 0.6 s and gone by
        // 0.9 s, so one lifetime lasts between 0.3 and 0.6 s.
        particle.PlayParticle();
        Run(0.3f);
        Assert.True(particle.gameObject.activeSelf);
        Run(0.3f);
        Assert.False(particle.gameObject.activeSelf || system.isPlaying);
    }

    [Fact]
    public void ImagesLoadFromFilesInTheOrderAsked()
    {
        // The largest image comes first, so results ordered by size or by finish time would not
        // match the request order.
        int[] sizes = { 40, 3, 7 };
        List<string> paths = sizes.Select(n => WritePng("image" + n + ".png", n, 1, (x, y) => default)).ToList();
        List<Texture2D> loaded = new List<Texture2D>();
        List<ImageType> types = new List<ImageType>();
        ImageType[] asked = { ImageType.Gray, ImageType.Progress, ImageType.Color };
        for (int i = 0; i < paths.Count; i++)
            LibraryManager.Instance.LoadLocalImage(paths[i], asked[i], (texture, type) => { loaded.Add(texture); types.Add(type); });
        UnityHost.Step();
        Assert.Equal(sizes, loaded.Select(t => t.width));
        Assert.Equal(asked, types);
        Assert.All(loaded, t => Assert.Equal(FilterMode.Point, t.filterMode));

        // The parallel load returns raw file bytes in path order.
        List<byte[]> bytes = ImageLoader.LoadImagesAsyncParallel(paths).Result;
        Assert.Equal(paths.Select(File.ReadAllBytes), bytes);
        Assert.Equal(7, ImageLoader.GetImageFromPath(paths[2], CancellationToken.None).Result.width);
        // A token that is already cancelled makes the load throw.
        Assert.ThrowsAny<OperationCanceledException>(() => ImageLoader.GetImageFromPath(paths[0], new CancellationToken(true)).GetAwaiter().GetResult());
        TaskCompletionSource<int> read = new TaskCompletionSource<int>();
        // The callback may come from another thread, so the test waits on a TaskCompletionSource
        // for up to 5 s. The data is the raw file, as long as on disk.
        ImageLoader.LoadImageThreaded(paths[1], ImageType.Gray, (data, type) => read.SetResult(data.Length));
        Assert.True(read.Task.Wait(5000));
        Assert.Equal(new FileInfo(paths[1]).Length, read.Task.Result);
    }

    private static IndicatorPanel Panel(GameObject square)
    {
        IndicatorPanel panel = new GameObject("Indicators", typeof(RectTransform)).AddComponent<IndicatorPanel>();
        SceneBuilder.Set(panel, "squarePrefab", square.GetComponent<IndicatorSquare>());
        return panel;
    }

    private static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>An object under an inactive parent, as a prefab is.</summary>
    private static GameObject Prefab(string name)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(Inactive("Prefabs").transform);
        return go;
    }
}
