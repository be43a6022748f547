using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Specifies the alignment of the text relative to the absolute position tab.
    /// </summary>
    [ComVisible(true)]
    public enum AbsolutePositionTabStopAlignment
    {
        /// <summary>
        /// The left edge of text is aligned with the tab position.
        /// </summary>
        Left,

        /// <summary>
        /// The text is centered relative to the tab position.
        /// </summary>
        Center,

        /// <summary>
        /// The right edge of the text is aligned with the tab position.
        /// </summary>
        Right,
    }
}
