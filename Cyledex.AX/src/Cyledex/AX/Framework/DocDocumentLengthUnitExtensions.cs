/*
 * Turns a DocDocumentLengthUnit into display text from the localized Messages resources, as either
 * the short unit name or the full name. Both methods switch over the same five units (Pixel,
 * Millimeter, Centimeter, Inch and Point), and neither method calls the other.
 */
using Cyledex.AX.ResourceFiles.Localization;

namespace Cyledex.AX.Framework
{
    /// <summary>
    /// Extension methods over <see cref="DocDocumentLengthUnit"/>
    /// </summary>
    public static class DocDocumentLengthUnitExtensions
    {
        /// <summary>
        /// If the <see cref="DocDocumentLengthUnit"/>defines a short name, returns the short
        /// name, otherwise returns the result of <see cref="ToUnitString"/>
        /// </summary>
        public static string ToShortUnitString(this DocDocumentLengthUnit value)
        {
            // Each known unit maps to its own short resource string, so a unit added to the enum
            // needs a case here and in ToUnitString.
            switch (value)
            {
                case DocDocumentLengthUnit.Pixel:
                    return Messages.UnitOfMeasurePixelShort;
                case DocDocumentLengthUnit.Millimeter:
                    return Messages.UnitOfMeasureMillimeterShort;
                case DocDocumentLengthUnit.Centimeter:
                    return Messages.UnitOfMeasureCentimeterShort;
                case DocDocumentLengthUnit.Inch:
                    return Messages.UnitOfMeasureInchShort;
                case DocDocumentLengthUnit.Point:
                    return Messages.UnitOfMeasurePointShort;
                default:
                    // Any other value, such as an integer cast to the enum, gets this fixed,
                    // unlocalized literal rather than a resource string or the full unit name.
                    return "Unknown";
            }
        }

        /// <summary>
        /// Returns the string representation of a specified <see cref="DocDocumentLengthUnit"/>.
        /// </summary>
        public static string ToUnitString(this DocDocumentLengthUnit value)
        {
            switch (value)
            {
                case DocDocumentLengthUnit.Pixel:
                    return Messages.UnitOfMeasurePixel;
                case DocDocumentLengthUnit.Millimeter:
                    return Messages.UnitOfMeasureMillimeter;
                case DocDocumentLengthUnit.Centimeter:
                    return Messages.UnitOfMeasureCentimeter;
                case DocDocumentLengthUnit.Inch:
                    return Messages.UnitOfMeasureInch;
                case DocDocumentLengthUnit.Point:
                    return Messages.UnitOfMeasurePoint;
                default:
                    // This is the same literal as in the short form, so both methods return
                    // identical text for undefined values.
                    return "Unknown";
            }
        }
    }
}
