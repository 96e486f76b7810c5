/*
 * Animates a radial Image fill with coroutines, either in fixed steps set up by SetCircle and
 * advanced by UpdateCircle, or to explicit values. Every method that starts an animation first
 * stops the tracked coroutine, so one tracked animation runs at a time. Each animation eases from
 * the current fill to its target over fillTime seconds on a smooth-step curve and raises
 * OnBarUpdated on arrival. BounceAppear and Enlarge also fire Animator triggers.
 */
using Elronex.Core.Utilities;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Elronex.ZALVALIN.Core
{
    public class ProgressCircle : MonoBehaviour
    {
        #region Fields
        /// <summary>
        /// Seconds each animation takes however far it moves, so a 0.1 step and a full sweep from 0
        /// to 1 last equally long.
        /// </summary>
        [SerializeField] private float fillTime;
        [SerializeField] private Image circleImage;

        private float increment;
        /// <summary>
        /// Running target for stepped updates, one increment per UpdateCircle call.
        /// </summary>
        private float nextValue;
        private bool isSet = false;

        /// <summary>
        /// Raised when an animation reaches its target; a coroutine stopped early never raises it.
        /// </summary>
        public Action OnBarUpdated;

        private IEnumerator currentRoutine;
        private Animator animator;
        /// <summary>
        /// Set by BounceAppear; nothing in this class clears it.
        /// </summary>
        private bool isActive = false;
        #endregion

        #region Properties
        /// <summary>
        /// Gives information if ProgressCircle is Activated or Deactivated
        /// </summary>
        public bool Activated { get { return isActive; } }
        #endregion

        #region Constructor
        private void Awake()
        {
            circleImage.fillAmount = 0;
            animator = GetComponent<Animator>();
        }
        #endregion
        public void BounceAppear(float value)
        {
            isActive = true;
            circleImage.fillAmount = value;
            animator.SetTrigger("Bounce");

        }
        /// <summary>
        /// Sets the circle
        /// </summary>
        /// <param name="steps">Number of steps.</param>
        public void SetCircle(int steps)
        {
            // SetCircle(4) gives 0.25, so four UpdateCircle calls target 0.25, 0.5, 0.75 and 1.
            increment = 1.0f / steps;
            isSet = true;
        }
        /// <summary>
        /// Updates the circle by the needed amount of steps defined int the *SetCircle* method.
        /// </summary>
        public void UpdateCircle()
        {
            if (!isSet)
            {
                Debug.LogError("The progress bar is not set! Use *ProgressBar.SetBar* to assign needed amount of steps.");
                return;
            }
            // The check is on the drawn fill, not the target, so calls keep adding steps while the
            // fill is still below 1. Once the fill is at 1, it is only held there.
            if (circleImage.fillAmount < 1)
            {
                if (currentRoutine != null)
                {
                    StopCoroutine(currentRoutine);
                }
                // The target builds up separately from the drawn fill, so an interrupted step is
                // still counted. Only ResetCircle puts it back to zero.
                nextValue += increment;

                // With one argument, the call binds to the single-parameter ChangeValue overload;
                // only SetCleanValue uses the delayed one.
                currentRoutine = ChangeValue(nextValue);
                StartCoroutine(currentRoutine);
            }
            else
            {
                circleImage.fillAmount = 1;
            }
        }
        /// <summary>
        /// Animates the circle to the given value.
        /// </summary>
        /// <param name="value">Value.</param>
        public void SetValue(float value)
        {
            if (currentRoutine != null)
            {
                StopCoroutine(currentRoutine);
            }
            value = Mathf.Clamp01(value);
            currentRoutine = ChangeValue(value);
            StartCoroutine(currentRoutine);
        }

        public void Enlarge(float value, float startPoint = 1)
        {
            animator.SetTrigger("Enlarge");
            SetCleanValue(value, startPoint);
        }


        /// <summary>
        /// Animates the circle from the start point to the given value after the delay.
        /// </summary>
        /// <param name="value">Value.</param>
        public void SetCleanValue(float value, float startPoint = 1, float delay = 0)
        {
            if (currentRoutine != null)
            {
                StopCoroutine(currentRoutine);
            }
            // The fill jumps to startPoint first, which is full by default, so SetCleanValue(0.3)
            // snaps to 1 and then eases down to 0.3.
            circleImage.fillAmount = startPoint;
            value = Mathf.Clamp01(value);
            currentRoutine = ChangeValue(value, delay);
            StartCoroutine(currentRoutine);
        }
        /// <summary>
        /// Resets the circle to zero.
        /// </summary>
        public void ResetCircle(bool instant = false)
        {
            if (currentRoutine != null)
            {
                StopCoroutine(currentRoutine);
            }
            nextValue = 0;
            // The instant path sets the fill directly, with no coroutine and no OnBarUpdated call.
            if (instant)
            {
                circleImage.fillAmount = 0;
            }
            else
            {
                currentRoutine = ChangeValue(0);
                StartCoroutine(currentRoutine);
            }
        }
        private IEnumerator ChangeValue(float nextValue)
        {
            float time = 0;
            float initialValue = circleImage.fillAmount;
            // Loops until Utility.Approximate accepts the fill within 0.005 of the target, then
            // snaps exactly to it. For example, with fillTime 0.5 the smooth-step input reaches
            // 0.5 after 0.25 s.
            while (!Utility.Approximate(circleImage.fillAmount, nextValue, 0.005f))
            {
                time += Time.deltaTime;
                float percent = time / fillTime;
                circleImage.fillAmount = Mathf.Lerp(initialValue, nextValue, Utility.SmoothStep(percent));
                yield return null;
            }
            circleImage.fillAmount = nextValue;
            if (OnBarUpdated != null)
            {
                OnBarUpdated();
            }
        }
        private IEnumerator ChangeValue(float nextValue, float delay = 0)
        {
            float time = 0;
            float initialValue = circleImage.fillAmount;
            // initialValue is taken before the wait, right after SetCleanValue has set startPoint.
            // The time counter starts only after the delay, so the fill holds at startPoint during
            // it.
            yield return new WaitForSeconds(delay);
            while (!Utility.Approximate(circleImage.fillAmount, nextValue, 0.005f))
            {
                time += Time.deltaTime;
                float percent = time / fillTime;
                circleImage.fillAmount = Mathf.Lerp(initialValue, nextValue, Utility.SmoothStep(percent));
                yield return null;
            }
            circleImage.fillAmount = nextValue;
            if (OnBarUpdated != null)
            {
                OnBarUpdated();
            }
        }
    } 
}
