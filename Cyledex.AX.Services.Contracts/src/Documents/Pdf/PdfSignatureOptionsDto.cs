using System;
using System.Diagnostics.CodeAnalysis;


namespace Cyledex.AX.Services.Contracts.Documents.Pdf
{
	/// <summary>
	/// Represents the signature settings and appearance options passed from the host process
	/// to the isolated signature process. 
	/// </summary>
	[Serializable]
	[SuppressMessage("Major Code Smell", "S3267:Loops should be simplified with \"LINQ\" expressions", Justification = "<Pending>")]
	[SuppressMessage("ReSharper", "ParameterHidesMember", Justification = "<Pending>")]
	[SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "<Pending>")]
	internal sealed record PdfSignatureOptionsDto
	{
		/// <summary>
		/// Gets or sets the reason for signing displayed in the signature appearance.
		/// </summary>
		public required string Reason { get; init; }

		/// <summary>
		/// Gets or sets the location of signing displayed in the signature appearance.
		/// </summary>
		public required string Location { get; init; }

		/// <summary>
		/// Gets or sets the contact information displayed in the signature appearance.
		/// </summary>
		public required string ContactInformation { get; init; }

		/// <summary>
		/// Gets or sets a value indicating whether the signature should be upgraded to
		/// Long-Term Validation (LTV) by embedding revocation and timestamp information.
		/// </summary>
		public required bool EnsureLTVSignature { get; init; }

		/// <summary>
		/// Gets or sets the revocation data sources used when embedding LTV validation material
		/// and when evaluating certificate chain validity.
		/// </summary>
		public required PdfLtvRevocationSource LtvRevocationSource { get; init; }

		/// <summary>
		/// Gets or sets the cryptographic signature standard used when creating the digital signature.
		/// </summary>
		public required PdfSignatureCryptoStandard SignatureType { get; init; }

		/// <summary>
		/// Gets or sets the digest algorithm name used when computing the PDF document hash.
		/// </summary>
		/// <remarks>
		/// Supported values include: SHA256, SHA384, SHA512 (and other algorithms supported by Aspose.Pdf).
		/// </remarks>
		public required string DigestAlgorithm { get; init; }

		/// <summary>
		/// Gets or sets the user password required to open the signed PDF document.
		/// </summary>
		/// <remarks>
		/// If <see langword="null" />, no user password is set. It's highly recommended to set owner password.
		/// </remarks>
		public required string OpenPdfPassword { get; init; }

		/// <summary>
		/// Gets or sets the owner password used to prevent editing, signing, and to remove the open password.
		/// </summary>
		/// <remarks>
		/// If <see langword="null" />, no owner password is set. Not recommended long term signature profile.
		/// </remarks>
		public required string OwnerPassword { get; init; }

		/// <summary>
		/// Gets or sets a value indicating whether the signature appearance should be rendered on the document.
		/// </summary>
		public required bool AppearanceVisible { get; init; }

		/// <summary>
		/// Gets or sets the signature appearance rendering engine.
		/// </summary>
		public required PdfSignatureAppearanceType AppearanceType { get; init; }

		/// <summary>
		/// Gets or sets a value indicating whether the signature appearance is visible only on the first page
		/// or repeated on all pages.
		/// </summary>
		public required PdfSignatureAppearOnPage AppearOnPage { get; init; }

		/// <summary>
		/// Gets or sets the target page number where the signature appearance rectangle will be placed.
		/// </summary>
		public required int SignaturePage { get; init; }

		/// <summary>
		/// Gets or sets the position on the <see cref="SignaturePage"/> where the signature rectangle will be placed.
		/// </summary>
		public required PdfSignaturePosition SignaturePosition { get; init; }

		/// <summary>
		/// Gets or sets the x-coordinate of the signature rectangle in the bottom-left coordinate system
		/// (the origin [0, 0] is bottom-left on the <see cref="SignaturePage"/>).
		/// </summary>
		/// <remarks>Ignored if <see cref="SignaturePosition"></see> is not <see cref="PdfSignaturePosition.Custom"/>.</remarks>
		public required double RectX { get; init; }

		/// <summary>
		/// Gets or sets the y-coordinate of the signature rectangle in the bottom-left coordinate system
		/// (the origin [0, 0] is bottom-left on the <see cref="SignaturePage"/>).
		/// </summary>
		/// <remarks>Ignored if <see cref="SignaturePosition"></see> is not <see cref="PdfSignaturePosition.Custom"/>.</remarks>
		public required double RectY { get; init; }

		/// <summary>
		/// Gets or sets the width of the signature rectangle.
		/// </summary>
		public required double RectWidth { get; init; }

		/// <summary>
		/// Gets or sets the height of the signature rectangle.
		/// </summary>
		public required double RectHeight { get; init; }

		/// <summary>
		/// Gets or sets the unit of the signature rectangle dimensions: <see cref="RectX"/>, <see cref="RectY"/>,
		/// <see cref="RectWidth"/>, <see cref="RectHeight"/>. 
		/// </summary>
		/// <remarks>Possible values are: <c>cm</c> - Centimeters, <c>in</c> - Inches, <c>pt</c> - Points</remarks>
		public required string SignatureRectangleLengthUnit { get; init; }

		// Appearance labels and formatting options

		/// <summary>
		/// Gets or sets a value indicating whether signature appearance labels (e.g., "Signed by") are rendered.
		/// </summary>
		public required bool ShowLabels { get; init; }

		/// <summary>
		/// Gets or sets a value indicating whether the signer name is rendered in the appearance.
		/// </summary>
		public required bool ShowSigner { get; init; }

		/// <summary>
		/// Gets or sets a value indicating whether the signing reason is rendered in the appearance.
		/// </summary>
		public required bool ShowReason { get; init; }

		/// <summary>
		/// Gets or sets a value indicating whether the signing location is rendered in the appearance.
		/// </summary>
		public required bool ShowLocation { get; init; }

		/// <summary>
		/// Gets or sets a value indicating whether contact information is rendered in the appearance.
		/// </summary>
		public required bool ShowContactInformation { get; init; }

		/// <summary>
		/// Gets or sets a value indicating whether the signature date is rendered in the appearance.
		/// </summary>
		public required bool ShowSignatureDate { get; init; }

		/// <summary>
		/// Gets or sets a value indicating whether the built-in signature icon is rendered in the appearance.
		/// </summary>
		public required bool ShowSignatureAppearanceIcon { get; init; }

		/// <summary>
		/// Gets or sets the text label displayed before the signer name (e.g., "Signed by").
		/// </summary>
		public required string SignedByLabel { get; init; }

		/// <summary>
		/// Gets or sets the label displayed before the signing reason (e.g., "Reason").
		/// </summary>
		public required string ReasonLabel { get; init; }

		/// <summary>
		/// Gets or sets the label displayed before the signing location (e.g., "Location").
		/// </summary>
		public required string LocationLabel { get; init; }

		/// <summary>
		/// Gets or sets the label displayed before contact information.
		/// </summary>
		public required string ContactInformationLabel { get; init; }

		/// <summary>
		/// Gets or sets the label displayed before the signature date (e.g., "Date").
		/// </summary>
		public required string SignatureDateLabel { get; init; }

		/// <summary>
		/// Gets or sets the format string used to render the signature date.
		/// </summary>
		public required string SignatureDateFormat { get; init; }

		/// <summary>
		/// Gets or sets the culture name used when formatting date and numeric values.
		/// </summary>
		public required string SignatureCultureInfoName { get; init; }

		/// <summary>
		/// Gets or sets the target time zone identifier used when rendering the signature date.
		/// </summary>
		public required string SignatureTargetTimeZoneId { get; init; }

		/// <summary>
		/// Gets or sets the font used for rendering the signature appearance text.
		/// </summary>
		public required PdfSignatureFont SignatureFont { get; init; }

		/// <summary>
		/// Gets or sets the font size (in points) used when rendering the signature appearance text.
		/// </summary>
		public required double SignatureFontSize { get; init; }

		/// <summary>
		/// Gets or sets the encoded image bytes used for the signature.
		/// </summary>
		/// <remarks>
		/// Supported image formats (those supported by Aspose.Imaging): bmp, gif, jpeg, jpg, png, svg, tif, tiff, emf, wmf
		/// </remarks>
		public required byte[] SignatureImage { get; init; }

		/// <summary>
		/// Gets or sets the raw bytes of the signature icon image.
		/// </summary>
		[SuppressMessage("Minor Code Smell", "S6964:Consider using a type that supports structural equality instead of array", Justification = "<Pending>")]
		public required byte[] SealIconBytes { get; init; }
		
		
		// Page dimensions

		/// <summary>
		/// Gets or sets the width of <see cref="SignaturePage"/> in points (1/72th of an inch).
		/// </summary>
		public required double PreviewPageWidthPoints { get; init; }
		
		/// <summary>
		/// Gets or sets the height of <see cref="SignaturePage"/> in points (1/72th of an inch).
		/// </summary>
		public required double PreviewPageHeightPoints { get; init; }

		/// <summary>
		/// Gets or sets the orientation of the <see cref="SignaturePage"/>.
		/// </summary>
		public required PdfPageOrientation PreviewPageOrientation { get; init; }
	}
}
