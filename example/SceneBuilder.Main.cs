// The painting canvas (palette, brush menu, filter and share panels), the board and the tutorial prefabs.
using System.Collections.Generic;
using Elronex.ZALVALIN.Core;
using Elronex.ZALVALIN.General;
using Elronex.ZALVALIN.ScrollView.Lists;
using Environment2D.Level2;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class SceneBuilder
    {
        private static void BuildMain(Scene s)
        {
            GameController gc = s.GameController;
            FilterManager fm = s.FilterManager;
            s.MainCanvas = Canvas(s, "MainCanvas", false);
            Transform main = s.MainCanvas.transform;

            #region Painting
            s.MainPaint = Screen<MainPaintPanel>(main, "MainPaint");
            Transform paint = s.MainPaint.transform;
            RectTransform top = Rect("TopCanvas", paint, 1080, 200, 0, 860);
            Canvas topCanvas = Add<Canvas>(top);
            Btn(top, "BackButton", "Back", -400, 0, gc.OnMainBackClick);
            Btn(top, "HelpButton", "Help", 150, 0, () => gc.StartTutorial(TutorialType.All));
            Tab(top, "FilterButton", "Done", 400, 0, () => s.Filter);
            gc.slider = Add<Slider>(Rect("Progress", top, 600, 40, 0, -90, false));
            Set(gc, "filterDummy", Label(paint, "FilterDummy", "Finished: tap Done to share it", 0, 600, false).gameObject);

            RectTransform bottom = Rect("BottomButtons", paint, 1080, 400, 0, -760);
            CanvasGroup bottomGroup = Add<CanvasGroup>(bottom);
            BottomButtons bottomButtons = Add<BottomButtons>(bottom);
            RectTransform colorPrefab = Prefab(s, "ColorButton", 120, 120);
            Add<Image>(colorPrefab);
            ColorButton color = Add<ColorButton>(colorPrefab);
            Set(color, "button", Add<Button>(colorPrefab));
            Set(color, "colorImage", Img(colorPrefab, "Swatch", 100, 100));
            Set(color, "numberText", Label(colorPrefab, "Number", ""));
            Set(color, "selectedMark", Label(colorPrefab, "Selected", "selected", 0, -60, false).gameObject);

            RectTransform menu = Rect("BrushMenu", bottom, 1080, 200, 0, 100);
            Add<Animator>(menu);
            s.BrushMenu = Add<UIBrushMenu>(menu);
            BrushButton[] brushes = new BrushButton[3];
            for (int i = 0; i < brushes.Length; i++)
            {
                Button b = Btn(menu, "Brush" + i, null, -200 + 200 * i, 0);
                brushes[i] = Add<BrushButton>(b);
                Set(brushes[i], "button", b);
                Set(brushes[i], "icon", Img(b.transform, "Icon", 80, 80));
                Set(brushes[i], "amountText", Label(b.transform, "Amount", "", 0, -50));
                RectTransform toggle = Rect("Toggle", b.transform, 100, 100);
                Set(Add<BrushButtonToggle>(toggle), "selectedMark", Label(toggle, "Selected", "selected", 0, 0, false).gameObject);
                Set(brushes[i], "toggle", toggle.GetComponent<BrushButtonToggle>());
            }
            Set(s.BrushMenu, "buttons", brushes);
            Set(s.BrushMenu, "brushSprites", new List<Sprite> { Blank("Filler"), Blank("Splasher"), Blank("Finder") });
            Set(s.BrushMenu, "openButton", Btn(menu, "BrushOpen", "Tools", 400, 0));
            Set(s.BrushMenu, "closeButton", Btn(menu, "BrushClose", "Close", 400, 0));
            Set(s.BrushMenu, "rewardButton", Btn(menu, "BrushReward", "More tools", -400, 0));
            foreach (string curve in new[] { "openCurve", "closeCurve", "shrinkCurve", "sidesCurve" })
                Set(s.BrushMenu, curve, Linear());
            Set(bottomButtons, "canvasGroup", bottomGroup);
            Set(bottomButtons, "content", Rect("Palette", bottom, 1080, 150, 0, -100));
            Set(bottomButtons, "buttonPrefab", color);
            Set(bottomButtons, "brushMenu", s.BrushMenu);
            #endregion

            #region Filter and share
            s.Filter = Screen<FilterPanel>(main, "Filter", false);
            Transform filter = s.Filter.transform;
            RectTransform view = Rect("FilterView", filter, 1080, 1080, 0, 200);
            ScrollRect scroll = Add<ScrollRect>(view);
            scroll.viewport = view;
            scroll.content = Rect("Content", view, 1080, 1080);
            RectTransform filterItem = Prefab(s, "FilterItem", 200, 200);
            Add<Image>(filterItem);
            Add<Button>(filterItem);
            FilterListAdapter filters = Grid<FilterListAdapter>(filter, "FilterList", 1080, 200, -500, filterItem, true);
            Set(filters, "filters", new List<Sprite> { Blank("Original"), Blank("Warm"), Blank("Cold") });
            Tab(filter, "FilterBack", "Back", -400, 860, () => s.MainPaint);
            Btn(filter, "FilterDone", "Next", 400, 860, fm.SetImageWithFilterToShare);

            s.Share = Screen<SharePanel>(main, "Share", false);
            Transform share = s.Share.transform;
            RawImage shareImage = Add<RawImage>(Rect("ShareImage", share, 1080, 1080, 0, 200));
            RectTransform areaShare = Rect("AreaShare", share, 1080, 1080, 0, 200);
            Image waterMark = Img(share, "WaterMark", 300, 80, 350, -300, Blank("WaterMark"));
            Button removeWaterMark = Btn(share, "RemoveWaterMark", "x", 500, -300);
            ButtonWaterMark waterMarkButton = Add<ButtonWaterMark>(removeWaterMark);
            Set(waterMarkButton, "waterMark", waterMark);
            Set(waterMarkButton, "button", removeWaterMark);
            Btn(share, "ShareButton", "Share", -300, -700, fm.Share);
            Btn(share, "SaveButton", "Save", 0, -700, fm.SaveImage);
            Tab(share, "HomeButton", "Home", 300, -700, () => s.MainPaint, false, gc.OnMainBackClick);
            Tab(share, "ShareBack", "Back", -400, 860, () => s.MainPaint);
            Tab(share, "ShareTitle", "Share", 0, 860, () => s.Share);
            Set(Add<SizeImageRectController>(share), "currentRects", new[] { areaShare });

            RectTransform pixel = Prefab(s, "Pixel", 10, 10);
            Set(Add<FilterImage>(pixel), "image", Add<RawImage>(pixel));
            Set(fm, "scrollRect", scroll);
            Set(fm, "imagePrefab", pixel.GetComponent<FilterImage>());
            fm.ListFilters = filters;
            fm.currentFilter = new RenderTexture(256, 256, 0);
            Set(fm, "imagePanelShare", shareImage);
            Set(fm, "areaScreenshot", Rect("AreaScreenshot", filter, 1080, 1080, 0, 200));
            Set(fm, "areaShare", areaShare);
            Set(fm, "screenScreenshot", (RectTransform)main);
            Set(fm, "shareTab", s.Share);
            Set(fm, "savedNotificationKey", "Saved_Gallery");
            Set(fm, "closeObj", removeWaterMark.gameObject);
            Set(fm, "fileName", "pixel_art");
            Set(fm, "pictureMessageKey", "Share_Message");
            Set(fm, "subject", "Pixel Art");
            #endregion

            RectTransform tutorialContent = Rect("TutorialContent", main, ScreenSize.x, ScreenSize.y);

            #region Board
            s.Board = new GameObject("Board");
            s.Board.transform.SetParent(s.Root.transform, false);
            s.Board.SetActive(false);
            GameObject camera = new GameObject("MainCamera");
            camera.transform.SetParent(s.Board.transform, false);
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 0, -10);
            s.MainCamera = camera.AddComponent<MainCamera>();
            s.MainCamera.mainCamera = camera.AddComponent<Camera>();

            GameObject splash = new GameObject("SplashCollider");
            splash.transform.SetParent(s.Board.transform, false);
            splash.SetActive(false);
            splash.AddComponent<CircleCollider2D>().isTrigger = true;
            s.SplashCollider = splash.AddComponent<SplashCollider>();
            GameObject particle = new GameObject("SplashParticle");
            particle.transform.SetParent(s.Prefabs.transform, false);
            particle.AddComponent<ParticleSystem>();
            Set(particle.AddComponent<SplashParticle>(), "lifeTime", 0.5f);

            GameObject field = new GameObject("Playfield");
            field.transform.SetParent(s.Board.transform, false);
            s.Playfield = field.AddComponent<Playfield>();
            s.Playfield.mainCam = s.MainCamera;
            s.Playfield.eventHandler = field.AddComponent<BoardEventHandler>();
            s.Playfield.bottomButtons = bottomButtons;
            s.Playfield.topCanvas = topCanvas;
            Set(s.Playfield, "splashCollider", s.SplashCollider);
            Set(s.Playfield, "splashPrefab", particle.GetComponent<SplashParticle>());
            #endregion

            gc.canvasMain = s.MainCanvas;
            gc.mainScreenObjects = s.Board;
            gc.board = s.Playfield;
            Set(gc, "shareTab", s.Share);
            Set(gc, "tutorialContent", tutorialContent);
            Set(gc, "tutorialPrefab", TutorialPanelPrefab(s));
            Set(gc, "interactiveTutorPrefab", InteractiveTutorialPrefab(s));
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
            Add<SnapScrollRect>(pages);
            Set(panel, "scrollRect", scroll);

            RectTransform square = Prefab(s, "IndicatorSquare", 40, 40);
            Add<Image>(square);
            Set(Add<IndicatorSquare>(square), "shiftTime", 0.2f);
            IndicatorPanel indicators = Add<IndicatorPanel>(Rect("Indicators", root, 600, 60, 0, -760));
            Set(indicators, "squarePrefab", square.GetComponent<IndicatorSquare>());
            Set(panel, "indicatorPanel", indicators);
            Set(panel, "closeButton", Btn(root, "TutorialClose", "Close", 450, 860, panel.Disable));

            RuntimeAnimatorController controller = new RuntimeAnimatorController().AddState("Default");
            List<TutorialScreenData> info = new List<TutorialScreenData>();
            foreach (string name in new[] { "Zoom", "Paint", "HoldPaint", "FillerTool", "SplasherTool", "FinderTool" })
            {
                controller.AddState(name);
                info.Add(new TutorialScreenData { Name = name, AnimationTrigger = name, LocalizedKey = "Tutorial_" + name });
            }
            Set(panel, "tutorialPanelsInfo", info);

            RectTransform page = Prefab(s, "TutorialScreen", 1080, 1400);
            TutorialScreen screen = Add<TutorialScreen>(page);
            Set(screen, "message", Label(page, "Message", "", 0, -500));
            Set(screen, "propsZone", Rect("Props", page, 600, 600));
            Set(screen, "controller", controller);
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
            Add<Outline>(message).enabled = false;
            Set(sequence, "message", message);
            RectTransform hands = Rect("Hands", root, ScreenSize.x, ScreenSize.y);
            Set(sequence, "handsCanvas", Add<CanvasGroup>(hands));
            Set(sequence, "handsAnimator", Add<Animator>(hands));
            Set(sequence, "hand", Rect("Hand", hands, 100, 100));
            RectTransform seal = Rect("Seal", root, 300, 300, -350, -700);
            Set(sequence, "sealAnimator", Add<Animator>(seal));
            Add<SealEvent>(seal);
            Image fader = Img(root, "Fader", ScreenSize.x, ScreenSize.y);
            fader.color = new Color(0, 0, 0, 0);
            Set(sequence, "fader", fader);
            Set(sequence, "testButton", Btn(root, "TutorialRestart", "Restart", -400, 860));
            Set(sequence, "testModeToggle", Btn(root, "TutorialTestMode", "Test mode", -100, 860));
            Set(sequence, "zoomKey", "Tutorial_Zoom");
            Set(sequence, "paintKey", "Tutorial_Paint");
            Set(sequence, "holdPaintKey", "Tutorial_HoldPaint");
            Set(sequence, "congratsKey", "Tutorial_Congrats");
            Set(sequence, "congratsColor", new Color(1f, 0.8f, 0.2f));
            Set(sequence, "windowTemplate", s.DialogWindow.TemplateImage1);
            return sequence;
        }
    }
}
