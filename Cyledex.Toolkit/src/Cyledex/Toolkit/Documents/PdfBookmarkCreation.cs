using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Specifies how to create PDF bookmarks when publishing a PDF document.
    /// </summary>
    [ComVisible(true)]
    public enum PdfBookmarkCreation
    {
        /// <summary>
        /// Bookmarks are not created.
        /// </summary>
        None,

        /// <summary>
        /// Bookmarks are created from the document <see cref="Bookmark"/> entries.
        /// </summary>
        FromDocumentBookmarks,

        /// <summary>
        /// Bookmarks are created from the document paragraphs with non-zero <see cref="ParagraphFormat.OutlineLevel"/>.
        /// </summary>
        FromParagraphOutlines
    }
}
