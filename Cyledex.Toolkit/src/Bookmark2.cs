/*
 * Records a named location in a Document2 whose label and anchor are either set directly or cut
 * lazily from the document text by start and length. A bookmark may belong to a Section2, whose
 * bookmark list is used both to register it and to number bookmarks sharing a label. Changes to
 * the label or anchor call Invalidate on that section, and labels are always compared and shown in
 * lower case.
 */
using System;

internal sealed class Bookmark2 : IComparable
{
    private int ordinal;
    internal int Page;
    internal string label;
    internal int LabelLength;
    internal int LabelStart;
    internal Document2 Document;
    internal Section2 Section;
    internal int Line;
    internal string anchor;
    internal int AnchorLength;
    internal int AnchorStart;
    private BookmarkKind kind = BookmarkKind.Standard;

        internal Bookmark2(Document2 document)
        {
            Document = document;
        }

        public int GetOrdinal()
        {
            return ordinal;
        }

        internal void SetOrdinal(int value)
        {
            ordinal = value;
        }

        public int GetPage()
        {
            return Page;
        }

        /// <summary>
        /// Reads the label from Document.Text the first time it is null and caches it; the returned
        /// copy is lower-cased on each call, so comparisons and indexing ignore case.
        /// </summary>
        public string GetLabel()
        {
            if (label == null)
            {
                label = Document.Text.Substring(LabelStart, LabelLength);
            }
            return label.ToLower();
        }

        public void SetLabel(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("FieldName");
            }
            label = value;
            if (Section != null)
                Section.Invalidate();
        }

        /// <summary>
        /// Returns the stored value without lower-casing or loading, so it is null until GetLabel
        /// or SetLabel has run.
        /// </summary>
        public string GetRawLabel()
        {
            return label;
        }

        public Document2 GetDocument()
        {
            return Document;
        }

        public Section2 GetSection()
        {
            return Section;
        }

        public BookmarkKind GetKind()
        {
            return kind;
        }

        public void SetKind(BookmarkKind value)
        {
            kind = value;
        }

        public int GetLine()
        {
            return Line;
        }

        public string GetAnchor()
        {
            if (anchor == null)
            {
                anchor = Document.Text.Substring(AnchorStart, AnchorLength);
            }
            return anchor;
        }

        public void SetAnchor(string value)
        {
            anchor = value;
            if (Section != null)
                Section.Invalidate();
        }

        internal string GetEscapedLabel()
        {
            return Document2.EscapeName(GetLabel());
        }

        internal string GetAnchorName()
        {
            return GetAnchor();
        }

        /// <summary>
        /// Without a section the result is "::" plus the plain label; otherwise it is the section
        /// name, "::" and the indexed label.
        /// </summary>
        public string GetDisplayName()
        {
            return (GetSection() == null ? "::" : GetSection().GetName() + "::") + GetIndexedLabel();
        }

        public int CompareTo(Object obj)
        {
            Bookmark2 typedObj = obj as Bookmark2;
            if (typedObj == null)
            {
                throw new ArgumentException("Cannot compare FieldInfo to ");
            }

            return GetLabel().CompareTo(typedObj.GetLabel());
        }

        /// <summary>
        /// Only the label and anchor are copied; section, page, line, kind and ordinal keep their
        /// defaults.
        /// </summary>
        public Bookmark2 Clone()
        {
            Bookmark2 result = new Bookmark2(Document);
            result.SetLabel(GetLabel());
            result.SetAnchor(GetAnchor());
            return result;
        }

        /// <summary>
        /// Needs Section to be set first.
        /// </summary>
        public void Register()
        {
            Section.GetBookmarks().Add(this);
        }

        private string GetIndexedLabel()
        {
            if (GetSection() == null)
            {
                return GetLabel();
            }
            // pos starts at 1 and counts earlier bookmarks with the same label, so in a list [a,
            // b, a] the second a gets "a[2]"; if this bookmark is absent, every match is counted.
            int pos = 1;
            foreach (Bookmark2 fi in GetSection().GetBookmarks())
            {
                if (fi.GetLabel() == GetLabel())
                {
                    if (fi == this)
                    {
                        break;
                    }
                    pos++;
                }
            }
            return "" + GetLabel() + "[" + pos.ToString() + "]";
        }
    }
