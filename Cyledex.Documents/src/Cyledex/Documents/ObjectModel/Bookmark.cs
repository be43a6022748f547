/*
 * Pairs a BookmarkStart with its matching BookmarkEnd and exposes the span between them.
 * Construction takes the start element, searches forward through its siblings for an end with the
 * same name, and throws if none is found. Both range properties build a new ContentRange on every
 * access. BookmarkRange includes the two marker elements, while ContentRange covers only what lies
 * between them.
 */
using Cyledex.Documents.ObjectModel.Properties;
using System;
using System.Drawing.Imaging;

namespace Cyledex.Documents.ObjectModel
{
    /// <exclude />
    [System.Runtime.InteropServices.ComVisible(true)]
    public class Bookmark
    {
        #region property values
        private string _name;
        private BookmarkStart _start;
        private BookmarkEnd _end;
        private Range _adapter;
        #endregion

        internal Bookmark(BookmarkStart start)
        {
            SetProperties(start);
        }

        #region public properties

        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Changes only the cached name; the Name values of the Start and End elements are left as
        /// they are.
        /// </summary>
        internal void SetName(string name)
        {
            _name = name;
        }

        /// <summary>Gets the bookmark start element.</summary>
        public BookmarkStart Start
        {
            get { return _start; }
        }

        /// <summary>Gets the bookmark end element.</summary>
        public BookmarkEnd End
        {
            get { return _end; }
        }

        internal Range GetElementSpan()
        {
            return _adapter;
        }

        /// <summary>Gets the range of the bookmark.</summary>
        public ContentRange BookmarkRange
        {
            // Runs from the start of the start marker to the end of the end marker, so the markers
            // are included.
            get { return new ContentRange(new ContentPosition(null, _start, 0, PositionAnchor.StartOfElement), new ContentPosition(null, _end, 0, PositionAnchor.EndOfElement)); }
        }

        /// <summary>Gets the range inside the bookmark.</summary>
        public ContentRange ContentRange
        {
            // Runs from the end of the start marker to the start of the end marker, so the markers
            // are excluded.
            get { return new ContentRange(new ContentPosition(null, _start, 0, PositionAnchor.EndOfElement), new ContentPosition(null, _end, 0, PositionAnchor.StartOfElement)); }
        }

        #endregion

        private void SetProperties(BookmarkStart start)
        {
            _start = start;
            _name = _start.Name;
            // The name is taken from the start element before the search, because FindEnd matches
            // on that name.
            if (!_start.FindEnd(out _end))
            {
                throw new Exception(Localizer.NoMatchingBookmarkEndFound);                
            }
            // Built only after both ends are known, and returned by GetElementSpan.
            _adapter=new Range(_start,_end,true);
        }

        private void SetProperties(BookmarkEnd end)
        {
            _end = end;
            _name = _end.Name;
            if (!_end.FindStart(out _start))
            {
                throw new Exception(Localizer.NoMatchingBookmarkStartFound);                
            }
            _adapter=new Range(_start, _end, true);
        }
    }
}
