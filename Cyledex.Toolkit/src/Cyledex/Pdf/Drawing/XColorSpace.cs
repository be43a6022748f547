namespace Cyledex.Pdf.Drawing
{
    /// <summary>
    /// Specifies the color space of an XColor object.
    /// </summary>
    internal enum XColorSpace
    {
        /// <summary>
        /// Indicates an RGB color. In PDF the color space is /DeviceRGB, three components.
        /// The parameter version of the XColor methods accept color values that range from 0 to 1.
        /// That makes it easier to use the different color spaces.
        /// </summary>
        Rgb = 0,

        /// <summary>
        /// Indicates a CMYK color. In PDF the color space is /DeviceCMYK, four components.
        /// </summary>
        Cmyk = 1,

        /// <summary>
        /// Indicates an uncalibrated grayscale color. In PDF the color space is /DeviceGray,
        /// one component.
        /// </summary>
        GrayScale = 2,
    }
}
