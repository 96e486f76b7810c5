/*
 * Serializable data holder for one section: an id, a next string, a count and an item list.
 */
using System;
using System.Collections.Generic;

namespace Elronex.ZALVALIN.Core
{
	[Serializable]
	public class LibrarySection
	{
		public string id;
		
		public string next;

		public int countItem;
		
		/// <summary>
		/// Starts as an empty list, separate from countItem, which nothing here keeps in sync.
		/// </summary>
		public List<LibraryItemInfo> items = new List<LibraryItemInfo>();
	}
}
