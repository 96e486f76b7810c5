/*
 * Holds a list of LibraryItemInfo entries; the list is null until assigned.
 */
using System.Collections.Generic;
using Elronex.ZALVALIN.Core;

namespace Elronex.ZALVALIN.Core
{
    public class LibraryItemsInfo
    {
        public List<LibraryItemInfo> items;
    }
}
