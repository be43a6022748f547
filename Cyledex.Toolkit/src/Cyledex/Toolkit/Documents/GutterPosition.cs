using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Specifies the position of page gutter when printing a document.
    /// </summary>
    [ComVisible(true)]
    public enum GutterPosition
    {
        /// <summary>
        /// Gutter is on the left side of the page.
        /// </summary>
        Left,

        /// <summary>
        /// Gutter is on the right side of the page.
        /// </summary>
        Right,

        /// <summary>
        /// Gutter is on the top side of the page.
        /// </summary>
        Top
    }
}
