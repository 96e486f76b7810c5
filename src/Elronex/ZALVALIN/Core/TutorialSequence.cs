/*
 * Runs the first-play painting tutorial as a chain of coroutines: zoom, paint one tile, hold-paint
 * across tiles, then a completion dialog. StartTutorial locks camera input, hides the board's UI
 * and sets the game's tutorial flag. NextStep then starts the coroutine for currentStep, and each
 * step coroutine increments currentStep and calls NextStep once the player has done what it asks.
 * Past the last step, ContinueGame saves progress, resets the board and unlocks input, and the
 * object then destroys itself. selectedTile carries the tile chosen in the paint step into the
 * hold-paint step, and isComplete carries the dialog's answer into the congrats step. Test mode
 * restarts the tutorial instead of saving.
 */
using Environment2D.Level2;
using Elronex.Core.Utilities;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using CyneMex.LocalizationModule;
using Transitions;
using System.Collections.Generic;
using System;

namespace Elronex.ZALVALIN.Core
{
    public class TutorialSequence : MonoBehaviour
    {
        /// <summary>
        /// Steps run in declaration order and currentStep++ moves to the next one. Stepping past
        /// Congrats yields the value 4, which matches no case in NextStep.
        /// </summary>
        private enum TutorialStep
        {
            Zoom,
            Paint,
            HoldPaint,
            Congrats
        }

        /// <summary>
        /// Board and camera are read from Playfield.Instance in Initialize, so StartTutorial must
        /// run before any step.
        /// </summary>
        Playfield board;
        MainCamera mainCamera;
        [SerializeField] private Text message;
        [SerializeField] private Transform hand;
        [SerializeField] private Image fader;

        [Space(10f)]
        [SerializeField] private Animator messageAnimator;
        [SerializeField] private Animator handsAnimator;
        [SerializeField] private Animator sealAnimator;


        /// <summary>
        /// Faded by HideRoutine together with the message text.
        /// </summary>
        [SerializeField] private CanvasGroup handsCanvas;

        [Header("Localization Keys:")]
        [SerializeField] private string zoomKey;
        [SerializeField] private string paintKey;
        [SerializeField] private string holdPaintKey;
        [SerializeField] private string congratsKey;

        [Space(10f)]
        [SerializeField] private Color congratsColor;

        [SerializeField] private TemplateElements windowTemplate;
        /// <summary>
        /// Reset to Zoom on each Initialize.
        /// </summary>
        private TutorialStep currentStep;
        private CanvasRenderer messageRenderer;

        /// <summary>
        /// Chosen by PaintRoutine and read by HoldPaintRoutine to find a tile below it.
        /// </summary>
        Tile selectedTile;

        [Space(10f)]
        [SerializeField] bool testMode;
        [SerializeField] private Button testButton;
        [SerializeField] private Button testModeToggle;

        /// <summary>
        /// Set by the completion dialog's button or by its close, and awaited by CongratsRoutine;
        /// never cleared.
        /// </summary>
        bool isComplete;

        /// <summary>
        /// Fetches the board and camera and resets the step to Zoom. It shows and wires the test
        /// buttons only in test mode and hides them otherwise.
        /// </summary>
        public void Initialize()
        {
            board = Playfield.Instance;

            mainCamera = Playfield.Instance.mainCam;

            currentStep = TutorialStep.Zoom;

            if (testMode)
            {
                testButton.gameObject.SetActive(true);
                testModeToggle.gameObject.SetActive(true);

                testButton.onClick.AddListener(ResetTutorial);
                testModeToggle.onClick.AddListener(ToggleTestMode);
            }
            else
            {
                testButton.gameObject.SetActive(false);
                testModeToggle.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Flipping the flag changes whether ResetTutorial acts and whether ContinueRoutine saves
        /// or restarts.
        /// </summary>
        public void ToggleTestMode()
        {
            testMode = !testMode;
            Debug.Log("Test Mode: " + testMode);
        }

        /// <summary>
        /// Locks camera input and hides and disables the board's top canvas, bottom buttons and
        /// brushes before the first step starts.
        /// </summary>
        public void StartTutorial()
        {
            Initialize();

            mainCamera.LockInput(true);

            board.bottomButtons.SetAlpha(0f);
            board.topCanvas.gameObject.SetActive(false);
            board.bottomButtons.SetButtonsActive(false);
            board.bottomButtons.SetBrushesActive(false);
            board.BrushModeUltra();

            // Set before the first step; cleared by ContinueRoutine or ResetTutorial.
            GameController.instance.IsTutorial = true;

            NextStep();
        }

        /// <summary>
        /// Acts only in test mode. It unhooks the test buttons, resets and re-enables the board
        /// with both paint modes on and input unlocked, asks GameController to start the
        /// GeneralMechanics tutorial, and destroys this object.
        /// </summary>
        private void ResetTutorial()
        {
            if (testMode == false) return;

            testButton.onClick.RemoveListener(ResetTutorial);
            testModeToggle.onClick.RemoveListener(ToggleTestMode);

            board.ResetVariables();

            board.OnEnable();

            board.eventHandler.CanHoldPaint = true;
            board.eventHandler.CanPointPaint = true;
            mainCamera.LockInput(false);

            GameController.instance.IsTutorial = false;

            GameController.instance.StartTutorial(TutorialType.GeneralMechanics);

            Destroy(gameObject);
        }

        private void ContinueGame()
        {
            StartCoroutine(ContinueRoutine());
        }

        /// <summary>
        /// Fades the fader in over 0.75 s and clears the hints at once; in test mode it resets
        /// instead of saving. Otherwise it marks the player as no longer first-time, saves and
        /// resets the board behind the fade, and fades back out. Only then does it give back point
        /// painting and camera input.
        /// </summary>
        IEnumerator ContinueRoutine()
        {
            yield return fader.FadeInAsync(0.75f);

            // A delay of 0 skips HideRoutine's fade loop and clears the hints straight away.
            HideVisuals(0f, true, true);

            yield return new WaitForSeconds(0.5f);

            if (testMode)
            {
                ResetTutorial();
                yield break;
            }

            GameController.instance.PlayerData.IsFirstTimePlaying = false;

            board.SaveProgress();

            board.ResetVariables();

            board.OnEnable();

            yield return fader.FadeOutAsync(0.75f);

            yield return new WaitForSeconds(0.5f);

            board.eventHandler.CanPointPaint = true;
            mainCamera.LockInput(false);

            GameController.instance.IsTutorial = false;

            // Waits one frame before Destroy, after the flags are set.
            yield return null;

            Destroy(gameObject);
        }

        /// <summary>
        /// Dispatches on currentStep. It is called once by StartTutorial and then at the end of
        /// each step coroutine, so each step begins when the previous one ends.
        /// </summary>
        private void NextStep()
        {
            switch (currentStep)
            {
                case TutorialStep.Zoom:
                    StartCoroutine(ZoomRoutine());
                    break;
                case TutorialStep.Paint:
                    StartCoroutine(PaintRoutine());
                    break;
                case TutorialStep.HoldPaint:
                    StartCoroutine(HoldPaintRoutine());
                    break;
                case TutorialStep.Congrats:
                    StartCoroutine(CongratsRoutine());
                    break;
                // Reached after Congrats, when currentStep holds 4.
                default:
                    ContinueGame();
                    break;
            }
        }

        /// <summary>
        /// Turns painting off, jumps the camera to the origin and plays the seal intro. It then
        /// allows zooming and waits for the player to start and finish a zoom.
        /// </summary>
        IEnumerator ZoomRoutine()
        {
            board.CanPaint = false;

            yield return mainCamera.ZoomIn(Vector3.zero, 0.9f, immediately: true);

            sealAnimator.SetTrigger("Show");
            yield return new WaitForSeconds(0.5f);
            sealAnimator.SetTrigger("Message");
            yield return new WaitForSeconds(0.75f);

            mainCamera.isZoomLocked = false;

            ShowVisuals("Zoom", zoomKey);
            // The hint starts fading as soon as zooming begins, but the step ends only after
            // zooming has stopped.
            yield return new WaitUntil(() => mainCamera.zooming);
            HideVisuals(delay: 0.5f, hideBubble: true, hideHands: true);
            yield return new WaitUntil(() => !mainCamera.zooming);

            currentStep++;
            NextStep();
        }

        /// <summary>
        /// Picks a tile near the origin, zooms to it and locks camera input, then enables painting
        /// with hold painting off. The step waits until at least one tile is painted, then turns
        /// point painting off.
        /// </summary>
        IEnumerator PaintRoutine()
        {
            selectedTile = GetTile();
            selectedTile.legitForDemo = true;

            yield return mainCamera.ZoomIn(selectedTile.transform.position);

            mainCamera.LockInput(true);

            yield return new WaitForSeconds(0.25f);
            sealAnimator.SetTrigger("Message");
            yield return new WaitForSeconds(1);

            // Placed after the zoom so the world-to-screen conversion uses the final camera view.
            SetHandPosition(selectedTile.transform.position);
            ShowVisuals("Paint", paintKey, 0.15f);

            board.CanPaint = true;
            // Only tap painting is allowed here; HoldPaintRoutine turns hold painting back on.
            board.eventHandler.CanHoldPaint = false;

            yield return new WaitUntil(() => board.paintedTileCount > 0);

            board.eventHandler.CanPointPaint = false;

            HideVisuals(delay: 0.5f, hideBubble: true, hideHands: true);

            yield return new WaitForSeconds(1f);

            currentStep++;
            NextStep();
        }

        /// <summary>
        /// Targets an unpainted three-tile row below the first tile, enables hold painting and
        /// waits for three more painted tiles. While the last two are painted, HoldPaintTipCheck
        /// replays the hand hint whenever continuous painting stops.
        /// </summary>
        IEnumerator HoldPaintRoutine()
        {
            selectedTile = GetLowerTile(selectedTile);
            selectedTile.legitForDemo = true;

            yield return mainCamera.ZoomIn(selectedTile.transform.position, immediately: true);

            SetHandPosition(selectedTile.transform.position);
            sealAnimator.SetTrigger("Message");
            yield return new WaitForSeconds(1);

            ShowVisuals("HoldPaint", holdPaintKey);

            board.eventHandler.CanHoldPaint = true;

            // Worked numbers: with 1 tile painted, checkTiles is 4. The hints hide at 2 painted
            // (the first new tile), and the step ends at 4. Both waits test equality.
            int checkTiles = board.paintedTileCount + 3;
            yield return new WaitUntil(() => board.paintedTileCount == checkTiles - 2);
            HideVisuals(delay: 0.5f, hideBubble: true, hideHands: true);

            // The enumerator is kept so StopCoroutine can end this exact instance, which otherwise
            // loops forever.
            var checkRoutine = HoldPaintTipCheck();

            StartCoroutine(checkRoutine);

            yield return new WaitUntil(() => board.paintedTileCount == checkTiles);

            yield return new WaitForSeconds(0.5f);

            StopCoroutine(checkRoutine);

            currentStep++;
            NextStep();
        }

        /// <summary>
        /// Runs every frame. While continuous painting is off, it accumulates time and after 1 s
        /// shows the HoldPaint hand once; when continuous painting resumes, it sets the hand back
        /// to Idle. The timer is zeroed only when the hint shows, so time counted before continuous
        /// painting resumed carries over to the next pause.
        /// </summary>
        IEnumerator HoldPaintTipCheck()
        {
            var isHandActive = false;
            float timer = 0;
            float timeDelay = 1;
            while(true)
            {
                if (GameState.continuousPaint == false)
                {
                    if (isHandActive == false)
                    {
                        timer += Time.deltaTime;
                        if (timer >= timeDelay)
                        {
                            timer = 0;
                            isHandActive = true;
                            handsAnimator.SetTrigger("HoldPaint");
                        }
                    }
                }
                else
                {
                    if (isHandActive)
                    {
                        isHandActive = false;
                        handsAnimator.SetTrigger("Idle");
                    }
                }

                yield return null;
            }
        }

        /// <summary>
        /// Waits for the dialog's button or its close to set isComplete; there is no timeout, so the
        /// step waits until the player presses one.
        /// </summary>
        IEnumerator CongratsRoutine()
        {
            // Marks the SealEvent as completed before the seal's Message trigger fires.
            sealAnimator.GetComponent<SealEvent>().Completed = true;
            sealAnimator.SetTrigger("Message");
            yield return new WaitForSeconds(0.85f);

            OnCompleteWindow();
            yield return new WaitUntil(() => isComplete == true);

            yield return new WaitForSeconds(0.25f);

            sealAnimator.SetTrigger("Farewell");
            yield return new WaitForSeconds(2.25f);

            // Moves currentStep past Congrats, so NextStep falls through to ContinueGame.
            currentStep++;
            NextStep();
        }

        /// <summary>
        /// Colors the message with congratsColor, enables its Outline and shows the congrats text.
        /// It then waits at least 1.5 s, and after that for any touch, before the farewell and the
        /// next step.
        /// </summary>
        IEnumerator CongratsRoutineObsolete()
        {
            message.color = congratsColor;
            message.GetComponent<Outline>().enabled = true;
            sealAnimator.SetTrigger("Message");
            yield return new WaitForSeconds(1.25f);

            ShowVisuals("Idle", congratsKey);
            yield return new WaitForSeconds(1.5f);
            yield return new WaitUntil(() => Input.touchCount > 0);
            sealAnimator.SetTrigger("Farewell");
            HideVisuals(delay: 0.5f, hideBubble: true, hideHands: true);
            yield return new WaitForSeconds(2.25f);

            currentStep++;
            NextStep();
        }

        /// <summary>
        /// Starts the hand animation at once and shows the localized message bubble after delay
        /// seconds (0.55 by default).
        /// </summary>
        private void ShowVisuals(string animationTrigger ,string messageKey, float delay = 0.55f)
        {
            StartCoroutine(ShowRoutine(animationTrigger, messageKey, delay));
        }

        IEnumerator ShowRoutine(string animationTrigger, string messageKey, float delay)
        {
            handsAnimator.SetTrigger(animationTrigger);
            yield return new WaitForSeconds(delay);
            message.text = LocalizationManager.Instance.GetLocalizedLine(messageKey);
            messageAnimator.SetTrigger("Show");
        }

        private void HideVisuals(float delay = 0.5f, bool hideBubble = true, bool hideHands = true)
        {
            StartCoroutine(HideRoutine(delay, hideBubble, hideHands));
        }

        /// <summary>
        /// Fades the message text and the hands canvas from alpha 1 to 0 over overTime seconds. For
        /// example, over 0.5 s with 0.1 s frames the alpha reads 0.8, 0.6, 0.4 and so on, and
        /// Mathf.Lerp clamps the last frame's overshoot to 0.
        /// </summary>
        IEnumerator HideRoutine(float overTime, bool hideBubble, bool hideHands)
        {
            float time = 0;

            if (messageRenderer == null)
            {
                messageRenderer = message.GetComponent<CanvasRenderer>();
            }

            while(time < overTime)
            {
                time += Time.deltaTime;
                float percent = time / overTime;
                float lerpValue = Mathf.Lerp(1, 0, percent);
                messageRenderer.SetAlpha(lerpValue);
                handsCanvas.alpha = lerpValue;
                yield return null;
            }

            // After the fade it clears the text, idles the hands and hides the bubble if asked.
            // One frame later it restores both alphas to 1, so the next ShowVisuals is visible.
            message.text = string.Empty;
            handsAnimator.SetTrigger("Idle");
            if (hideBubble)
            {
                messageAnimator.SetTrigger("Hide");
            }
            yield return null;
            handsCanvas.alpha = 1;
            messageRenderer.SetAlpha(1);
        }

        private void SetHandPosition(Vector3 pos)
        {
            // Converts the tile's world position through the scene camera to screen pixels for the
            // hand.
            Vector3 screenPosition = mainCamera.mainCamera.WorldToScreenPoint(pos);
            hand.transform.position = screenPosition;
        }

        /// <summary>
        /// Searches downward from currentTile, starting 2 rows below, for an unpainted tile that
        /// has 2 more unpainted tiles directly to its right in the same row; when the column runs
        /// out, the search goes on from the top of the next column (after the last, the first)
        /// until currentTile's own column was searched whole. Those 3 tiles are flagged for the demo.
        /// </summary>
        private Tile GetLowerTile(Tile currentTile)
        {
            Tile lowerTile = null;
            int offset = 2;
            int maxTiles = 3;
            int column = currentTile.x;
            // Counts column wraps. The break comes on the wrap after width wraps, so the search
            // covers the start column's lower part, then width columns from the top, the last of
            // which is the start column again.
            int columnsLeft = GameState.colorImage.width;
            var offsetTiles = new List<Tile>();

            // Stops only when a tile was found and 3 in-row tiles were collected, or when every
            // column was searched; on that break it may return null or a tile without its row.
            while(lowerTile == null || offsetTiles.Count < maxTiles)
            {
                // A row below 0 means this column is exhausted, so the search wraps to the next
                // column.
                if (currentTile.y - offset < 0)
                {
                    if (columnsLeft-- == 0)
                    {
                        break;
                    }
                    // Wraps past the last column to 0; for example, width 10 and column 9 give
                    // column 0.
                    column = (column + 1) % GameState.colorImage.width;
                    // Sets offset so the next row read is the top one: with height 10 and
                    // currentTile.y 4, offset becomes -5 and the row is 4 - (-5) = 9.
                    offset = currentTile.y - GameState.colorImage.height + 1;
                }

                lowerTile = FindTile(column, currentTile.y - offset);

                if (lowerTile != null && !lowerTile.IsPainted)
                {
                    // Each candidate starts a fresh row list, so tiles from a rejected row are not
                    // carried over.
                    offsetTiles = new List<Tile>();
                    offsetTiles.Add(lowerTile);
                    for (int i = 1; i < maxTiles; i++)
                    {
                        // Checks x+1 and x+2 on the same row. Past the right edge FindTile gives
                        // null, which rejects the row.
                        Tile side = FindTile(lowerTile.x + i, lowerTile.y);
                        if (side != null && !side.IsPainted)
                        {
                            offsetTiles.Add(side);
                            // Flags the three tiles only once the row is complete; a rejected row
                            // flags nothing.
                            if (offsetTiles.Count == maxTiles)
                            {
                                foreach (var tile in offsetTiles)
                                {
                                    tile.legitForDemo = true;
                                }
                            }
                        }
                        else
                        {
                            // A gap or a painted tile to the right rejects this row, so the
                            // search moves one row further down.
                            offset++;
                            break;
                        }
                    }
                }
                else
                {
                    // A missing or painted tile moves the search one row down.
                    offset++;
                }
            }

            return lowerTile;
        }

        /// <summary>
        /// Takes the Tile on a collider within 0.25 units of the origin. If that collider has none,
        /// it falls back to the middle index of board.tiles; for example, 101 tiles give index 50
        /// and 100 tiles give 49.
        /// </summary>
        private Tile GetTile()
        {
            Tile result = null;

            Collider2D[] colliders = Physics2D.OverlapCircleAll(Vector3.zero, 0.25f);
            result = colliders.RandomIndex().gameObject.GetComponent<Tile>();

            if (result == null)
            {
                int centerIndex = (board.tiles.Count - 1) / 2;
                result = board.tiles[centerIndex];
            }

            return result;
        }

        /// <summary>
        /// Linear search of board.tiles; returns the first tile at (x, y), or null.
        /// </summary>
        private Tile FindTile(int x, int y)
        {
            return board.tiles.Find(someTile => someTile.x == x && someTile.y == y);
        }

        /// <summary>
        /// Shows the completion dialog; its button, or closing it, sets isComplete, which releases
        /// CongratsRoutine.
        /// </summary>
        public void OnCompleteWindow()
        {
            // Dialog content in order: the complete icon, a localized title, a localized body and
            // a localized, upper-cased button.
            List<DialogWindowElementContainerInfo> containers = new List<DialogWindowElementContainerInfo>()
                            {
                                new DialogWindowElementContainerInfo()
                                {
                                    type = TypesWindowElementContainer.Image,
                                    image =  DialogWindow.Instance.CompleteIcon,
                                    template = windowTemplate,
                                },
                                new DialogWindowElementContainerInfo()
                                {
                                    type = TypesWindowElementContainer.Text,
                                    texts = new List<string>()
                                    {
                                        LocalizationManager.Instance.GetLocalizedLine("Congratulations")
                                    },
                                    template = DialogWindow.Instance.TemplateTextLabel,
                                },
                                new DialogWindowElementContainerInfo()
                                {
                                    type = TypesWindowElementContainer.Text,
                                    texts = new List<string>()
                                    {
                                        LocalizationManager.Instance.GetLocalizedLine("Tutorial_Congrats")
                                    },
                                },
                                new DialogWindowElementContainerInfo()
                                {
                                    type = TypesWindowElementContainer.Button,
                                    texts = new List<string>()
                                    {
                                        LocalizationManager.Instance.GetLocalizedLine("Letsgo").ToUpper()
                                    },
                                    action = () =>
                                    {
                                        isComplete = true;
                                    },
                                },
                            };

            DialogWindow.Instance.ShowWindow(
                containers,
                TypesWindow.Default
            );
            DialogWindow.Instance.OnClose += () => isComplete = true;
        }
    }

}
