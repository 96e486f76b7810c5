// The overlay canvas (privacy, clear and royal tabs, network indicator, toast, debug) and the dialog window.
using System.Collections.Generic;
using Elronex.Core.Networks;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneBuilder
{
    /// <summary>
    /// Builds the overlay canvas. The network indicator, toast and debug components are added to
    /// the managers object, and only their views go on the canvas.
    /// </summary>
    private static void BuildOverlay(Scene s, GameObject managers, PrivacyPolicyInit privacyInit)
    {
        Transform overlay = CanvasRoot(s, "OverlayCanvas").transform;

        s.Privacy = Page<PrivacyPolicePanel>(overlay, "PrivacyTab");
        Label(s.Privacy.transform, "Title", "Privacy policy", 0, 700);
        Label(s.Privacy.transform, "Text", "Your pictures stay on this device. Accept to start painting.", 0, 300);
        // Accepting switches to ClearTab, which starts inactive. privacyInit is given both panels.
        Tab(s.Privacy.transform, "AcceptPrivacy", "Accept", 0, -600, () => s.Clear);
        s.Clear = Page<ClearPrivacyRoyalTab>(overlay, "ClearTab", false);
        Set(privacyInit, "PrivacyPanel", s.Privacy, "ClearPanel", s.Clear);

        s.Royal = Page<RoyalPanel>(overlay, "RoyalTab", false);
        RectTransform scroll = Rect("Scroll", s.Royal.transform, 1080, 1600);
        RectTransform content = Rect("Content", scroll, 1080, 1600);
        Add<VerticalLayoutGroup>(content);
        // The ScrollRect uses its own rect as the viewport and scrolls Content, which has a
        // VerticalLayoutGroup.
        ScrollRect scrollRect = Add<ScrollRect>(scroll);
        scrollRect.viewport = scroll;
        scrollRect.content = content;
        Label(content, "Title", "Royal", 0, 600);
        Text details = Label(content, "Details", "", 0, 300);
        Text under = Label(content, "UnderButton", "", 0, -150);
        Button buy = Btn(content, "BuyButton", "Subscribe", 0, 0);
        ButtonIAP iap = Add<ButtonIAP>(buy);
        // Product id royal. details is used both as textWithPrice and as textWithPriceDetails, and
        // each text gets a ContentSizeFitter.
        Set(iap, "button", buy, "productID", "royal", "detailsTextKey", "Royal_Details", "detailsWindowKey", "Royal_Details",
            "underButtonKey", "Royal_UnderButton", "textWithPrice", details, "underButtonText", under, "textWithPriceDetails", details,
            "content", Add<ContentSizeFitter>(details), "detailsContent", Add<ContentSizeFitter>(under));
        // The banner gets ButtonInvokeActionsCurrentButton with the Subscribe button as its
        // currentButton.
        Set(Add<ButtonInvokeActionsCurrentButton>(Btn(content, "RoyalBanner", "Try Royal", 0, 450)), "currentButton", buy);
        Set(s.Royal, "currentPanel", s.Clear, "content", content.gameObject);
        // Both Close and Royal's currentPanel point at ClearTab.
        Tab(s.Royal.transform, "RoyalClose", "Close", 450, 860, () => s.Clear);

        NCIndicatorManager indicator = managers.AddComponent<NCIndicatorManager>();
        Set(indicator, "loadingView", Label(overlay, "Loading", "Loading...", 0, 700, false).gameObject,
            "warningView", Label(overlay, "NetworkWarning", "Connection problem", 0, 700, false).gameObject,
            "errorView", Label(overlay, "NetworkError", "No connection", 0, 700, false).gameObject);
        ToastManager toast = managers.AddComponent<ToastManager>();
        Text toastText = Label(overlay, "Toast", "", 0, -500, false);
        Set(toast, "toast", toastText.gameObject, "messageText", toastText);
        DebugController debug = managers.AddComponent<DebugController>();
        Set(debug, "consoleText", Label(overlay, "Console", "", 0, -300), "button", Btn(overlay, "DebugButton", "Debug", 450, -860));
        // DebugTools starts inactive under the managers object; Program's Main activates it after
        // Build returns.
        s.DebugTools = Node("DebugTools", managers.transform, false);
        s.DebugTools.AddComponent<DebugScript>();
    }

    /// <summary>
    /// Builds the dialog window that BuildMain reads through s.DialogWindow, so it must run before
    /// BuildMain.
    /// </summary>
    private static void BuildDialog(Scene s)
    {
        Transform canvas = CanvasRoot(s, "DialogCanvas").transform;
        RectTransform root = Rect("DialogWindow", canvas, ScreenSize.x, ScreenSize.y);
        DialogWindow dw = s.DialogWindow = Add<DialogWindow>(root);
        RectTransform window = Rect("Window", root, ScreenSize.x, ScreenSize.y, 0, 0, false);
        Animator animator = Add<Animator>(window);
        // The chain adds Idle, then Open and Close at 0.3 each with a state machine whose
        // openAnimation is true and false respectively.
        animator.runtimeAnimatorController = new RuntimeAnimatorController().AddState("Idle")
            .AddState("Open", 0.3f, StateMachine(true)).AddState("Close", 0.3f, StateMachine(false));
        Set(dw, "animator", animator);

        // Seven sprite members are each filled with a placeholder named after the member.
        foreach (string sprite in new[] { "CompleteIcon", "ConsTools", "WatchVideo", "CrownRoyal", "ConsBomb", "ConsMagicWand", "ConsLamp" })
            Set(dw, sprite, Blank(sprite));
        // The label and cons templates differ only in size (60, 56, 40) and colour. The button
        // template is green, unlike the blue default template given to the button container below.
        dw.TemplateTextLabel = TextStyle(60, new Color(0, 0, 0));
        dw.TemplateTextLabelCons = TextStyle(56, new Color(0, 0, 0));
        dw.TemplateTextCons = TextStyle(40, Color.gray);
        dw.TemplateImage1 = ImageStyle(400);
        dw.TemplateWatchVideoForCons = ImageStyle(300);
        dw.TemplateButton1 = ButtonStyle(new Color(0.2f, 0.7f, 0.3f));

        RectTransform panelView = Rect("Panel", window, 900, 1400);
        DialogWindowPanel panel = s.DialogPanel = Add<DialogWindowPanel>(panelView);
        Set(dw, "panel", panel);
        RectTransform content = Rect("Content", panelView, 800, 1200);
        Add<VerticalLayoutGroup>(content);
        Set(panel, "panelTransform", content);

        RectTransform imageView = Rect("ImageContainer", content, 400, 400, 0, 0, false);
        DialogImageContainer image = Add<DialogImageContainer>(imageView);
        // The image is 400 px, while its default template uses the 300 px ImageStyle.
        Set(image, "image", Img(imageView, "Image", 400, 400), "defaultTemplate", ImageStyle(300));
        Set(panel, "imageContainer", image);

        RectTransform textView = Rect("TextContainer", content, 800, 150, 0, 0, false);
        DialogTextContainer text = Add<DialogTextContainer>(textView);
        Set(text, "layoutGroup", Add<VerticalLayoutGroup>(textView), "texts", new List<Text> { Label(textView, "Text", "") },
            "defaultTemplate", TextStyle(44, new Color(0, 0, 0)));
        Set(panel, "textContainer", text);

        RectTransform buttonView = Rect("ButtonContainer", content, 800, 200, 0, 0, false);
        Add<ContentSizeFitter>(buttonView);
        DialogButtonContainer button = Add<DialogButtonContainer>(buttonView);
        Button current = Btn(buttonView, "DialogButton", null, 0, 0);
        // The two text areas are stacked at y 20 and y -30 and shifted 50 px right. This leaves
        // room for the icon at x -300.
        RectTransform area1 = Rect("TextArea1", current.transform, 600, 80, 50, 20), area2 = Rect("TextArea2", current.transform, 600, 60, 50, -30);
        RectTransform icon = Rect("IconArea", current.transform, 100, 100, -300);
        Set(button, "currentButton", current, "texts", new List<Text> { Label(area1, "Text", ""), Label(area2, "Text", "") },
            "textAreas", new List<GameObject> { area1.gameObject, area2.gameObject }, "iconArea", icon.gameObject,
            "image", Img(icon, "Icon", 100, 100), "LoadingPanel", Label(current.transform, "Loading", "Loading...", 0, 0, false).gameObject,
            "border", Img(buttonView, "Border", 800, 200), "defaultTemplate", ButtonStyle(new Color(0.2f, 0.5f, 0.9f)));
        Set(panel, "buttonContainer", button);

        // With a panel 1400 px tall, y 650 puts Close and Delete near the top edge at x 350 and
        // -350.
        Set(panel, "closeButton", Btn(panelView, "DialogClose", "Close", 350, 650),
            "deleteItemButton", Btn(panelView, "DialogDelete", "Delete", -350, 650));
        RectTransform confirm = Rect("ConfirmPanel", panelView, 900, 600, 0, 0, false);
        Set(panel, "confirmPanel", confirm.gameObject, "confirmText", Label(confirm, "ConfirmText", ""),
            "confrimButton", Btn(confirm, "ConfirmButton", "Yes", -200, -200));
        // No only hides the confirm panel; Yes is handed to the panel as confrimButton.
        Btn(confirm, "ConfirmCancel", "No", 200, -200, () => confirm.gameObject.SetActive(false));
    }

    private static DialogWindowStateMachine StateMachine(bool open)
    {
        DialogWindowStateMachine state = ScriptableObject.CreateInstance<DialogWindowStateMachine>();
        Set(state, "openAnimation", open);
        return state;
    }

    /// <summary>
    /// The size sets minSizeFont. RectOffset pads 20 px left and right and 10 px top and bottom.
    /// </summary>
    private static TextTemplate TextStyle(int size, Color color)
    {
        TextTemplate t = ScriptableObject.CreateInstance<TextTemplate>();
        t.currentFont = new Font("Arial");
        t.minSizeFont = size;
        t.colorText = color;
        t.textOffset = new RectOffset(20, 20, 10, 10);
        return t;
    }

    private static ImageTemplate ImageStyle(float size)
    {
        ImageTemplate t = ScriptableObject.CreateInstance<ImageTemplate>();
        // The container is square with size on each side, and the image is padded 20 px on every
        // side.
        t.sizeContainer = new Vector2(size, size);
        t.paddingImage = new RectOffset(20, 20, 20, 20);
        return t;
    }

    /// <summary>
    /// Only the button colour varies: the border and the text colour are always white.
    /// </summary>
    private static ButtonTemplate ButtonStyle(Color color)
    {
        ButtonTemplate t = ScriptableObject.CreateInstance<ButtonTemplate>();
        t.colorButton = color;
        t.colorBorder = Color.white;
        t.colotText = Color.white;
        return t;
    }
}
