/*
 * Yield-based fades that move a graphic's alpha from its current value to 1 or 0 over a duration,
 * one step per frame; callers must run the returned enumerator as a coroutine.
 */
using System.Collections;
using Elronex.Core.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Transitions
{
    /// <summary>
    /// Yieldable alpha fades of a graphic, for use inside coroutines.
    /// </summary>
    public static class GraphicTransitions
    {
        public static IEnumerator FadeInAsync(this Graphic graphic, float duration)
        {
            return Fade(graphic, 1f, duration);
        }

        public static IEnumerator FadeOutAsync(this Graphic graphic, float duration)
        {
            return Fade(graphic, 0f, duration);
        }

        private static IEnumerator Fade(Graphic graphic, float target, float duration)
        {
            float start = graphic.color.a;
            float time = 0;
            // With a duration of zero or less the loop never runs and the alpha jumps straight to
            // the target.
            while (time < duration)
            {
                time += Time.deltaTime;
                // Example: start 0.2, target 1, duration 0.5, time 0.25 gives 0.6; Mathf.Lerp
                // clamps once time passes duration.
                graphic.SetAlpha(Mathf.Lerp(start, target, time / duration));
                yield return null;
            }
            graphic.SetAlpha(target);
        }
    }
}
