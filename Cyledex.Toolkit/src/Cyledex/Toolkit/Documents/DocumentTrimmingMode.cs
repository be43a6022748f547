using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Specifies trimming rules to apply to the document.
    /// </summary>
    [ComVisible(true)]
    public enum DocumentTrimmingMode
    {
        /// <summary>
        /// The document is not trimmed.
        /// </summary>
        None,

        /// <summary>
        /// The last document paragraph is removed if its empty.
        /// </summary>
        RemoveLastTrailingEmptyParagraph,

        /// <summary>
        /// All trailing empty document pages are removed if any.
        /// </summary>
        RemoveTrailingEmptyPages
    }
}
