// Stand-in for Unity's UI layout and effects (ContentSizeFitter, LayoutRebuilder, layout groups, Shadow, Outline): values kept, no layout is computed.
namespace UnityEngine.UI
{
    public class ContentSizeFitter : MonoBehaviour
    {
        public virtual void SetLayoutVertical()
        {
        }
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Does nothing here; Unity recalculates layout under layoutRoot immediately.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }

    public abstract class LayoutGroup : MonoBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public RectOffset padding { get => m_Padding; set => m_Padding = value; }
        public TextAnchor childAlignment { get => m_ChildAlignment; set => m_ChildAlignment = value; }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class Shadow : MonoBehaviour
    {
    }

    public class Outline : Shadow
    {
    }
}
