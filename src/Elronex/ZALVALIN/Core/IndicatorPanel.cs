/*
 * Builds a row of indicator squares under this object, marks one of them as active, and passes
 * color changes on to every square. SetupPanel must run first, since it creates the list that
 * every other method walks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Elronex.ZALVALIN.Core
{
    public class IndicatorPanel : MonoBehaviour
    {
        public Color CurrentColor { get; private set; }
        public bool IsActive { get; private set; }

        [SerializeField] private IndicatorSquare squarePrefab = default;
        private List<IndicatorSquare> indicators;
        private int currentIndex;

        public void SetupPanel(int indicatorAmount, Color defaultColor, int firstActive = 1) {
            indicators = new List<IndicatorSquare>();
            CurrentColor = defaultColor;

            for (var i = 0; i < indicatorAmount; i++) {
                var square = Instantiate(squarePrefab, this.transform);
                square.Init(CurrentColor);
                indicators.Add(square);
            }

            // Turns the one-based firstActive into a list index. Values from 1 to indicatorAmount
            // give firstActive - 1, larger values clamp to the last square, and zero or negative
            // values give 0; for example, 5 squares with firstActive 7 gives index 4.
            currentIndex = firstActive > 0 ? (firstActive <= indicatorAmount) ? firstActive -1 : indicators.Count - 1 : 0;
            indicators[currentIndex].Toggle();
            IsActive = true;
        }

        /// <summary>
        /// Toggles only the square at the new index. Passing the current index does nothing.
        /// </summary>
        public void SetActiveToggle(int index) {
            if (index == currentIndex) {
                return;
            }
            currentIndex = index;
            indicators[index].Toggle();
        }

        public void InverseColors() {
            foreach (var indicator in indicators)
            {
                indicator.InverseColor();
            }
        }

        /// <summary>
        /// The early return on an equal color keeps repeated calls from touching the squares again.
        /// </summary>
        public void ChangeColor(Color color) {
            if (CurrentColor == color)
            {
                return;
            }
            CurrentColor = color;
            foreach (var indicator in indicators) {
                indicator.ChangeColor(color);
            }
        }

        /// <summary>
        /// Uses the same equality guard as ChangeColor, but has each square change and invert in
        /// one call.
        /// </summary>
        public void ChangeAndInverse(Color color) {
            if(CurrentColor == color) {
                return;
            }
            CurrentColor = color;
            foreach (var indicator in indicators) {
                indicator.ChangeAndInverse(color);
            }
        }

        /// <summary>
        /// Unlike ChangeColor, this writes each square's Color property directly.
        /// </summary>
        public void SetColor(Color color) {
            if (CurrentColor == color) {
                return;
            }
            CurrentColor = color;
            for (var i = 0; i < indicators.Count; i++) {
                indicators[i].Color = color;
            }
        }
    }
}
