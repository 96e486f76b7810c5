using Elronex.Core.Utilities;
using UnityEngine;

namespace Elronex.ZALVALIN.Core
{
    /// <summary>
    /// One paintable pixel of the picture on the board: (x, y) is its pixel, bottom-left (0, 0),
    /// and number its colour's palette number.
    /// </summary>
    public class Tile : MonoBehaviour
    {
        public int number;
        public int x;
        public int y;
        public Color color;
        /// <summary>
        /// The Filler's flood takes only these; cleared once painted.
        /// </summary>
        public bool legitForFilling = true;
        /// <summary>
        /// With the tutorial's UltraBrush only these tiles paint.
        /// </summary>
        public bool legitForDemo;

        /// <summary>
        /// Seconds of TimedPaint delay per world unit from the splash point.
        /// </summary>
        [SerializeField] private float delayPerUnit = 0.25f;

        public bool IsPainted { get; private set; }

        public void Init(int x, int y, int number, Color color, Vector3 position, float size)
        {
            this.x = x;
            this.y = y;
            this.number = number;
            this.color = color;
            transform.position = position;
            gameObject.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        }

        /// <summary>
        /// Paints the tile in its colour, once.
        /// </summary>
        /// <param name="effect">Plays the board's splash particle on it.</param>
        /// <param name="checkComplete">Lets the board check for a finished picture now; a brush's
        /// splash passes false and the board checks when the splash ends.</param>
        /// <param name="anyNumber">Paints whatever number is selected.</param>
        /// <param name="anyMode">Paints in UltraBrush mode too when not marked legitForDemo.</param>
        public void Paint(bool effect, bool checkComplete, bool anyNumber, bool anyMode)
        {
            Playfield board = Playfield.Instance;
            if (IsPainted || (!anyNumber && number != GameState.selectedNumber)) return;
            if (!anyMode && board.Brush == Playfield.BrushType.UltraBrush && !legitForDemo) return;

            IsPainted = true;
            legitForFilling = false;
            board.TilePainted(this, effect, checkComplete);
        }

        /// <summary>
        /// Paints whatever its number.
        /// </summary>
        public void ForcePaint(bool effect, bool checkComplete)
        {
            Paint(effect, checkComplete, true, true);
        }

        /// <summary>
        /// Paints after a delay that grows with the distance from position.
        /// </summary>
        public void TimedPaint(Vector3 position)
        {
            Timer.Schedule(this, Vector3.Distance(position, transform.position) * delayPerUnit, () => ForcePaint(true, false));
        }
    }
}
