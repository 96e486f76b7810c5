// The painting canvas (palette, brush menu, filter and share panels), the board and the tutorial prefabs.
using System.Collections.Generic;
using Elronex.ZALVALIN.Core;
using Elronex.ZALVALIN.General;
using Elronex.ZALVALIN.ScrollView.Lists;
using Environment2D.Level2;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneBuilder
{
    /// <summary>
    /// Builds the painting canvas and the board. s.DialogWindow must be assigned before this runs,
    /// because InteractiveTutorialPrefab reads its TemplateImage1; that field is filled in
    /// BuildDialog.
    /// </summary>
    private static void BuildMain(Scene s)
    {
        GameController gc = s.GameController;
        FilterManager fm = s.FilterManager;
        s.MainCanvas = CanvasRoot(s, "MainCanvas", false);
        Transform main = s.MainCanvas.transform;

        #region Painting
        s.MainPaint = Page<MainPaintPanel>(main, "MainPaint");
        Transform paint = s.MainPaint.transform;
        // The top bar gets its own nested Canvas, which is later handed to the Playfield as
        // topCanvas.
        RectTransform top = Rect("TopCanvas", paint, 1080, 200, 0, 860);
        Canvas topCanvas = Add<Canvas>(top);
        Btn(top, "BackButton", "Back", -400, 0, gc.OnMainBackClick);
        // Help starts the tutorial with TutorialType.All rather than switching pages.
        Btn(top, "HelpButton", "Help", 150, 0, () => gc.StartTutorial(TutorialType.All));
        Tab(top, "FilterButton", "Done", 400, 0, () => s.Filter);
        gc.slider = Add<Slider>(Rect("Progress", top, 600, 40, 0, -90, false));
        Set(gc, "filterDummy", Label(paint, "FilterDummy", "Finished: tap Done to share it", 0, 600, false).gameObject);

        RectTransform bottom = Rect("BottomButtons", paint, 1080, 400, 0, -760);
        CanvasGroup bottomGroup = Add<CanvasGroup>(bottom);
        BottomButtons bottomButtons = Add<BottomButtons>(bottom);
        // The colour swatch prefab is passed to BottomButtons as its buttonPrefab. Its selected
        // mark is a label placed 60 px below the swatch.
        RectTransform colorPrefab = Prefab(s, "ColorButton", 120, 120);
        Add<Image>(colorPrefab);
        ColorButton colorButton = Add<ColorButton>(colorPrefab);
        Set(colorButton, "button", Add<Button>(colorPrefab), "colorImage", Img(colorPrefab, "Swatch", 100, 100),
            "numberText", Label(colorPrefab, "Number", ""), "selectedMark", Label(colorPrefab, "Selected", "selected", 0, -60, false).gameObject);

        RectTransform menu = Rect("BrushMenu", bottom, 1080, 200, 0, 100);
        Add<Animator>(menu);
        s.BrushMenu = Add<UIBrushMenu>(menu);
        BrushButton[] brushes = new BrushButton[3];
        for (int i = 0; i < brushes.Length; i++)
        {
            // The x position -200 + 200 * i puts the three brushes at -200, 0 and 200.
            Button b = Btn(menu, "Brush" + i, null, -200 + 200 * i, 0);
            brushes[i] = Add<BrushButton>(b);
            // What the tool windows promise: 2 of the magic wand (Filler) and the bomb (Splasher), 4 hints (Finder).
            brushes[i].ToolsAddAmount = i == 2 ? 4 : 2;
            Set(brushes[i], "button", b, "icon", Img(b.transform, "Icon", 80, 80), "amountText", Label(b.transform, "Amount", "", 0, -50));
            RectTransform toggle = Rect("Toggle", b.transform, 100, 100);
            Set(Add<BrushButtonToggle>(toggle), "selectedMark", Label(toggle, "Selected", "selected", 0, 0, false).gameObject);
            // GetComponent fetches the BrushButtonToggle just added to this brush's Toggle rect,
            // so each brush links to its own toggle.
            Set(brushes[i], "toggle", toggle.GetComponent<BrushButtonToggle>());
        }
        // The sprite list follows the button index: Filler for Brush0, Splasher for Brush1 and
        // Finder for Brush2. This matches the amounts set in the loop, where only index 2 (Finder)
        // gets 4.
        Set(s.BrushMenu, "buttons", brushes, "brushSprites", new List<Sprite> { Blank("Filler"), Blank("Splasher"), Blank("Finder") },
            "openButton", Btn(menu, "BrushOpen", "Tools", 400, 0), "closeButton", Btn(menu, "BrushClose", "Close", 400, 0),
            "rewardButton", Btn(menu, "BrushReward", "More tools", -400, 0));
        // All four animation curves of the brush menu get the same Linear() curve.
        foreach (string curve in new[] { "openCurve", "closeCurve", "shrinkCurve", "sidesCurve" })
            Set(s.BrushMenu, curve, Linear());
        Set(bottomButtons, "canvasGroup", bottomGroup, "content", Rect("Palette", bottom, 1080, 150, 0, -100), "buttonPrefab", colorButton,
            "brushMenu", s.BrushMenu);
        #endregion

        #region Filter and share
        s.Filter = Page<FilterPanel>(main, "Filter", false);
        Transform filter = s.Filter.transform;
        RectTransform view = Rect("FilterView", filter, 1080, 1080, 0, 200);
        ScrollRect scroll = Add<ScrollRect>(view);
        scroll.viewport = view;
        // The viewport is the view itself, and the content is the same 1080 px square inside it.
        scroll.content = Rect("Content", view, 1080, 1080);
        RectTransform filterItem = Prefab(s, "FilterItem", 200, 200);
        Add<Image>(filterItem);
        Add<Button>(filterItem);
        FilterListAdapter filters = Grid<FilterListAdapter>(filter, "FilterList", 1080, 200, -500, filterItem, true);
        Set(filters, "filters", new List<Sprite> { Blank("Original"), Blank("Warm"), Blank("Cold") });
        Tab(filter, "FilterBack", "Back", -400, 860, () => s.MainPaint);
        // Next calls the filter manager's SetImageWithFilterToShare; the Back tab beside it only
        // switches pages.
        Btn(filter, "FilterDone", "Next", 400, 860, fm.SetImageWithFilterToShare);

        s.Share = Page<SharePanel>(main, "Share", false);
        Transform share = s.Share.transform;
        RawImage shareImage = Add<RawImage>(Rect("ShareImage", share, 1080, 1080, 0, 200));
        // AreaShare has the same size and position as ShareImage, and the same rect is given to
        // both SizeImageRectController and the filter manager.
        RectTransform areaShare = Rect("AreaShare", share, 1080, 1080, 0, 200);
        Image waterMark = Img(share, "WaterMark", 300, 80, 350, -300, Blank("WaterMark"));
        // The 'x' button sits at x 500, just right of the watermark at x 350. Its ButtonWaterMark
        // is linked to both the watermark and the button.
        Button removeWaterMark = Btn(share, "RemoveWaterMark", "x", 500, -300);
        ButtonWaterMark waterMarkButton = Add<ButtonWaterMark>(removeWaterMark);
        Set(waterMarkButton, "waterMark", waterMark, "button", removeWaterMark);
        Btn(share, "ShareButton", "Share", -300, -700, fm.Share);
        Btn(share, "SaveButton", "Save", 0, -700, fm.SaveImage);
        // Besides switching to MainPaint, Home also runs gc.OnMainBackClick.
        Tab(share, "HomeButton", "Home", 300, -700, () => s.MainPaint, false, gc.OnMainBackClick);
        Tab(share, "ShareBack", "Back", -400, 860, () => s.MainPaint);
        Tab(share, "ShareTitle", "Share", 0, 860, () => s.Share);
        Set(Add<SizeImageRectController>(share), "currentRects", new[] { areaShare });

        RectTransform pixel = Prefab(s, "Pixel", 10, 10);
        Set(Add<FilterImage>(pixel), "image", Add<RawImage>(pixel));
        Set(fm, "scrollRect", scroll, "imagePrefab", pixel.GetComponent<FilterImage>());
        fm.ListFilters = filters;
        // A 256 by 256 RenderTexture with a depth buffer of 0 holds the current filter.
        fm.currentFilter = new RenderTexture(256, 256, 0);
        Set(fm, "imagePanelShare", shareImage, "areaScreenshot", Rect("AreaScreenshot", filter, 1080, 1080, 0, 200), "areaShare", areaShare,
            "screenScreenshot", (RectTransform)main, "shareTab", s.Share, "savedNotificationKey", "Saved_Gallery",
            "closeObj", removeWaterMark.gameObject, "fileName", "pixel_art", "pictureMessageKey", "Share_Message", "subject", "Pixel Art");
        #endregion

        RectTransform tutorialContent = Rect("TutorialContent", main, ScreenSize.x, ScreenSize.y);

        #region Board
        // The board is created under the scene root rather than under a canvas. Its camera, splash
        // collider and playfield are children, so they follow its active state.
        s.Board = Node("Board", s.Root.transform, false);
        GameObject camera = Node("MainCamera", s.Board.transform);
        camera.tag = "MainCamera";
        // At z -10 the camera sits in front of the z 0 plane.
        camera.transform.position = new Vector3(0, 0, -10);
        s.MainCamera = camera.AddComponent<MainCamera>();
        s.MainCamera.mainCamera = camera.AddComponent<Camera>();
        GameObject splash = Node("SplashCollider", s.Board.transform, false);
        // The splash collider is a trigger circle, so it reports overlaps without pushing
        // anything.
        splash.AddComponent<CircleCollider2D>().isTrigger = true;
        s.SplashCollider = splash.AddComponent<SplashCollider>();
        // The splash particle is built under s.Prefabs and passed to the Playfield as
        // splashPrefab.
        GameObject particle = Node("SplashParticle", s.Prefabs.transform);
        particle.AddComponent<ParticleSystem>();
        Set(particle.AddComponent<SplashParticle>(), "lifeTime", 0.5f);

        GameObject field = Node("Playfield", s.Board.transform);
        s.Playfield = field.AddComponent<Playfield>();
        s.Playfield.mainCam = s.MainCamera;
        s.Playfield.eventHandler = field.AddComponent<BoardEventHandler>();
        s.Playfield.bottomButtons = bottomButtons;
        s.Playfield.topCanvas = topCanvas;
        Set(s.Playfield, "splashCollider", s.SplashCollider, "splashPrefab", particle.GetComponent<SplashParticle>());
        #endregion

        gc.canvasMain = s.MainCanvas;
        gc.mainScreenObjects = s.Board;
        gc.board = s.Playfield;
        Set(gc, "shareTab", s.Share, "tutorialContent", tutorialContent, "tutorialPrefab", TutorialPanelPrefab(s),
            "interactiveTutorPrefab", InteractiveTutorialPrefab(s));
        // The interactive tutorial is switched on, and the two tutorial prefabs built below are
        // passed in just above.
        gc.interactableTutorEnabled = true;
    }

    /// <summary>
    /// The help pages: swipeable screens with page indicators and a close button.
    /// </summary>
    private static TutorialPanel TutorialPanelPrefab(Scene s)
    {
        RectTransform root = Prefab(s, "TutorialPanel", ScreenSize.x, ScreenSize.y);
        TutorialPanel panel = Add<TutorialPanel>(root);
        Set(panel, "overlay", Img(root, "Overlay", ScreenSize.x, ScreenSize.y));
        RectTransform pages = Rect("Pages", root, 1080, 1400);
        ScrollRect scroll = Add<ScrollRect>(pages);
        scroll.viewport = pages;
        scroll.content = Rect("Content", pages, 1080, 1400);
        // SnapScrollRect sits on the same Pages rect as the ScrollRect.
        Add<SnapScrollRect>(pages);
        Set(panel, "scrollRect", scroll);

        RectTransform square = Prefab(s, "IndicatorSquare", 40, 40);
        Add<Image>(square);
        Set(Add<IndicatorSquare>(square), "shiftTime", 0.2f);
        IndicatorPanel indicators = Add<IndicatorPanel>(Rect("Indicators", root, 600, 60, 0, -760));
        Set(indicators, "squarePrefab", square.GetComponent<IndicatorSquare>());
        // Close is bound to the panel's Disable method.
        Set(panel, "indicatorPanel", indicators, "closeButton", Btn(root, "TutorialClose", "Close", 450, 860, panel.Disable));

        // The controller starts with a Default state. The loop adds one state per help page, so
        // the state names match the animation triggers.
        RuntimeAnimatorController controller = new RuntimeAnimatorController().AddState("Default");
        List<TutorialScreenData> info = new List<TutorialScreenData>();
        foreach (string name in new[] { "Zoom", "Paint", "HoldPaint", "FillerTool", "SplasherTool", "FinderTool" })
        {
            controller.AddState(name);
            // Name and trigger are the same string, and the key adds a prefix, e.g. Zoom gives
            // trigger Zoom and key Tutorial_Zoom.
            info.Add(new TutorialScreenData { Name = name, AnimationTrigger = name, LocalizedKey = "Tutorial_" + name });
        }
        Set(panel, "tutorialPanelsInfo", info);

        RectTransform page = Prefab(s, "TutorialScreen", 1080, 1400);
        TutorialScreen screen = Add<TutorialScreen>(page);
        Set(screen, "message", Label(page, "Message", "", 0, -500), "propsZone", Rect("Props", page, 600, 600), "controller", controller);
        // Continue is assigned as a property, not through Set, and starts hidden.
        screen.ContinueButton = Btn(page, "Continue", "Continue", 0, -650);
        screen.ContinueButton.gameObject.SetActive(false);
        Set(panel, "screenPrefab", screen);
        return panel;
    }

    /// <summary>
    /// The first game's lesson: message bubble, hand, seal and fader, each with its Animator.
    /// </summary>
    private static TutorialSequence InteractiveTutorialPrefab(Scene s)
    {
        RectTransform root = Prefab(s, "InteractiveTutorial", ScreenSize.x, ScreenSize.y);
        TutorialSequence sequence = Add<TutorialSequence>(root);
        RectTransform bubble = Rect("Bubble", root, 900, 200, 0, 600);
        Set(sequence, "messageAnimator", Add<Animator>(bubble));
        Text message = Label(bubble, "Message", "");
        // The message label gets an Outline that starts disabled.
        Add<Outline>(message).enabled = false;
        Set(sequence, "message", message);
        RectTransform hands = Rect("Hands", root, ScreenSize.x, ScreenSize.y);
        Set(sequence, "handsCanvas", Add<CanvasGroup>(hands), "handsAnimator", Add<Animator>(hands), "hand", Rect("Hand", hands, 100, 100));
        RectTransform seal = Rect("Seal", root, 300, 300, -350, -700);
        Set(sequence, "sealAnimator", Add<Animator>(seal));
        Add<SealEvent>(seal);
        Image fader = Img(root, "Fader", ScreenSize.x, ScreenSize.y);
        // The fader is black with alpha 0, so it starts fully transparent.
        fader.color = new Color(0, 0, 0, 0);
        Set(sequence, "fader", fader, "testButton", Btn(root, "TutorialRestart", "Restart", -400, 860),
            "testModeToggle", Btn(root, "TutorialTestMode", "Test mode", -100, 860), "zoomKey", "Tutorial_Zoom", "paintKey", "Tutorial_Paint",
            "holdPaintKey", "Tutorial_HoldPaint", "congratsKey", "Tutorial_Congrats", "congratsColor", new Color(1f, 0.8f, 0.2f),
            "windowTemplate", s.DialogWindow.TemplateImage1);
        return sequence;
    }
}
