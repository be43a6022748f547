using Cyledex.Pdf.Internal;
using Cyledex.Pdf.Drawing;

namespace Cyledex.Pdf.Pdf.Annotations
{
    /// <summary>
    /// Specifies enumeration of possible icons for Pdf text annotations
    /// </summary>
    internal enum PdfTextAnnotationIcon
    {
        /// <summary>
        /// Specifies no icon is used.
        /// </summary>
        NoIcon,
        /// <summary>
        /// Specifies comment icon.
        /// </summary>
        Comment,
        /// <summary>
        /// Specifies help icon.
        /// </summary>
        Help,
        /// <summary>
        /// Specifies insert icon.
        /// </summary>
        Insert,
        /// <summary>
        /// Specifies key icon.
        /// </summary>
        Key,
        /// <summary>
        /// Specifies new paragraph icon.
        /// </summary>
        NewParagraph,
        /// <summary>
        /// Specifies note icon.
        /// </summary>
        Note,
        /// <summary>
        /// Specifies paragraph icon.
        /// </summary>
        Paragraph,
    }
}
