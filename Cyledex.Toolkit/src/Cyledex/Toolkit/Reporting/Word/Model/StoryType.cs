using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Word.Model
{
    /// <summary>
    /// Specifies the type of a story, which is represented by the <see cref="Section"/> object.
    /// </summary>
    [ComVisible(true)]
    public enum StoryType
    {
        /// <summary>
        /// Specifies the main section in the body of the document.
        /// </summary>
        Body = 0,

        /// <summary>
        /// Specifies a section of a text box.
        /// </summary>
        TextBox,

        /// <summary>
        /// Specifies the primary header.
        /// </summary>
        HeaderDefault,

        /// <summary>
        /// Specifies the first page header.
        /// </summary>
        HeaderFirstPage,

        /// <summary>
        /// Specifies the even page header for even pages. 
        /// </summary>
        HeaderEvenPages,

        /// <summary>
        /// Specifies the primary footer.
        /// </summary>
        FooterDefault,

        /// <summary>
        /// Specifies the first page footer.
        /// </summary>
        FooterFirstPage,

        /// <summary>
        /// Specifies the even page footer for even pages. 
        /// </summary>
        FooterEvenPages,

        /// <summary>
        /// Specifies a document endnote square.
        /// </summary>
        Endnote,

        /// <summary>
        /// Specifies a document footnote square.
        /// </summary>
        Footnote,

        /// <summary>
        /// Specifies a document comment square.
        /// </summary>
        Comment
    }
}
