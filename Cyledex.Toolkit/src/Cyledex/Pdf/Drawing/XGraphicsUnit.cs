namespace Cyledex.Pdf.Drawing
{
    /// <summary>
    /// Specifies the unit of measure for the given graphics page.
    /// </summary>
    internal enum XGraphicsUnit
    {
        /// <summary>
        /// Specifies the point as the unit of measure.
        /// 1 point = 1/72 inch
        /// </summary>
        Point = 0,

        /// <summary>
        /// Specifies the inch as the unit of measure.
        /// </summary>
        Inch = 1,

        /// <summary>
        /// Specifies the millimeter as the unit of measure.
        /// </summary>
        Millimeter = 2,

        /// <summary>
        /// Specifies the centimeter as the unit of measure.
        /// </summary>
        Centimeter = 3,

        /// <summary>
        /// Specifies the unit of 1/300 inch for the currently PDF presentation.
        /// </summary>
        Presentation = 4
    }
}
