/*
 * Binds one category model to a page: it shows the category name and pushes the model's item
 * containers into the page's nested BasicScrollView. Because the nested view may not be ready when
 * SetData runs, Update keeps re-applying until that view is initialized and holds items. A forced
 * refresh from GameController re-applies only when the event's category string matches this
 * page's.
 */
using Elronex.ZALVALIN.Core;
using Elronex.ZALVALIN.ScrollView.Grids;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CategoryItemModel 
{
    public string categories;
    public List<LibraryContainerItemParameters> CategoryLibraryItemContainer;
    public Color color;
    public Sprite sprite;
}
public class  CategoryItem : MonoBehaviour
{
    [SerializeField] CategoryItemModel info;
    public BasicScrollView list;
    [SerializeField] Text text;
    private void Awake()
    {
        GameController.instance.onForceApplyData += ForceUpdateData;
    }
    private void OnDestroy()
    {
        if (GameController.instance != null)
            GameController.instance.onForceApplyData -= ForceUpdateData;
    }
    private void ForceUpdateData(string categories)
    {
        if (categories == info.categories)
            ApplyData();
    }
    public void SetData(CategoryItemModel data)
    {
        info = data;
        text.text = info.categories;
        ApplyData();
    }
    private void ApplyData()
    {
        if (list != null && list.IsInitialized)
        {
            list.ForceUpdateList(info.CategoryLibraryItemContainer);
            list.CategoriesType = info.categories;
        }
    }
    /// <summary>
    /// ApplyData does nothing until the nested list reports IsInitialized, so this per-frame check
    /// covers a SetData call made before the list was ready.
    /// </summary>
    private void Update()
    {
        if (list != null && (!list.IsInitialized || list.LibraryItemContainer.Count < 1))
            ApplyData();
    }
}
