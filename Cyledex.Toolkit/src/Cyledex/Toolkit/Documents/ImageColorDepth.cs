namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Each member's value equals its bit depth, except Default, which is zero; casting to int
    /// gives bits per pixel, e.g. BitsPerPixel24 gives 24.
    /// </summary>
    internal enum ImageColorDepth
    {
        /// <summary>
        /// The image is downsampled to the color depth of the target device.
        /// For Fixed formats the device is the final fixed document.
        /// </summary>
        Default,

        /// <summary>
        /// The image is forced down to 1 bits per pixel.
        /// </summary>
        BitsPerPixel1 = 1,

        /// <summary>
        /// The image is forced down to 4 bits per pixel.
        /// </summary>
        BitsPerPixel4 = 4,

        /// <summary>
        /// The image is forced down to 8 bits per pixel.
        /// </summary>
        BitsPerPixel8 = 8,

        /// <summary>
        /// The image is forced down to 24 bits per pixel.
        /// </summary>
        BitsPerPixel24 = 24,

        /// <summary>
        /// The image is forced down to 32 bits per pixel.
        /// </summary>
        BitsPerPixel32 = 32
    }
}
