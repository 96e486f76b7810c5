using System;
using System.Collections.Generic;
using Elronex.ZALVALIN.Core;
using Com.TheFallenGames.OSA.Core;
using Com.TheFallenGames.OSA.CustomParams;
using Com.TheFallenGames.OSA.DataHelpers;
using UnityEngine;

namespace Elronex.ZALVALIN.ScrollView.Grids
{
    /// <summary>
    /// Keeps a cell's LibraryItem.
    /// </summary>
    public class LibraryItemViewHolder : BaseItemViewsHolder
    {
        public LibraryItem item;

        public override void CollectViews()
        {
            base.CollectViews();
            item = root.GetComponent<LibraryItem>();
        }
    }

    /// <summary>
    /// A grid of pictures (a category page, my works or my creations). A category page fetches its
    /// category's next page when fewer than preFetchedItemsCount items lie past the last visible one.
    /// </summary>
    public class BasicScrollView : OSA<BaseParamsWithPrefab, LibraryItemViewHolder>
    {
        [SerializeField] private int preFetchedItemsCount = 2;
        /// <summary>
        /// Set while a next page is asked for; cleared when items arrive or by GameController.onFetching.
        /// </summary>
        public bool Fetching;

        private SimpleDataHelper<LibraryContainerItemParameters> libraryItemContainer;

        /// <summary>
        /// The category id of a category page; empty for my works and my creations.
        /// </summary>
        public string CategoriesType { get; set; }

        /// <summary>
        /// Made on first use, so lists can be filled before the adapter has started.
        /// </summary>
        public SimpleDataHelper<LibraryContainerItemParameters> LibraryItemContainer
        {
            get
            {
                if (libraryItemContainer == null)
                    libraryItemContainer = new SimpleDataHelper<LibraryContainerItemParameters>(this);
                return libraryItemContainer;
            }
        }

        /// <summary>
        /// How far the list is scrolled from its start, in pixels.
        /// </summary>
        public double Position
        {
            get { return GetNormalizedPosition() * Math.Max(0, GetContentSize() - GetViewportSize()); }
        }

        protected override void Start()
        {
            base.Start();
            GameController.instance.onFetching += SetFetching;
        }

        private void OnDestroy()
        {
            if (GameController.instance != null)
                GameController.instance.onFetching -= SetFetching;
        }

        private void SetFetching(bool fetching)
        {
            Fetching = fetching;
        }

        protected override void Update()
        {
            base.Update();
            if (Fetching || string.IsNullOrEmpty(CategoriesType) || _VisibleItemsCount == 0)
                return;
            int lastVisible = _VisibleItems[_VisibleItemsCount - 1].ItemIndex;
            if (LibraryItemContainer.Count - (lastVisible + 1) < preFetchedItemsCount)
            {
                Fetching = true;
                GameController.instance.StartCoroutine(GameController.instance.AddNextItem(CategoriesType));
            }
        }

        protected override LibraryItemViewHolder CreateViewsHolder(int itemIndex)
        {
            var instance = new LibraryItemViewHolder();
            instance.Init(_Params.itemPrefab, itemIndex, isInitCall: true, updateViewsHolderImmediately: true);
            return instance;
        }

        protected override void UpdateViewsHolder(LibraryItemViewHolder newOrRecycled)
        {
            newOrRecycled.item.SetData(LibraryItemContainer[newOrRecycled.ItemIndex]);
        }

        /// <summary>
        /// Shows the given items (a copy of the list); the scroll position is kept.
        /// </summary>
        public void ForceUpdateList(List<LibraryContainerItemParameters> list)
        {
            Fetching = false;
            LibraryItemContainer.ResetItems(list);
        }

        public void AddItem(LibraryContainerItemParameters item)
        {
            LibraryItemContainer.InsertOneAtEnd(item);
        }

        public void AddItems(List<LibraryContainerItemParameters> items)
        {
            LibraryItemContainer.InsertItemsAtEnd(items);
        }

        /// <summary>
        /// The last of the given items ends up first, so a list kept oldest first shows newest first.
        /// </summary>
        public void AddItemsToTop(List<LibraryContainerItemParameters> items)
        {
            var reversed = new List<LibraryContainerItemParameters>(items);
            reversed.Reverse();
            LibraryItemContainer.InsertItems(0, reversed);
        }

        public void RemoveItem(LibraryContainerItemParameters item)
        {
            LibraryItemContainer.RemoveItems(LibraryItemContainer.List.IndexOf(item), 1);
        }

        public void MoveItemToNewIndex(LibraryContainerItemParameters item, int newIndex)
        {
            RemoveItem(item);
            LibraryItemContainer.InsertItems(newIndex, new[] { item });
        }
    }
}
