using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Specifies the compression scheme used when generating TIFF images.
    /// </summary>
    [ComVisible(true)]
    public enum TiffCompression
    {
        /// <summary>
        /// The images are saved uncompressed.
        /// </summary>
        None,

        /// <summary>
        /// CCITT Group 3 1-Dimensional encoding.
        /// </summary>
        Ccitt3,

        /// <summary>
        /// CCITT Group 4 2-Dimensional encoding.
        /// </summary>
        Ccitt4,

        /// <summary>
        /// Lempel-Ziv Welch encoding.
        /// </summary>
        Lzw,

        /// <summary>
        /// MacintoshPackBits encoding.
        /// </summary>
        MacintoshPackBits
    }
}
