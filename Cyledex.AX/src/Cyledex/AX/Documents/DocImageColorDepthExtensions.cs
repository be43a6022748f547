namespace Cyledex.AX.Documents
{
    /// <summary>
    /// Color depth of a saved document.
    /// </summary>
    public static class DocImageColorDepthExtensions
    {
        /// <summary>
        /// Gets the value that corresponds to the <see cref="DocImageColorDepth" /> value
        /// in the System.Drawing.Imaging.PixelFormat enumeration.
        /// Returned value is a string constant naming the pixel format.
        /// </summary>
        internal static string ToPixelFormatImageString(this DocImageColorDepth value)
        {
            // The strings match member names of System.Drawing.Imaging.PixelFormat. Any other
            // depth, including Default, maps to "Default".
            switch (value)
            {
                case DocImageColorDepth.BitsPerPixel1:
                    return "Format1bpp";
                case DocImageColorDepth.BitsPerPixel4:
                    return "Format4bpp";
                case DocImageColorDepth.BitsPerPixel8:
                    return "Format8bpp";
            }

            return "Default";
        }
    }
}
