namespace Cyledex.AX.Documents.Pdf.DigitalSignature.SignatureAppearance
{
    
    /// <summary>
    /// Class DocPositionUtils.
    /// </summary>
    public static class DocPositionUtils
    {   
        /// <summary>
        /// GetPointFromMeasure
        /// </summary>
        /// <param name="value">double</param>
        /// <param name="graphicUnit">enum</param>
        /// <returns>Internal pt measure</returns>
        public static double GetPointFromMeasure(double value, DocGraphicUnit graphicUnit)
        {
            // Each case divides the value by 72 and then scales it by the unit factor. For
            // example, 144 with Inch returns 2.0, 72 with Millimeter returns 25.4, and 72 with
            // Presentation returns 96.0.
            switch(graphicUnit)
            {
                case DocGraphicUnit.Point:
                    return value;
                case DocGraphicUnit.Inch:
                    return value / 72.0;
                case DocGraphicUnit.Millimeter:
                    return value / 72.0 * 25.4;
                case DocGraphicUnit.Centimeter:
                    return value / 72.0 * 2.54;
                case DocGraphicUnit.Presentation:
                    return value / 72.0 * 96.0;
            }

            // This is reached only for a value outside the declared enum members, such as an
            // integer cast to DocGraphicUnit.
            throw new System.InvalidCastException();
        }

        /// <summary>
        /// Measure unit for Signature Appearance Placement.
        /// </summary>
        public enum DocGraphicUnit
        {
            /// <summary>
            /// Point
            /// </summary>
            Point,
            /// <summary>
            /// Inch
            /// </summary>
            Inch,
            /// <summary>
            /// Millimeter
            /// </summary>
            Millimeter,
            /// <summary>
            /// Centimeter
            /// </summary>
            Centimeter,
            /// <summary>
            /// Presentation
            /// </summary>
            Presentation
        }
    }
}
