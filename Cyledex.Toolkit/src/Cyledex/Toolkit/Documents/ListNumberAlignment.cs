using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Specifies the horizontal alignment of the number in the list.
    /// </summary>
    [ComVisible(true)]
    public enum ListNumberAlignment
    {
        /// <summary>
        /// The list number is aligned to the left.
        /// </summary>
        Left,

        /// <summary>
        /// The list number is centered at the position of this lists tab.
        /// </summary>
        Center,

        /// <summary>
        /// The list number is aligned to the right.
        /// </summary>
        Right
    }
}
