using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Specifies what the absolute position tab is measured from.
    /// </summary>
    [ComVisible(true)]
    public enum AbsolutePositionTabPositioningBase
    {
        /// <summary>
        /// Tab position is set relatively to the paragraph indentation.
        /// </summary>
        Indent,

        /// <summary>
        /// Tab position is set relatively to the paragraph margins.
        /// </summary>
        Margin,
    }
}
