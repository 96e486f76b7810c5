using UnityEngine;

namespace Elronex.ZALVALIN.General
{
    /// <summary>
    /// The selected look of a brush button; at most one is on, and it stands for the board's
    /// brush.
    /// </summary>
    public class BrushButtonToggle : MonoBehaviour
    {
        private static BrushButtonToggle current;

        [SerializeField] private GameObject selectedMark;

        public bool IsOn { get { return current == this; } }

        public void Activate()
        {
            Deactivate();
            current = this;
            selectedMark.SetActive(true);
        }

        /// <summary>
        /// Turns the selected brush off and gives the board its default brush back.
        /// </summary>
        public static void Deactivate()
        {
            if (current != null)
            {
                current.selectedMark.SetActive(false);
                current = null;
            }
            Playfield.Instance.Brush = Playfield.BrushType.Default;
        }
    }
}
