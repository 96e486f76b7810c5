/*
 * Drives the library screen against the test server, whose JSON, version and next update date a
 * test may change before the game asks. The game downloads the library and stores it in
 * PlayerPrefs under Library, with its version under VersionLibrary. On later starts it shows that
 * cache at once and asks again with ?v= and the stored version. Server.Requests records each path
 * asked, and Asked counts them. Tests cover the cache, pages and strip, header colours, grid
 * paging, the update timer and button, and opening picture cells, including royal and completed
 * ones.
 */
using System;
using System.IO;
using System.Linq;
using Elronex.ZALVALIN.Core;
using Elronex.ZALVALIN.ScrollView.Grids;
using GoogleMobileAds.Api;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class LibraryTests : GameTest
{
    private GameController Game => Scene.GameController;
    /// <summary>
    /// The cached library as last stored, parsed afresh on each read.
    /// </summary>
    private static Library Saved => Library.Deserialize(PlayerPrefs.GetString("Library"));
    /// <summary>
    /// Counts exact paths, query included, so /library and /library?v=1 are counted apart.
    /// </summary>
    private int Asked(string path) => Server.Requests.Count(r => r == path);
    /// <summary>
    /// Empty rather than null while the pages have no data.
    /// </summary>
    private string[] Categories => Scene.CategoryPages.Data?.List.Select(c => c.categories).ToArray() ?? new string[0];
    private string[] Items(int category) => Scene.CategoryPages.Data[category].CategoryLibraryItemContainer.Select(i => i.ItemName).ToArray();
    private Text Timer(string name) => Scene.Timer.transform.Find(name).GetComponent<Text>();
    private GameObject View(string name) => Scene.Root.transform.Find("OverlayCanvas/" + name).gameObject;
    private Image Header(string name) => Scene.Library.transform.Find("Header/" + name).GetComponent<Image>();

    /// <summary>The shown grid of a category page.</summary>
    private static BasicScrollView Grid(string category) =>
        UnityEngine.Object.FindObjectsOfType<CategoryItem>().Single(c => c.isActiveAndEnabled && c.list.CategoriesType == category).list;

    /// <summary>
    /// Null while no cell of that id is shown or its image holds no Texture2D yet; RunUntil waits
    /// on that.
    /// </summary>
    private static Texture2D Thumb(string id) => Cell(id)?.transform.Find("Image").GetComponent<RawImage>().texture as Texture2D;

    private void Tap(string id)
    {
        Assert.True(Cell(id).GetComponent<Button>().Click());
        Run(0.5f);
    }

    /// <summary>A finger drag on a list, delivered as the event system would.</summary>
    private static void Drag(MonoBehaviour list, Vector2 delta, int frames = 10)
    {
        // One event serves every frame, with its delta split evenly: (0, 700) over 10 frames is
        // (0, 70) per drag call, each followed by a step.
        PointerEventData e = new PointerEventData(null) { delta = delta / frames };
        ((IBeginDragHandler)list).OnBeginDrag(e);
        for (int i = 0; i < frames; i++)
        {
            ((IDragHandler)list).OnDrag(e);
            UnityHost.Step();
        }
        ((IEndDragHandler)list).OnEndDrag(e);
    }

    /// <summary>Serves the sample library changed by the given edit.</summary>
    private void Serve(Action<JObject> edit)
    {
        // Edits start from the server's current JSON, so successive Serve calls add up.
        JObject library = JObject.Parse(Server.LibraryJson);
        edit(library);
        Server.LibraryJson = library.ToString();
    }

    private static void AddItems(JObject library, int section, params string[] ids)
    {
        // Each new item is a deep copy of the section's first item with only its id changed.
        JArray items = (JArray)library["sections"][section]["items"];
        foreach (string id in ids)
        {
            JObject copy = (JObject)items[0].DeepClone();
            copy["id"] = id;
            items.Add(copy);
        }
    }

    /// <summary>
    /// Sums the red, green and blue differences and ignores alpha; two colours match below 0.01.
    /// </summary>
    private static bool Near(Color a, Color b) => Mathf.Abs(a.r - b.r) + Mathf.Abs(a.g - b.g) + Mathf.Abs(a.b - b.b) < 0.01f;

    private bool Loaded() => PlayerPrefs.HasKey("Library") && Scene.CategoryPages.Data.Count > 0;

    [Fact]
    public void LibraryIsDownloadedCachedAndKeptWhileTheServerSaysOk()
    {
        StartAndAccept();
        Assert.True(RunUntil(Loaded));
        // A first start has no stored version, so the first request carries no query.
        Assert.Equal("/library", Server.Requests.First());
        Assert.Equal(new[] { "animals", "things" }, Categories);
        Assert.Equal(new[] { "heart", "house", "crown" }, Items(1));
        Assert.Equal(new[] { "animals", "things" }, Saved.sections.Select(s => s.id));
        Assert.Equal(1, PlayerPrefs.GetInt("VersionLibrary"));
        PlayerData.GameSettings settings = Game.PlayerData.Settings;
        Assert.Equal(0.3f, settings.HoldPaintDelay, 3);
        Assert.Equal(0.85f, settings.MaxZoom, 3);
        Assert.True(settings.BannerEnabled);
        Assert.Equal(30, settings.InterstitialInterval);
        Assert.Equal(60, settings.NotFinishedDelay);
        Assert.False(Scene.MyWorksPanel.gameObject.activeSelf);

        string cache = PlayerPrefs.GetString("Library");
        Restart();
        // One frame after the restart, the categories and items already come from the cache,
        // before any answer.
        UnityHost.Step();
        Assert.Equal(new[] { "animals", "things" }, Categories);
        Assert.Equal(new[] { "cat", "fish", "bird", "bee", "snail" }, Items(0));
        Assert.True(RunUntil(() => Game.UpdateLibraryComplete));
        // The restart asks with stored version 1, and the stored text stays the same.
        Assert.Equal("/library?v=1", Server.Requests.Last(r => r.StartsWith("/library")));
        Assert.Equal(cache, PlayerPrefs.GetString("Library"));
        Assert.Equal(new[] { "animals", "things" }, Categories);
    }

    [Fact]
    public void ServerDownKeepsTheCacheShowsTheErrorAndStillOpensTheLibrary()
    {
        // With no library after a failed first start, the update button still asks again.
        SceneBuilder.Set(Game, "additionForUpdate", "none");
        StartAndAccept();
        // Startup asked /none once; the update button asks it a second time.
        Click("UpdateButton");
        Assert.True(RunUntil(() => Asked("/none") == 2));
        Restart();

        Assert.True(RunUntil(Loaded));
        string cache = PlayerPrefs.GetString("Library");
        Server.Stop();
        Restart();
        UnityHost.Step();
        // My works shows at first; once the error view appears, the library replaces it.
        Assert.True(Scene.MyWorksPanel.gameObject.activeSelf);
        GameObject error = View("NetworkError");
        Assert.True(RunUntil(() => error.activeSelf));
        Assert.False(View("Loading").activeSelf);
        Assert.Equal(cache, PlayerPrefs.GetString("Library"));
        Assert.Equal(new[] { "animals", "things" }, Categories);
        Assert.False(Scene.MyWorksPanel.gameObject.activeSelf);
        Assert.True(Scene.Library.gameObject.activeSelf);
    }

    [Fact]
    public void OnlyUpdateReplacesTheCacheAndTheStoredVersionIsAsked()
    {
        // The privacy screen is never accepted here, yet the library still loads and is cached.
        Assert.True(RunUntil(Loaded));
        Server.Version = 2;
        Serve(library => ((JArray)library["sections"]).RemoveAt(1));
        Restart();
        // The restart asks with ?v=1, and the version 2 answer replaces the cache with one
        // section.
        Assert.True(RunUntil(() => Categories.Length == 1 && Saved.sections[0].items.Count == 5));
        Assert.Contains("/library?v=1", Server.Requests);
        Assert.Equal(2, PlayerPrefs.GetInt("VersionLibrary"));
        Assert.Equal(new[] { "animals" }, Saved.sections.Select(s => s.id));
        Assert.False(Game.UpdateLibraryComplete);

        // An answer with another status (a page has none) leaves the cache as it is; one that is
        // not JSON at all turns the indicator to its warning.
        string cache = Saved.sections[0].items.Count + "|" + PlayerPrefs.GetInt("VersionLibrary");
        foreach (string answer in new[] { "pages/animals_2", "img/cat_color.png" })
        {
            Restart();
            // additionForUpdate sets the path the update asks for; the stored ?v=2 is appended.
            SceneBuilder.Set(Game, "additionForUpdate", answer);
            Run(2f);
            Assert.Contains("/" + answer + "?v=2", Server.Requests);
            Assert.Equal(cache, Saved.sections[0].items.Count + "|" + PlayerPrefs.GetInt("VersionLibrary"));
            Assert.Equal(new[] { "animals" }, Categories);
            Assert.False(Game.UpdateLibraryComplete);
            // Only the image answer turns on NetworkWarning.
            Assert.Equal(answer.StartsWith("img"), View("NetworkWarning").activeSelf);
        }
    }

    [Fact]
    public void AGridAtItsEndFetchesItsNextPageOnce()
    {
        StartAndAccept();
        Assert.True(RunUntil(() => Grid("animals").LibraryItemContainer.Count == 5));
        Run(2f);
        Assert.Equal(new[] { "cat", "fish", "bird", "bee", "snail" }, Grid("animals").LibraryItemContainer.List.Select(i => i.ItemName));
        Assert.Equal(1, Asked("/pages/animals_2"));
        LibrarySection animals = Saved.sections[0];
        // After the page fetch, the cached section holds five items and an empty next.
        Assert.Equal(5, animals.items.Count);
        Assert.Equal("", animals.next);
        // snail is listed but its cell stays off screen until the swipe command scrolls the grid.
        Assert.Null(Cell("snail"));
        Program.Run("swipe Grid 0 1400 0.5".Split(' '));
        Run(1f);
        Assert.NotNull(Cell("snail"));
    }

    [Fact]
    public void TheNextPageWaitsUntilTheGridIsScrolledNearItsEnd()
    {
        Serve(library => AddItems(library, 0, "cat2", "fish2", "bird2"));
        Assert.True(RunUntil(Loaded));
        Run(2f);
        BasicScrollView grid = Grid("animals");
        Assert.Equal(6, grid.LibraryItemContainer.Count);
        // The grid shows six cells without reaching its end, so no page is asked yet.
        Assert.Equal(0, Asked("/pages/animals_2"));
        Assert.False(grid.Fetching);

        // Dragging 700 up nears the end: the page is fetched, giving 8 cells and 8 cached items.
        Drag(grid, new Vector2(0, 700));
        Assert.True(RunUntil(() => grid.LibraryItemContainer.Count == 8));
        Assert.False(grid.Fetching);
        Assert.Equal(8, Saved.sections[0].items.Count);
        // A second drag at the end asks for no page again.
        Drag(grid, new Vector2(0, 700));
        Run(2f);
        Assert.Equal(1, Asked("/pages/animals_2"));
        Assert.Equal(8, grid.LibraryItemContainer.Count);

        // A page asked for before an update's answer comes in is added to the new library after it.
        Server.Version = 2;
        Restart();
        Assert.True(RunUntil(() => PlayerPrefs.GetInt("VersionLibrary") == 2 && Saved.sections[0].items.Count == 6));
        Server.Version = 3;
        Game.UpdateLibrary();
        // The update and the page fetch run together; the wait holds until both requests are done.
        Game.StartCoroutine(Game.AddNextItem("animals"));
        Assert.True(RunUntil(() => Asked("/pages/animals_2") == 2 && PlayerPrefs.GetInt("VersionLibrary") == 3));
        Run(1f);
        Assert.Equal(new[] { "animals", "things" }, Saved.sections.Select(s => s.id));
        // The 6 items of the updated library plus the 2 from the page give 8.
        Assert.Equal(8, Saved.sections[0].items.Count);
        Assert.Equal(new[] { "animals", "things" }, Categories);
    }

    [Fact]
    public void PagesStripAndHeaderMoveTogether()
    {
        // With room between the pages, a drag as they arrive leaves none at the centre at first.
        Scene.CategoryPages.Parameters.ContentSpacing = 200;
        Assert.True(RunUntil(Loaded));
        // A one-frame drag of -640 while the pages arrive; spacing and position are reset before
        // accepting.
        Drag(Scene.CategoryPages, new Vector2(-640, 0), 1);
        Scene.CategoryPages.Parameters.ContentSpacing = 0;
        Scene.CategoryPages.ScrollTo(0);
        StartAndAccept();
        Assert.True(RunUntil(Loaded));
        Run(1f);
        // Page 0, animals, gives the orange header and the animals sprite.
        Assert.True(Near(new Color(1f, 0.6f, 0.2f), Header("MainHeader").color));
        Assert.Equal("animals", Header("CurrentSprite").sprite.name);

        // One page left, to things at index 1; the header and left gradient take its blue.
        Program.Run("swipe CategoryPages -600 0 1".Split(' '));
        Run(2f);
        Assert.Equal(1, Scene.CategoryPages.IndexCenterItem);
        Assert.True(Near(new Color(0.3f, 0.6f, 1f), Header("MainHeader").color));
        Assert.True(Near(new Color(0.3f, 0.6f, 1f), Header("LeftGradient").color));
        Assert.Equal("things", Header("CurrentSprite").sprite.name);

        Click("animals");
        Run(1f);
        Assert.Equal(0, Scene.CategoryPages.IndexCenterItem);
        Assert.True(Near(new Color(1f, 0.6f, 0.2f), Header("MainHeader").color));
        Assert.Equal("animals", Header("CurrentSprite").sprite.name);

        // Leaving the library while a strip tap still moves the pages leaves the strip working.
        Click("things");
        // My works opens in the frame after the strip tap, before the pages stop moving.
        Click("MyWorksTab");
        Run(1f);
        Click("LibraryTab");
        Run(1f);
        Assert.Equal(1, Scene.CategoryPages.IndexCenterItem);
        Click("animals");
        Run(1f);
        Assert.Equal(0, Scene.CategoryPages.IndexCenterItem);
    }

    [Fact]
    public void TheStripFollowsThePagesAndUnknownCategoriesTakeTheEmptyHeader()
    {
        // Four sections cloned from things, each without its third item; food lands at index 3.
        Serve(library =>
        {
            JArray sections = (JArray)library["sections"];
            foreach (string id in new[] { "birds", "food", "toys", "cars" })
            {
                JObject copy = (JObject)sections[1].DeepClone();
                copy["id"] = id;
                ((JArray)copy["items"]).RemoveAt(2);
                sections.Add(copy);
            }
        });
        Assert.True(RunUntil(Loaded));
        Run(1f);
        Click("food");
        Run(1f);
        Assert.Equal(3, Scene.CategoryPages.IndexCenterItem);
        Assert.Equal(3, Scene.CategoryStrip.CenterItem.ItemIndex);
        // food has no header of its own, so it shows gray and the sprite named Empty.
        Assert.True(Near(Color.gray, Header("MainHeader").color));
        Assert.Equal("Empty", Header("CurrentSprite").sprite.name);

        // A 600 drag right over 60 frames moves back one page to index 2, and the strip follows.
        Drag(Scene.CategoryPages, new Vector2(600, 0), 60);
        Run(1f);
        Assert.Equal(2, Scene.CategoryPages.IndexCenterItem);
        Assert.Equal(2, Scene.CategoryStrip.CenterItem.ItemIndex);
    }

    [Fact]
    public void TheTimerCountsDownAndTheUpdateButtonRefreshesFromTheTop()
    {
        // 5 * 3600 + 7 * 60 = 18420 seconds ahead, shown as 05 hours and 07 minutes.
        Server.NextUpdateDate = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 5 * 3600 + 7 * 60;
        StartAndAccept();
        Assert.True(RunUntil(() => Grid("animals").LibraryItemContainer.Count == 5));
        Assert.Equal("05", Timer("Hours").text);
        Assert.Equal("07", Timer("Minutes").text);

        BasicScrollView animals = Grid("animals");
        Drag(animals, new Vector2(0, 400));
        Click("things");
        Run(1f);
        Assert.Equal(1, Scene.CategoryPages.IndexCenterItem);
        Assert.Equal(1, animals.GetNormalizedPosition(), 2);
        // The update returns the pages to index 0 and scrolls the same grid object back to 0.
        Click("UpdateButton");
        Assert.True(RunUntil(() => Game.UpdateLibraryComplete));
        Assert.Equal(0, Scene.CategoryPages.IndexCenterItem);
        Assert.Same(animals, Grid("animals"));
        Assert.Equal(0, animals.GetNormalizedPosition());
        Assert.Equal(1, Asked("/library?v=1"));
    }

    [Fact]
    public void TheTimerShowsInfinityWithoutADateAndZeroOncePassed()
    {
        Assert.True(RunUntil(Loaded));
        Assert.Equal("24", Timer("Hours").text);
        // A date of 0 shows ∞ in both fields.
        Server.NextUpdateDate = 0;
        Click("UpdateButton");
        Assert.True(RunUntil(() => Game.UpdateLibraryComplete));
        Assert.Equal("∞", Timer("Hours").text);
        Assert.Equal("∞", Timer("Minutes").text);

        // The button rests for 15 seconds after a refresh.
        Server.NextUpdateDate = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60;
        // This click falls within 15 seconds of the previous refresh, so no request follows.
        Click("UpdateButton");
        Run(2f);
        Assert.Equal(1, Asked("/library?v=1"));
        Run(14f);
        Click("UpdateButton");
        // About 16 seconds later the click works, and the past date shows as 00.
        Assert.True(RunUntil(() => Asked("/library?v=1") == 2 && Timer("Hours").text == "00"));
        Assert.Equal("00", Timer("Minutes").text);
        Animator section = Scene.Timer.GetComponent<Animator>();
        Assert.False(section.GetBool("Update"));
        // The Update animator flag turns on only after a further 1.5 seconds.
        Run(1.5f);
        Assert.True(section.GetBool("Update"));
    }

    [Fact]
    public void ACellDownloadsItsPicturesOnceAndATapOpensItForPainting()
    {
        StartAndAccept();
        Assert.True(RunUntil(() => Thumb("cat") != null));
        Assert.True(File.Exists(Path.Combine(Data, "colorImage_cat.png")));
        // The colour and gray images are saved in the data folder, and the thumbnail equals the
        // gray one pixel for pixel.
        Assert.Equal(LoadPng("grayImage_cat").GetPixels(), Thumb("cat").GetPixels());

        Restart();
        Assert.True(RunUntil(() => Thumb("cat") != null));
        // After the restart the saved files are reused, so each image was asked for once.
        Assert.Equal(1, Asked("/img/cat_color.png"));
        Assert.Equal(1, Asked("/img/cat_bw.png"));
        MobileAds.Log.Clear();
        Tap("cat");
        Assert.Equal("cat", GameState.libraryItemName);
        Assert.Contains("interstitial shown", MobileAds.Log);
        Assert.Contains("banner shown", MobileAds.Log);
        // Opening swaps the home canvas for the main canvas and the board.
        Assert.False(Scene.HomeCanvas.activeSelf);
        Assert.True(Scene.MainCanvas.activeSelf);
        Assert.True(Scene.Board.activeSelf);
    }

    [Fact]
    public void ARoyalPictureOpensOnlyOnceUnlockedByAnAd()
    {
        Assert.True(RunUntil(Loaded));
        Run(1f);
        Click("things");
        Assert.True(RunUntil(() => Thumb("crown") != null));
        GameObject locked = Cell("crown").transform.Find("RoyalView").gameObject;
        Assert.True(locked.activeSelf);
        Game.OnLibraryItemClicked("crown", true, true);
        Run(0.5f);
        Tap("crown");
        // The locked picture does not open; the Go Royal offer shows instead.
        Assert.False(Scene.MainCanvas.activeSelf);
        Assert.NotNull(Program.FindButton("Go Royal"));

        // The button waits, loading, for the ad; its reward unlocks the picture.
        Button watch = Program.FindButton("Watch video");
        Assert.True(watch.Click());
        Assert.False(watch.interactable);
        Assert.True(watch.transform.Find("Loading").gameObject.activeSelf);
        Assert.Equal("", PlayerPrefs.GetString("royal_items_ads"));
        // Until this frame the button is disabled and loading; afterwards the reward has stored
        // crown in royal_items_ads.
        UnityHost.Step();
        Assert.True(watch.interactable);
        Assert.False(watch.transform.Find("Loading").gameObject.activeSelf);
        Assert.Equal("crown", PlayerPrefs.GetString("royal_items_ads"));
        Run(1f);
        // The lock is gone after a second, and the next tap opens the board as a royal item.
        Assert.False(locked.activeSelf);
        Assert.False(Scene.MainCanvas.activeSelf);
        Tap("crown");
        Assert.True(Scene.MainCanvas.activeSelf);
        Assert.True(GameState.royalItem);
    }

    [Fact]
    public void ACompletedPictureStaysClosedFromTheLibraryButOpensFromMyWorks()
    {
        Assert.True(RunUntil(() => Thumb("fish") != null));
        PlayerPrefs.SetString("item_status_fish", "complete");
        Tap("fish");
        // A complete status blocks the tap, while the direct OnLibraryItemClicked call below still
        // opens the board.
        Assert.False(Scene.MainCanvas.activeSelf);
        Game.OnLibraryItemClicked("fish");
        Run(0.5f);
        Assert.True(Scene.MainCanvas.activeSelf);
        Assert.Equal("fish", GameState.libraryItemName);
    }
}
