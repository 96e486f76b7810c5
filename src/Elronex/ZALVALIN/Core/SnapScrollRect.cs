using System;
using System.Collections;
using Elronex.Core.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Elronex.ZALVALIN.Core
{
    /// <summary>
    /// Horizontal pager on a ScrollRect: a drag moves the content, and on release it snaps to the
    /// nearest page in the swipe direction; onPageChanged reports the page it settled on.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class SnapScrollRect : MonoBehaviour
    {
        [SerializeField] private float snapTime = 0.25f;
        /// <summary>
        /// Part of a page width a drag must cover to turn the page.
        /// </summary>
        [SerializeField] private float swipeThreshold = 0.15f;

        public event Action<int> onPageChanged;

        private RectTransform content;
        private float[] points;
        private float pageWidth;
        private int page;
        private bool dragging;
        private float pressX, pressContentX;
        private IEnumerator snapRoutine;

        /// <summary>
        /// Page i sits one page width further left than page i - 1, counted from where the
        /// content is now.
        /// </summary>
        public void InitPoints(int pages)
        {
            content = GetComponent<ScrollRect>().content;
            pageWidth = GetComponent<RectTransform>().rect.width;
            points = new float[pages];
            for (int i = 0; i < pages; i++)
            {
                points[i] = content.localPosition.x - i * pageWidth;
            }
        }

        /// <summary>
        /// Jumps to the page at once, without raising onPageChanged.
        /// </summary>
        public void SetPage(int index)
        {
            page = index;
            SetContentX(points[index]);
        }

        private void Update()
        {
            if (points == null || points.Length == 0) return;

            bool down, up;
            float x;
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                x = touch.position.x;
                down = touch.phase == TouchPhase.Began;
                up = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
            }
            else
            {
                x = Input.mousePosition.x;
                down = Input.GetMouseButtonDown(0);
                up = Input.GetMouseButtonUp(0);
            }

            if (down)
            {
                if (snapRoutine != null) StopCoroutine(snapRoutine);
                dragging = true;
                pressX = x;
                pressContentX = content.localPosition.x;
            }
            if (!dragging) return;

            SetContentX(Mathf.Clamp(pressContentX + x - pressX, points[points.Length - 1], points[0]));
            if (up)
            {
                dragging = false;
                float moved = (x - pressX) / pageWidth;
                int target = moved < -swipeThreshold ? page + 1 : moved > swipeThreshold ? page - 1 : page;
                snapRoutine = Snap(Mathf.Clamp(target, 0, points.Length - 1));
                StartCoroutine(snapRoutine);
            }
        }

        private IEnumerator Snap(int target)
        {
            float from = content.localPosition.x;
            for (float time = 0; time < snapTime; time += Time.deltaTime)
            {
                SetContentX(Mathf.Lerp(from, points[target], Utility.SmoothStep(time / snapTime)));
                yield return null;
            }
            SetContentX(points[target]);
            snapRoutine = null;
            if (target != page)
            {
                page = target;
                if (onPageChanged != null) onPageChanged(page);
            }
        }

        private void SetContentX(float x)
        {
            Vector3 position = content.localPosition;
            content.localPosition = new Vector3(x, position.y, position.z);
        }
    }
}
