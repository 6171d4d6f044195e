using System;

namespace CodeKeeper.NET
{
	/// <summary>
	/// The tag of a row in the bookmark list: the item it opens and its own row id.
	/// </summary>
	public class BookmarkItem
	{
		private int iItemID;
		private int iBookmarkID;

		public BookmarkItem(int iItemID, int iBookmarkID)
		{
			this.iItemID = iItemID;
			this.iBookmarkID = iBookmarkID;
		}

		public int ItemID
		{
			get
			{
				return iItemID;
			}
		}

		public int BookmarkID
		{
			get
			{
				return iBookmarkID;
			}
		}
	}
}
