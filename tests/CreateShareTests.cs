/*
 * Tests for making pictures from gallery images and camera shots, and for the share and filter
 * screens of a painted picture. The constructor turns off the tutorial. Each test then starts with
 * StartAndAccept and moves through the screens by clicking buttons by name. Created ids are read
 * from the '|'-separated prefs list, and the saved colour and gray PNGs show how a source was
 * cropped and reduced. Helpers read the create list, the toast text, the filter's active pixel
 * images and the pixels of a render texture.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Elronex.Core.Utilities;
using Elronex.ZALVALIN.Core;
using Elronex.ZALVALIN.ScrollView.Lists;
using EasyMobile;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CreateShareTests : GameTest
{
    private static readonly Color32 Red = new Color32(255, 0, 0, 255), Green = new Color32(0, 255, 0, 255), Blue = new Color32(0, 0, 255, 255),
        White = new Color32(255, 255, 255, 255), Clear = new Color32(0, 0, 0, 0);

    public CreateShareTests()
    {
        // Runs before each test starts the game, so opening a picture never meets the tutorial.
        Scene.GameController.UseTutorial = false;
    }

    [Fact]
    public void GalleryImageBecomesAPictureListedInCreateAndOpened()
    {
        // The centre square of a wide photo, transparency counting as white.
        WritePng("gallery/photo.png", 128, 64, (x, y) => x < 32 || x >= 96 ? Green : x < 64 ? (y < 32 ? Red : Blue) : (y < 32 ? Clear : White));
        StartAndAccept();
        Click("CreateTab");
        Click("CreateFirst");
        Run(1f);

        // Exactly one picture is created from the single gallery file.
        string id = Assert.Single(Created());
        Texture2D color = LoadPng("colorImage_" + id), gray = LoadPng("grayImage_" + id);
        // The 64 × 64 centre of the 128 × 64 photo becomes 32 × 32. Red is in the lower left and
        // blue in the upper left. On the right, transparent and white both become white.
        Assert.Equal(new[] { 32, 32 }, new[] { color.width, gray.height });
        Assert.Equal(new Color[] { Red, Blue, White, White }, new[] { color.GetPixel(0, 0), color.GetPixel(0, 31), color.GetPixel(31, 0), color.GetPixel(31, 31) });
        // Only red, blue and white remain; the green sides are cropped away.
        Assert.Equal(3, color.GetPixels().Distinct().Count());
        Assert.Equal(Color.white, gray.GetPixel(31, 0));
        Color g = gray.GetPixel(0, 0);
        // The gray of red has equal channels no higher than 250/255, which keeps it apart from
        // white.
        Assert.True(g.r == g.g && g.g == g.b && g.r <= 250 / 255f);
        Assert.Contains(AnalyticsLog.Events, e => e.Name == "picture_created");

        Assert.Equal(id, GameState.libraryItemName);
        Assert.True(Scene.MainCanvas.activeSelf);
        // White cells get no tiles, so only the 16 × 16 red and 16 × 16 blue quarters do: 512.
        Assert.Equal(2 * 256, Scene.Playfield.tiles.Count);
        Click("BackButton");
        Click("CreateTab");
        // The create button heads the list (null), followed by the new picture.
        Assert.Equal(new[] { null, id }, Listed());
    }

    [Fact]
    public void CreateListKeepsItsButtonFirstAndEachPictureOnce()
    {
        StartAndAccept();
        WritePng("gallery/a.png", 8, 8, (x, y) => Red);
        Click("CreateTab");
        Click("CreateFirst");
        Run(1f);
        Click("BackButton");
        Click("CreateTab");
        // b.png is made newer than a.png. The blue corner of the second picture shows that b was
        // used.
        File.SetLastWriteTimeUtc(WritePng("gallery/b.png", 8, 8, (x, y) => x < 4 ? Blue : Green), DateTime.UtcNow.AddMinutes(1));
        Assert.True(CreateCell(0).Info.OnCreateButton);
        // The create button keeps index 0 even after a picture has been added.
        Assert.True(CreateCell(0).GetComponent<Button>().Click());
        Run(1f);
        List<string> ids = Created();
        Assert.Equal(2, ids.Distinct().Count());
        Assert.Equal((Color)Blue, LoadPng("colorImage_" + ids[1]).GetPixel(0, 0));

        Restart();
        Run(1f);
        Click("CreateTab");
        // After a restart each picture is listed once, behind the button.
        Assert.Equal(new[] { null, ids[0], ids[1] }, Listed());
    }

    [Fact]
    public void GalleryWithoutAnUsableImageChangesNothing()
    {
        StartAndAccept();
        Click("CreateTab");
        Click("CreateFirst");
        Run(0.5f);
        // An empty gallery creates nothing and keeps the home screen.
        Assert.Empty(Created());
        Assert.True(Scene.HomeCanvas.activeSelf);
        Assert.False(Scene.CreateEdit.gameObject.activeInHierarchy);

        // A file that is not an image ends in a toast and creates nothing.
        File.WriteAllText(Path.Combine(Data, "gallery", "broken.png"), "no image");
        Click("CreateFirst");
        Run(0.5f);
        Assert.Empty(Created());
        Assert.Equal("Couldn't load texture", Toast());
    }

    [Fact]
    public void CameraShotBecomesAPicture()
    {
        WritePng("camera.png", 64, 48, (x, y) => x < 32 ? Red : Blue);
        StartAndAccept();
        PhoneCamera camera = Scene.PhoneCamera;
        Click("CreateTab");
        Run(0.5f);
        Click("NewPicture");
        Run(0.5f);

        // Without a camera there is no shot to take.
        string[] devices = WebCamTexture.DeviceNames;
        // With no devices the camera stays off and the shot button is disabled. The list is
        // restored so later clicks find cameras.
        WebCamTexture.DeviceNames = new string[0];
        Click("CameraButton");
        WebCamTexture.DeviceNames = devices;
        Assert.False(camera.IsActive);
        Assert.False(Program.FindButton("ShotButton").interactable);
        Click("CameraBack");

        Click("CameraButton");
        Assert.True(camera.IsActive);
        Assert.Equal(CameraMode.BackCamera, camera.CurrentMode);
        Assert.Equal("Back Camera", Field<WebCamTexture>(camera, "cameraFeedback").deviceName);
        // Backing out stops the camera and returns to the create editor.
        Click("CameraBack");
        Assert.False(camera.IsActive);
        Assert.False(Scene.CameraScreen.activeSelf);
        Assert.True(Scene.CreateEdit.gameObject.activeInHierarchy);

        Click("CameraButton");
        Click("SwitchCamera");
        Assert.Equal(CameraMode.FrontCamera, camera.CurrentMode);
        Assert.Equal("Front Camera", Field<WebCamTexture>(camera, "cameraFeedback").deviceName);
        Slider slider = Scene.CameraScreen.GetComponentInChildren<Slider>();
        // The slider starts at 55. A new value reaches the material's _Pixelization through the
        // slider's change event.
        Assert.Equal(55f, slider.value);
        slider.value = 30;
        Material material = Field<Material>(camera, "pixelMaterial");
        Assert.Equal(30f, material.GetFloat("_Pixelization"));
        Run(0.2f);

        Click("ShotButton");
        Run(1f);
        Assert.False(camera.IsActive);
        Assert.False(Scene.CameraScreen.activeSelf);
        string id = Assert.Single(Created());
        Texture2D color = LoadPng("colorImage_" + id);
        // The 64 × 48 red/blue shot becomes a picture whose palette holds red and then blue.
        Assert.Equal(new Color[] { Red, Blue }, new[] { color.GetPixel(0, 0), color.GetPixel(31, 31) });
        Assert.Equal(id, GameState.libraryItemName);
        Assert.True(Scene.MainCanvas.activeSelf);
        Assert.Equal(new Color[] { Red, Blue }, Scene.MainCanvas.GetComponentsInChildren<ColorButton>().Select(b => b.Color));
    }

    [Fact]
    public void CompletedPictureIsSharedAndSaved()
    {
        StartAndAccept();
        Open("cat");
        PaintAll();
        Assert.True(RunUntil(() => Program.FindButton("Share") != null));
        Click("Share");
        Run(1f);
        Assert.True(Scene.Share.gameObject.activeInHierarchy);
        // The share image shows the same texture as the game's colour image, and there is one
        // pixel image per tile.
        Assert.Same(GameState.colorImage, Scene.Share.transform.Find("ShareImage").GetComponent<RawImage>().texture);
        List<FilterImage> pixels = Pixels();
        Assert.Equal(Scene.Playfield.tiles.Count, pixels.Count);

        Click("ShareButton");
        Run(0.2f);
        // Sharing writes pixel_art.png to the share folder and logs the event. Saving writes the
        // first numbered file under gallery/my and shows a toast.
        Assert.True(File.Exists(Path.Combine(Sharing.ShareFolder, "pixel_art.png")));
        Assert.Contains(AnalyticsLog.Events, e => e.Name == "picture_shared" && (string)e.Properties["id"] == "cat");
        Click("SaveButton");
        Run(0.2f);
        Assert.True(File.Exists(Path.Combine(Data, "gallery", "my", "save_image_1.png")));
        Assert.Contains("Saved in gallery", Toast());
    }

    [Fact]
    public void PixelPoolHoldsEachPixelAtItsPlaceInItsPaintedColour()
    {
        StartAndAccept();
        Open("fish");
        Click("Color1");
        // All number-1 tiles are painted so the progress image holds some colour.
        foreach (Tile tile in Scene.Playfield.tiles.Where(t => t.number == 1).ToList())
            Touch(ScreenOf(tile));
        Click("FilterButton");
        Run(1f);
        Texture2D progress = LoadPng("fish"), gray = GameState.grayImage;
        List<FilterImage> pixels = Pixels();
        // One active pixel for each visible, non-white gray pixel.
        Assert.Equal(gray.GetPixels().Count(c => c.a > 0 && c != Color.white), pixels.Count);
        float w = 1080f / gray.width, h = 1080f / gray.height;
        UnityEngine.Rect content = Scene.Filter.GetComponentInChildren<ScrollRect>().content.rect;
        foreach (FilterImage pixel in pixels)
        {
            Vector2 at = (Vector2)pixel.Image.rectTransform.localPosition - content.position;
            // Positions relative to the content rect, divided by the cell size, map back to
            // pixels. For a 32-pixel-wide picture w is 33.75, so x = 67.5 gives column 2.
            int x = Mathf.RoundToInt(at.x / w), y = Mathf.RoundToInt(at.y / h);
            Assert.True(x < gray.width && y < gray.height, "pixel outside the picture at " + x + "," + y);
            Assert.Equal(progress.GetPixel(x, y), pixel.Image.color);
        }
        Assert.Equal(pixels.Count, pixels.Select(p => p.Image.rectTransform.localPosition).Distinct().Count());
        Assert.Equal(new Vector2(w, h), pixels[0].Image.rectTransform.sizeDelta);
        Assert.Contains(pixels, p => p.Image.color == Scene.Playfield.tiles.First(t => t.number == 1).color);
    }

    [Fact]
    public void FilterListAppliesTheCentredFilterAndPinchZoomStaysInBounds()
    {
        StartAndAccept();
        Open("cat");
        List<Sprite> filters = Field<List<Sprite>>(Scene.FilterManager.ListFilters, "filters");
        Color32[] colors = { Red, Green, Blue };
        for (int i = 0; i < filters.Count; i++)
            filters[i].texture.SetPixels(Enumerable.Repeat((Color)colors[i], 16).ToArray());
        Click("FilterButton");
        Run(1f);
        // The first filter (red) is applied when the screen opens.
        Assert.Equal(Red, (Color32)Shot(Scene.FilterManager.currentFilter).GetPixel(5, 5));
        // Clicking another item centres it, and the render shows the centred sprite's colour.
        Click("FilterItem", 3);
        Run(1f);
        Sprite centred = Scene.FilterManager.ListFilters.CenterItem.Image.sprite;
        Assert.NotSame(filters[0], centred);
        Assert.Equal(centred.texture.GetPixel(0, 0), Shot(Scene.FilterManager.currentFilter).GetPixel(5, 5));

        // With room between the items, a click while none is at the centre still brings it there.
        FilterListAdapter list = Scene.FilterManager.ListFilters;
        // With 100 units between items, this scroll leaves none at the centre. A click still
        // brings the item there.
        list.Parameters.ContentSpacing = 100;
        list.ScrollTo(0, 0.5f, 1.2f);
        UnityHost.Step();
        Assert.Null(list.CenterItem);
        Click("FilterItem", 2);
        Run(0.5f);
        Assert.NotNull(list.CenterItem);

        Transform content = Scene.Filter.GetComponentInChildren<ScrollRect>().content;
        // Zoom clamps at scale 4 when spreading and at 1 when pinching back.
        Pinch(new Vector2(540, 1100), 100, 900, 30);
        Assert.Equal(4f, content.localScale.x);
        Pinch(new Vector2(540, 1100), 900, 100, 30);
        Assert.Equal(1f, content.localScale.x);
    }

    private List<string> Created()
    {
        return CUtils.BuildListFromString<string>(PlayerPrefs.GetString(GameController.ppMyCreateItemsKey), '|');
    }

    private IEnumerable<string> Listed()
    {
        // The create button is returned as null so the list can be compared with ids.
        return Scene.Creations.LibraryItemContainer.List.Select(p => p.OnCreateButton ? null : p.ItemName);
    }

    private string Toast()
    {
        return Scene.Root.GetComponentsInChildren<Text>().First(t => t.name == "Toast").text;
    }

    private List<FilterImage> Pixels()
    {
        // Only active images count; the pool also keeps inactive ones.
        return Scene.Filter.GetComponentsInChildren<FilterImage>(true).Where(p => p.gameObject.activeSelf).ToList();
    }

    private LibraryItem CreateCell(int index)
    {
        // Finds the cell that shows the container entry at the given index.
        return Scene.Creations.GetComponentsInChildren<LibraryItem>().First(i => i.Info == Scene.Creations.LibraryItemContainer[index]);
    }

    private void Open(string id)
    {
        // Waits up to 10 s for the library cell and its gray PNG, because the picture cannot open
        // without them.
        Assert.True(RunUntil(() => Cell(id) != null && File.Exists(Path.Combine(Data, "grayImage_" + id + ".png")), 10f));
        Assert.True(Cell(id).GetComponent<Button>().Click());
        Assert.True(RunUntil(() => Scene.MainCanvas.activeSelf && Scene.Playfield.tiles.Count > 0));
    }

    private void PaintAll()
    {
        // Groups by number so each palette colour is chosen once before its tiles are tapped.
        foreach (var group in Scene.Playfield.tiles.GroupBy(t => t.number).ToList())
        {
            Click("Color" + group.Key);
            foreach (Tile tile in group)
                Touch(ScreenOf(tile));
        }
    }

    private static Texture2D Shot(RenderTexture texture)
    {
        // ReadPixels copies from RenderTexture.active, so the texture is made active for the read
        // and reset afterwards.
        RenderTexture.active = texture;
        Texture2D shot = new Texture2D(texture.width, texture.height);
        shot.ReadPixels(new UnityEngine.Rect(0, 0, texture.width, texture.height), 0, 0);
        RenderTexture.active = null;
        return shot;
    }
}
