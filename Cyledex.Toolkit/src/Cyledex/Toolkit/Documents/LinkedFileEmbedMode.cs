using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Enumerates options for including linked file content in the generated document.
    /// </summary>
    [ComVisible(true)]
    public enum LinkedFileEmbedMode
    {
        /// <summary>
        /// Do not include linked file content.
        /// </summary>
        None,

        /// <summary>
        /// Include linked file content.
        /// </summary>
        Embed,

        /// <summary>
        /// Include linked file content and links to originals
        /// </summary>
        EmbedWithLinks
    }
}
