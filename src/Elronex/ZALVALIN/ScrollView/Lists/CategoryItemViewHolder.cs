using Elronex.ZALVALIN.ScrollView.Grids;
using Com.TheFallenGames.OSA.Core;

namespace Elronex.ZALVALIN.ScrollView.Lists
{
    /// <summary>
    /// This class keeps references to a cell's views and holds the data model
    /// </summary>
    public class CategoryItemViewHolder : BaseItemViewsHolder
    {

        public CategoryItem item;

        // Retrieving the views from the UI and save them in local vars

        public override void CollectViews()
        {
            base.CollectViews();

            // The CategoryItem must sit on the prefab root; without it, item stays null.
            item = root.GetComponent<CategoryItem>();
        }
    }
}
