/*
 * Runs an animated brush menu. On open, the open button slides to the center, then the close and
 * reward buttons spread out to either side while the Animator plays Expand; closing plays Shrink
 * and reverses the moves. Initialize pairs each brush button with a brush type other than Default
 * and UltraBrush, then wires the click listeners that OnDestroy removes. openCloseRoutine also
 * serves as a busy flag, so clicks made during an animation are ignored. The reward button opens a
 * tools window, and AddBrushes is passed to it as the callback that grants brushes.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using Elronex.ZALVALIN.General;
using Elronex.Core.Utilities;
using UnityEngine.UI;
using Elronex.Core.Helpers;

namespace Elronex.ZALVALIN.Core
{
    public class UIBrushMenu : MonoBehaviour
    {
        [Header("Brush Buttons:")]
        [SerializeField] private BrushButton[] buttons = default;
        [SerializeField] private List<Sprite> brushSprites = default;

        [Header("Brush Menu:")]
        [SerializeField] private Button openButton = default;
        [SerializeField] private Button closeButton = default;
        [SerializeField] private Button rewardButton = default;

        [SerializeField] private AnimationCurve openCurve = default, closeCurve = default, shrinkCurve = default, sidesCurve = default;

        [SerializeField] private float centerTime = 0.5f,expandTime = 0.5f, closeTime = 0.35f, paddingOffset = 0.5f;

        private List<Playfield.BrushType> brushes;

        private Animator animator;
        private IEnumerator openCloseRoutine;

        private RectTransform rectTransform;
        private Vector3 openButtonPosition;
        private Image closeButtonImage;
        private Image rewardButtonImage;
        private bool isOpen, isInitialized;

        private static Action OnClose;

        public void Initialize(float posOffset = 0) {
            isOpen = false;
            closeButton.gameObject.SetActive(false);
            rewardButton.gameObject.SetActive(false);
            rectTransform = GetComponent<RectTransform>();

            animator = GetComponent<Animator>();
            // Places the menu at half its height plus posOffset; a height of 200 with an offset of
            // 10 gives a local y of 110.
            transform.localPosition = new Vector3(transform.localPosition.x, rectTransform.rect.height / 2 + posOffset);

            closeButtonImage = closeButton.targetGraphic as Image;
            rewardButtonImage = rewardButton.targetGraphic as Image;

            brushes = Utility.EnumList<Playfield.BrushType>();
            // With these two removed, brushes[i] lines up with buttons[i], so the array must not
            // have more buttons than the remaining brush types.
            brushes.Remove(Playfield.BrushType.Default);
            brushes.Remove(Playfield.BrushType.UltraBrush);
            for (var i = 0; i < buttons.Length; i++) {
                // Matches sprites by asset name equal to the enum name. Find returns null when no
                // sprite matches.
                var sprite = brushSprites.Find(x => x.name == brushes[i].ToString());
                buttons[i].Init(brushes[i], sprite, GameController.instance.PlayerData.GetBrushAmount(brushes[i]));
            }

            // This resting position is the close button's target, and its negation is the reward
            // button's target.
            openButtonPosition = openButton.transform.localPosition;

            openButton.onClick.AddListener(BrushesOpenClose);
            closeButton.onClick.AddListener(BrushesOpenClose);
            rewardButton.onClick.AddListener(RewardVideo);

            isInitialized = true;
        }


        public void RewardVideo() {
            SoundManager.Instance.PlayButton();
            GameController.instance.ShowGetToolsWindow(AddBrushes);
        }

        private void AddBrushes() {
            // Loops over the brush types but reads buttons[i], so there must be a button for each
            // remaining type.
            for (var i = 0; i < brushes.Count; i++) {
                Playfield.Instance.AddBrush(brushes[i],buttons[i].ToolsAddAmount);
            }
            DialogWindow.Instance.OnCloseWindow();

        }

        private void OnDestroy() {
            for (var i = 0; i < buttons.Length; i++) {
                buttons[i].Deinitialize();
            }

            openButton.onClick.RemoveListener(BrushesOpenClose);
            closeButton.onClick.RemoveListener(BrushesOpenClose);
            rewardButton.onClick.RemoveListener(RewardVideo);
        }

        public void BrushesOpenClose() {
            // A running open or close animation blocks further toggles until it clears the field.
            if (openCloseRoutine != null) {
                return;
            }

            // The state flips first, and the new value decides which animation runs.
            isOpen = !isOpen;
        
            if (isOpen) {
                
                // On the first open, the tools tutorial is scheduled for one second later and the
                // flag is set so it never repeats.
                if (!GameController.instance.PlayerData.HasOpenedTools)
                {
                    StartCoroutine(Utility.InvokeDelayed(1, () => {
                        GameController.instance.StartTutorial(TutorialType.Tools);
                        GameController.instance.PlayerData.HasOpenedTools = true;
                    }));
                }
                
                openCloseRoutine = OpenBrushesRoutine();

                
            }
            else {
                openCloseRoutine = CloseBrushesRoutine();
            }
            SoundManager.Instance.PlayButton();
            StartCoroutine(openCloseRoutine);
        }

        private IEnumerator OpenBrushesRoutine() {
            float time = 0;
            // The center keeps the button's current y and only moves x to 0.
            var endPosition = new Vector3(0, openButton.transform.localPosition.y);

            while (time < centerTime) {
                time += Time.deltaTime;

                var percent = openCurve.Evaluate(time / centerTime);
                
                // LerpUnclamped lets curve values beyond 0..1 overshoot the endpoints for a bounce
                // effect.
                openButton.transform.localPosition = Vector3.LerpUnclamped(openButtonPosition, endPosition, percent);
                yield return null;
            }

            openButton.gameObject.SetActive(false);
            closeButton.gameObject.SetActive(true);
            rewardButton.gameObject.SetActive(true);

            animator.SetTrigger("Expand");

            time = 0;
            while (time < expandTime) {
                time += Time.deltaTime;
                var percent = sidesCurve.Evaluate(time / expandTime);

                closeButton.transform.localPosition = Vector3.LerpUnclamped(endPosition, openButtonPosition, percent);
                // Negating the whole vector mirrors both axes, so a rest position of (200, -50)
                // sends the reward button to (-200, 50).
                rewardButton.transform.localPosition = Vector3.LerpUnclamped(endPosition, -openButtonPosition, percent);
                
                yield return null;
            }

            // Clearing the field here lets the next click through.
            openCloseRoutine = null;
        }

        private IEnumerator CloseBrushesRoutine() {
            float time = 0;

            // The active brush is turned off before the menu shrinks.
            DisableCurrentBrush();
            
            // After an open, this is the centered position, so the side buttons collapse back into
            // it.
            var startPosition = openButton.transform.localPosition;

            animator.SetTrigger("Shrink");

            while (time < closeTime) {
                time += Time.deltaTime;
                var percent = shrinkCurve.Evaluate(time / closeTime);

                closeButton.transform.localPosition = Vector3.LerpUnclamped(openButtonPosition, startPosition, percent);
                rewardButton.transform.localPosition = Vector3.LerpUnclamped(-openButtonPosition, startPosition, percent);

                yield return null;
            }

            // The buttons swap visibility before the open button slides back, so only it shows
            // during its return.
            openButton.gameObject.SetActive(true);
            closeButton.gameObject.SetActive(false);
            rewardButton.gameObject.SetActive(false);

            time = 0;

            while (time < closeTime) {
                time += Time.deltaTime;

                var percent = closeCurve.Evaluate(time / closeTime);
                openButton.transform.localPosition = Vector3.LerpUnclamped(startPosition, openButtonPosition, percent);
                
                yield return null;
            }

            // Clearing the field here lets the next click through.
            openCloseRoutine = null;
        }

        private void SetBrushesActive(bool value) {
            // Shows or hides each brush button's GameObject.
            for (var i = 0; i < buttons.Length; i++) {
                buttons[i].gameObject.SetActive(value);
            }
        }

        public void DisableCurrentBrush() {
            BrushButtonToggle.Deactivate();
        }
    }
}
