using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Options shared by the fixed-page outputs (images, printing).
    /// </summary>
    public abstract class FixedDocumentSaveOptions : SaveOptions
    {
        /// <summary>
        /// Gets or sets how trailing content is trimmed before the pages are produced (set by
        /// printing through EMF; nothing reads it: the page layout does not trim).
        /// </summary>
        public DocumentTrimmingMode DocumentTrimmingMode { get; set; }
    }

    /// <summary>
    /// The pages rendered by <see cref="Document.SaveAsImage"/>, in page order.
    /// </summary>
    public class SaveAsImageResult
    {
        private readonly List<PageImage> pages = new List<PageImage>();

        public ReadOnlyCollection<PageImage> Pages
        {
            get { return pages.AsReadOnly(); }
        }

        internal void AddPage(PageImage page)
        {
            pages.Add(page);
        }
    }

    /// <summary>
    /// One rendered page: its encoded image and where it stands in the document.
    /// </summary>
    public class PageImage
    {
        internal PageImage(int pageIndex, int relatedSectionPageIndex, Section relatedDocumentSection, byte[] data)
        {
            PageIndex = pageIndex;
            RelatedSectionPageIndex = relatedSectionPageIndex;
            RelatedDocumentSection = relatedDocumentSection;
            Data = data;
        }

        public int PageIndex { get; private set; }

        public int RelatedSectionPageIndex { get; private set; }

        public Section RelatedDocumentSection { get; private set; }

        public byte[] Data { get; private set; }
    }

    /// <summary>
    /// Which pages of a document are printed or rendered.
    /// </summary>
    public class PrintPageSelection
    {
        private PrintPageSelection()
        {
        }

        public static PrintPageSelection AllPages()
        {
            return new PrintPageSelection();
        }

        /// <summary>
        /// One flag per page saying whether it is output; null when every page is.
        /// </summary>
        internal bool[] GetEnabledPageFlags(Document document, int pageCount)
        {
            return null;
        }
    }
}
