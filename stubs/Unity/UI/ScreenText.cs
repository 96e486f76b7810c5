// Stand-in only (no Unity counterpart): a text look at the screen, the active UI in hierarchy order.
using System.Globalization;
using System.Text;

namespace UnityEngine.UI
{
    /// <summary>
    /// One line per shown element: texts in quotes, [button NAME] ((disabled) when not
    /// interactable), <image SPRITE> and fill, [slider NAME value (min..max)], <raw TEXTURE>.
    /// Roots in creation order, children by sibling index; inactive objects, disabled components
    /// and subtrees under a CanvasGroup with alpha 0 are skipped. A line is indented under the
    /// nearest shown ancestor.
    /// </summary>
    public static class ScreenText
    {
        public static string Describe()
        {
            var sb = new StringBuilder();
            foreach (GameObject go in GameObject.all.ToArray())
                if (go && go.transform.parent == null) Add(sb, go.transform, 0);
            return sb.ToString();
        }

        private static void Add(StringBuilder sb, Transform t, int depth)
        {
            GameObject go = t.gameObject;
            if (!go.activeInHierarchy) return;
            CanvasGroup group = go.GetComponent<CanvasGroup>();
            if (group != null && group.enabled && group.alpha <= 0f) return;
            string line = Line(go);
            if (line != null) sb.Append(' ', depth * 2).Append(line).Append('\n');
            for (int i = 0; i < t.childCount; i++) Add(sb, t.GetChild(i), line != null ? depth + 1 : depth);
        }

        private static string Line(GameObject go)
        {
            Button button = go.GetComponent<Button>();
            if (button != null && button.enabled)
                return "[button " + go.name + "]" + (button.IsInteractable() ? "" : " (disabled)");
            Slider slider = go.GetComponent<Slider>();
            if (slider != null && slider.enabled)
                return "[slider " + go.name + " " + F(slider.value) + " (" + F(slider.minValue) + ".." + F(slider.maxValue) + ")]";
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled && text.text.Length > 0)
                return "\"" + text.text.Replace("\n", " / ") + "\"";
            Image image = go.GetComponent<Image>();
            if (image != null && image.enabled && (image.sprite != null || image.fillAmount < 1f))
                return "<image" + (image.sprite != null ? " " + image.sprite.name : "") + (image.fillAmount < 1f ? " fill " + F(image.fillAmount) : "") + ">";
            RawImage raw = go.GetComponent<RawImage>();
            if (raw != null && raw.enabled && raw.texture != null)
                return "<raw " + raw.texture.name + ">";
            return null;
        }

        private static string F(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);
    }
}
