/*
 * Serializable per-item record pairing a LibraryItemInfo with its name, creation and royal flags,
 * and a free-form status string.
 */
using UnityEngine;
using UnityEngine.UI;
using Elronex.ZALVALIN.Core;

namespace Elronex.ZALVALIN.Core
{
    [System.Serializable]
    public class LibraryContainerItemParameters
    {
        public bool OnCreateButton;
        public string ItemName;
        public LibraryItemInfo ItemInfo;
        public bool isItemCreated;
        public bool royalItem;
        public string ItemStatus;
    }
}
