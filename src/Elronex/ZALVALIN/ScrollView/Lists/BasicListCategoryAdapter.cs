/*
 * Drives a horizontal paged list of categories, where each page is a CategoryItem holding its own
 * vertical list, and keeps a companion strip (scrollbarListAdapter) on the same page. Each frame
 * Update finds the page nearest the center and compares it with last frame's. A change cross-fades
 * the header colour and sprite, then moves the strip: it jumps when the pages are more than one
 * apart and scrolls smoothly otherwise. The header height follows the scroll position of the
 * center page's inner list. The stealContol flag stops Update from resizing the header while
 * SizeHeaderToRotine animates it back to full size. AddCategories must fill Data before any of
 * this runs.
 */
using System.Collections;
using System.Collections.Generic;
using Elronex.ZALVALIN.Core;
using Elronex.ZALVALIN.ScrollView.Grids;
using Elronex.Core.Utilities;
using Com.TheFallenGames.OSA.Core;
using Com.TheFallenGames.OSA.CustomParams;
using Com.TheFallenGames.OSA.DataHelpers;
using Com.TheFallenGames.OSA.Util;
using UnityEngine;
using UnityEngine.UI;
namespace Elronex.ZALVALIN.ScrollView.Lists
{
    public class BasicListCategoryAdapter : OSA<BaseParamsWithPrefab, CategoryItemViewHolder>
    {
        [SerializeField] CategoryScrollbarListAdapter scrollbarListAdapter;
        [SerializeField] RectTransform header;
        [Header("Header View")]
        [SerializeField]
        Image mainHeader;
        [SerializeField]
        Image leftGradientHeader;
        [SerializeField]
        Image rightGradientHeader;
        [SerializeField]
        Image currentSprite;
        [SerializeField]
        Image oldSprite;
        [SerializeField]
        RectTransform  fullSizeHeaderImage;
        [SerializeField]
        RectTransform smallSizeHeaderImage;
        [SerializeField]
        Image blockImage;
        [SerializeField]
        float smoothDuration = 0.3f;
        [SerializeField]
        float blockSizeHeader = 100;
        [SerializeField]
        float alhpaBeginChangeColorOrSprite = 0.5f;
        [SerializeField]
        float headerTransitionTime = 0.15f;
        /// <summary>
        /// Header size at Start, taken as the fully expanded state; all shrinking is measured
        /// against its height.
        /// </summary>
        Vector2 startHeaderSizeDelta;
        public Vector2 StartHeaderSizeDelta => startHeaderSizeDelta;
        public bool priority;
        IEnumerator cellDisablePriorityRoutine;
        CategoryItemViewHolder centerItem;
        [SerializeField] double positionCenterItem;
        IEnumerator changeRoutine;
        /// <summary>
        /// True while SizeHeaderToRotine runs; Update skips its per-frame header sizing meanwhile.
        /// Reset in OnEnable.
        /// </summary>
        [SerializeField] bool stealContol;
        bool desyncItem = false;
        bool scrollbarAndCategoryItemDesync = false;
        public float durationScrollTo = 0.25f;
        /// <summary>
        /// The header baseline is captured before anything can shrink the header, and Data is
        /// assigned before base.Start and before the library is initialised.
        /// </summary>
        protected override void Start()
        {
            startHeaderSizeDelta = header.sizeDelta;
            Data = new SimpleDataHelper<CategoryItemModel>(this, true);
            base.Start();
            GameController.instance.InitListLibrary();
        }
        float percentSetSizeChangeHeader;
        public SimpleDataHelper<CategoryItemModel> Data { get; private set; }
        public int IndexCenterItem => centerItem.ItemIndex;

        private void OnEnable()
        {
            stealContol = false;
        }
        protected override void Update()
        {
            // With no categories, Data lookups and the center logic below would have nothing to
            // index, so the base update is skipped too.
            if (Data.Count < 1)
                return;
            base.Update();
            scrollbarListAdapter.SetDragEnable(!isScrolling());
            // Strip dragging is off while this list is dragged or moving; this if/else sets the
            // final value for the frame.
            if (IsDragging)
                scrollbarListAdapter.SetDragEnable(false);
            else scrollbarListAdapter.SetDragEnable(!isScrolling());
            // Compares last frame's center page with the current one. A change is acted on only
            // when the strip is not in its own priority window, so the strip is not pushed back
            // while it is the one leading.
            if (centerItem != null)
            {
                int previousIndexCenterItem = centerItem.ItemIndex;
                CategoryItemViewHolder newCenterItem = GetCenterItem(_VisibleItems);
                if (newCenterItem == null) { return; }
                int itemIndex = newCenterItem.ItemIndex;
                desyncItem = !(previousIndexCenterItem == itemIndex);
                if (desyncItem && !scrollbarListAdapter.priority)
                {
                    ChangeImageSprite(previousIndexCenterItem, itemIndex);
                    // Jump when more than one page apart. Example: previous 5, new 2 gives 5 > 3,
                    // so the strip jumps instantly. Previous 3, new 2 satisfies neither test, so
                    // it scrolls smoothly.
                    if (previousIndexCenterItem > itemIndex + 1 || previousIndexCenterItem < itemIndex - 1)//ПЕРЕРЁБ
                    {
                        ChangeItemsPosition();
                        scrollbarListAdapter.ScrollTo(itemIndex,0.5f,0.5f);
                    }
                    else
                    {
                        StartSmoothScrollTo(itemIndex);
                    }
                }

            }
            centerItem = GetCenterItem(_VisibleItems);
            // Before any page has reached the center there is no list to follow yet.
            if (centerItem == null) { return; }
            // The inner list's Position is used as the distance scrolled from its top and drives
            // the header height below.
            positionCenterItem = centerItem.item.list.Position;
            if (!isScrolling() && !stealContol)
            {
                float entirePath = (float)positionCenterItem;
                // Example with start height 400 and blockSizeHeader 100. At position 120 the
                // height is 280 and the percent is (400-280)/300 = 0.4. At position 350 the value
                // 50 falls under 100 and clamps to 100, giving percent 1.
                float currentHeaderSizeDelta = !(startHeaderSizeDelta.y - entirePath < blockSizeHeader) ? startHeaderSizeDelta.y - entirePath : blockSizeHeader;
                float percentChangeSizeHeader = (startHeaderSizeDelta.y - currentHeaderSizeDelta) / (startHeaderSizeDelta.y - blockSizeHeader);
                bool animateHeader = false;
                // A drop of more than half the range in one frame (for example 0.9 to 0.2 when the
                // new center page sits at its top) animates the header back to full size instead
                // of snapping. The stored percent updates either way.
                if (percentSetSizeChangeHeader - percentChangeSizeHeader > 0.5f)
                {
                    animateHeader = true;
                }
                percentSetSizeChangeHeader = percentChangeSizeHeader;
                if (!animateHeader)
                    SetSizeChangeHeader(percentChangeSizeHeader); //МЕНЯЕТ ШАПКУ
                else StartChangeSizeHeader();
            }
            // Records whether this list and the strip disagree on the center page.
            if (centerItem != null && scrollbarListAdapter.CenterItem != null)
            {
                int itemIndex = centerItem.ItemIndex;
                int scrollbarIndexCenterItem = scrollbarListAdapter.CenterItem.ItemIndex;
                scrollbarAndCategoryItemDesync = !(itemIndex == scrollbarIndexCenterItem);
            }
            
        }
        /// <summary>
        /// The priority window opens before the strip moves, so
        /// ReturnScrollingOrDraggingThisAndScrollbar reports busy for the whole slide. Other pages'
        /// inner lists are sent back to their top first.
        /// </summary>
        private void StartSmoothScrollTo(int index)
        {
            StartPriority();
            ChangeItemsPosition();
            scrollbarListAdapter.SmoothScrollTo(index, smoothDuration, 0.5f, 0.5f);
        }
        /// <summary>
        /// Zeroing the timer extends a running window instead of starting a second coroutine. A new
        /// coroutine starts only when the reference is null.
        /// </summary>
        private void StartPriority()
        {
            currentTimeDisableRoutine = 0;
            if (cellDisablePriorityRoutine == null)
            {
                cellDisablePriorityRoutine = DisablePriorityRoutine();
                StartCoroutine(cellDisablePriorityRoutine);
            }

        }
        float currentTimeDisableRoutine;
        /// <summary>
        /// Holds priority until smoothDuration + 0.3 s of frame time has passed since the last
        /// StartPriority. With the default 0.3 that is 0.6 s. The reference is cleared at the end
        /// so the next call can start a new run.
        /// </summary>
        IEnumerator DisablePriorityRoutine()
        {
            priority = true;
            var time = smoothDuration + 0.3f;
            while (currentTimeDisableRoutine < time)
            {
                currentTimeDisableRoutine += Time.deltaTime;
                yield return null;
            }
            priority = false;
            cellDisablePriorityRoutine = null;
        }
        /// <summary>
        /// True while either list moves, is dragged or is in a priority window, when more than one
        /// touch is down, or while this list's Snapper8 is snapping.
        /// </summary>
        public bool ReturnScrollingOrDraggingThisAndScrollbar()
        {
            return isScrolling() || scrollbarListAdapter.isScrolling() || IsDragging || scrollbarListAdapter.IsDragging || priority || scrollbarListAdapter.priority || Input.touchCount > 1 || GetComponent<Snapper8>().OnSnapProcess;
        }
        /// <summary>
        /// With isBasicScrollView set, the change applies only while the strip is not scrolling.
        /// Otherwise it always applies.
        /// </summary>
        public void SetDragEnable(bool enable, bool isBasicScrollView = false)
        {
            if (isBasicScrollView == false)
                Parameters.DragEnabled = enable;
            else if (!scrollbarListAdapter.isScrolling())
                Parameters.DragEnabled = enable;
        }

        /// <summary>
        /// Both indexes must be valid positions in Data. A running fade is stopped first so only
        /// one coroutine writes the header colours, and the new fade starts from whatever mid-fade
        /// colour is showing.
        /// </summary>
        public void ChangeImageSprite(int firstIndex, int secondIndex)
        {
            CategoryItemModel indexInfo = Data[firstIndex];
            CategoryItemModel endInfo = Data[secondIndex];
            if (changeRoutine != null)
            {
                StopCoroutine(changeRoutine);
                changeRoutine = null;
            }
            changeRoutine = ChangeColorOrSprite(indexInfo, endInfo);
            StartCoroutine(changeRoutine);

        }
        /// <summary>
        /// A percent of 0 gives the full header, and 1 collapses it to blockSizeHeader. The sprite
        /// moves from the full anchor to the small anchor, and the block overlay fades in from
        /// alpha 0 to 1. Unity's Lerp clamps t, so values outside 0..1 saturate.
        /// </summary>
        void SetSizeChangeHeader(float percent)
        {
            header.sizeDelta = Vector2.Lerp(startHeaderSizeDelta, new Vector2(startHeaderSizeDelta.x, blockSizeHeader), percent);
            currentSprite.rectTransform.sizeDelta = Vector2.Lerp(fullSizeHeaderImage.sizeDelta, smallSizeHeaderImage.sizeDelta, percent);
            currentSprite.rectTransform.position = Vector2.Lerp(fullSizeHeaderImage.position, smallSizeHeaderImage.position, percent);
            blockImage.color = new Color(blockImage.color.r,blockImage.color.g,blockImage.color.b,Mathf.Lerp(0, 1, percent));
        }
        /// <summary>
        /// Over smoothDuration, the header colours blend from their current value to the target
        /// category's colour. The block image keeps its alpha and changes only its RGB. The old
        /// sprite fades from alhpaBeginChangeColorOrSprite to 0 while the new one rises from 0 to
        /// that value, so a sprite peaks at that alpha, not at 1.
        /// </summary>
        IEnumerator ChangeColorOrSprite(CategoryItemModel infoAboutStart, CategoryItemModel infoAboutEnd)
        {
            float t = 0;
            Color beginColor = mainHeader.color;
            Color endColor = infoAboutEnd.color;
            oldSprite.sprite = currentSprite.sprite;
            currentSprite.sprite = infoAboutEnd.sprite;
            oldSprite.color = new Color(oldSprite.color.r, oldSprite.color.g, oldSprite.color.b, alhpaBeginChangeColorOrSprite);
            currentSprite.color = new Color(currentSprite.color.r, currentSprite.color.g, currentSprite.color.b, 0);
            Color beginOldSpriteColor = oldSprite.color;
            Color beginCurrentSpriteColor = currentSprite.color;
            float time = smoothDuration;
            while (t < time)
            {
                t += Time.deltaTime;
                float percent = t / time;
                Color mergeColor = Color.Lerp(beginColor, endColor, percent);
                mainHeader.color = mergeColor;
                leftGradientHeader.color = mergeColor;
                rightGradientHeader.color = mergeColor;
                blockImage.color = new Color(mergeColor.r,mergeColor.g,mergeColor.b,blockImage.color.a);
                
                oldSprite.color = new Color(beginOldSpriteColor.r, beginOldSpriteColor.g, beginOldSpriteColor.b, alhpaBeginChangeColorOrSprite * (1-percent));
                currentSprite.color = new Color(beginCurrentSpriteColor.r, beginCurrentSpriteColor.g, beginCurrentSpriteColor.b, alhpaBeginChangeColorOrSprite * percent);
                yield return null;
            }
           
            // The last loop frame can overshoot percent 1, so the exact end alphas are set here.
            oldSprite.color = new Color(beginOldSpriteColor.r, beginOldSpriteColor.g, beginOldSpriteColor.b, 0);
            currentSprite.color = new Color(beginCurrentSpriteColor.r, beginCurrentSpriteColor.g, beginCurrentSpriteColor.b, alhpaBeginChangeColorOrSprite );
            changeRoutine = null;

        }
        /// <summary>
        /// Shows category 0 at once without a fade; Data must hold at least one entry.
        /// </summary>
        void InitMainViewCategorySpriteAndColor()
        {
            oldSprite.sprite = currentSprite.sprite;
            currentSprite.sprite = Data[0].sprite;
            Color tempOldsprite = oldSprite.color;
            Color tempCurrentSprite = currentSprite.color;
            Color tempColor = Data[0].color;
            mainHeader.color = tempColor;
            leftGradientHeader.color = tempColor;
            rightGradientHeader.color = tempColor;
            blockImage.color = new Color(tempColor.r, tempColor.g, tempColor.b, blockImage.color.a);
            oldSprite.color = new Color(tempOldsprite.r, tempOldsprite.g, tempOldsprite.b, 0);
            currentSprite.color = new Color(tempCurrentSprite.r, tempCurrentSprite.g, tempCurrentSprite.b, alhpaBeginChangeColorOrSprite);
        }
        /// <summary>
        /// The guard keeps two restore animations from running together.
        /// </summary>
        public void StartChangeSizeHeader()
        {
            if (!stealContol)
                StartCoroutine(SizeHeaderToRotine());
        }
        /// <summary>
        /// Animates the header from its current size back to full size over headerTransitionTime.
        /// The sprite returns to the full anchor and the block overlay fades to alpha 0. Only the
        /// header size is snapped to its exact end value afterwards.
        /// </summary>
        IEnumerator SizeHeaderToRotine()
        {
            stealContol = true;
            float t = 0;
            float time = headerTransitionTime;
            Vector2 beginSizeDelta = header.sizeDelta;
            Vector2 beginSizeDeltaCurrent = currentSprite.rectTransform.sizeDelta;
            Vector2 beginPositionCurrentSprite = currentSprite.rectTransform.position;
            Color tempBlockImage = blockImage.color;
            float beginAlpha = tempBlockImage.a;
            while (t < time)
            {
                t += Time.deltaTime;
                float percent = t / time;
                header.sizeDelta = Vector2.Lerp(beginSizeDelta, startHeaderSizeDelta, percent);
                currentSprite.rectTransform.sizeDelta = Vector2.Lerp(beginSizeDeltaCurrent, fullSizeHeaderImage.sizeDelta, percent);
                currentSprite.rectTransform.position = Vector2.Lerp(beginPositionCurrentSprite, fullSizeHeaderImage.position, percent);
                blockImage.color = new Color(blockImage.color.r, blockImage.color.g, blockImage.color.b, Mathf.Lerp(beginAlpha, 0, percent));
                yield return null;
            }
            header.sizeDelta = startHeaderSizeDelta;
            stealContol = false;
        }

        /// <summary>
        /// Only runs its cleanup after the base adapter has initialised.
        /// </summary>
        private void OnDisable()
        {
            // Clearing both priority and the routine reference lets StartPriority start again
            // after re-enabling; a routine halted early would leave them set. The strip's priority
            // is cleared too, since its timer stops with it.
            if (IsInitialized)
            {
                priority = false;
                scrollbarListAdapter.priority = false;
                if (cellDisablePriorityRoutine != null)
                {
                    StopCoroutine(cellDisablePriorityRoutine);
                    cellDisablePriorityRoutine = null;
                }
            }
        }

        /// <summary>
        /// Returns the first visible holder whose local x lies within half the prefab width of the
        /// center. With a width of 1080 that is x in [-540, 540]. Returns null when no holder is in
        /// that band.
        /// </summary>
        public CategoryItemViewHolder GetCenterItem(List<CategoryItemViewHolder> list)
        {
            CategoryItemViewHolder result = null;
            foreach (var obj in list)
                if (obj.root.localPosition.x >= -Parameters.itemPrefab.rect.width / 2 && obj.root.localPosition.x <= Parameters.itemPrefab.rect.width / 2)
                {
                    result = obj;
                    break;
                }
            return result;
        }
        /// <summary>
        /// Uses the same band as GetCenterItem. The answer depends only on the first holder found
        /// there, and is false when none is.
        /// </summary>
        public bool IsCenterItem(CategoryItemViewHolder currentItem)
        {
            var itemsVisible = _VisibleItems;
            foreach (var item in itemsVisible)
            {
                if (item.root.localPosition.x >= -Parameters.itemPrefab.rect.width / 2 && item.root.localPosition.x <= Parameters.itemPrefab.rect.width / 2)
                {
                    return currentItem == item;
                }
            }
            return false;
        }
        public bool IsCenterItem(BasicScrollView sublist)
        {
            var itemsVisible = _VisibleItems;
            foreach (var item in itemsVisible)
            {
                if (item.root.localPosition.x >= -Parameters.itemPrefab.rect.width / 2 && item.root.localPosition.x <= Parameters.itemPrefab.rect.width / 2)
                {
                    return sublist == item.item.list;
                }
            }
            return false;
        }
        /// <summary>
        /// Counts as scrolling only when velocity is outside the tolerance of 50 around zero and no
        /// snap is running, so motion from snapping does not count.
        /// </summary>
        public bool isScrolling()
        {
            return !(Utility.Approximate(Velocity, Vector2.zero, 50)) && !(GetComponent<Snapper8>().OnSnapProcess);
        }
        protected override CategoryItemViewHolder CreateViewsHolder(int itemIndex)
        {
            var instance = new CategoryItemViewHolder();
            instance.Init(_Params.itemPrefab, itemIndex, isInitCall: true, updateViewsHolderImmediately: true);
            return instance;
        }
        public void ForceUpdateList()
        {
            Data.NotifyListChangedExternally();
        }
        /// <summary>
        /// Measured against the first visible holder's itemIndexInView. Example: with 2 showing,
        /// target 5 passes 3 &lt; 5 and jumps instantly, while target 3 scrolls smoothly over
        /// durationScrollTo.
        /// </summary>
        public void ScrollToPage(int index)
        {
            if(_VisibleItems[0].itemIndexInView + 1 < index || _VisibleItems[0].itemIndexInView - 1 > index)
            {
                ScrollTo(index, 0.5f, 0.5f);
            }
            else SmoothScrollTo(index, durationScrollTo, 0.5f, 0.5f);
        }
        /// <summary>
        /// Moves both this list and the strip. Returns how long the caller should wait: 0 for an
        /// instant jump, when already on the target or with no page, otherwise durationScrollTo.
        /// </summary>
        public float ScrollToPageTime(int index)
        {
            if (_VisibleItems.Count == 0) return 0;
            if (_VisibleItems[0].itemIndexInView + 1 < index || _VisibleItems[0].itemIndexInView - 1 > index)
            {
                ScrollTo(index, 0.5f, 0.5f);
                scrollbarListAdapter.ScrollTo(index, 0.5f, 0.5f);
                return 0;
            }
            else
            {
                SmoothScrollTo(index, durationScrollTo, 0.5f, 0.5f);
                scrollbarListAdapter.SmoothScrollTo(index, durationScrollTo, 0.5f, 0.5f);
                // Returns no wait when the target is already the first visible item.
                if (index != _VisibleItems[0].ItemIndex)
                    return durationScrollTo;
                else return 0;
            }
        }
        /// <summary>
        /// Returns the wait time, or 0 when the list is already at its start or has no page.
        /// </summary>
        public float ScrollItemToUp()
        {
            if (_VisibleItems.Count == 0) return 0;
            if (_VisibleItems[0].item.list.GetNormalizedPosition() != 0)
            {
                centerItem.item.list.SmoothScrollTo(0, durationScrollTo, 0.5f,0.5f);
                return durationScrollTo;
            }
            else return 0;
        }
        /// <summary>
        /// Each new or recycled holder receives the model at its index, and CategoryItem.SetData
        /// forwards it to the nested list.
        /// </summary>
        protected override void UpdateViewsHolder(CategoryItemViewHolder newOrRecycled)
        {
            CategoryItemModel model = Data[newOrRecycled.ItemIndex];
            newOrRecycled.item.SetData(model);
        }
        /// <summary>
        /// Sends every child page's inner list to position 0, skipping lists that are still
        /// fetching.
        /// </summary>
        public void ChangeItemsPosition()
        {
            var allItems = GetComponentsInChildren<CategoryItem>();

            for (int i = 0; i < allItems.Length; i++)
            {
                if (!allItems[i].list.Fetching)
                    allItems[i].list.ScrollTo(0, 0.5f, 0.5f);
            }
        }
        /// <summary>
        /// Replaces all categories and notifies the adapter. The discrete scrollbar gets a function
        /// that reads Data.List live, and the strip is initialised from the same list. The header
        /// is then set from category 0, so the list must not be empty.
        /// </summary>
        public void AddCategories(List<CategoryItemModel> list)
        {
            Data.List.Clear();
            Data.List.AddRange(list);
            Data.NotifyListChangedExternally();
            Parameters.scrollbar.GetComponent<DiscreteScrollbar>().getItemsCountFunc = new System.Func<List<CategoryItemModel>>(() => Data.List);
            scrollbarListAdapter.InitItems(Data.List);
            InitMainViewCategorySpriteAndColor();
        }
        /// <summary>
        /// Appends to the matching model's container list without notifying the adapter. An unknown
        /// id does nothing.
        /// </summary>
        public void AddItemsAt(string idCategory, List<LibraryContainerItemParameters> items)
        {
            int index = GetIndexByInd(idCategory);
            if (index != int.MaxValue)
                Data.List[index].CategoryLibraryItemContainer.AddRange(items);
        }
        /// <summary>
        /// Returns the first match, so duplicates resolve to the lowest index. int.MaxValue means
        /// no match.
        /// </summary>
        public int GetIndexByInd(string id)
        {
            for (int i = 0; i < Data.Count; i++)
            {
                if (Data[i].categories == id)
                {
                    return i;
                }
            }
            return int.MaxValue;
        }
        public void RemoveItemsFrom(int index, int count)
        {
            Data.RemoveItems(index, count, false);
        }
        public void ClearCategoryItems()
        {

        }
        public void SetItems(IList<CategoryItemModel> items)
        {
            Data.ResetItems(items);
        }
        private void RetrieveDataAndUpdate(int count)
        {
            StartCoroutine(FetchMoreItemsFromDataSourceAndUpdate(count));
        }
        /// <summary>
        /// After half a second, appends count entries at the end; each element of the new array is
        /// null.
        /// </summary>
        IEnumerator FetchMoreItemsFromDataSourceAndUpdate(int count)
        {
            yield return new WaitForSeconds(.5f);
            var newItems = new CategoryItemModel[count];
            OnDataRetrieved(newItems);
        }
        void OnDataRetrieved(CategoryItemModel[] newItems)
        {
            Data.InsertItemsAtEnd(newItems);
        }
    }
}
