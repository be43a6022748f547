using System.Collections;

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>A collection of document objects owned by a document object.</summary>
    internal interface IDocumentObjectList : IList
    {
    }

    /// <summary>A collection of values (structs) held by a document object.</summary>
    internal interface IValueCollection : IList
    {
    }

    /// <summary>Where a content position sits relative to its story or element.</summary>
    public enum PositionAnchor
    {
        StartOfElement = 2,
        EndOfElement = 3,
    }

    /// <summary>
    /// A position in a document's content: at the start or end of a story or an element, plus an
    /// offset in characters.
    /// </summary>
    public class ContentPosition
    {
        internal ContentPosition(Story story, Element element, int offset, PositionAnchor anchor)
        {
            Story = story;
            Element = element;
            Offset = offset;
            Anchor = anchor;
        }

        public Story Story { get; private set; }
        public Element Element { get; private set; }
        public int Offset { get; private set; }
        public PositionAnchor Anchor { get; private set; }
    }

    /// <summary>The content between two positions.</summary>
    public class ContentRange
    {
        internal ContentRange(ContentPosition start, ContentPosition end)
        {
            Start = start;
            End = end;
        }

        public ContentPosition Start { get; private set; }
        public ContentPosition End { get; private set; }
    }

    /// <summary>The pass of field updating: before layout, or once the page count is known.</summary>
    internal enum FieldUpdatePhase
    {
        Content = 0,
        NumberOfPages = 1,
    }

    /// <summary>A page of a section, as header and footer fields see it.</summary>
    internal struct SectionPosition
    {
        private readonly int pageNumber;
        private readonly Section section;
        private readonly int sectionIndex;

        public SectionPosition(int pageNumber, Section section, int sectionIndex)
        {
            this.pageNumber = pageNumber;
            this.section = section;
            this.sectionIndex = sectionIndex;
        }

        public int GetPageNumber() { return pageNumber; }
        public Section GetSection() { return section; }
        public int GetSectionIndex() { return sectionIndex; }
    }
}

namespace Cyledex.Documents.ObjectModel.Fields
{
    /// <summary>Where a hyperlink field points: a web address, a file, or a page of the document.</summary>
    internal sealed class HyperlinkInfo
    {
        public string Url { get; private set; }
        public string FilePath { get; private set; }
        public int? PageIndex { get; private set; }

        internal void SetUrl(string url) { Url = url; }
        internal void SetTarget(string filePath) { FilePath = filePath; }
        internal void SetPageNumber(int pageIndex) { PageIndex = pageIndex; }
    }
}

namespace Cyledex.Documents.ObjectModel.Saving.FixedDocument
{
    /// <summary>Encoded image data to draw.</summary>
    internal sealed class ImageInfo
    {
        public ImageInfo(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; private set; }
    }
}
