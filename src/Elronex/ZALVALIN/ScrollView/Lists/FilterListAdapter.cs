/*
 * Runs a horizontal OSA scroll list of filter sprites. Start squares the items to the content
 * height, pads the content so end items can reach the middle, and loads one FilterItem per sprite.
 * Each frame Update finds the first visible item near the middle and copies its sprite texture
 * into FilterManager's currentFilter when it changes. Clicking an item runs FilterItem.ToIndex,
 * which scrolls that item toward the middle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Com.TheFallenGames.OSA.Core;
using Com.TheFallenGames.OSA.CustomParams;
using Com.TheFallenGames.OSA.DataHelpers;

using Elronex.Core.Helpers;

namespace Elronex.ZALVALIN.ScrollView.Lists
{
    public class FilterListAdapter : OSA<BaseParamsWithPrefab, FilterItemView>
    {
        [Header("Filters")]
        [SerializeField] private List<Sprite> filters;

        public FilterItemView centerItem;
        private Sprite currentSprite;

        public SimpleDataHelper<FilterItem> Data { get; private set; }

        protected override void Start()
        {
            // Data must exist before base.Start and InitItems, because the OSA callbacks and
            // AddItem read it.
            Data = new SimpleDataHelper<FilterItem>(this, true);

            // Each item becomes a square with the content's height on both sides.
            Parameters.itemPrefab.sizeDelta = new Vector2(Parameters.content.rect.height, Parameters.content.rect.height);

            RectOffset padding = Parameters.contentPadding;
            float containerWidth = Parameters.content.rect.width;

            // Content 1000 wide with items 200 wide gives padding 400 on each side, so the first
            // and last items can reach the middle.
            int padExt = (int)((containerWidth - Parameters.itemPrefab.rect.width) / 2f);

            Parameters.contentPadding.right = padExt;
            // padding refers to the same RectOffset object as contentPadding, so both lines change
            // one offset.
            padding.left = padExt;

            // base.Start runs after the item size and padding are set, so OSA initializes with
            // them.
            base.Start();

            InitItems();
        }

        protected override FilterItemView CreateViewsHolder(int itemIndex)
        {
            var instance = new FilterItemView();
            instance.Init(_Params.itemPrefab, itemIndex, true, true);

            return instance;
        }

        public FilterItemView CenterItem => centerItem;

        protected override void Update()
        {
            base.Update();

            // Refreshed every frame, and it becomes null when no visible item is in range.
            centerItem = GetCenterItem(_VisibleItems);

            if (centerItem != null)
            {
                UpdateFilter(centerItem.Image.sprite);
            }
        }

        public void UpdatePositionsItems()
        {
            ScrollTo(0, 0.5f, 0.5f);
        }

        private FilterItemView GetCenterItem(List<FilterItemView> list)
        {
            FilterItemView result = null;
            foreach (var item in list)
            {
                // Accepts an image whose local x lies within half an item width of zero; items 200
                // wide give [-100, 100]. The first match wins.
                if (item.Image.rectTransform.localPosition.x >= -Parameters.itemPrefab.rect.width / 2f &&
                    item.Image.rectTransform.localPosition.x <= Parameters.itemPrefab.rect.width / 2f)
                {
                    result = item;
                    break;
                }
            }
            return result;
        }

        private void UpdateFilter(Sprite sprite)
        {
            // Blits only when the sprite differs from the last one, so a still list does not copy
            // the texture every frame.
            if (sprite != null && (sprite != currentSprite || currentSprite == null))
            {
                Graphics.Blit(sprite.texture, Singleton<FilterManager>.Instance.currentFilter);
                currentSprite = sprite;
            }
        }

        protected override void UpdateViewsHolder(FilterItemView newOrRecycled)
        {
            // Holders are recycled, so each one is rebound to the model at its current index.
            var model = Data[newOrRecycled.ItemIndex];

            newOrRecycled.Image.sprite = model.sprite;

            // Clearing first stops a recycled holder from keeping the earlier item's click
            // handler.
            newOrRecycled.button.onClick.RemoveAllListeners();
            newOrRecycled.button.onClick.AddListener(model.ToIndex);
        }

        public void AddItemsAt(int index, IList<FilterItem> items)
        {
            Data.InsertItems(index, items);
        }

        private void InitItems()
        {
            if (filters.Count > 0)
            {
                foreach (var item in filters)
                {
                    FilterItem filter = new FilterItem();
                    filter.sprite = item;
                    // order is the item's index when added, which ToIndex uses as the scroll
                    // target.
                    filter.order = Data.List.Count;
                    filter.List = this;
                    AddItem(filter);
                }
            }
        }

        public void AddItem(FilterItem item)
        {
            Data.InsertOneAtEnd(item);
        }

        public void RemoveItemsFrom(int index, int count)
        {
            Data.RemoveItems(index, count);
        }

        public void SetItems(IList<FilterItem> items)
        {
            Data.ResetItems(items);
        }

        void RetrieveDataAndUpdate(int count)
        {
            StartCoroutine(FetchMoreItemsFromDataSourceAndUpdate(count));
        }

        /// <summary>
        /// Waits half a second, then appends count entries that are all null.
        /// </summary>
        IEnumerator FetchMoreItemsFromDataSourceAndUpdate(int count)
        {
            yield return new WaitForSeconds(0.5f);

            var newItems = new FilterItem[count];

            OnDataRetrieved(newItems);
        }

        void OnDataRetrieved(FilterItem[] newItems)
        {
            Data.InsertItemsAtEnd(newItems);
        }
    }

    /// <summary>
    /// One list entry. It holds the sprite, its index in the list and the adapter it scrolls.
    /// </summary>
    public class FilterItem
    {
        public int order;
        public Sprite sprite;
        public FilterListAdapter List;

        public void ToIndex()
        {
            // Targets right of the centre use item pivot 0, all others use pivot 1; with no item at
            // the centre the target's own centre is used.
            List.ScrollTo(order, 0.5f, List.CenterItem == null ? 0.5f : order > List.CenterItem.ItemIndex ? 0 : 1);
        }
    }

    /// <summary>
    /// CollectViews reads the Image and Button from the item's root object.
    /// </summary>
    public class FilterItemView : BaseItemViewsHolder
    {
        public Image Image;
        public Button button;
        public override void CollectViews()
        {
            base.CollectViews();

            Image = root.GetComponent<Image>();
            button = root.GetComponent<Button>();
        }
    }
}
