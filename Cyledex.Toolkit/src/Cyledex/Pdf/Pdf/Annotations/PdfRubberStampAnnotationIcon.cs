using Cyledex.Pdf.Internal;
using Cyledex.Pdf.Drawing;

namespace Cyledex.Pdf.Pdf.Annotations
{
    /// <summary>
    /// Specifies enumeration of possible icons for Pdf rubber stamp annotations
    /// </summary>
    internal enum PdfRubberStampAnnotationIcon
    {
        /// <summary>
        /// Specifies no icon is used.
        /// </summary>
        NoIcon,
        /// <summary>
        /// Specifies "Approved" icon.
        /// </summary>
        Approved,
        /// <summary>
        /// Specifies "As Is" icon.
        /// </summary>
        AsIs,
        /// <summary>
        /// Specifies "Confidential" icon.
        /// </summary>
        Confidential,
        /// <summary>
        /// Specifies "Departmental" icon.
        /// </summary>
        Departmental,
        /// <summary>
        /// Specifies "Draft" icon.
        /// </summary>
        Draft,
        /// <summary>
        /// Specifies "Experimental" icon.
        /// </summary>
        Experimental,
        /// <summary>
        /// Specifies "Expired" icon.
        /// </summary>
        Expired,
        /// <summary>
        /// Specifies "Final" icon.
        /// </summary>
        Final,
        /// <summary>
        /// Specifies "For Comment" icon.
        /// </summary>
        ForComment,
        /// <summary>
        /// Specifies "For Public Release" icon.
        /// </summary>
        ForPublicRelease,
        /// <summary>
        /// Specifies "Not Approved" icon.
        /// </summary>
        NotApproved,
        /// <summary>
        /// Specifies "Not For Public Release" icon.
        /// </summary>
        NotForPublicRelease,
        /// <summary>
        /// Specifies "Sold" icon.
        /// </summary>
        Sold,
        /// <summary>
        /// Specifies "Top Secret" icon.
        /// </summary>
        TopSecret,
    }
}
