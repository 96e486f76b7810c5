/*
 * Exercises the dialog window and the tab and panel manager through the scene's buttons. Dialog
 * tests build windows from container infos made by Block, then read back which content children
 * are active, their texts and when button callbacks run. Tab tests click tabs or call
 * WindowManager directly, then check which panel is active and which tab shows its Selected
 * marker. They also check the side a panel slides in from and whether open and close actions run
 * before or after the slide. Every test starts with StartAndAccept, and Run(0.5f) lets a slide
 * finish.
 */
using System.Collections.Generic;
using System.Linq;
using Elronex.Core.Helpers;
using Elronex.ZALVALIN.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialogTabTests : GameTest
{
    private DialogWindow Dialog => Scene.DialogWindow;
    /// <summary>
    /// The dialog counts as open while its panel's parent is active; after a close it reads false
    /// only once frames have run.
    /// </summary>
    private bool WindowOpen => Scene.DialogPanel.transform.parent.gameObject.activeSelf;
    private Transform Content => Scene.DialogPanel.transform.Find("Content");
    private GameObject NoWork => Scene.MyWorksPanel.transform.Find("NoWork").gameObject;
    /// <summary>
    /// Ids of the listed works in display order; empty until the my works panel's open action fills
    /// the container.
    /// </summary>
    private string[] Works => Scene.MyWorks.LibraryItemContainer.List.Select(i => i.ItemName).ToArray();

    /// <summary>
    /// One container info of the given type holding a single string; callers add more strings,
    /// templates or actions to the result.
    /// </summary>
    private static DialogWindowElementContainerInfo Block(TypesWindowElementContainer type, string text)
    {
        return new DialogWindowElementContainerInfo { type = type, texts = new List<string> { text } };
    }

    /// <summary>
    /// Names of active children in sibling order, so containers left inactive in the content are
    /// skipped.
    /// </summary>
    private static string[] Shown(Transform parent)
    {
        return Enumerable.Range(0, parent.childCount).Select(parent.GetChild).Where(c => c.gameObject.activeSelf).Select(c => c.name).ToArray();
    }

    /// <summary>
    /// A tab is shown as selected by the active state of its child named Selected.
    /// </summary>
    private static bool Selected(string tab) => Program.FindButton(tab).transform.Find("Selected").gameObject.activeSelf;

    /// <summary>
    /// Local x of a panel: below zero it sits left, above zero right, and zero once its slide has
    /// ended.
    /// </summary>
    private static float X(Panel panel) => panel.transform.localPosition.x;

    [Fact]
    public void DialogBuildsBlocksInOrderAndRunsButtonActions()
    {
        StartAndAccept();
        int now = 0, later = 0;
        DialogWindowElementContainerInfo title = Block(TypesWindowElementContainer.Text, "Title");
        title.template = Dialog.TemplateTextLabel;
        DialogWindowElementContainerInfo nowButton = Block(TypesWindowElementContainer.Button, "Now");
        nowButton.action = () => now++;
        // This action runs at the click and the window stays open. The Later button keeps the
        // default, so its action waits until the close has run.
        nowButton.actionAtEndOfWindowСlosing = false;
        DialogWindowElementContainerInfo laterButton = Block(TypesWindowElementContainer.Button, "Later");
        laterButton.action = () => later++;
        // RectOffset takes left, right, top, bottom; the expected offset is half of each
        // difference: (10 - 30) / 2 = -10 across and (30 - 10) / 2 = 10 up.
        Dialog.TemplateImage1.paddingImage = new RectOffset(10, 30, 10, 30);
        Dialog.ShowWindow(new List<DialogWindowElementContainerInfo>
        {
            new DialogWindowElementContainerInfo { type = TypesWindowElementContainer.Image, image = Dialog.CompleteIcon, template = Dialog.TemplateImage1 },
            title, Block(TypesWindowElementContainer.Text, "Body"), nowButton, laterButton,
        });
        Run(0.5f);

        // The first block of each type fills the container already in the scene; a second block of
        // the same type gets an instantiated copy, hence the (Clone) names.
        Assert.Equal(new[] { "ImageContainer", "TextContainer", "TextContainer(Clone)", "ButtonContainer", "ButtonContainer(Clone)" }, Shown(Content));
        Assert.Same(Dialog.CompleteIcon, Content.GetChild(0).GetComponentInChildren<Image>().sprite);
        // The larger right and bottom padding move the image left and up.
        Assert.Equal(new Vector3(-10, 10, 0), Content.GetChild(0).GetComponentInChildren<Image>().rectTransform.localPosition);
        Text titleText = Content.GetChild(1).GetComponentInChildren<Text>(), bodyText = Content.GetChild(2).GetComponentInChildren<Text>();
        // Title uses the label template and gets size 60; Body has no template and gets 44.
        Assert.Equal(("Title", 60), (titleText.text, titleText.fontSize));
        Assert.Equal(("Body", 44), (bodyText.text, bodyText.fontSize));
        Assert.Null(Program.FindButton("DialogDelete"));
        // Copied to a list because Garbage is emptied when the window closes; its two entries are
        // the two clones.
        List<GameObject> copies = Dialog.Garbage.ToList();
        Assert.Equal(2, copies.Count);

        Click("Now");
        Run(0.5f);
        Assert.Equal((1, 0), (now, later));
        Assert.True(WindowOpen);

        Click("Later");
        Assert.Equal(0, later);
        Run(0.5f);
        Assert.Equal((1, 1), (now, later));
        Assert.False(WindowOpen);
        // Unity's equality reports destroyed objects as null, so the held references show that the
        // clones were destroyed at the close.
        Assert.All(copies, copy => Assert.True(copy == null));
        Assert.Empty(Dialog.Garbage);
    }

    [Fact]
    public void ItemWindowDeletesOnConfirmAndCloseRunsOnCloseOnce()
    {
        StartAndAccept();
        int deleted = 0, closed = 0;
        // A text container with two labels: a later window of one string leaves the second empty.
        Text first = Content.Find("TextContainer/Text").GetComponent<Text>(), second = Object.Instantiate(first, first.transform.parent);
        // The container fills its private texts list, so adding the copy makes it fill both
        // labels.
        Field<List<Text>>(Content.Find("TextContainer").GetComponent<DialogTextContainer>(), "texts").Add(second);
        DialogWindowElementContainerInfo two = Block(TypesWindowElementContainer.Text, "One");
        two.texts.Add("Two");
        // The Item type with a callback adds the DialogDelete button.
        Dialog.ShowWindow(new List<DialogWindowElementContainerInfo> { two, Block(TypesWindowElementContainer.Text, "Three") }, TypesWindow.Item, () => deleted++);
        Run(0.5f);
        Click("DialogDelete");
        // Delete first asks for confirmation; the callback runs only on Yes.
        Assert.Contains("\"Delete this picture?\"", ScreenText.Describe());
        Assert.Equal(0, deleted);
        Click("Yes");
        Assert.Equal(1, deleted);
        Run(0.5f);
        Assert.False(WindowOpen);

        // A later window of one text reuses the container: the earlier copy went with the close.
        for (int i = 0; i < 2; i++)
        {
            Dialog.ShowWindow(new List<DialogWindowElementContainerInfo> { Block(TypesWindowElementContainer.Text, "Only") });
            // The handler is added on the first pass only. closed stays 1 after the second close,
            // so the handler does not run on a later close.
            if (i == 0)
                Dialog.OnClose += () => closed++;
            Run(0.5f);
            Assert.Equal(new[] { "TextContainer" }, Shown(Content));
            // The single string fills the first label, and the second label is set to empty.
            Assert.Equal(("Only", ""), (first.text, second.text));
            Assert.Null(Program.FindButton("DialogDelete"));
            Click("DialogClose");
            Run(0.5f);
            Assert.False(WindowOpen);
            Assert.Equal(1, closed);
        }
        // The later windows were closed without a delete, so the count from Yes is unchanged.
        Assert.Equal(1, deleted);
    }

    [Fact]
    public void MyWorksListsRecentFirstAndDeletesAfterConfirm()
    {
        StartAndAccept();
        Scene.GameController.UseTutorial = false;
        Click("MyWorksTab");
        Run(0.5f);
        // With nothing painted, the NoWork placeholder shows.
        Assert.True(NoWork.activeInHierarchy);
        Click("LibraryTab");
        Run(0.5f);
        string first = PaintOneTile(1), second = PaintOneTile(2);
        Assert.NotEqual(first, second);

        Click("MyWorksTab");
        Run(0.5f);
        Assert.False(NoWork.activeInHierarchy);
        // The most recently painted picture is listed first.
        Assert.Equal(new[] { second, first }, Works);

        // Picture clicks the first active cell, which is the newest work (second); Delete and Yes
        // then remove it.
        Click("Picture");
        Run(0.5f);
        Click("DialogDelete");
        Click("Yes");
        Run(0.5f);
        Assert.Equal(new[] { first }, Works);
        Assert.Equal(first, PlayerPrefs.GetString("mywork_items"));

        // A painted creation is in both lists: it leaves both.
        PlayerPrefs.SetString(GameController.ppMyCreateItemsKey, first);
        Click("Picture");
        Run(0.5f);
        Click("DialogDelete");
        Click("Yes");
        Run(0.5f);
        Assert.Empty(Works);
        // Deleting a work stored under both keys empties both, and the placeholder returns.
        Assert.Equal(("", ""), (PlayerPrefs.GetString("mywork_items"), PlayerPrefs.GetString(GameController.ppMyCreateItemsKey)));
        Assert.True(NoWork.activeInHierarchy);

        // A new picture, then a listed one painted again before the list is seen: each shows once.
        Click("LibraryTab");
        Run(0.5f);
        first = PaintOneTile(1);
        second = PaintOneTile(2);
        Click("MyWorksTab");
        Run(0.5f);
        Click("LibraryTab");
        Run(0.5f);
        string third = PaintOneTile(3);
        PaintOneTile(1);
        Click("MyWorksTab");
        Run(0.5f);
        // After the earlier visit the list read second, first. Painting third and then repainting
        // first gives third, first, second.
        Assert.Equal(new[] { third, first, second }, Works);
    }

    /// <summary>
    /// Opens the n-th library picture, picks the colour of the first board tile, touches that tile
    /// and checks it is painted. Returns the id read from GameState while the board is still open,
    /// then goes back.
    /// </summary>
    private string PaintOneTile(int picture)
    {
        OpenPicture(picture);
        Run(0.5f);
        Tile tile = Scene.Playfield.tiles[0];
        // Colour buttons are named Color plus a number, so this picks the button matching the
        // tile's number.
        Click("Color" + tile.number);
        Touch(ScreenOf(tile));
        Assert.True(tile.IsPainted);
        string id = GameState.libraryItemName;
        Click("BackButton");
        Run(0.5f);
        return id;
    }

    [Fact]
    public void TabsSwitchPanelsAndShowTheSelectedTab()
    {
        StartAndAccept();
        WindowManager windows = Scene.WindowManager;
        Click("MyWorksTab");
        Run(0.5f);
        Assert.True(Scene.MyWorksPanel.gameObject.activeSelf);
        Assert.False(Scene.Library.gameObject.activeSelf);
        Assert.True(Selected("MyWorksTab"));
        Assert.False(Selected("LibraryTab"));

        // Opening the panel already shown returns false. Opening another, by name or by reference,
        // returns true and moves the Selected marker.
        Assert.False(windows.OpenPanel(Scene.MyWorksPanel));
        Assert.True(windows.OpenPanel("Settings"));
        Run(0.5f);
        Assert.True(Scene.Settings.gameObject.activeSelf);
        Assert.False(Scene.MyWorksPanel.gameObject.activeSelf);
        Assert.True(Selected("SettingsTab"));
        Assert.False(Selected("MyWorksTab"));

        Assert.False(windows.OpenPanel("NoSuchPanel"));
        Assert.True(windows.OpenPanel(Scene.Library));
        Run(0.5f);
        Assert.True(Scene.Library.gameObject.activeSelf);
        Assert.False(Scene.Settings.gameObject.activeSelf);
        Assert.True(Selected("LibraryTab"));
        Assert.False(Selected("SettingsTab"));

        // The royal panel has two buttons: pressing the one that opened it again keeps it open.
        Click("RoyalButton");
        Run(0.5f);
        Click("RoyalButton");
        Run(0.5f);
        Assert.True(Scene.Royal.gameObject.activeSelf);
    }

    [Fact]
    public void OpenAndCloseActionsRunBeforeOrAfterTheSlide()
    {
        StartAndAccept();
        AdsManager ads = Singleton<AdsManager>.Instance;
        Assert.True(ads.OnShowBanner);
        // The clear tab's close action hides the banner, its open action brings it back.
        Scene.Clear.CloseActionType = PanelActionType.Post;
        Click("RoyalButton");
        Assert.True(ads.OnShowBanner);
        Run(0.5f);
        Assert.False(ads.OnShowBanner);
        // The clear tab's open action runs at once, so the banner is back before any frame.
        Click("RoyalClose");
        Assert.True(ads.OnShowBanner);
        Run(0.5f);
        // Pre: the close action runs within the click, before the slide.
        Scene.Clear.CloseActionType = PanelActionType.Pre;
        Click("RoyalButton");
        Assert.False(ads.OnShowBanner);
        Run(0.5f);

        // My works' open action lists the works.
        PlayerPrefs.SetString("mywork_items", "cat");
        Scene.MyWorksPanel.OpenActionType = PanelActionType.Post;
        Click("MyWorksTab");
        // Post fills the list only after the slide; Pre below fills it within the click.
        Assert.Empty(Works);
        Run(0.5f);
        Assert.Single(Works);
        Click("LibraryTab");
        Run(0.5f);
        PlayerPrefs.SetString("mywork_items", "cat|fish");
        Scene.MyWorksPanel.OpenActionType = PanelActionType.Pre;
        Click("MyWorksTab");
        Assert.Equal(2, Works.Length);
    }

    [Fact]
    public void PanelsSlideInFromTheSideOfTheirPlaceInTheGroup()
    {
        StartAndAccept();
        Click("SettingsTab");
        UnityHost.Step();
        // One frame into the switch, settings comes in from the right while the library leaves to
        // the left.
        Assert.True(X(Scene.Settings) > 0 && X(Scene.Library) < 0);
        Run(0.5f);
        Assert.Equal(0, X(Scene.Settings));

        Click("LibraryTab");
        UnityHost.Step();
        Assert.True(X(Scene.Library) < 0 && X(Scene.Settings) > 0);
        Run(0.5f);

        // Moved to index 0, settings now lies before the library and enters from the left.
        Scene.WindowManager.ChangeIndexPanelInGroup(Scene.Settings, 0);
        Click("SettingsTab");
        UnityHost.Step();
        Assert.True(X(Scene.Settings) < 0 && X(Scene.Library) > 0);
    }

    [Fact]
    public void ReturnInitAndCurrentIndexCallsDoWhatTheySay()
    {
        StartAndAccept();
        WindowManager windows = Scene.WindowManager;
        Click("MyWorksTab");
        Run(0.5f);
        PlayerPrefs.SetString("mywork_items", "cat");
        // The panel is back at x 0 with no frames run, and its open action has already read the
        // new single id.
        windows.ReturnToTabIndex(0);
        Assert.Single(Works);
        Assert.Equal(0, X(Scene.MyWorksPanel));

        PlayerPrefs.SetString("mywork_items", "cat|fish");
        Scene.Settings.gameObject.SetActive(true);
        windows.InitPanel("NoSuchGroup");
        Assert.True(Scene.Settings.gameObject.activeSelf);
        // An unknown group leaves settings active. Main hides settings, shows my works and
        // rebuilds the list with both ids.
        windows.InitPanel("Main");
        Assert.False(Scene.Settings.gameObject.activeSelf);
        Assert.True(Scene.MyWorksPanel.gameObject.activeSelf);
        Assert.Equal(2, Works.Length);

        // Without the third argument my works stays current, so opening it returns false. With
        // true, settings becomes current: opening settings returns false and opening my works
        // returns true.
        windows.ChangeIndexCurrentKeyPairForPanel(Scene.Settings, 3);
        Assert.False(windows.OpenPanel(Scene.MyWorksPanel));
        windows.ChangeIndexCurrentKeyPairForPanel(Scene.Settings, 3, true);
        Assert.False(windows.OpenPanel(Scene.Settings));
        Assert.True(windows.OpenPanel(Scene.MyWorksPanel));
    }
}
