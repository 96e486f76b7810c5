// Stand-in for Unity's UnityEngine.UI.ScrollRect: content, viewport and velocity held as values (no dragging or inertia).
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        private Vector2 m_Velocity;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }

        public void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }
    }
}
