/*
 * Builds a horizontally paged tutorial inside a snap-scrolling ScrollRect from a list of
 * serialized page descriptions, and tears it down on close. Each StartTutorial overload picks
 * which pages to show: all of them, an inclusive index range, or a list of names. It then sizes
 * the scroll content to one viewport width per page, instantiates one TutorialScreen per page and
 * plays the first page's animation. SwitchIndicator is subscribed to the snap scroll's page change
 * and keeps the indicator toggle and the playing animation in step with the visible page. Disable
 * raises OnClose and may destroy the panel, and OnDestroy drops the event and page-change
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elronex.Core.Utilities;
using CyneMex.LocalizationModule;
using UnityEngine;
using UnityEngine.UI;

namespace Elronex.ZALVALIN.Core
{
    /// <summary>
    /// One tutorial page as set in the Inspector; the panel passes its fields to a TutorialScreen
    /// through Init.
    /// </summary>
    [Serializable]
    public class TutorialScreenData
    {
        [Header("Tutorial Screen Data:")]
        public string Name;
        /// <summary>
        /// Trigger the page fires on its Animator when it becomes the visible page; an empty value
        /// plays nothing.
        /// </summary>
        public string AnimationTrigger;
        /// <summary>
        /// Prefab instantiated into the page's props zone when set.
        /// </summary>
        public GameObject Props;
        [TextArea, Space(5)]
        public string Message;
        /// <summary>
        /// When not empty, the page shows the localized line for this key instead of Message.
        /// </summary>
        public string LocalizedKey;
    }

    public class TutorialPanel : MonoBehaviour
    {
        [SerializeField] private TutorialScreen screenPrefab;

        [Space(10f)]
        [SerializeField] private IndicatorPanel indicatorPanel;
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private Button closeButton;
        [SerializeField] private Image overlay;
        [SerializeField] private bool destroyOnClose = true;

        [Space(10f)]
        [SerializeField] private List<TutorialScreenData> tutorialPanelsInfo;

        /// <summary>
        /// Looked up on the ScrollRect's GameObject during StartTutorial and stays null until then,
        /// which OnDestroy checks.
        /// </summary>
        private SnapScrollRect snapScroll;
        private List<TutorialScreen> screens;
        private TutorialScreen currentScreen;
        /// <summary>
        /// Index of the visible page; SwitchIndicator uses it to ignore reports of the page already
        /// shown.
        /// </summary>
        private int currentPage;

        public event Action OnClose;

        /// <summary>
        /// Inverted flag: true hides the close button and false shows it.
        /// </summary>
        public void HideCloseButton(bool value) { closeButton.gameObject.SetActive(!value); }

        /// <summary>
        /// Shows every page in tutorialPanelsInfo. The last page's continue button, which calls
        /// Disable, is shown only when enableContinue is true. Needs at least one page, or
        /// screens[0] throws.
        /// </summary>
        public void StartTutorial(bool enableContinue = false)
        {
            int pageCount = tutorialPanelsInfo.Count;
            indicatorPanel.SetupPanel(pageCount, Color.white, firstActive: 1);

            RectTransform scrollRectTransform = scrollRect.GetComponent<RectTransform>();
            snapScroll = scrollRect.GetComponent<SnapScrollRect>();

            RectTransform scrollContent = scrollRect.content.GetComponent<RectTransform>();
            // Content width is one viewport width per page. For example, an 800-unit viewport with
            // 3 pages gives 2400 by the viewport height, so each page fills the view exactly.
            scrollContent.sizeDelta = new Vector2(scrollRectTransform.rect.width * pageCount, scrollRectTransform.rect.height);

            snapScroll.InitPoints(pageCount);
            snapScroll.SetPage(0);
            // Subscribed after SetPage(0), so an event raised by that call does not reach
            // SwitchIndicator.
            snapScroll.onPageChanged += SwitchIndicator;

            screens = new List<TutorialScreen>();
            for (int i = 0; i < pageCount; i++)
            {
                var screen = Instantiate(screenPrefab, scrollRect.content);
                // Each page gets the viewport's size, so a snap stop shows exactly one page.
                screen.RectTransform.sizeDelta = new Vector2(scrollRectTransform.rect.width, scrollRectTransform.rect.height);
                screen.Init(tutorialPanelsInfo[i].Message, tutorialPanelsInfo[i].AnimationTrigger, tutorialPanelsInfo[i].Props, tutorialPanelsInfo[i].LocalizedKey, tutorialPanelsInfo[i].Name);
                screens.Add(screen);
            }

            if (enableContinue)
            {
                var lastScreen = screens.Last();
                lastScreen.ContinueButton.onClick.AddListener(Disable);
                lastScreen.EnableContinueButton(true);
            }

            currentScreen = screens[0];
            currentScreen.PlayAnimation();
            // Matches the snap scroll's start page, so SwitchIndicator treats only a different
            // page as a change.
            currentPage = 0;
        }

        /// <summary>
        /// Shows the pages from startIndex to endIndex inclusive; for example, 1 and 3 give pages
        /// 1, 2 and 3. Indexes outside the list throw, and an endIndex below startIndex leaves no
        /// pages, so screens.Last() throws. The last page's continue button always closes the
        /// panel.
        /// </summary>
        public void StartTutorial(int startIndex, int endIndex)
        {
            List<TutorialScreenData> newData = new List<TutorialScreenData>();

            for (int i = startIndex; i < endIndex + 1; i++)
            {
                newData.Add(tutorialPanelsInfo[i]);
            }

            int pageCount = newData.Count;
            indicatorPanel.SetupPanel(pageCount, Color.white, firstActive: 1);

            RectTransform scrollRectTransform = scrollRect.GetComponent<RectTransform>();
            snapScroll = scrollRect.GetComponent<SnapScrollRect>();

            RectTransform scrollContent = scrollRect.content.GetComponent<RectTransform>();
            scrollContent.sizeDelta = new Vector2(scrollRectTransform.rect.width * pageCount, scrollRectTransform.rect.height);

            snapScroll.InitPoints(pageCount);
            snapScroll.SetPage(0);
            snapScroll.onPageChanged += SwitchIndicator;

            screens = new List<TutorialScreen>();
            for (int i = 0; i < pageCount; i++)
            {
                var screen = Instantiate(screenPrefab, scrollRect.content);
                screen.RectTransform.sizeDelta = new Vector2(scrollRectTransform.rect.width, scrollRectTransform.rect.height);
                screen.Init(newData[i].Message, newData[i].AnimationTrigger, newData[i].Props, newData[i].LocalizedKey, newData[i].Name);
                screens.Add(screen);
            }

            var lastScreen = screens.Last();
            lastScreen.ContinueButton.onClick.AddListener(Disable);
            lastScreen.EnableContinueButton(true);

            currentScreen = screens[0];
            currentScreen.PlayAnimation();
            currentPage = 0;
        }

        /// <summary>
        /// Shows the pages whose Name equals each given string, in argument order. Names with no
        /// match are skipped, a name given twice yields two pages, and when the list repeats a Name
        /// the first entry wins. If nothing matches, screens.Last() throws.
        /// </summary>
        public void StartTutorial(params string[] tutorials)
        {
            List<TutorialScreenData> newData = new List<TutorialScreenData>();

            for (int i = 0; i < tutorials.Length; i++)
            {
                var found = tutorialPanelsInfo.Find(x => x.Name == tutorials[i]);

                if (found != null)
                {
                    newData.Add(found);
                }
            }

            int pageCount = newData.Count;
            indicatorPanel.SetupPanel(pageCount, Color.white, firstActive: 1);

            RectTransform scrollRectTransform = scrollRect.GetComponent<RectTransform>();
            snapScroll = scrollRect.GetComponent<SnapScrollRect>();

            RectTransform scrollContent = scrollRect.content.GetComponent<RectTransform>();
            scrollContent.sizeDelta = new Vector2(scrollRectTransform.rect.width * pageCount, scrollRectTransform.rect.height);

            snapScroll.InitPoints(pageCount);
            snapScroll.SetPage(0);
            snapScroll.onPageChanged += SwitchIndicator;

            screens = new List<TutorialScreen>();
            for (int i = 0; i < pageCount; i++)
            {
                var screen = Instantiate(screenPrefab, scrollRect.content);
                screen.RectTransform.sizeDelta = new Vector2(scrollRectTransform.rect.width, scrollRectTransform.rect.height);
                screen.Init(newData[i].Message, newData[i].AnimationTrigger, newData[i].Props, newData[i].LocalizedKey, newData[i].Name);
                screens.Add(screen);
            }

            var lastScreen = screens.Last();
            lastScreen.ContinueButton.onClick.AddListener(Disable);
            lastScreen.EnableContinueButton(true);

            currentScreen = screens[0];
            currentScreen.PlayAnimation();
            currentPage = 0;
        }

        /// <summary>
        /// Page-change handler: moves the indicator, stops the old page's animation and starts the
        /// new one. The page must be a valid index into screens.
        /// </summary>
        private void SwitchIndicator(int page)
        {
            if (currentPage == page) return;

            indicatorPanel.SetActiveToggle(page);
            if (currentScreen != null)
            {
                currentScreen.StopAnimation();
            }
            currentScreen = screens[page];
            currentScreen.PlayAnimation();
            currentPage = page;
        }

        /// <summary>
        /// Raises OnClose before the optional Destroy, so listeners run while the panel still
        /// exists. With destroyOnClose off, the panel stays in the scene.
        /// </summary>
        public void Disable()
        {
            if (OnClose != null)
            {
                OnClose();
            }

            if (destroyOnClose)
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Makes the overlay fully transparent, then fades it in over overtime seconds, either at
        /// once or after delay seconds. The delayed fade runs as a coroutine on this panel, so it
        /// is dropped if the panel is destroyed or deactivated first.
        /// </summary>
        public void OverlayFadeIn(float overtime, float delay = 0)
        {
            overlay.SetAlpha(0);
            if (delay == 0)
            {
                overlay.FadeIn(overtime);
            }
            else
            {
                StartCoroutine(Utility.InvokeDelayed(delay, () =>
                {
                    overlay.FadeIn(overtime);
                }));
            }
        }

        private void OnDestroy()
        {
            // Clears subscribers and unhooks from the snap scroll so it stops calling into a
            // destroyed panel; snapScroll is null when no StartTutorial ran.
            OnClose = null;

            if (snapScroll != null)
            {
                snapScroll.onPageChanged -= SwitchIndicator;
            }
        }

    }
}
