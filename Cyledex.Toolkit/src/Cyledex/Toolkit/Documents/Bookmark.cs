using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Marks where a named bookmark starts; its <see cref="BookmarkEnd"/> marks where it ends.
    /// </summary>
    [ComVisible(true)]
    public class BookmarkStart : Element
    {
        private static readonly PropertyKey<string> NameKey = new PropertyKey<string>("Name");

        public BookmarkStart()
        {
        }

        public BookmarkStart(string name)
        {
            Name = name;
        }

        public string Name
        {
            get { return GetValue(NameKey); }
            set { SetValue(NameKey, value); }
        }

        /// <summary>
        /// The end marker with the same name, or null.
        /// </summary>
        public BookmarkEnd GetEnd()
        {
            return (BookmarkEnd)FindNext(x => x is BookmarkEnd end && end.Name == Name);
        }

        /// <summary>
        /// True when the bookmark has its end marker.
        /// </summary>
        internal bool IsRangeEnd(out BookmarkEnd end)
        {
            end = GetEnd();
            return end != null;
        }
    }

    /// <summary>
    /// Marks where a named bookmark ends.
    /// </summary>
    [ComVisible(true)]
    public class BookmarkEnd : Element
    {
        private static readonly PropertyKey<string> NameKey = new PropertyKey<string>("Name");

        public BookmarkEnd()
        {
        }

        public BookmarkEnd(string name)
        {
            Name = name;
        }

        public string Name
        {
            get { return GetValue(NameKey); }
            set { SetValue(NameKey, value); }
        }

        /// <summary>
        /// True when the bookmark has its start marker.
        /// </summary>
        internal bool IsRangeStart(out BookmarkStart start)
        {
            start = (BookmarkStart)FindPrevious(x => x is BookmarkStart s && s.Name == Name);
            return start != null;
        }
    }

    /// <summary>
    /// A named bookmark, seen through its start marker.
    /// </summary>
    [ComVisible(true)]
    public sealed class Bookmark
    {
        internal Bookmark(BookmarkStart start)
        {
            Start = start;
        }

        public BookmarkStart Start { get; }

        public string Name => Start.Name;

        public BookmarkEnd End => Start.GetEnd();

        /// <summary>
        /// The content between the start and the end of the bookmark.
        /// </summary>
        internal ElementRange GetContent() => new ElementRange(Start, End, true);
    }
}
