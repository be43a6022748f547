/*
 * Marks where a named bookmark ends. FindStart locates the matching start among the previous
 * siblings by exact name comparison.
 */
using System;
using System.Drawing.Imaging;

namespace Cyledex.Documents.ObjectModel
{
	/// <exclude />
	[System.Runtime.InteropServices.ComVisible(true)]
    public class BookmarkEnd:Element
	{
		internal static readonly PropertyKey<string> NameSlot = CreateProperty<BookmarkEnd, string>(p => p.Name);

		internal BookmarkEnd()
		{
		}

		public BookmarkEnd(string name)
		{
			// An empty name is rejected as well as null, both with ArgumentNullException.
			if (string.IsNullOrEmpty(name))
				throw new ArgumentNullException("name");
			Name=name;
		}

		public string Name
		{
			get { return GetValue(NameSlot); }
			set { SetValue(NameSlot, value); }
		}

		internal bool FindStart(out BookmarkStart bookmarkStart)
		{
			// Only earlier siblings are searched, so a start that sits after this end, or at
			// another nesting level, is not found.
			bookmarkStart = (BookmarkStart)GetPreviousSibling(e => e is BookmarkStart && ((BookmarkStart) e).Name.Equals(Name));
			return bookmarkStart!=null;
		}

	}
}
