// Stand-in for Optimized ScrollView Adapter (OSA) core: a recycling list laid out along one axis.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Com.TheFallenGames.OSA.Core
{
    /// <summary>What data helpers and the snapper see of an adapter.</summary>
    public interface IOSA
    {
        bool IsInitialized { get; }
        bool IsDragging { get; }
        Vector2 Velocity { get; set; }
        event Action<double> ScrollPositionChanged;
        void ResetItems(int itemsCount, bool contentPanEndEdgeStationary = false, bool keepVelocity = false);
        void InsertItems(int index, int itemsCount, bool contentPanEndEdgeStationary = false, bool keepVelocity = false);
        void RemoveItems(int index, int itemsCount, bool contentPanEndEdgeStationary = false, bool keepVelocity = false);
        bool SmoothScrollTo(int itemIndex, float duration, float normalizedOffsetFromViewportStart = 0f, float normalizedPositionOfItemPivotToUse = 0f, Func<float, bool> onProgress = null, Action onDone = null, bool overrideCurrentScrollingAnimation = false);
    }

    /// <summary>What Snapper8 asks of an adapter.</summary>
    internal interface ISnapTarget
    {
        bool IsAnimating { get; }
        /// <summary>The visible item whose point lies nearest the viewport point, and how far the content would move to align them.</summary>
        int ClosestItem(float viewportPoint01, float itemPoint01, out double distance);
    }

    /// <summary>
    /// Items of one size (the prefab's, along the axis) follow each other from the content's start
    /// after contentPadding, ContentSpacing apart. The scroll offset is kept in pixels from the
    /// content start (0 = start); each visible item has a views holder whose root sits under
    /// content, placed in the viewport's local space (the content stays at the viewport's origin).
    /// Views holders that leave the viewport are deactivated and reused. Drags come through the
    /// drag handlers; after a drag the velocity decays (inertia).
    /// </summary>
    public abstract class OSA<TParams, TItemViewsHolder> : MonoBehaviour, IOSA, ISnapTarget, IBeginDragHandler, IDragHandler, IEndDragHandler
        where TParams : BaseParams
        where TItemViewsHolder : BaseItemViewsHolder
    {
        private const float DecelerationRate = 0.135f;

        [SerializeField] protected TParams _Params;

        protected List<TItemViewsHolder> _VisibleItems = new List<TItemViewsHolder>();
        private readonly List<TItemViewsHolder> recycled = new List<TItemViewsHolder>();
        private int itemsCount;
        private double position;
        private Vector2 velocity;
        private bool animating;
        private double animFrom, animTo;
        private float animTime, animDuration;
        private Func<float, bool> animProgress;
        private Action animDone;

        public TParams Parameters => _Params;
        public bool IsInitialized { get; private set; }
        public bool IsDragging { get; private set; }
        public Vector2 Velocity { get => velocity; set => velocity = value; }
        public event Action<double> ScrollPositionChanged;
        protected int _VisibleItemsCount => _VisibleItems.Count;

        protected abstract TItemViewsHolder CreateViewsHolder(int itemIndex);
        protected abstract void UpdateViewsHolder(TItemViewsHolder newOrRecycled);

        #region Lifecycle
        protected virtual void Start()
        {
            // A template prefab living in the scene stays hidden, as OSA does with it.
            if (_Params is CustomParams.BaseParamsWithPrefab p && p.itemPrefab != null && p.itemPrefab.gameObject.activeSelf && p.itemPrefab.parent != null)
                p.itemPrefab.gameObject.SetActive(false);
            IsInitialized = true;
            position = Clamp(position);
            Layout(true);
        }

        protected virtual void Update()
        {
            if (!IsInitialized)
                return;
            if (animating)
            {
                animTime += Time.deltaTime;
                float t = animDuration > 0f ? Mathf.Clamp01(animTime / animDuration) : 1f;
                SetPosition(animFrom + (animTo - animFrom) * t * t * (3f - 2f * t));
                if (animProgress != null && !animProgress(t))
                    animating = false;
                else if (t >= 1f)
                {
                    animating = false;
                    animDone?.Invoke();
                }
            }
            else if (!IsDragging && velocity.sqrMagnitude > 0f)
            {
                float v = Horizontal ? velocity.x : velocity.y;
                double before = position;
                SetPosition(position + (Horizontal ? -v : v) * Time.deltaTime);
                v *= Mathf.Pow(DecelerationRate, Time.deltaTime);
                if (Mathf.Abs(v) < 1f || position == before)
                    v = 0f;
                velocity = Horizontal ? new Vector2(v, 0f) : new Vector2(0f, v);
            }
        }
        #endregion

        #region Items
        public virtual void ResetItems(int itemsCount, bool contentPanEndEdgeStationary = false, bool keepVelocity = false)
        {
            ChangeItemsCount(itemsCount, contentPanEndEdgeStationary, keepVelocity);
        }

        public virtual void InsertItems(int index, int itemsCount, bool contentPanEndEdgeStationary = false, bool keepVelocity = false)
        {
            // The index argument is ignored in this stub: only the item count grows, and every
            // visible holder is bound again for its position. OSA itself inserts the new items at
            // index and shifts the later ones.
            ChangeItemsCount(this.itemsCount + itemsCount, contentPanEndEdgeStationary, keepVelocity);
        }

        public virtual void RemoveItems(int index, int itemsCount, bool contentPanEndEdgeStationary = false, bool keepVelocity = false)
        {
            // As with InsertItems, index is ignored here and the count simply shrinks, whereas OSA
            // removes the items starting at index.
            ChangeItemsCount(this.itemsCount - itemsCount, contentPanEndEdgeStationary, keepVelocity);
        }

        /// <summary>Counts kept before Start are laid out by Start. Visible views holders are bound again.</summary>
        private void ChangeItemsCount(int count, bool contentPanEndEdgeStationary, bool keepVelocity)
        {
            double oldSize = GetContentSize();
            itemsCount = count;
            if (!keepVelocity)
                velocity = Vector2.zero;
            position = Clamp(contentPanEndEdgeStationary ? position + GetContentSize() - oldSize : position);
            if (IsInitialized)
                Layout(true);
        }
        #endregion

        #region Scrolling
        public virtual void ScrollTo(int itemIndex, float normalizedOffsetFromViewportStart = 0f, float normalizedPositionOfItemPivotToUse = 0f)
        {
            animating = false;
            velocity = Vector2.zero;
            SetPosition(TargetPosition(itemIndex, normalizedOffsetFromViewportStart, normalizedPositionOfItemPivotToUse));
        }

        /// <summary>Returns false (and does nothing) while another animation runs, unless told to override it.</summary>
        public virtual bool SmoothScrollTo(int itemIndex, float duration, float normalizedOffsetFromViewportStart = 0f, float normalizedPositionOfItemPivotToUse = 0f, Func<float, bool> onProgress = null, Action onDone = null, bool overrideCurrentScrollingAnimation = false)
        {
            if (animating && !overrideCurrentScrollingAnimation)
                return false;
            velocity = Vector2.zero;
            animFrom = position;
            animTo = Clamp(TargetPosition(itemIndex, normalizedOffsetFromViewportStart, normalizedPositionOfItemPivotToUse));
            animTime = 0f;
            animDuration = duration;
            animProgress = onProgress;
            animDone = onDone;
            animating = true;
            return true;
        }

        /// <summary>0 at the content's start, 1 at its end (0 when everything fits).</summary>
        public virtual double GetNormalizedPosition()
        {
            double max = MaxPosition;
            return max > 0 ? position / max : 0;
        }

        public double GetContentSize()
        {
            float padding = Horizontal ? _Params.contentPadding.horizontal : _Params.contentPadding.vertical;
            return itemsCount == 0 ? padding : padding + itemsCount * ItemSize + (itemsCount - 1) * _Params.ContentSpacing;
        }

        public double GetViewportSize() => ViewportSize;
        #endregion

        #region Dragging
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!_Params.DragEnabled || !IsInitialized)
                return;
            IsDragging = true;
            animating = false;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsDragging)
                return;
            float delta = Horizontal ? eventData.delta.x : eventData.delta.y;
            SetPosition(position + (Horizontal ? -delta : delta));
            float speed = Time.deltaTime > 0f ? delta / Time.deltaTime : 0f;
            velocity = Horizontal ? new Vector2(speed, 0f) : new Vector2(0f, speed);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            IsDragging = false;
        }
        #endregion

        #region Layout
        private bool Horizontal => _Params.Orientation == BaseParams.OrientationEnum.HORIZONTAL;
        private RectTransform Viewport => _Params.viewport != null ? _Params.viewport : transform as RectTransform;
        private float ViewportSize => Horizontal ? Viewport.rect.width : Viewport.rect.height;
        private float ItemSize => _Params.GetItemSize(Horizontal);
        private double MaxPosition => Math.Max(0, GetContentSize() - ViewportSize);
        private double Clamp(double value) => Math.Max(0, Math.Min(MaxPosition, value));

        /// <summary>
        /// Every item has the same size in this stub, so an item's start follows from its index
        /// alone; OSA also supports items of differing sizes.
        /// </summary>
        private double ItemStart(int index) => (Horizontal ? _Params.contentPadding.left : _Params.contentPadding.top) + index * (double)(ItemSize + _Params.ContentSpacing);

        private double TargetPosition(int index, float viewportPoint01, float itemPoint01) => ItemStart(index) + itemPoint01 * ItemSize - viewportPoint01 * ViewportSize;

        private void SetPosition(double value)
        {
            value = Clamp(value);
            bool changed = value != position;
            position = value;
            if (IsInitialized)
                Layout(false);
            if (changed)
                ScrollPositionChanged?.Invoke(GetNormalizedPosition());
        }

        /// <summary>Brings the views holders in line with the visible range and places them.</summary>
        private void Layout(bool rebindAll)
        {
            const double epsilon = 0.01;
            float size = ItemSize, viewport = ViewportSize;
            List<TItemViewsHolder> old = new List<TItemViewsHolder>(_VisibleItems);
            _VisibleItems.Clear();
            for (int i = 0; i < itemsCount; i++)
            {
                double start = ItemStart(i);
                if (start >= position + viewport - epsilon || start + size <= position + epsilon)
                    continue;
                TItemViewsHolder holder = old.Find(h => h.ItemIndex == i);
                bool bind = holder == null || rebindAll;
                if (holder == null && rebindAll && old.Count > 0)
                    holder = old[0];
                if (holder != null)
                    old.Remove(holder);
                else if (recycled.Count > 0)
                {
                    holder = recycled[recycled.Count - 1];
                    recycled.RemoveAt(recycled.Count - 1);
                    holder.root.gameObject.SetActive(true);
                }
                else
                {
                    holder = CreateViewsHolder(i);
                    holder.root.SetParent(_Params.content, false);
                }
                holder.ItemIndex = i;
                holder.itemIndexInView = i;
                _VisibleItems.Add(holder);
                Place(holder, start - position, size);
                if (bind)
                    UpdateViewsHolder(holder);
            }
            foreach (TItemViewsHolder holder in old)
            {
                holder.root.gameObject.SetActive(false);
                recycled.Add(holder);
            }
        }

        private void Place(TItemViewsHolder holder, double fromViewportStart, float size)
        {
            RectTransform root = holder.root;
            Rect view = Viewport.rect;
            Vector3 p = root.localPosition;
            if (Horizontal)
                p.x = (float)(view.xMin + fromViewportStart + root.pivot.x * size);
            else
                p.y = (float)(view.yMax - fromViewportStart - (1f - root.pivot.y) * size);
            root.localPosition = p;
        }

        bool ISnapTarget.IsAnimating => animating;

        int ISnapTarget.ClosestItem(float viewportPoint01, float itemPoint01, out double distance)
        {
            int best = -1;
            double bestGap = double.MaxValue, point = position + viewportPoint01 * ViewportSize;
            foreach (TItemViewsHolder holder in _VisibleItems)
            {
                double gap = Math.Abs(ItemStart(holder.ItemIndex) + itemPoint01 * ItemSize - point);
                if (gap < bestGap)
                {
                    bestGap = gap;
                    best = holder.ItemIndex;
                }
            }
            distance = best < 0 ? 0 : Math.Abs(Clamp(TargetPosition(best, viewportPoint01, itemPoint01)) - position);
            return best;
        }
        #endregion
    }
}
