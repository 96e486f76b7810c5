// The home canvas: library, my works, create and settings tabs, the create screens and the camera screen.
using Com.TheFallenGames.OSA.Util;
using Elronex.ZALVALIN.Core;
using Elronex.ZALVALIN.ScrollView.Grids;
using Elronex.ZALVALIN.ScrollView.Lists;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneBuilder
{
    private static void BuildHome(Scene s)
    {
        GameController gc = s.GameController;
        s.HomeCanvas = CanvasRoot(s, "HomeCanvas");
        Transform home = s.HomeCanvas.transform;
        // Panels fills the screen and holds the four tab pages; the create and camera screens
        // below are added straight under the home canvas instead, so they sit outside this
        // container.
        Transform panels = Rect("Panels", home, ScreenSize.x, ScreenSize.y);

        // A grid cell: the picture, the Create cell's look and the royal lock.
        RectTransform picture = Prefab(s, "Picture", 300, 300);
        Add<Image>(picture);
        Button pictureButton = Add<Button>(picture);
        LibraryItem item = Add<LibraryItem>(picture);
        // Set is given pairs of a quoted name and the value that follows it. The royal label is
        // placed at y -120, below the cell's centre, while the Create label is centred.
        Set(item, "button", pictureButton, "image", Add<RawImage>(Rect("Image", picture, 280, 280)),
            "createView", Label(picture, "CreateView", "+ Create").gameObject,
            "royalView", Label(picture, "RoyalView", "Royal (locked)", 0, -120).gameObject);

        #region Library
        s.Library = Page<LibraryPanel>(panels, "Library");
        Transform lib = s.Library.transform;
        RectTransform header = Rect("Header", lib, 1080, 300, 0, 810);
        Image mainHeader = Img(header, "MainHeader", 1080, 300);
        // The gradients are 200 px wide at x -440 and 440, so they span -540 to -340 and 340 to
        // 540, which are the two outer edges of the 1080 px header.
        Image left = Img(header, "LeftGradient", 200, 300, -440);
        Image right = Img(header, "RightGradient", 200, 300, 440);
        Image oldSprite = Img(header, "OldSprite", 200, 200);
        Image currentSprite = Img(header, "CurrentSprite", 200, 200);
        Image block = Img(header, "BlockImage", 1080, 100, 0, -100);
        // White with zero alpha: the block image is present and sized but draws nothing until its
        // alpha changes.
        block.color = new Color(1, 1, 1, 0);
        // The lambda reads s.Royal each time it is invoked, not at this call. That lets the header
        // refer to a panel that is only assigned in BuildOverlay.
        Tab(header, "RoyalButton", "Royal", 400, 100, () => s.Royal);

        RectTransform slot = Prefab(s, "CategorySlot", 270, 120);
        Add<Image>(slot);
        Add<Button>(slot);
        Add<CategorySlotsScrollbar>(slot).text = Label(slot, "Label", "");
        // The header is 300 px tall at y 810, spanning 660 to 960. The 120 px strip at y 590 spans
        // 530 to 650, just under it.
        s.CategoryStrip = Grid<CategoryScrollbarListAdapter>(lib, "CategoryStrip", 1080, 120, 590, slot, true);

        RectTransform page = Prefab(s, "CategoryPage", 1080, 1200);
        CategoryItem category = Add<CategoryItem>(page);
        Set(category, "text", Label(page, "Title", "", 0, 560));
        // Each category page holds its own grid of picture cells, so the picture prefab is nested
        // inside the page prefab that the pages grid below reuses.
        category.list = Grid<BasicScrollView>(page, "Grid", 1080, 1100, -50, picture, false);

        // Spans y -660 to 540. Its scrollbar at y 530 lies along the top edge, just under the
        // category strip.
        s.CategoryPages = Grid<BasicListCategoryAdapter>(lib, "CategoryPages", 1080, 1200, -60, page, true);
        Add<Snapper8>(s.CategoryPages);
        s.CategoryPages.Parameters.scrollbar = Rect("PagesScrollbar", lib, 1080, 10, 0, 530);
        Add<DiscreteScrollbar>(s.CategoryPages.Parameters.scrollbar);
        // The strip and the pages refer to each other, so these links are made only after both
        // grids exist.
        Set(s.CategoryStrip, "pages", s.CategoryPages);
        Set(s.CategoryPages, "scrollbarListAdapter", s.CategoryStrip, "header", header, "mainHeader", mainHeader, "leftGradientHeader", left,
            "rightGradientHeader", right, "currentSprite", currentSprite, "oldSprite", oldSprite,
            "fullSizeHeaderImage", Rect("FullSizeHeaderImage", header, 200, 200),
            "smallSizeHeaderImage", Rect("SmallSizeHeaderImage", header, 80, 80, -400, -100), "blockImage", block);

        RectTransform timerView = Rect("UpdateTimer", lib, 1080, 100, 0, -760);
        Animator timerAnimator = Add<Animator>(timerView);
        s.Timer = Add<TimerUpdateList>(timerView);
        Set(s.Timer, "list", s.CategoryPages, "libraryPanel", s.Library, "textTimer_hours", Label(timerView, "Hours", "", -300),
            "textTimer_minutes", Label(timerView, "Minutes", "", -100), "updateButton", Btn(timerView, "UpdateButton", "Update", 300, 0),
            "sectionTimer", timerAnimator);
        // TimerEnabling is given the TimerUpdateList on the same object as its indicator.
        Set(Add<TimerEnabling>(timerView), "indicator", s.Timer);
        #endregion

        s.MyWorksPanel = Page<MyWorksPanel>(panels, "MyWorks");
        s.MyWorks = Grid<BasicScrollView>(s.MyWorksPanel.transform, "MyWorksGrid", 1080, 1500, 0, picture, false);
        Set(gc, "noWork", Label(s.MyWorksPanel.transform, "NoWork", "No works yet: pick a picture in the library", 0, 0, false).gameObject);

        s.CreatePanel = Page<CreateListPanel>(panels, "Create");
        s.Creations = Grid<BasicScrollView>(s.CreatePanel.transform, "CreateGrid", 1080, 1500, 0, picture, false);
        Text noCreate = Label(s.CreatePanel.transform, "NoCreateItems", "Make a picture from a photo", 0, 100, false);
        // CreateFirst is a child of the NoCreateItems label, so it appears and disappears together
        // with that message.
        Btn(noCreate.transform, "CreateFirst", "Create", 0, -150, gc.OnCreateButtonClick);
        Tab(s.CreatePanel.transform, "NewPicture", "New picture", 0, -800, () => s.CreateEdit);
        Set(gc, "noCreateItems", noCreate.gameObject);
        gc.createListItems = s.Creations.gameObject;

        s.Settings = Page<SettingsPanel>(panels, "Settings");
        Transform settings = s.Settings.transform;
        Set(s.Settings, "textVersion", Label(settings, "Version", "", 0, 800),
            "vibrationToggle", Label(settings, "VibrationToggle", "Vibration", 0, 600).gameObject,
            "vibrationIOSToggle", Label(settings, "VibrationIOSToggle", "Vibration (iOS)", 0, 500).gameObject);
        RectTransform subs = Rect("SubsBlock", settings, 1080, 300, 0, 200);
        Label(subs, "Text", "Royal: every picture, unlimited tools, no ads");
        Tab(subs, "SettingsRoyal", "Go Royal", 0, -120, () => s.Royal);
        Set(s.Settings, "subsBlock", subs.gameObject);
        Tab(settings, "PrivacyPolicyButton", "Privacy policy", 0, -200, () => s.Privacy);

        RectTransform bar = Rect("TabBar", home, 1080, 160, 0, -880);
        // The x positions -405, -135, 135 and 405 are 270 px apart, which splits the 1080 px bar
        // into four equal slots.
        Tab(bar, "LibraryTab", "Library", -405, 0, () => s.Library, true);
        Tab(bar, "MyWorksTab", "My works", -135, 0, () => s.MyWorksPanel);
        Tab(bar, "CreateTab", "Create", 135, 0, () => s.CreatePanel);
        Tab(bar, "SettingsTab", "Settings", 405, 0, () => s.Settings);

        #region Create
        // CreateClear and CreateEdit hang from the home canvas, not from Panels, so they can cover
        // the tab pages.
        s.CreateClear = Page<CreateClearTab>(home, "CreateClear");
        s.CreateEdit = Page<CreateEditPanel>(home, "CreateEdit", false);
        Transform edit = s.CreateEdit.transform;
        Label(edit, "Title", "New picture", 0, 800);
        gc.createImage = Img(edit, "CreateImage", 600, 600, 0, 300);
        Btn(edit, "GalleryButton", "From gallery", 0, -100, gc.OnOpenGallery);
        // Runs two actions in order: it shows the camera screen, then sets the back camera mode.
        Btn(edit, "CameraButton", "From camera", 0, -300, () => s.CameraScreen.SetActive(true), () => gc.CameraMode = CameraMode.BackCamera);
        Tab(edit, "CreateBack", "Back", -400, 860, () => s.CreateClear);

        s.CameraScreen = Rect("CameraScreen", home, ScreenSize.x, ScreenSize.y, 0, 0, false).gameObject;
        Transform cam = s.CameraScreen.transform;

        s.PhoneCamera = Add<PhoneCamera>(cam);
        Set(s.PhoneCamera, "cameraImage", Add<RawImage>(Rect("CameraView", cam, 1080, 1080, 0, 300)),
            "previewImage", Add<RawImage>(Rect("Preview", cam, 200, 200, -400, -450)),
            "takeShotButton", Btn(cam, "ShotButton", "Take photo", 0, -650, gc.OnTakeShot));
        Btn(cam, "SwitchCamera", "Switch camera", 350, -650, gc.OnChangeCameraOrientation);
        // Runs three actions in the listed order: the controller's camera-back handler, hiding the
        // camera screen, then the create-back handler.
        Btn(cam, "CameraBack", "Back", -400, 860, gc.OnBackFromCameraScreen, () => s.CameraScreen.SetActive(false), gc.OnBackFromCreateScreen);
        Slider pixelization = Add<Slider>(Rect("Pixelization", cam, 800, 60, 0, -350));
        // The slider runs from 10 to 100. Each change goes through a persistent listener to the
        // camera's OnPixelizationChanged.
        pixelization.maxValue = 100;
        pixelization.minValue = 10;
        pixelization.onValueChanged.AddPersistentListener(s.PhoneCamera.OnPixelizationChanged);
        Set(s.PhoneCamera, "slider", pixelization, "pixelMaterial", new Material(Shader.Find("Custom/Pixelation")));
        #endregion

        // GameController is given the home-side objects. Some are plain field assignments and the
        // rest are name and value pairs passed through Set.
        gc.canvasHome = s.HomeCanvas;
        gc.canvasTr = (RectTransform)home;
        Set(gc, "myWorksLib", s.MyWorks, "creatLib", s.Creations, "categoryAdapter", s.CategoryPages, "phoneCamera", s.PhoneCamera,
            "timer", s.Timer);
        gc.createScreen = s.CreateEdit;
        gc.createScreenEmptyFirst = s.CreateClear;
        gc.cameraScreen = s.CameraScreen;
    }
}
