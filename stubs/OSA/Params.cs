// Stand-in for OSA's parameters (BaseParams, BaseParamsWithPrefab) and views holder (BaseItemViewsHolder).
using System;
using UnityEngine;

namespace Com.TheFallenGames.OSA.Core
{
    [Serializable]
    public class BaseParams
    {
        public enum OrientationEnum { VERTICAL, HORIZONTAL }

        public RectTransform content;
        /// <summary>When null, the adapter's own RectTransform.</summary>
        public RectTransform viewport;
        public RectOffset contentPadding = new RectOffset();
        public float ContentSpacing;
        public OrientationEnum Orientation;
        /// <summary>Item size along the axis when there is no prefab.</summary>
        public float DefaultItemSize = 100f;
        public RectTransform scrollbar;
        [SerializeField] private bool _DragEnabled = true;

        public bool DragEnabled { get => _DragEnabled; set => _DragEnabled = value; }

        internal virtual float GetItemSize(bool horizontal) => DefaultItemSize;
    }

    /// <summary>Keeps the views of one item; root is the instantiated prefab.</summary>
    public class BaseItemViewsHolder
    {
        public RectTransform root;
        public int itemIndexInView;

        public virtual int ItemIndex { get; set; }

        /// <summary>Instantiates the prefab as root (the adapter puts it under content).</summary>
        public virtual void Init(RectTransform rootPrefab, int itemIndex, bool isInitCall = true, bool updateViewsHolderImmediately = true)
        {
            root = (RectTransform)UnityEngine.Object.Instantiate(rootPrefab.gameObject).transform;
            ItemIndex = itemIndexInView = itemIndex;
            if (isInitCall)
                root.gameObject.SetActive(true);
            if (updateViewsHolderImmediately)
                CollectViews();
        }

        public virtual void CollectViews()
        {
        }
    }
}

namespace Com.TheFallenGames.OSA.CustomParams
{
    /// <summary>Items take the prefab's size along the axis.</summary>
    [Serializable]
    public class BaseParamsWithPrefab : Core.BaseParams
    {
        public RectTransform itemPrefab;

        internal override float GetItemSize(bool horizontal) => itemPrefab == null ? DefaultItemSize : horizontal ? itemPrefab.rect.width : itemPrefab.rect.height;
    }
}
