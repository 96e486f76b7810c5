using System.Collections.Generic;
using System.Linq;
using Transitions;
using UnityEngine;
using UnityEngine.UI;

namespace Elronex.Core.Utilities
{
    public static class Extensions
    {
        /// <summary>
        /// Takes the item at oldIndex out and inserts it at newIndex of the shortened list.
        /// </summary>
        public static void MoveItemByIndexToNewIndex<T>(this List<T> list, int oldIndex, int newIndex)
        {
            T item = list[oldIndex];
            list.RemoveAt(oldIndex);
            list.Insert(newIndex, item);
        }

        /// <summary>
        /// Appends name=value with '?' for the first parameter and '&' after that.
        /// </summary>
        public static string AddParamForUrl(this string url, string name, object value)
        {
            return url + (url.Contains("?") ? "&" : "?") + name + "=" + value;
        }

        public static string[] SplitTrim(this string text, char separator)
        {
            return text.Split(separator).Select(part => part.Trim()).ToArray();
        }

        /// <summary>
        /// A random element of the array.
        /// </summary>
        public static T RandomIndex<T>(this T[] array)
        {
            return array[Random.Range(0, array.Length)];
        }

        public static void SetAlpha(this Graphic graphic, float alpha)
        {
            Color color = graphic.color;
            color.a = alpha;
            graphic.color = color;
        }

        /// <summary>
        /// Starts raising the alpha to 1 over duration seconds on the graphic itself.
        /// </summary>
        public static void FadeIn(this Graphic graphic, float duration)
        {
            graphic.StartCoroutine(graphic.FadeInAsync(duration));
        }
    }
}
