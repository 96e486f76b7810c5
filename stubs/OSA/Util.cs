// Stand-in for OSA's utilities Snapper8 (snaps the nearest item into place when scrolling slows) and DiscreteScrollbar.
using System;
using System.Collections;
using Com.TheFallenGames.OSA.Core;
using UnityEngine;

namespace Com.TheFallenGames.OSA.Util
{
    /// <summary>
    /// On the adapter's GameObject. After the content moved (not by a drag still going on), once
    /// its speed is below snapWhenSpeedFallsBelow, smoothly brings the item nearest the viewport
    /// pivot to it; OnSnapProcess while that runs.
    /// </summary>
    public class Snapper8 : MonoBehaviour
    {
        public float snapWhenSpeedFallsBelow = 50f;
        public float viewportSnapPivot01 = 0.5f;
        public float itemSnapPivot01 = 0.5f;
        public float snapDuration = 0.3f;

        private IOSA adapter;
        private bool snapNeeded;

        public bool OnSnapProcess { get; private set; }

        private void Start()
        {
            adapter = GetComponent<IOSA>();
            adapter.ScrollPositionChanged += OnScrolled;
        }

        private void OnScrolled(double normalizedPosition)
        {
            if (!OnSnapProcess)
                snapNeeded = true;
        }

        private void Update()
        {
            ISnapTarget target = (ISnapTarget)adapter;
            // A snap cut short (drag, ScrollTo) ends the process too.
            if (OnSnapProcess && !target.IsAnimating)
                OnSnapProcess = false;
            if (!snapNeeded || OnSnapProcess || target.IsAnimating || !adapter.IsInitialized || adapter.IsDragging || adapter.Velocity.magnitude >= snapWhenSpeedFallsBelow)
                return;
            snapNeeded = false;
            int index = target.ClosestItem(viewportSnapPivot01, itemSnapPivot01, out double distance);
            if (index < 0 || distance < 1)
                return;
            OnSnapProcess = adapter.SmoothScrollTo(index, snapDuration, viewportSnapPivot01, itemSnapPivot01, null, () => OnSnapProcess = false, true);
        }
    }

    /// <summary>
    /// A scrollbar with one slot per item; the slots are counted by getItemsCountFunc (a function
    /// returning the live item collection). Nothing is drawn here.
    /// </summary>
    public class DiscreteScrollbar : MonoBehaviour
    {
        public Func<ICollection> getItemsCountFunc;
    }
}
