using System.Collections.Generic;
using Elronex.Core.Utilities;
using Com.TheFallenGames.OSA.Core;
using Com.TheFallenGames.OSA.CustomParams;
using Com.TheFallenGames.OSA.DataHelpers;
using UnityEngine;
using UnityEngine.UI;

namespace Elronex.ZALVALIN.ScrollView.Lists
{
    /// <summary>
    /// Keeps a strip slot's views; the slot's root carries the Button.
    /// </summary>
    public class CategorySlotViewHolder : BaseItemViewsHolder
    {
        public CategorySlotsScrollbar slot;
        public Button button;

        public override void CollectViews()
        {
            base.CollectViews();
            slot = root.GetComponent<CategorySlotsScrollbar>();
            button = root.GetComponent<Button>();
        }
    }

    /// <summary>
    /// The strip of category names above the category pages. It follows the pages, and a tap on a
    /// name moves the pages to that category.
    /// </summary>
    public class CategoryScrollbarListAdapter : OSA<BaseParamsWithPrefab, CategorySlotViewHolder>
    {
        [SerializeField] private BasicListCategoryAdapter pages;
        [SerializeField] private float smoothDuration = 0.3f;
        /// <summary>
        /// Set while a tap moves the pages, so they do not move the strip back meanwhile.
        /// </summary>
        public bool priority;

        private SimpleDataHelper<CategoryItemModel> data;
        private Coroutine priorityRoutine;

        private SimpleDataHelper<CategoryItemModel> Data
        {
            get
            {
                if (data == null)
                    data = new SimpleDataHelper<CategoryItemModel>(this);
                return data;
            }
        }

        /// <summary>
        /// The visible slot nearest the viewport's centre, or null when none is visible.
        /// </summary>
        public CategorySlotViewHolder CenterItem
        {
            get
            {
                RectTransform viewport = Parameters.viewport != null ? Parameters.viewport : (RectTransform)transform;
                CategorySlotViewHolder result = null;
                float best = float.MaxValue;
                foreach (var holder in _VisibleItems)
                {
                    float distance = Mathf.Abs(holder.root.localPosition.x + (0.5f - holder.root.pivot.x) * holder.root.rect.width - viewport.rect.center.x);
                    if (distance < best)
                    {
                        best = distance;
                        result = holder;
                    }
                }
                return result;
            }
        }

        public void InitItems(List<CategoryItemModel> list)
        {
            Data.ResetItems(list);
        }

        public bool isScrolling()
        {
            return !Utility.Approximate(Velocity, Vector2.zero, 50);
        }

        public void SetDragEnable(bool enable)
        {
            Parameters.DragEnabled = enable;
        }

        protected override CategorySlotViewHolder CreateViewsHolder(int itemIndex)
        {
            var instance = new CategorySlotViewHolder();
            instance.Init(_Params.itemPrefab, itemIndex, isInitCall: true, updateViewsHolderImmediately: true);
            instance.button.onClick.AddListener(() => OnSlotClick(instance.ItemIndex));
            return instance;
        }

        protected override void UpdateViewsHolder(CategorySlotViewHolder newOrRecycled)
        {
            newOrRecycled.slot.text.text = Data[newOrRecycled.ItemIndex].categories;
        }

        /// <summary>
        /// Ignored while either list moves; otherwise the header fades to the category and both
        /// lists go to it.
        /// </summary>
        private void OnSlotClick(int index)
        {
            if (pages.ReturnScrollingOrDraggingThisAndScrollbar() || index == pages.IndexCenterItem)
                return;
            if (priorityRoutine != null)
                StopCoroutine(priorityRoutine);
            priority = true;
            priorityRoutine = Timer.Schedule(this, smoothDuration + 0.3f, () => priority = false);
            pages.ChangeImageSprite(pages.IndexCenterItem, index);
            pages.ChangeItemsPosition();
            pages.ScrollToPage(index);
            SmoothScrollTo(index, smoothDuration, 0.5f, 0.5f);
        }
    }
}
