/*
 * Animates a UI square's Image color with coroutines that each blend from the current color to a
 * target over shiftTime seconds. Toggle uses a static reference to deselect the previously toggled
 * square before selecting another, and selection shows only through alpha, 0.85 selected and 0.25
 * not. Shift and inverse animations run on separate handles, so both can write image.color in the
 * same frames; the two color-change methods share one handle and cancel each other. Awake must
 * cache the Image before Init or any color call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elronex.ZALVALIN.Core
{
    public class IndicatorSquare : MonoBehaviour
    {
        [SerializeField]
        private float shiftTime;

        Image image;

        /// <summary>
        /// Last square passed through Toggle, shared by all instances.
        /// </summary>
        static IndicatorSquare selectedSquare;

        public bool IsSelected { get; private set; }

        System.Collections.IEnumerator currentShiftRoutine;
        System.Collections.IEnumerator currentInverseRoutine;
        System.Collections.IEnumerator currentChangeColorRoutine;

        public Color Color
        {
            get { return image.color; }
            set { image.color = value; }
        }

        void Awake()
        {
            image = GetComponent<Image>();
        }

        /// <summary>
        /// Sets the color immediately, then fades alpha to the unselected 0.25 without touching
        /// IsSelected.
        /// </summary>
        public void Init(Color color)
        {
            image.color = color;
            ShiftColor(false);
        }

        public void Toggle()
        {
            if (selectedSquare == null) selectedSquare = this;

            // When the previous square toggles itself here, it is still selectedSquare, so it
            // skips this branch in its own call and just flips itself off before the reference
            // moves to this square.
            if (selectedSquare != this)
            {
                if(selectedSquare.IsSelected) selectedSquare.Toggle();
                selectedSquare = this;
            }
            
            IsSelected = !IsSelected;
            ShiftColor(IsSelected);
        }

        public void ShiftColor(bool value)
        {
            if (currentShiftRoutine != null) StopCoroutine(currentShiftRoutine);
            currentShiftRoutine = ShiftRoutine(value);
            StartCoroutine(currentShiftRoutine);
        }

        public void InverseColor()
        {
            if (currentInverseRoutine != null) StopCoroutine(currentInverseRoutine);
            currentInverseRoutine = InverseRoutine();
            StartCoroutine(currentInverseRoutine);
        }

        public void ChangeColor(Color color)
        {
            if (currentChangeColorRoutine != null) StopCoroutine(currentChangeColorRoutine);
            currentChangeColorRoutine = ChangeColorRoutine(image.color, color);
            StartCoroutine(currentChangeColorRoutine);
        }

        public void ChangeAndInverse(Color color)
        {
            if (currentChangeColorRoutine != null) StopCoroutine(currentChangeColorRoutine);
            currentChangeColorRoutine = ChangeAndInverseRoutine(image.color, color);
            StartCoroutine(currentChangeColorRoutine);
        }


        System.Collections.IEnumerator ShiftRoutine(bool value)
        {
            float time = 0;
            Color initialColor = image.color;
            Color finalColor = image.color;
            // Only alpha changes; RGB keeps its current value.
            finalColor.a = (!value)? 0.25f : 0.85f;

            // Lerp clamps percent past 1 on the last frame, and the assignment after the loop
            // lands exactly on the target; a shiftTime of 0 or less skips the loop.
            while (time < shiftTime)
            {
                time += Time.deltaTime;
                float percent = time / shiftTime;
                image.color = Color.Lerp(initialColor, finalColor, percent);
                yield return null;
            }

            image.color = finalColor;
            currentShiftRoutine = null;
        }

        System.Collections.IEnumerator InverseRoutine()
        {
            float time = 0;
            Color initialColor = image.color;
            // The three-argument Color sets alpha to 1, so for example (0.2, 0.6, 1, 0.25) becomes
            // (0.8, 0.4, 0, 1), dropping the selection alpha.
            Color finalColor = new Color(1 - initialColor.r, 1 - initialColor.g, 1 - initialColor.b);

            while (time < shiftTime)
            {
                time += Time.deltaTime;
                float percent = time / shiftTime;
                image.color = Color.Lerp(initialColor, finalColor, percent);
                yield return null;
            }

            image.color = finalColor;
            currentInverseRoutine = null;
        }

        System.Collections.IEnumerator ChangeColorRoutine(Color initialColor, Color finalColor)
        {
            float time = 0;
            Color adjustedColor = finalColor;
            // Keeps the current alpha so the selection state survives the color change.
            adjustedColor.a = initialColor.a;

            while (time < shiftTime)
            {
                time += Time.deltaTime;
                float percent = time / shiftTime;
                image.color = Color.Lerp(initialColor, adjustedColor, percent);
                yield return null;
            }

            image.color = adjustedColor;
            currentChangeColorRoutine = null;
        }

        System.Collections.IEnumerator ChangeAndInverseRoutine(Color initialColor, Color finalColor)
        {
            float time = 0;
            float H, S, V;
            Color.RGBToHSV(finalColor, out H, out S, out V);
            // Rotates hue by 0.35 with wraparound, for example 0.8 becomes 0.15, then forces full
            // saturation and value 0.5.
            H = (H + 0.35f) % 1;
            Color adjustedColor = Color.HSVToRGB(H, 1, 0.5f);
            adjustedColor.a = initialColor.a;

            while (time < shiftTime)
            {
                time += Time.deltaTime;
                float percent = time / shiftTime;
                image.color = Color.Lerp(initialColor, adjustedColor, percent);
                yield return null;
            }

            image.color = adjustedColor;
            currentChangeColorRoutine = null;
        }
    }
}
