/*
 * Tests for the paint-by-numbers board, driving the game through its scene. Each test writes a 4x3
 * picture in colour and in gray and opens it through the game controller. It then taps, drags,
 * pinches or clicks buttons by name while Run advances the clock. The P helper turns tile
 * coordinates into screen points through the main camera, so touches land on tile centres.
 * Assertions read tiles, player prefs, saved PNGs, pending notifications and analytics events.
 * Open must come first in every test, because the board has no tiles until a picture is opened.
 */
using System;
using System.IO;
using System.Linq;
using EasyMobile;
using Elronex.ZALVALIN.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The painting board on a picture of our own: R=1, B=2, G=3, K=4 in reading order from the top, r
/// a near-equal R (number 1), K dark (its gray is itself), W white and '.' transparent (no tiles).
/// </summary>
public class BoardTests : GameTest
{
    /// <summary>
    /// Library item name; it is part of every file name and prefs key the tests check, such as
    /// "item_status_t4".
    /// </summary>
    private const string Id = "t4";
    /// <summary>
    /// Listed top row first, so Rows[0] is y = 2. White and transparent pixels give no tile: 12
    /// characters yield the 10 numbers asserted below.
    /// </summary>
    private static readonly string[] Rows = { "RRBB", "RGB.", "GrWK" };
    /// <summary>
    /// Exact colours, so that after choosing number 2 the selected colour can be compared with B.
    /// </summary>
    private static readonly Color R = new Color32(200, 30, 30, 255), B = new Color32(30, 60, 200, 255), G = new Color32(40, 160, 60, 255);

    private Playfield Board => Scene.Playfield;
    /// <summary>
    /// The camera whose orthographic size and position the zoom, pan and finder checks read.
    /// </summary>
    private Camera Cam => Scene.MainCamera.mainCamera;

    /// <summary>
    /// In gray mode, each visible colour becomes the mean of its channels with alpha 1, and
    /// transparent stays transparent. For R, (200 + 30 + 30) / 765 ≈ 0.34.
    /// </summary>
    private static Color Pixel(char c, bool gray)
    {
        // 'r' is R with one more unit of red, so the board must fold it into number 1. Any other
        // character, including '.', is fully transparent.
        Color color = c == 'R' ? R : c == 'r' ? (Color)new Color32(201, 30, 30, 255) : c == 'B' ? B : c == 'G' ? G : c == 'K' ? (Color)new Color32(40, 40, 40, 255) : c == 'W' ? Color.white : new Color(0, 0, 0, 0);
        float v = (color.r + color.g + color.b) / 3;
        return gray && color.a > 0 ? new Color(v, v, v) : color;
    }

    /// <summary>Writes the picture, starts without the first-game tutorial and opens the picture.</summary>
    private void Open()
    {
        // PNG rows count from the bottom, so pixel y reads Rows[2 - y]; y = 0 is "GrWK".
        foreach (bool gray in new[] { false, true })
            WritePng((gray ? "grayImage_" : "colorImage_") + Id + ".png", 4, 3, (x, y) => Pixel(Rows[2 - y][x], gray));
        // With the tutorial off, the first tap paints straight away.
        Scene.GameController.UseTutorial = false;
        Run(1f);
        // The privacy panel is not always shown, so it is accepted only when it is visible.
        if (Scene.Privacy.gameObject.activeInHierarchy)
            Click("AcceptPrivacy");
        Scene.GameController.PlayerData.HasOpenedTools = true;
        // Opens the picture by item name, the same way a tap in the library does.
        Scene.GameController.OnLibraryItemClicked(Id);
        Run(0.5f);
    }

    /// <summary>
    /// Single throws when no tile is at the point, for example (3, 1), which is '.'.
    /// </summary>
    private Tile T(int x, int y) => Board.tiles.Single(t => t.x == x && t.y == y);

    /// <summary>The screen point of pixel (x, y) of the 10-unit-wide board (tiles 2.5 units).</summary>
    private Vector2 P(float x, float y) => Cam.WorldToScreenPoint(new Vector3(2.5f * x - 3.75f, 2.5f * y - 2.5f));

    /// <summary>
    /// Number 1 has four tiles (three R and the r), so Painted(1) can reach at most 4.
    /// </summary>
    private int Painted(int number) => Board.tiles.Count(t => t.IsPainted && t.number == number);

    private void Tap(int x, int y) => Touch(P(x, y));

    /// <summary>One finger: down at the first point, held, then moved through the others and lifted.</summary>
    private void Drag(float hold, params Vector2[] path)
    {
        // The hold before the first move is what the board uses to tell hold-painting from
        // panning; a hold of 0 makes the drag a pan.
        Fingers(TouchPhase.Began, path[0]);
        Run(hold);
        // Each segment is split into 8 moved steps, so tiles between the points are crossed.
        for (int i = 1; i < path.Length; i++)
            for (int s = 1; s <= 8; s++)
                Fingers(TouchPhase.Moved, Vector2.Lerp(path[i - 1], path[i], s / 8f));
        Fingers(TouchPhase.Ended, path[path.Length - 1]);
    }

    private void Pinch(float from, float to)
    {
        // Pinches around a fixed screen point in 8 steps. The extra Step lets the camera apply the
        // last movement before anything is asserted.
        Pinch(new Vector2(540, 960), from, to, 8);
        UnityHost.Step();
    }

    /// <summary>Chooses each unpainted tile's number on the palette and taps it.</summary>
    private void PaintRest(int leave = 0)
    {
        // ToList takes a snapshot before painting changes IsPainted. Take leaves out the last
        // `leave` tiles in list order; with leave = 2, numbers 1 and 4 are left.
        foreach (Tile t in Board.tiles.Take(Board.tiles.Count - leave).Where(t => !t.IsPainted).ToList())
        {
            Click("Color" + t.number);
            Tap(t.x, t.y);
        }
    }

    /// <summary>The dialog is open (its open state played) and shows the text.</summary>
    private bool DialogShows(string text)
    {
        // Returning false keeps RunUntil polling. Once the text shows, the 0.4 s run lets the open
        // animation finish so that dialog buttons can be clicked.
        if (!Scene.DialogPanel.gameObject.activeInHierarchy || !ScreenText.Describe().Contains(text))
            return false;
        Run(0.4f);
        return true;
    }

    [Fact]
    public void PaintByNumbersSavesRestoresAndCompletes()
    {
        Open();
        Assert.True(Scene.MainCanvas.activeInHierarchy);
        Assert.Equal(10, Board.tiles.Count);
        // The key -4y + x sorts the tiles top row first. (0, 2) gives -8 and (0, 0) gives 0,
        // matching Rows with W at (2, 0) and '.' at (3, 1) skipped.
        Assert.Equal(new[] { 1, 1, 2, 2, 1, 3, 2, 3, 1, 4 }, Board.tiles.OrderBy(t => -t.y * 4 + t.x).Select(t => t.number));
        // Four numbers give palette buttons Color1 to Color4 and no more.
        Assert.NotNull(Program.FindButton("Color4"));
        Assert.Null(Program.FindButton("Color5"));
        Assert.Equal(1, GameState.selectedNumber);

        // (1, 1) is G (number 3), so it stays blank while 1 is selected. (0, 2) is R (number 1)
        // and gets painted.
        Tap(1, 1);
        Assert.False(T(1, 1).IsPainted);
        Tap(0, 2);
        Assert.True(T(0, 2).IsPainted);

        Click("Color2");
        Assert.Equal(2, GameState.selectedNumber);
        Assert.Equal(B, GameState.selectedColor);
        Vector3 view = Cam.transform.position;
        // Held past HoldPaintDelay, the drag paints B at (3, 2) and (2, 2). It leaves R at (1, 2)
        // and G at (1, 1), which are other numbers, and B at (2, 1), which is off the path. The
        // camera does not move, and continuous painting ends when the finger lifts.
        Drag(Scene.GameController.PlayerData.Settings.HoldPaintDelay + 0.1f, P(3, 2), P(1, 2), P(1, 1));
        Assert.True(T(3, 2).IsPainted && T(2, 2).IsPainted);
        Assert.False(T(1, 2).IsPainted || T(1, 1).IsPainted || T(2, 1).IsPainted);
        Assert.Equal(view, Cam.transform.position);
        Assert.False(GameState.continuousPaint);

        // The progress PNG keeps painted tiles in colour and unpainted ones in gray. It marks the
        // item "progress" and adds it to the '|'-separated mywork_items list.
        Board.SaveProgress();
        Texture2D saved = LoadPng(Id);
        Assert.Equal((Color32)B, (Color32)saved.GetPixel(3, 2));
        Assert.Equal((Color32)Pixel('R', true), (Color32)saved.GetPixel(1, 2));
        Assert.Equal("progress", PlayerPrefs.GetString("item_status_" + Id));
        Assert.Contains(Id, PlayerPrefs.GetString("mywork_items").Split('|'));

        // After a restart, reopening restores the three painted tiles: one from the tap and two
        // from the drag.
        Restart();
        Open();
        Assert.Equal(3, Board.paintedTileCount);
        Assert.Equal(new[] { "0_2", "2_2", "3_2" }, Board.tiles.Where(t => t.IsPainted).Select(t => t.x + "_" + t.y).OrderBy(s => s));

        // Painting the rest sets the status to "complete", then shows the congratulations dialog,
        // which leads to the share screen.
        PaintRest();
        Assert.Equal("complete", PlayerPrefs.GetString("item_status_" + Id));
        Assert.True(RunUntil(() => DialogShows("Congratulations!"), 3f));
        Click("Share");
        Assert.True(RunUntil(() => Scene.Share.gameObject.activeInHierarchy, 2f));
    }

    [Fact]
    public void WrongNumbersOffBoardTapsMovedPressesAndClosedGatesPaintNothing()
    {
        Open();
        // With 3 selected, nothing that follows should paint: a tap on R, a point away from the
        // board, the '.' and W pixels, a drag with no hold, taps and held drags while the
        // handler's gates are off, and a tap while the board's own flag is off.
        Click("Color3");
        Tap(0, 2);
        Touch(new Vector2(540, 1800));
        Touch(P(3, 1));
        Touch(P(2, 0));
        Drag(0f, P(1, 1), P(0, 0));
        Board.eventHandler.CanPointPaint = false;
        Tap(1, 1);
        Board.eventHandler.CanHoldPaint = false;
        Drag(Scene.GameController.PlayerData.Settings.HoldPaintDelay + 0.1f, P(1, 1), P(0, 0));
        // Once every gate is open again, the same tap on G at (1, 1) paints, so the earlier misses
        // came from the gates.
        Board.eventHandler.CanPointPaint = Board.eventHandler.CanHoldPaint = true;
        Board.CanPaint = false;
        Tap(1, 1);
        Assert.Equal(0, Board.paintedTileCount);
        Board.CanPaint = true;
        Tap(1, 1);
        Assert.Equal(1, Board.paintedTileCount);
    }

    [Fact]
    public void LastTileCompletesOnceEvenWhenABrushFinishesIt()
    {
        Open();
        // Leaves the r at (1, 0) and the K at (3, 0) unpainted.
        PaintRest(leave: 2);
        Assert.Equal(new[] { 1, 4 }, Board.tiles.Where(t => !t.IsPainted).Select(t => t.number));
        Click("Color4");
        Tap(3, 0);
        Click("Filler");
        // The Filler finishes the picture on the r. The status is still unwritten right after the
        // tap, and completion arrives within 4 s together with the dialog.
        Tap(1, 0);
        Assert.Equal("none", PlayerPrefs.GetString("item_status_" + Id, "none"));
        Assert.True(RunUntil(() => DialogShows("Congratulations!"), 4f));
        Assert.Equal("complete", PlayerPrefs.GetString("item_status_" + Id));
        // The slider is hidden once the picture is complete.
        Assert.False(Scene.GameController.slider.gameObject.activeInHierarchy);
        Click("DialogClose");
        Run(2f);
        Assert.False(Scene.DialogPanel.gameObject.activeInHierarchy);
    }

    [Fact]
    public void PinchZoomsWithinMaxZoomDragPansLockStopsBothAndTipsMoveTheView()
    {
        Open();
        float full = Cam.orthographicSize;
        // Spreading the fingers far past the limit stops at full × (1 − MaxZoom).
        Pinch(100, 1000);
        Assert.Equal(full * (1 - Scene.GameController.PlayerData.Settings.MaxZoom), Cam.orthographicSize, 3);
        // Pinching back in the same way stops at the starting size; zooming out never goes beyond
        // it.
        Pinch(1000, 100);
        Assert.Equal(full, Cam.orthographicSize, 3);
        // Doubling the finger spacing from the starting size halves the orthographic size.
        Pinch(400, 800);
        float zoomed = Cam.orthographicSize;
        Assert.Equal(full / 2, zoomed, 3);

        Vector3 before = Cam.transform.position;
        Drag(0f, new Vector2(700, 900), new Vector2(500, 900));
        // The view is 2 × size world units tall across Screen.height pixels. A 200-pixel swipe to
        // the left therefore moves the camera right by 200 × 2 × size / height, and paints
        // nothing.
        Assert.Equal(before.x + 200 * 2 * zoomed / Screen.height, Cam.transform.position.x, 3);
        Assert.Equal(0, Board.paintedTileCount);

        before = Cam.transform.position;
        // While input is locked, neither a pinch nor a drag changes size or position.
        Scene.MainCamera.LockInput(true);
        Pinch(400, 800);
        Drag(0f, new Vector2(700, 900), new Vector2(500, 900));
        Assert.Equal(zoomed, Cam.orthographicSize, 3);
        Assert.Equal(before, Cam.transform.position);
        Scene.MainCamera.LockInput(false);

        // TipZoom locks dragging while it moves. After 0.5 s it is centred on (2, 1), keeps its z
        // and is zoomed in further.
        Scene.MainCamera.TipZoom(new Vector3(2, 1, 0));
        Assert.True(Scene.MainCamera.IsDragLocked);
        Run(0.5f);
        Assert.False(Scene.MainCamera.IsDragLocked);
        Assert.Equal(new Vector3(2, 1, Cam.transform.position.z), Cam.transform.position);
        Assert.True(Cam.orthographicSize < zoomed);
        // After a single frame step, this ZoomIn call is back at full size, centred at x = 0.
        Scene.MainCamera.StartCoroutine(Scene.MainCamera.ZoomIn(Vector3.zero, 1f, true));
        UnityHost.Step();
        Assert.Equal(full, Cam.orthographicSize, 3);
        Assert.Equal(0, Cam.transform.position.x, 3);
    }

    /// <summary>
    /// Amount reads the stored count and AmountText reads the button's "Amount" label, so a test
    /// can check that the two agree.
    /// </summary>
    private int Amount(Playfield.BrushType type) => Scene.GameController.PlayerData.GetBrushAmount(type);

    private string AmountText(string brush) => Program.FindButton(brush).transform.Find("Amount").GetComponent<Text>().text;

    [Fact]
    public void BrushMenuFillerSplasherAndFinderEachTakeOne()
    {
        Open();
        // Stored so the button can be checked to return to the same spot once the menu closes.
        Vector3 rest = Program.FindButton("BrushOpen").transform.localPosition;
        // The 1.2 s run lets the open animation swap BrushOpen for BrushClose.
        Click("BrushOpen");
        Run(1.2f);
        Assert.NotNull(Program.FindButton("BrushClose"));
        Assert.Null(Program.FindButton("BrushOpen"));
        Assert.Equal("3", AmountText("Filler"));

        // A Filler tap on the R at (0, 1) paints all four number-1 tiles and no 2s or 3s. It uses
        // one charge, 3 → 2, and the brush falls back to Default.
        Click("Filler");
        Assert.Equal(Playfield.BrushType.Filler, Board.Brush);
        Tap(0, 1);
        Run(1.5f);
        Assert.Equal(4, Painted(1));
        Assert.Equal(0, Painted(2) + Painted(3));
        Assert.Equal(2, Amount(Playfield.BrushType.Filler));
        Assert.Equal("2", AmountText("Filler"));
        Assert.Equal(Playfield.BrushType.Default, Board.Brush);

        Click("Splasher");
        // (1.5, 1.5) lies between four tile centres. The splash paints the tiles around it but not
        // (3, 2) or (0, 0) further out.
        Touch(P(1.5f, 1.5f));
        Run(2f);
        Assert.True(T(2, 2).IsPainted && T(2, 1).IsPainted && T(1, 1).IsPainted);
        Assert.False(T(3, 2).IsPainted || T(0, 0).IsPainted);
        Assert.Equal(2, Amount(Playfield.BrushType.Splasher));
        Assert.Equal("2", AmountText("Splasher"));

        // With 3 selected, the Finder brings the unpainted G at (0, 0) onto the screen and zooms
        // in, using one charge.
        Click("Color3");
        Click("Finder");
        Touch(new Vector2(540, 300));
        Run(0.5f);
        Vector2 seen = P(0, 0);
        Assert.InRange(seen.x, 0, Screen.width);
        Assert.InRange(seen.y, 0, Screen.height);
        Assert.True(Cam.orthographicSize < 9);
        Assert.Equal(4, Amount(Playfield.BrushType.Finder));
        Assert.Equal("4", AmountText("Finder"));

        // Closing reverses the swap and puts BrushOpen back at its stored position.
        Click("BrushClose");
        Run(1f);
        Assert.NotNull(Program.FindButton("BrushOpen"));
        Assert.Null(Program.FindButton("BrushClose"));
        Assert.Equal(rest, Program.FindButton("BrushOpen").transform.localPosition);
    }

    [Fact]
    public void FloodKeepsToTheTappedNumberItsAmountAndItsRadius()
    {
        Open();
        // fillAmount caps how many tiles one Filler use paints: with 2, only the tapped R and one
        // more tile are painted.
        SceneBuilder.Set(Board, "fillAmount", 2);
        Click("BrushOpen");
        Run(1.2f);
        Click("Filler");
        Tap(0, 2);
        Run(1.5f);
        Assert.True(T(0, 2).IsPainted);
        Assert.Equal(2, Painted(1));
        Assert.Equal(0, Painted(2) + Painted(3));

        // With a large amount but radius 3, the second flood from (1, 2) reaches one more tile but
        // not the r at (1, 0). Two uses leave 1 of the 3 charges.
        SceneBuilder.Set(Board, "fillAmount", 15, "fillRadius", 3f);
        Click("Filler");
        Tap(1, 2);
        Run(1.5f);
        Assert.Equal(3, Painted(1));
        Assert.False(T(1, 0).IsPainted);
        Assert.Equal(1, Amount(Playfield.BrushType.Filler));
    }

    [Fact]
    public void BrushUsesCountDownAndRewardsAddTheWindowsAmounts()
    {
        Open();
        Click("BrushOpen");
        Run(1.2f);
        Click("Filler");
        // A Filler that hits nothing, then is clicked off again, keeps its charge.
        Touch(new Vector2(540, 1800));
        Click("Filler");
        Click("Color3");
        // Painting both G tiles by hand leaves the Finder nothing to show for number 3, so the
        // following Finder use keeps all 5 charges.
        Tap(1, 1);
        Tap(0, 0);
        Click("Finder");
        Touch(new Vector2(540, 300));
        Click("Finder");
        Assert.Equal(3, Amount(Playfield.BrushType.Filler));
        Assert.Equal(5, Amount(Playfield.BrushType.Finder));

        // Brings the Splasher from 3 to 0; the label and the "SplashAmount" pref follow.
        Board.AddBrush(Playfield.BrushType.Splasher, -3);
        Assert.Equal("0", AmountText("Splasher"));
        Assert.Equal(0, PlayerPrefs.GetInt("SplashAmount"));
        // Choosing an empty brush leaves the Default brush and opens the refill dialog; its video
        // adds 2.
        Click("Splasher");
        Assert.Equal(Playfield.BrushType.Default, Board.Brush);
        Assert.True(RunUntil(() => DialogShows("Out of Color Bomb"), 2f));
        Click("Watch video");
        Assert.True(RunUntil(() => Amount(Playfield.BrushType.Splasher) == 2, 2f));
        Assert.Equal("2", AmountText("Splasher"));
        Assert.True(RunUntil(() => !Scene.DialogPanel.gameObject.activeInHierarchy, 2f));

        // An empty Finder gets its own dialog, whose video adds 4.
        Board.AddBrush(Playfield.BrushType.Finder, -5);
        Click("Finder");
        Assert.True(RunUntil(() => DialogShows("+4 Hint"), 2f));
        Click("Watch video");
        Assert.True(RunUntil(() => Amount(Playfield.BrushType.Finder) == 4, 2f));
        Assert.True(RunUntil(() => !Scene.DialogPanel.gameObject.activeInHierarchy, 2f));

        // The general reward adds each brush's own amount: Filler 3 → 5, Splasher 2 → 4 and Finder
        // 4 → 8.
        Click("BrushReward");
        Assert.True(RunUntil(() => DialogShows("Go Royal"), 2f));
        Click("Watch video");
        Assert.True(RunUntil(() => Amount(Playfield.BrushType.Filler) == 5, 2f));
        Assert.Equal(4, Amount(Playfield.BrushType.Splasher));
        Assert.Equal(8, Amount(Playfield.BrushType.Finder));
        Assert.Equal("5", AmountText("Filler"));
    }

    [Fact]
    public void BackSchedulesFiveRemindersOrSendsCompletionAndResetsTheBoard()
    {
        Open();
        Tap(0, 2);
        // Taken just before going back, so the schedule can be compared within 5 seconds.
        DateTime now = DateTime.Now;
        Click("BackButton");
        Run(0.5f);
        Assert.True(Scene.HomeCanvas.activeInHierarchy);
        Assert.False(Scene.MainCanvas.activeInHierarchy || Scene.Board.activeInHierarchy);
        // Leaving clears the tiles, marks the item "progress" and writes its progress PNG.
        Assert.Empty(Board.tiles);
        Assert.Equal("progress", PlayerPrefs.GetString("item_status_" + Id));
        Assert.True(File.Exists(Path.Combine(Data, Id + ".png")));

        // The next time the clock shows h o'clock: today if that is still ahead, otherwise
        // tomorrow.
        Func<int, DateTime> next = h => now.Date.AddHours(h) > now ? now.Date.AddHours(h) : now.Date.AddHours(h + 24);
        // From 10:00 to 21:59, reminders come after 1, 3, 8, 32 and 56 hours. At other times they
        // use fixed hours. At 23:30, for example: tomorrow 12:00, 15:00 and 20:00, then 20:00 on
        // each of the two following days.
        DateTime[] expected = now.Hour > 9 && now.Hour < 22 ? new[] { 1, 3, 8, 32, 56 }.Select(h => now.AddHours(h)).ToArray()
            : new[] { next(12), next(15), next(20), next(20).AddDays(1), next(20).AddDays(2) };
        Assert.Equal(5, Notifications.Pending.Count);
        for (int i = 0; i < 5; i++)
        {
            // Each reminder i from 1 to 5 has its own prefs key, and carries the picture id under
            // "OpenPictures".
            Assert.True(PlayerPrefs.HasKey("notification_" + (i + 1) + "_unfinished_pictures"));
            Assert.InRange((Notifications.Pending[i].nextTriggerDate - expected[i]).TotalSeconds, -5, 5);
            Assert.Equal(Id, Notifications.Pending[i].content.userInfo["OpenPictures"]);
            Assert.Equal("Your picture is waiting", Notifications.Pending[i].content.title);
        }

        // Reopening the picture cancels the pending reminders and restores the painted tile.
        Scene.GameController.OnLibraryItemClicked(Id);
        Run(0.5f);
        Assert.Empty(Notifications.Pending);
        Assert.True(T(0, 2).IsPainted);
        PaintRest();
        Assert.True(RunUntil(() => DialogShows("Congratulations!"), 3f));
        Click("DialogClose");
        Run(1f);
        Click("BackButton");
        Run(0.5f);
        // After completion, leaving schedules nothing. picture_completed is logged exactly once
        // for each SDK name.
        Assert.Empty(Notifications.Pending);
        Assert.Single(AnalyticsLog.Events, e => e.Name == "picture_completed" && e.Sdk == "Amplitude" && (string)e.Properties["id"] == Id);
        Assert.Single(AnalyticsLog.Events, e => e.Name == "picture_completed" && e.Sdk == "AppsFlyer" && (string)e.Properties["id"] == Id);
        Assert.Empty(Board.tiles);
        Assert.True(Scene.HomeCanvas.activeInHierarchy);

        Scene.GameController.OnLibraryItemClicked(Id);
        Run(0.5f);
        // A completed picture opens with all 10 tiles painted.
        Assert.Equal(10, Board.paintedTileCount);
    }
}
