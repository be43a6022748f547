using System;
using System.Globalization;
using System.Windows;
using Cyledex.AX.Framework;
using Cyledex.AX.Framework.Extensions;
using Cyledex.AX.ResourceFiles.Localization;

namespace Cyledex.AX.Documents.Pdf.DigitalSignature.SignatureAppearance
{
    /// <summary>
    /// Defines the appearance of the electronic signature on PDF documents.
    /// </summary>
    public class DocSignatureAppearance
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocSignatureAppearance"/> class.
        /// </summary>
        public DocSignatureAppearance()
        {
            // Set default values
            Visible = false;
            // Each field below gets a default so a new instance can be used without further setup;
            // Visible starts false.
            SignatureAppearanceType = DocSignatureAppearanceType.TextOnly;
            AppearOnPage = DocSignatureAppearOnPage.FirstPage;
            SignaturePage = 1;
            SignaturePosition = DocSignaturePosition.TopRight;
            // This sets SignatureRectangleLengthUnit to Millimeter as well as the rectangle, so
            // the default offsets read back as 5, 5, 33 and 9.
            SetSignaturePositionInMillimeters(5, 5, 33, 9);
            SignatureImage = null;

            ShowLabels = true;
            SignedByLabel = Messages.ElectronicSignatureLabelSignedBy;
            ReasonLabel = Messages.ElectronicSignatureLabelReason;
            LocationLabel = Messages.ElectronicSignatureLabelLocation;
            ContactInformationLabel = Messages.ElectronicSignatureLabelContantInformation;
            SignatureDateLabel = Messages.ElectronicSignatureLabelDate;

            // The full date/time pattern of the current culture is the starting point. A time zone
            // offset is added below so the shown time is not ambiguous.
            SignatureDateFormat = CultureInfo.CurrentCulture.DateTimeFormat.FullDateTimePattern;
            // A null or empty pattern is left as it is, and no offset is appended.
            if (!string.IsNullOrEmpty(SignatureDateFormat))
            {
                // The check for "zz" catches both "zz" and "zzz", so a pattern that already shows
                // an offset never gets a second one.
                if (!SignatureDateFormat.Contains("zz"))
                {
                    // For example, "dddd, MMMM d, yyyy h:mm:ss tt" becomes "dddd, MMMM d, yyyy
                    // h:mm:ss tt zzz".
                    SignatureDateFormat += " zzz";
                }
            }
            // The culture is captured once, at construction, so later changes to the thread
            // culture do not affect this instance.
            SignatureCultureInfo = CultureInfo.CurrentCulture;
            // Null means no target zone is set here, and the date is shown in local time.
            SignatureTargetTimeZoneInfo = null;

            ShowSigner = true;
            ShowReason = true;
            ShowLocation = true;
            ShowContactInformation = false;
            ShowSignatureDate = true;
            SignatureFont = DocSignatureFont.Verdana;
            SignatureFontSize = 11;

            ShowSignatureAppearanceIcon = true;
        }

        /// <summary>
        /// Gets or sets whether signature is visible.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Gets or sets font that will be used in the signature appearance text.
        /// </summary>
        public DocSignatureFont SignatureFont { get; set; }

        /// <summary>
        /// Gets or sets font size that will be used in the signature appearance text.
        /// </summary>
        public double SignatureFontSize { get; set; }

        /// <summary>
        /// Gets or sets whether to show information labels before signature information.
        /// </summary>
        public bool ShowLabels { get; set; }

        /// <summary>
        /// Gets or sets the signed-by information label text.
        /// </summary>
        public string SignedByLabel { get; set; }

        /// <summary>
        /// Gets or sets the signature reason information label text.
        /// </summary>
        public string ReasonLabel { get; set; }

        /// <summary>
        /// Gets or sets the signing location information label text.
        /// </summary>
        public string LocationLabel { get; set; }

        /// <summary>
        /// Gets or sets the signer contact information label text.
        /// </summary>
        public string ContactInformationLabel { get; set; }

        /// <summary>
        /// Gets or sets the signature date label text.
        /// </summary>
        public string SignatureDateLabel { get; set; }

        /// <summary>
        /// Gets or sets a format string that will be used to represent the signature date.
        /// </summary>
        public string SignatureDateFormat { get; set; }

        /// <summary>
        /// Gets or sets culture to be used when the signature date is represented as text.
        /// </summary>
        public CultureInfo SignatureCultureInfo { get; set; }

        /// <summary>
        /// Gets or sets the time zone that will be used when the signature date is shown on the signature appearance.
        /// If <c>null</c>, see <see cref="TimeZoneInfo.Local"/>
        /// </summary>
        public TimeZoneInfo SignatureTargetTimeZoneInfo { get; set; }

        /// <summary>
        /// Gets or sets whether to show signer on the signature appearance.
        /// </summary>
        public bool ShowSigner { get; set; }

        /// <summary>
        /// Gets or sets whether to show reason on the signature appearance.
        /// </summary>
        public bool ShowReason { get; set; }

        /// <summary>
        /// Gets or sets whether to show location on the signature appearance.
        /// </summary>
        public bool ShowLocation { get; set; }

        /// <summary>
        /// Gets or sets whether to show contact information on the signature appearance.
        /// </summary>
        public bool ShowContactInformation { get; set; }

        /// <summary>
        /// Gets or sets whether to show the signature date on the signature appearance.
        /// </summary>
        public bool ShowSignatureDate { get; set; }

        /// <summary>
        /// Gets or sets type of signature appearance.
        /// </summary>
        public DocSignatureAppearanceType SignatureAppearanceType { get; set; }

        /// <summary>
        /// Gets or sets on which page the signature will appear. This property is applicable if property <see cref="Visible"/>
        /// is set to <c>TRUE</c>.
        /// </summary>
        public DocSignatureAppearOnPage AppearOnPage { get; set; }

        /// <summary>
        /// Gets or sets the page number (1-based) where the signature will be shown. 
        /// This property is applicable if property <see cref="Visible"/> and property <see cref="AppearOnPage"/> are
        /// set to <c>TRUE</c> and <see cref="DocSignatureAppearOnPage.SpecificPage"/> respectively.
        /// </summary>
        public int SignaturePage { get; set; }

        /// <summary>
        /// Gets or sets the position of the signature on the page. This property is applicable if property 
        /// <see cref="Visible"/> and property <see cref="AppearOnPage"/> are set to <c>TRUE</c> and
        /// <see cref="DocSignatureAppearOnPage.SpecificPage"/> respectively.
        /// </summary>
        public DocSignaturePosition SignaturePosition { get; set; }

        /// <summary>
        /// Gets the rectangle which defines the position of the signature on the page. If <see cref="Visible" /> property is set
        /// to <c>FALSE</c>, an empty rectangle will be returned.
        /// </summary>
        public Rect SignatureRectangle { get; private set; }

        /// <summary>
        /// The rectangle is always stored in points, whatever unit was used to set it. Only the
        /// reading properties convert it back.
        /// </summary>
        private void SetSignatureRectangle(Rect rect)
        {
            SignatureRectangle = rect;
        }

        /// <summary>
        /// Gets the signature rectangle horizontal offset expressed in the unit, specified by the <see cref="SignatureRectangleLengthUnit"/> property.
        /// </summary>
        public double SignatureRectangleHorizontalOffset => SignatureRectangleValueToLengthUnit(SignatureRectangle.X);

        /// <summary>
        /// Gets the signature rectangle vertical offset expressed in the unit, specified by the <see cref="SignatureRectangleLengthUnit"/> property.
        /// </summary>
        public double SignatureRectangleVerticalOffset => SignatureRectangleValueToLengthUnit(SignatureRectangle.Y);

        /// <summary>
        /// Gets the signature rectangle width expressed in the unit, specified by the <see cref="SignatureRectangleLengthUnit"/> property.
        /// </summary>
        public double SignatureRectangleWidth => SignatureRectangleValueToLengthUnit(SignatureRectangle.Width);

        /// <summary>
        /// Gets the signature rectangle height expressed in the unit, specified by the <see cref="SignatureRectangleLengthUnit"/> property.
        /// </summary>
        public double SignatureRectangleHeight => SignatureRectangleValueToLengthUnit(SignatureRectangle.Height);

        /// <summary>
        /// This converts a stored point value into SignatureRectangleLengthUnit. The rounding hides
        /// drift from the conversion round trip: millimeters round to whole numbers, centimeters
        /// and inches to two decimals, and points and pixels are not rounded.
        /// </summary>
        private double SignatureRectangleValueToLengthUnit(double value)
        {
            // A unit not listed in the switch below leaves this at 0, so every reading property
            // returns 0 for such a unit.
            var temp = 0d;

            switch (SignatureRectangleLengthUnit)
            {
                case DocDocumentLengthUnit.Millimeter:
                    // Millimeter input always arrives as whole numbers (see
                    // SetSignaturePositionInMillimeters), so rounding to an integer gives back the
                    // value that was set. For example, 32.9999 mm reads as 33.
                    temp = Math.Round(DocDocumentLength.Convert(DocDocumentLengthUnit.Point, value, SignatureRectangleLengthUnit));
                    break;
                case DocDocumentLengthUnit.Centimeter:
                case DocDocumentLengthUnit.Inch:
                    // Two decimals keep values such as 0.5 cm or 0.25 in exact when read back.
                    temp = Math.Round(DocDocumentLength.Convert(DocDocumentLengthUnit.Point, value, SignatureRectangleLengthUnit), 2);
                    break;
                case DocDocumentLengthUnit.Point:
                case DocDocumentLengthUnit.Pixel:
                    // Point is the storage unit, so for Point this conversion returns the stored
                    // value unchanged.
                    temp = DocDocumentLength.Convert(DocDocumentLengthUnit.Point, value, SignatureRectangleLengthUnit);
                    break;
            }

            return temp;
        }

        /// <summary>
        /// Gets the unit in which the values, returned by the following properties are expressed: <see cref="SignatureRectangleHorizontalOffset"/>,
        /// <see cref="SignatureRectangleVerticalOffset"/>, <see cref="SignatureRectangleWidth"/> and <see cref="SignatureRectangleHeight"/>.
        /// </summary>
        public DocDocumentLengthUnit SignatureRectangleLengthUnit { get; private set; }

        /// <summary>
        /// The unit only records how the caller expressed the rectangle. It changes the reading
        /// properties but not the stored point values.
        /// </summary>
        private void SetSignatureRectangleLengthUnit(DocDocumentLengthUnit unitOfMeasure)
        {
            SignatureRectangleLengthUnit = unitOfMeasure;
        }

        /// <summary>
        /// Gets the minimum value that should be used when specifying the width and height of the signature rectangle, in units,
        /// as specified by the <see cref="SignatureRectangleLengthUnit"/> property.
        /// </summary>
        public double MinimumSignatureRectangleSize => DocDocumentLength.Convert(DocDocumentLengthUnit.Millimeter, 5, SignatureRectangleLengthUnit);

        /// <summary>
        /// Gets or sets whether to show a small signature appearance icon on the signature appearance.
        /// </summary>
        public bool ShowSignatureAppearanceIcon { get; set; }

        /// <summary>
        /// Gets or sets a custom signature appearance icon image in PNG or JPEG format.
        /// </summary>
        public byte[] SignatureImage { get; set; }

        /// <summary>
        /// Sets the position of the signature on the page.
        /// </summary>
        /// <param name="unitOfMeasure">The unit of measure (<see cref="DocDocumentLengthUnit"/>) in which the following
        /// four parameters are expressed.</param>
        /// <param name="x">The left position of the signature relative to the page</param>
        /// <param name="y">The top position of the signature relative to the page.</param>
        /// <param name="width">A width of the signature rectangle on the page.</param>
        /// <param name="height">A height of the signature rectangle on the page.</param>
        public void SetSignaturePosition(DocDocumentLengthUnit unitOfMeasure, double x, double y, double width, double height)
        {
            // Each branch records its own unit, so the reading properties later report values in
            // the same unit the caller used.
            switch (unitOfMeasure)
            {
                case DocDocumentLengthUnit.Millimeter:
                    // The cast truncates toward zero, so 12.7 mm is stored as 12 mm.
                    SetSignaturePositionInMillimeters((int)x, (int)y, (int)width, (int)height);
                    break;
                case DocDocumentLengthUnit.Centimeter:
                    SetSignaturePositionInCentimeters(x, y, width, height);
                    break;
                case DocDocumentLengthUnit.Inch:
                    SetSignaturePositionInInches(x, y, width, height);
                    break;
                case DocDocumentLengthUnit.Point:
                    SetSignaturePositionInPoint(x, y, width, height);
                    break;
                default:
                    // Any other unit, including Pixel, is rejected here, even though the reading
                    // properties can report values in Pixel.
                    throw new ArgumentException(
                        string.Format(Messages.ElectronicSignatureAppearanceUnitOfMeasureNotSupported,
                            unitOfMeasure.GetName(), DocDocumentLengthUnit.Millimeter.ToUnitString() + ", " + 
                                                     DocDocumentLengthUnit.Centimeter.ToUnitString() + ", " +
                                                     DocDocumentLengthUnit.Inch.ToUnitString() + ", " +
                                                     DocDocumentLengthUnit.Point.ToUnitString()),
                        nameof(unitOfMeasure));
            }
        }

        /// <summary>
        /// Sets the position of the signature on the page expressed in millimeters.
        /// </summary>
        /// <param name="x">The left position of the signature relative to the page</param>
        /// <param name="y">The top position of the signature relative to the page.</param>
        /// <param name="width">A width of the signature rectangle on the page.</param>
        /// <param name="height">A height of the signature rectangle on the page.</param>
        public void SetSignaturePositionInMillimeters(int x, int y, int width, int height)
        {
            // The unit is recorded together with the rectangle. Both must change together, or the
            // reading properties would convert point values into the wrong unit.
            SetSignatureRectangleLengthUnit(DocDocumentLengthUnit.Millimeter);

            // Each whole-millimeter value is converted to points before it is stored.
            SetSignatureRectangle(new Rect(DocDocumentLength.FromMillimeters(x).Points, DocDocumentLength.FromMillimeters(y).Points, 
                DocDocumentLength.FromMillimeters(width).Points, DocDocumentLength.FromMillimeters(height).Points));
        }

        /// <summary>
        /// Sets the position of the signature on the page expressed in centimeters.
        /// </summary>
        /// <param name="x">The left position of the signature relative to the page</param>
        /// <param name="y">The top position of the signature relative to the page.</param>
        /// <param name="width">A width of the signature rectangle on the page.</param>
        /// <param name="height">A height of the signature rectangle on the page.</param>
        public void SetSignaturePositionInCentimeters(double x, double y, double width, double height)
        {
            // Fractional centimeters are kept as given, and reading back rounds them to two
            // decimals.
            SetSignatureRectangleLengthUnit(DocDocumentLengthUnit.Centimeter);

            SetSignatureRectangle(new Rect(DocDocumentLength.FromCentimeters(x).Points, DocDocumentLength.FromCentimeters(y).Points, 
                DocDocumentLength.FromCentimeters(width).Points, DocDocumentLength.FromCentimeters(height).Points));
        }

        /// <summary>
        /// Sets the position of the signature on the page expressed in inches.
        /// </summary>
        /// <param name="x">The left position of the signature relative to the page</param>
        /// <param name="y">The top position of the signature relative to the page.</param>
        /// <param name="width">A width of the signature rectangle on the page.</param>
        /// <param name="height">A height of the signature rectangle on the page.</param>
        public void SetSignaturePositionInInches(double x, double y, double width, double height)
        {
            // Fractional inches are kept as given, and reading back rounds them to two decimals.
            SetSignatureRectangleLengthUnit(DocDocumentLengthUnit.Inch);

            SetSignatureRectangle(new Rect(DocDocumentLength.FromInches(x).Points, DocDocumentLength.FromInches(y).Points, 
                DocDocumentLength.FromInches(width).Points, DocDocumentLength.FromInches(height).Points));
        }

        /// <summary>
        /// Sets the position of the signature on the page expressed in printer's points.
        /// </summary>
        /// <param name="x">The left position of the signature relative to the page</param>
        /// <param name="y">The top position of the signature relative to the page.</param>
        /// <param name="width">A width of the signature rectangle on the page.</param>
        /// <param name="height">A height of the signature rectangle on the page.</param>
        public void SetSignaturePositionInPoint(double x, double y, double width, double height)
        {
            // Point is the storage unit, so these values are stored as given and read back without
            // rounding.
            SetSignatureRectangleLengthUnit(DocDocumentLengthUnit.Point);

            // Going through FromPoints(...).Points keeps the same construction as the other
            // setters, while the value stays in points.
            SetSignatureRectangle(new Rect(DocDocumentLength.FromPoints(x).Points, DocDocumentLength.FromPoints(y).Points, 
                DocDocumentLength.FromPoints(width).Points, DocDocumentLength.FromPoints(height).Points));
        }
    }
}
