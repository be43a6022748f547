namespace Cyledex.Barcodes
{
	/// <summary>
	/// Defines the supported barcode symbologies.
	/// </summary>
	internal enum Symbology
	{
		Aztec = 1,
		Codabar,

		Code39,
		Code93,
		Code128,
		DataMatrix,

		Ean8,
		Ean13,

		Interleaved2of5,

		MaxiCode,

		Pdf417,

		QrCode,

		Rss14,


		/// <summary>
		/// Values 14 and 17 are unused; existing numbers must not shift.
		/// </summary>
		UpcA = 15,
		UpcE,
		Msi = 18,

		Plessey,

		Gs1Code128,
		Gs1DataMatrix,
		Gs1QrCode,
	}
}
