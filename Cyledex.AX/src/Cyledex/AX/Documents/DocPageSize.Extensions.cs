/*
 * Provides fixed page dimensions and display labels for DocPageSize values. GetWidth and GetHeight
 * each map a size to a DocDocumentLength, with A, B and C sizes built from whole millimeters and
 * the rest from inches. The first ToPageSizeString chooses a label and, except for Custom, appends
 * the dimensions by calling GetWidth and GetHeight and converting them to the requested unit. The
 * second overload calls the first and appends caller-supplied dimensions only for Custom, because
 * GetWidth and GetHeight throw for Custom.
 */
using System;

using Cyledex.AX.Framework;

namespace Cyledex.AX.Documents
{
    /// <summary>
    /// Extension methods for the <see cref="DocPageSize"/> type.
    /// </summary>
    public static class DocPageSizeExtensions
    {
        /// <summary>
        /// Gets the width of the page.
        /// </summary>
        /// <param name="value"> The <see cref="DocPageSize"/> value.</param>
        /// <returns > The width of the page.</returns>
        public static DocDocumentLength GetWidth(this DocPageSize value)
        {
            // A zero length is the default, so a value with no matching case below, such as an
            // integer cast to DocPageSize, returns zero instead of throwing. Only Custom throws.
            var pageWidth = DocDocumentLength.FromMillimeters(0);
            // The switch has no default branch. A newly added page size needs a case here and a
            // matching case in GetHeight, or both methods will quietly report zero for it.
            switch (value)
            {
                // In each ISO row the width equals the height of the next smaller size's
                // predecessor. For example, A0 is 841 wide and A1 is 841 high, and B1 is 707 wide
                // and B2 is 707 high. Keep the two methods consistent when changing a value.
                case DocPageSize.A0:
                    pageWidth = DocDocumentLength.FromMillimeters(841);
                    break;

                case DocPageSize.A1:
                    pageWidth = DocDocumentLength.FromMillimeters(594);
                    break;

                case DocPageSize.A2:
                    pageWidth = DocDocumentLength.FromMillimeters(420);
                    break;

                case DocPageSize.A3:
                    pageWidth = DocDocumentLength.FromMillimeters(297);
                    break;

                case DocPageSize.A4:
                    pageWidth = DocDocumentLength.FromMillimeters(210);
                    break;

                case DocPageSize.A5:
                    pageWidth = DocDocumentLength.FromMillimeters(148);
                    break;

                case DocPageSize.A6:
                    pageWidth = DocDocumentLength.FromMillimeters(105);
                    break;

                case DocPageSize.B0:
                    pageWidth = DocDocumentLength.FromMillimeters(1000);
                    break;

                case DocPageSize.B1:
                    pageWidth = DocDocumentLength.FromMillimeters(707);
                    break;

                case DocPageSize.B2:
                    pageWidth = DocDocumentLength.FromMillimeters(500);
                    break;

                case DocPageSize.B3:
                    pageWidth = DocDocumentLength.FromMillimeters(353);
                    break;

                case DocPageSize.B4:
                    pageWidth = DocDocumentLength.FromMillimeters(250);
                    break;

                case DocPageSize.B5:
                    pageWidth = DocDocumentLength.FromMillimeters(176);
                    break;

                case DocPageSize.B6:
                    pageWidth = DocDocumentLength.FromMillimeters(125);
                    break;

                case DocPageSize.C0:
                    pageWidth = DocDocumentLength.FromMillimeters(917);
                    break;

                case DocPageSize.C1:
                    pageWidth = DocDocumentLength.FromMillimeters(648);
                    break;

                case DocPageSize.C2:
                    pageWidth = DocDocumentLength.FromMillimeters(458);
                    break;

                case DocPageSize.C3:
                    pageWidth = DocDocumentLength.FromMillimeters(324);
                    break;

                case DocPageSize.C4:
                    pageWidth = DocDocumentLength.FromMillimeters(229);
                    break;

                case DocPageSize.C5:
                    pageWidth = DocDocumentLength.FromMillimeters(162);
                    break;

                case DocPageSize.C6:
                    pageWidth = DocDocumentLength.FromMillimeters(114);
                    break;

                // From here on, sizes are built with FromInches. Fractional values such as 7.25 or
                // 15.5 pass through as doubles, so these lengths need not be whole numbers in the
                // target unit.
                case DocPageSize.Foolscap:
                    pageWidth = DocDocumentLength.FromInches(8);
                    break;

                case DocPageSize.Executive:
                    pageWidth = DocDocumentLength.FromInches(7.25);
                    break;

                case DocPageSize.GovernmentLetter:
                    pageWidth = DocDocumentLength.FromInches(8);
                    break;

                case DocPageSize.GovernmentLegal:
                    pageWidth = DocDocumentLength.FromInches(8.5);
                    break;

                // Letter, Legal, GovernmentLegal and Folio all share an 8.5 inch width, so these
                // sizes are told apart only by their heights in GetHeight.
                case DocPageSize.Letter:
                    pageWidth = DocDocumentLength.FromInches(8.5);
                    break;

                case DocPageSize.Legal:
                    pageWidth = DocDocumentLength.FromInches(8.5);
                    break;

                // Ledger and Tabloid swap dimensions: Ledger is 17 wide and 11 high, while Tabloid
                // is 11 wide and 17 high. Width is therefore not always the smaller side.
                case DocPageSize.Ledger:
                    pageWidth = DocDocumentLength.FromInches(17);
                    break;

                case DocPageSize.Tabloid:
                    pageWidth = DocDocumentLength.FromInches(11);
                    break;

                case DocPageSize.Post:
                    pageWidth = DocDocumentLength.FromInches(15.5);
                    break;

                case DocPageSize.Crown:
                    pageWidth = DocDocumentLength.FromInches(15);
                    break;

                case DocPageSize.Demy:
                    pageWidth = DocDocumentLength.FromInches(17.5);
                    break;

                case DocPageSize.Medium:
                    pageWidth = DocDocumentLength.FromInches(18.5);
                    break;

                case DocPageSize.Royal:
                    pageWidth = DocDocumentLength.FromInches(20);
                    break;

                case DocPageSize.Elephant:
                    pageWidth = DocDocumentLength.FromInches(23);
                    break;

                case DocPageSize.DoubleDemy:
                    pageWidth = DocDocumentLength.FromInches(22.5);
                    break;

                case DocPageSize.QuadDemy:
                    pageWidth = DocDocumentLength.FromInches(35);
                    break;

                case DocPageSize.Folio:
                    pageWidth = DocDocumentLength.FromInches(8.5);
                    break;

                case DocPageSize.Statement:
                    pageWidth = DocDocumentLength.FromInches(5.5);
                    break;

                // Custom has no fixed dimensions, so asking for them is rejected with
                // ArgumentOutOfRangeException naming the "value" parameter. Callers must check for
                // Custom first, as ToPageSizeString does.
                case DocPageSize.Custom:
                    throw new ArgumentOutOfRangeException("value", "Custom page size is not allowed");
            }
            // Reached for every size except Custom, returning either the matched length or the
            // zero default.
            return pageWidth;
        }

        /// <summary>
        /// Gets the height of the page.
        /// </summary>
        /// <param name="value">The <see cref="DocPageSize"/> value.</param>
        /// <returns> The height of the page.</returns>
        public static DocDocumentLength GetHeight(this DocPageSize value)
        {
            // As in GetWidth, an unmatched value yields a zero length rather than an exception.
            // Both methods therefore report 0 x 0 for the same unmatched values.
            var pageHeight = DocDocumentLength.FromMillimeters(0);
            switch (value)
            {
                // For A0 the height is 1189 and the width in GetWidth is 841, giving a portrait
                // sheet for the ISO rows.
                case DocPageSize.A0:
                    pageHeight = DocDocumentLength.FromMillimeters(1189);
                    break;

                case DocPageSize.A1:
                    pageHeight = DocDocumentLength.FromMillimeters(841);
                    break;

                case DocPageSize.A2:
                    pageHeight = DocDocumentLength.FromMillimeters(594);
                    break;

                case DocPageSize.A3:
                    pageHeight = DocDocumentLength.FromMillimeters(420);
                    break;

                case DocPageSize.A4:
                    pageHeight = DocDocumentLength.FromMillimeters(297);
                    break;

                case DocPageSize.A5:
                    pageHeight = DocDocumentLength.FromMillimeters(210);
                    break;

                case DocPageSize.A6:
                    pageHeight = DocDocumentLength.FromMillimeters(148);
                    break;

                case DocPageSize.B0:
                    pageHeight = DocDocumentLength.FromMillimeters(1414);
                    break;

                case DocPageSize.B1:
                    pageHeight = DocDocumentLength.FromMillimeters(1000);
                    break;

                case DocPageSize.B2:
                    pageHeight = DocDocumentLength.FromMillimeters(707);
                    break;

                case DocPageSize.B3:
                    pageHeight = DocDocumentLength.FromMillimeters(500);
                    break;

                case DocPageSize.B4:
                    pageHeight = DocDocumentLength.FromMillimeters(353);
                    break;

                case DocPageSize.B5:
                    pageHeight = DocDocumentLength.FromMillimeters(250);
                    break;

                case DocPageSize.B6:
                    pageHeight = DocDocumentLength.FromMillimeters(176);
                    break;

                case DocPageSize.C0:
                    pageHeight = DocDocumentLength.FromMillimeters(1297);
                    break;

                case DocPageSize.C1:
                    pageHeight = DocDocumentLength.FromMillimeters(917);
                    break;

                case DocPageSize.C2:
                    pageHeight = DocDocumentLength.FromMillimeters(648);
                    break;

                case DocPageSize.C3:
                    pageHeight = DocDocumentLength.FromMillimeters(458);
                    break;

                case DocPageSize.C4:
                    pageHeight = DocDocumentLength.FromMillimeters(324);
                    break;

                case DocPageSize.C5:
                    pageHeight = DocDocumentLength.FromMillimeters(229);
                    break;

                case DocPageSize.C6:
                    pageHeight = DocDocumentLength.FromMillimeters(162);
                    break;

                // Foolscap, GovernmentLegal and Folio all return 13 inches high. Only Foolscap has
                // an 8 inch width, while the other two are 8.5.
                case DocPageSize.Foolscap:
                    pageHeight = DocDocumentLength.FromInches(13);
                    break;

                case DocPageSize.Executive:
                    pageHeight = DocDocumentLength.FromInches(10.5);
                    break;

                case DocPageSize.GovernmentLetter:
                    pageHeight = DocDocumentLength.FromInches(10.5);
                    break;

                case DocPageSize.GovernmentLegal:
                    pageHeight = DocDocumentLength.FromInches(13);
                    break;

                case DocPageSize.Letter:
                    pageHeight = DocDocumentLength.FromInches(11);
                    break;

                case DocPageSize.Legal:
                    pageHeight = DocDocumentLength.FromInches(14);
                    break;

                // Ledger's height of 11 is smaller than its width of 17, so this size is
                // landscape.
                case DocPageSize.Ledger:
                    pageHeight = DocDocumentLength.FromInches(11);
                    break;

                case DocPageSize.Tabloid:
                    pageHeight = DocDocumentLength.FromInches(17);
                    break;

                case DocPageSize.Post:
                    pageHeight = DocDocumentLength.FromInches(19.25);
                    break;

                case DocPageSize.Crown:
                    pageHeight = DocDocumentLength.FromInches(20);
                    break;

                case DocPageSize.Demy:
                    pageHeight = DocDocumentLength.FromInches(22.5);
                    break;

                case DocPageSize.Medium:
                    pageHeight = DocDocumentLength.FromInches(23);
                    break;

                case DocPageSize.Royal:
                    pageHeight = DocDocumentLength.FromInches(25);
                    break;

                case DocPageSize.Elephant:
                    pageHeight = DocDocumentLength.FromInches(28);
                    break;

                case DocPageSize.DoubleDemy:
                    pageHeight = DocDocumentLength.FromInches(35.5);
                    break;

                case DocPageSize.QuadDemy:
                    pageHeight = DocDocumentLength.FromInches(45);
                    break;

                case DocPageSize.Folio:
                    pageHeight = DocDocumentLength.FromInches(13);
                    break;

                case DocPageSize.Statement:
                    pageHeight = DocDocumentLength.FromInches(8.5);
                    break;

                // Mirrors the Custom check in GetWidth, so either method alone can be called
                // safely only for non-Custom values.
                case DocPageSize.Custom:
                    throw new ArgumentOutOfRangeException("value", "Custom page size is not allowed");
            }
            // Returns the matched height or the zero default for an unmatched value.
            return pageHeight;
        }

        /// <summary>
        /// Returns string representation of <see cref="DocPageSize"/> value.
        /// </summary>
        /// <param name="value">The <see cref="DocPageSize"/> value.</param>
        /// <param name="lengthUnit"> A <see cref="DocDocumentLengthUnit"/> that defines the unit. The default value is <see cref="DocDocumentLengthUnit.Millimeter"/></param>
        /// <returns> A string representation of the <see cref="DocPageSize"/> value.</returns>
        /// <remarks>
        /// If <paramref name="value"/> is <see cref="DocPageSize.Custom">Custom</see>, the page width and height will <b>not</b> be returned.
        /// </remarks>
        public static string ToPageSizeString(this DocPageSize value, DocDocumentLengthUnit lengthUnit = DocDocumentLengthUnit.Millimeter)
        {
            // The empty label stays empty for an unmatched value. Because such a value is not
            // Custom, the dimension suffix below is still appended, for example " (0 x 0 "
            // followed by the unit string and ")".
            string textValue = "";
            // The first switch sets only the display name. Dimensions are added afterwards in one
            // place for all non-Custom sizes.
            switch (value)
            {
                // Custom gets a bare label here. The overload that takes a width and height
                // appends dimensions for it.
                case DocPageSize.Custom:
                    textValue = "Custom";
                    break;

                case DocPageSize.A0:
                    textValue = "A0";
                    break;

                case DocPageSize.A1:
                    textValue = "A1";
                    break;

                case DocPageSize.A2:
                    textValue = "A2";
                    break;

                case DocPageSize.A3:
                    textValue = "A3";
                    break;

                case DocPageSize.A4:
                    textValue = "A4";
                    break;

                case DocPageSize.A5:
                    textValue = "A5";
                    break;

                case DocPageSize.A6:
                    textValue = "A6";
                    break;

                case DocPageSize.B0:
                    textValue = "B0";
                    break;

                case DocPageSize.B1:
                    textValue = "B1";
                    break;

                case DocPageSize.B2:
                    textValue = "B2";
                    break;

                case DocPageSize.B3:
                    textValue = "B3";
                    break;

                case DocPageSize.B4:
                    textValue = "B4";
                    break;

                case DocPageSize.B5:
                    textValue = "B5";
                    break;

                case DocPageSize.B6:
                    textValue = "B6";
                    break;

                case DocPageSize.C0:
                    textValue = "C0";
                    break;

                case DocPageSize.C1:
                    textValue = "C1";
                    break;

                case DocPageSize.C2:
                    textValue = "C2";
                    break;

                case DocPageSize.C3:
                    textValue = "C3";
                    break;

                case DocPageSize.C4:
                    textValue = "C4";
                    break;

                case DocPageSize.C5:
                    textValue = "C5";
                    break;

                case DocPageSize.C6:
                    textValue = "C6";
                    break;

                // Some labels differ from their member names, such as "Foolscap folio" and the
                // two-word "Government" and "Demy" names. Callers matching on the text must use
                // the labels as written here.
                case DocPageSize.Foolscap:
                    textValue = "Foolscap folio";
                    break;

                case DocPageSize.Executive:
                    textValue = "Executive";
                    break;

                case DocPageSize.GovernmentLetter:
                    textValue = "Government Letter";
                    break;

                case DocPageSize.GovernmentLegal:
                    textValue = "Government Legal";
                    break;

                case DocPageSize.Letter:
                    textValue = "Letter";
                    break;

                case DocPageSize.Legal:
                    textValue = "Legal";
                    break;

                case DocPageSize.Ledger:
                    textValue = "Ledger";
                    break;

                case DocPageSize.Tabloid:
                    textValue = "Tabloid";
                    break;

                case DocPageSize.Post:
                    textValue = "Post";
                    break;

                case DocPageSize.Crown:
                    textValue = "Crown";
                    break;

                case DocPageSize.Demy:
                    textValue = "Demy";
                    break;

                case DocPageSize.Medium:
                    textValue = "Medium";
                    break;

                case DocPageSize.Royal:
                    textValue = "Royal";
                    break;

                case DocPageSize.Elephant:
                    textValue = "Elephant";
                    break;

                case DocPageSize.DoubleDemy:
                    textValue = "Dobule Demy";
                    break;

                case DocPageSize.QuadDemy:
                    textValue = "Quad Demy";
                    break;

                case DocPageSize.Folio:
                    textValue = "Folio";
                    break;

                case DocPageSize.Statement:
                    textValue = "Statement";
                    break;
            }
            // This guard is required because GetWidth and GetHeight throw for Custom. Without it,
            // every Custom call would raise ArgumentOutOfRangeException instead of returning
            // "Custom".
            if (value != DocPageSize.Custom)
            {
                // A unit other than the five handled cases appends nothing, leaving just the
                // label.
                switch (lengthUnit)
                {
                    case DocDocumentLengthUnit.Millimeter:
                        // The "0" format rounds to a whole number, so a fractional millimeter
                        // value such as 215.9 is shown as 216. For A4 the result is "A4 (210 x 297
                        // " followed by the unit's short string and ")".
                        textValue += String.Format(" ({0:0} x {1:0} {2})", value.GetWidth().ToMillimeters(), value.GetHeight().ToMillimeters(), lengthUnit.ToShortUnitString());
                        break;

                    case DocDocumentLengthUnit.Centimeter:
                        // The other units use two decimals. String.Format without a format
                        // provider follows the current culture, so the decimal separator can be a
                        // comma on some systems.
                        textValue += String.Format(" ({0:0.00} x {1:0.00} {2})", value.GetWidth().ToCentimeters(), value.GetHeight().ToCentimeters(), lengthUnit.ToShortUnitString());
                        break;

                    case DocDocumentLengthUnit.Inch:
                        // For Letter this gives "Letter (8.50 x 11.00 " followed by the short unit
                        // string and ")", since the stored inch values pass through unchanged.
                        textValue += String.Format(" ({0:0.00} x {1:0.00} {2})", value.GetWidth().ToInches(), value.GetHeight().ToInches(), lengthUnit.ToShortUnitString());
                        break;

                    case DocDocumentLengthUnit.Point:
                        textValue += String.Format(" ({0:0.00} x {1:0.00} {2})", value.GetWidth().ToPoints(), value.GetHeight().ToPoints(), lengthUnit.ToShortUnitString());
                        break;

                    case DocDocumentLengthUnit.Pixel:
                        // Pixel output passes a fixed 96 to ToPixels for both sides, so the pixel
                        // figures here cannot be varied by the caller.
                        textValue += String.Format(" ({0:0.00} x {1:0.00} {2})", value.GetWidth().ToPixels(96), value.GetHeight().ToPixels(96), lengthUnit.ToShortUnitString());
                        break;
                }
            }
            // The result is the label, plus a parenthesized "width x height unit" suffix for every
            // non-Custom value whose unit is handled.
            return textValue;
        }

        /// <summary>
        /// Returns string representation of <see cref="DocPageSize"/> value.
        /// </summary>
        /// <param name="value">The <see cref="DocPageSize"/> value.</param>
        /// <param name="width">A <see cref="DocDocumentLength"/> that defines width</param>
        /// <param name="height">A <see cref="DocDocumentLength"/> that defines height</param>
        /// <param name="lengthUnit"> A <see cref="DocDocumentLengthUnit"/> that defines the unit. The default value is <see cref="DocDocumentLengthUnit.Millimeter"/></param>
        /// <returns> A string representation of the <see cref="DocPageSize"/> value.</returns>
        /// <remarks>
        /// The given <paramref name="width"/> and <paramref name="height"/> are used only if <paramref name="value"/> is <see cref="DocPageSize.Custom">Custom</see>.
        /// </remarks>
        public static string ToPageSizeString(this DocPageSize value, DocDocumentLength width, DocDocumentLength height, DocDocumentLengthUnit lengthUnit = DocDocumentLengthUnit.Millimeter)
        {
            // The base overload is called first to get the label. For non-Custom values its result
            // already includes the built-in dimensions and is returned as is, ignoring width and
            // height.
            string textValue = value.ToPageSizeString(lengthUnit);
            // Only Custom reaches the appending code, and for it the base call has returned just
            // "Custom". Appending here cannot duplicate a suffix.
            if (value == DocPageSize.Custom)
            {
                // The format strings and unit cases match the base overload, so custom and
                // built-in sizes render alike. An unhandled unit leaves "Custom" without
                // dimensions.
                switch (lengthUnit)
                {
                    case DocDocumentLengthUnit.Millimeter:
                        // For a Custom size 100 mm wide and 200 mm high this yields "Custom (100 x
                        // 200 " followed by the unit's short string and ")", with fractions
                        // rounded to whole millimeters.
                        textValue += String.Format(" ({0:0} x {1:0} {2})", width.ToMillimeters(), height.ToMillimeters(), lengthUnit.ToShortUnitString());
                        break;

                    case DocDocumentLengthUnit.Centimeter:
                        textValue += String.Format(" ({0:0.00} x {1:0.00} {2})", width.ToCentimeters(), height.ToCentimeters(), lengthUnit.ToShortUnitString());
                        break;

                    case DocDocumentLengthUnit.Inch:
                        textValue += String.Format(" ({0:0.00} x {1:0.00} {2})", width.ToInches(), height.ToInches(), lengthUnit.ToShortUnitString());
                        break;

                    case DocDocumentLengthUnit.Point:
                        textValue += String.Format(" ({0:0.00} x {1:0.00} {2})", width.ToPoints(), height.ToPoints(), lengthUnit.ToShortUnitString());
                        break;

                    case DocDocumentLengthUnit.Pixel:
                        // As in the base overload, 96 is passed to ToPixels, so custom sizes use
                        // the same pixel conversion as built-in ones.
                        textValue += String.Format(" ({0:0.00} x {1:0.00} {2})", width.ToPixels(96), height.ToPixels(96), lengthUnit.ToShortUnitString());
                        break;
                }
            }
            // The result is either the base overload's output unchanged or "Custom" with the
            // supplied dimensions.
            return textValue;
        }
    }
}
