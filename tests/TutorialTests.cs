/*
 * Drives the tutorial on a running scene: the interactive first-picture lesson, the three-page
 * tools help, and the plain help pages with the Help button that lists every page. Page names come
 * from TutorialScreen children and the current page from the single selected IndicatorSquare.
 */
using System.Collections.Generic;
using System.Linq;
using Elronex.ZALVALIN.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : GameTest
{
    /// <summary>
    /// Null once the panel is destroyed, which the tests use to confirm it closed.
    /// </summary>
    private TutorialPanel Help => Object.FindObjectOfType<TutorialPanel>();

    private string[] Pages() => Help.GetComponentsInChildren<TutorialScreen>().Select(s => s.Name).ToArray();

    private int SelectedIndicator()
    {
        IndicatorSquare[] squares = Help.GetComponentsInChildren<IndicatorSquare>();
        Assert.Single(squares, s => s.IsSelected);
        return System.Array.FindIndex(squares, s => s.IsSelected);
    }

    /// <summary>
    /// One finger drags from x 900 to x 200 at the same height.
    /// </summary>
    private void Swipe() => Fingers(10, 0, (new Vector2(900, 960), new Vector2(200, 960)));

    /// <summary>
    /// Runs the lesson twice, ending it with each of the two buttons.
    /// </summary>
    [Theory]
    [InlineData("LET'S GO")]
    [InlineData("DialogClose")]
    public void FirstPictureRunsTheInteractiveLesson(string endButton)
    {
        StartAndAccept();
        OpenPicture(3); // the bird: its hold-paint row is in another column
        Playfield board = Scene.Playfield;
        GameController game = Scene.GameController;
        Assert.True(game.IsTutorial);

        // Once zoom unlocks, two fingers spread apart (500 to 400 and 580 to 680), which lets
        // painting start.
        Assert.True(RunUntil(() => !Scene.MainCamera.isZoomLocked));
        Fingers(10, 0, (new Vector2(500, 960), new Vector2(400, 960)), (new Vector2(580, 960), new Vector2(680, 960)));
        Assert.True(RunUntil(() => board.CanPaint));
        // Exactly one tile is marked at this step, and touching an unmarked tile paints nothing.
        Tile marked = board.tiles.Single(t => t.legitForDemo);
        Touch(ScreenOf(board.tiles.First(t => !t.legitForDemo)));
        Assert.Equal(0, board.paintedTileCount);
        Touch(ScreenOf(marked));
        Assert.True(marked.IsPainted);

        Assert.True(RunUntil(() => board.eventHandler.CanHoldPaint));
        // The three marked tiles left form the hold-paint row, sorted left to right; holding past
        // HoldPaintDelay and dragging from first to last paints all three, making 1 + 3 = 4.
        Tile[] row = board.tiles.Where(t => t.legitForDemo && !t.IsPainted).OrderBy(t => t.x).ToArray();
        Assert.Equal(3, row.Length);
        Fingers(10, game.PlayerData.Settings.HoldPaintDelay + 0.1f, (ScreenOf(row[0]), ScreenOf(row[2])));
        Assert.Equal(4, board.paintedTileCount);

        Assert.True(RunUntil(() => Program.FindButton("LET'S GO") != null));
        Assert.Contains("\"Congratulations!\"", ScreenText.Describe());
        Run(1f);
        Click(endButton);
        Assert.True(RunUntil(() => !game.IsTutorial, 10f));
        Run(0.5f);
        Assert.False(game.PlayerData.IsFirstTimePlaying);
        // Finishing saves the lesson picture as in progress, keeps its four tiles and unlocks all
        // painting and camera input.
        Assert.Equal(GameState.libraryItemName, PlayerPrefs.GetString("mywork_items"));
        Assert.Equal("progress", PlayerPrefs.GetString("item_status_" + GameState.libraryItemName));
        Assert.Equal(4, board.paintedTileCount);
        Assert.True(board.eventHandler.CanPointPaint && board.eventHandler.CanHoldPaint);
        Assert.False(Scene.MainCamera.isZoomLocked || Scene.MainCamera.IsDragLocked);
        Assert.Null(Object.FindObjectOfType<TutorialSequence>());

        Restart();
        UnityHost.Step();
        Assert.False(Scene.GameController.PlayerData.IsFirstTimePlaying);
    }

    [Fact]
    public void ToolsHelpShowsThreePagesWithAMovingIndicator()
    {
        StartAndAccept();
        // Marked as not first time so opening a picture skips the lesson.
        Scene.GameController.PlayerData.IsFirstTimePlaying = false;
        // A page with its own message and no localization key shows that message.
        TutorialPanel prefab = Field<TutorialPanel>(Scene.GameController, "tutorialPrefab");
        // Index 3 is the fourth entry, which the full list further down shows to be FillerTool.
        TutorialScreenData filler = Field<List<TutorialScreenData>>(prefab, "tutorialPanelsInfo")[3];
        filler.LocalizedKey = "";
        filler.Message = "Fill a whole number";
        Click("Picture");
        Run(1f);
        Click("BrushOpen");
        Run(1.5f);
        Assert.Equal(new[] { "FillerTool", "SplasherTool", "FinderTool" }, Pages());
        Assert.Contains("\"Fill a whole number\"", ScreenText.Describe());
        Assert.Null(Program.FindButton("TutorialClose"));
        Assert.Equal(0, SelectedIndicator());
        // Each swipe moves the selection one page: 0, then 1, then 2.
        Swipe();
        Run(0.5f);
        Assert.Equal(1, SelectedIndicator());
        Swipe();
        Run(0.5f);
        Assert.Equal(2, SelectedIndicator());

        Click("Continue");
        Run(0.1f);
        Assert.Null(Help);
        Assert.True(Scene.GameController.PlayerData.HasOpenedTools);
    }

    [Fact]
    public void HelpPagesWithoutTheLessonCompleteTheTutorialAndAllShowsEveryPage()
    {
        StartAndAccept();
        GameController game = Scene.GameController;
        // With the lesson off, the first picture shows the three basic help pages instead.
        game.interactableTutorEnabled = false;
        Click("Picture");
        Run(1f);
        Assert.Equal(new[] { "Zoom", "Paint", "HoldPaint" }, Pages());
        Assert.True(game.IsTutorial);
        Assert.Null(Program.FindButton("TutorialClose"));
        Transform camera = Scene.MainCamera.mainCamera.transform;
        float wholeBoard = Scene.MainCamera.mainCamera.orthographicSize;
        // After Continue, completion goes to both analytics SDKs, and dragging stays locked while
        // the camera returns to the origin and zooms in closer than the whole board.
        camera.position = new Vector3(1, 1, -10);
        Click("Continue");
        Assert.Equal(new[] { "Amplitude", "AppsFlyer" }, AnalyticsLog.Events.Where(e => e.Name == "tutorial_completed").Select(e => e.Sdk));
        Assert.True(Scene.MainCamera.IsDragLocked);
        Run(1.5f);
        Assert.Equal(Vector2.zero, (Vector2)camera.position);
        Assert.True(Scene.MainCamera.mainCamera.orthographicSize < wholeBoard);
        Assert.False(game.IsTutorial || Scene.MainCamera.IsDragLocked);

        // The Help button lists all six pages with a close button instead of Continue, and closing
        // it does not log completion again.
        Click("HelpButton");
        Run(0.5f);
        Assert.Equal(new[] { "Zoom", "Paint", "HoldPaint", "FillerTool", "SplasherTool", "FinderTool" }, Pages());
        Assert.Null(Program.FindButton("Continue"));
        Click("TutorialClose");
        Run(0.1f);
        Assert.Null(Help);
        Assert.Equal(2, AnalyticsLog.Events.Count(e => e.Name == "tutorial_completed"));
    }
}
