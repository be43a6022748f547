/*
 * Marks where a named bookmark begins. FindEnd searches the following siblings for a BookmarkEnd
 * whose name equals this one; Bookmark relies on that search and throws when it fails.
 */
using System;
using System.Drawing.Imaging;

namespace Cyledex.Documents.ObjectModel
{
    /// <exclude />
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BookmarkStart : Element
    {
        internal static readonly PropertyKey<string> NameSlot = CreateProperty<BookmarkStart, string>(p => p.Name);

        internal BookmarkStart()
        {
        }

        public BookmarkStart(string name)
        {
            // Both null and empty names throw ArgumentNullException, but the public Name setter
            // does not check its value.
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            Name = name;
        }

        public string Name
        {
            get { return GetValue(NameSlot); }
            set { SetValue(NameSlot, value); }
        }
        
        internal bool FindEnd(out BookmarkEnd bookmarkEnd)
        {
            // The comparison uses string.Equals, so names must match exactly, case included.
            bookmarkEnd = (BookmarkEnd)GetNextSibling(e => e is BookmarkEnd && ((BookmarkEnd)e).Name.Equals(Name));
            return bookmarkEnd != null;
        }
    }
}
