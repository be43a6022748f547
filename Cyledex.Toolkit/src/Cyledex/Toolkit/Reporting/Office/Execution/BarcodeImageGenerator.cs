/*
 * Converts the reporting model's BarcodeSymbology to the barcode library's Symbology and forwards
 * rendering to BarcodeBuilder. It returns the string BarcodeBuilder produces along with its
 * aspect-ratio outputs. It also supplies a fixed sample payload per symbology.
 */
using Cyledex.Barcodes;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Office.Execution
{
	internal static class BarcodeImageGenerator
	{
		public static string RenderBarcodeShapeDrawingML(BarcodeSymbology symbology, string payload, out bool hasFixedAspectRatio, out double fixedAspectRatio)
		{
			// Conversion goes by member name, not numeric value: Enum.GetName then Enum.Parse. A
			// BarcodeSymbology value with no same-named Symbology member throws.
			return BarcodeBuilder.RenderBarcodeDrawingMLPath((Symbology)System.Enum.Parse(typeof(Symbology), System.Enum.GetName(typeof(BarcodeSymbology), symbology)), payload, false, out hasFixedAspectRatio, out fixedAspectRatio);
		}

		public static string GenerateBarcodeSvgImage(BarcodeSymbology symbology, string payload, Color fillColor, out bool hasFixedAspectRatio, out double fixedAspectRatio)
		{
			// Uses the same name-based conversion; the fill colour is passed on as its ARGB
			// integer.
			return BarcodeBuilder.RenderBarcodeSvgImage((Symbology)System.Enum.Parse(typeof(Symbology), System.Enum.GetName(typeof(BarcodeSymbology), symbology)), payload, false, fillColor.ToArgb(), out hasFixedAspectRatio, out fixedAspectRatio);
		}

		public static string GenerateSampleBarcodePayload(BarcodeSymbology symbology)
		{
			switch (symbology)
			{
				case BarcodeSymbology.Codabar:
					return "A1234569A";
				case BarcodeSymbology.Interleaved2of5:
					return "0123456789";
				case BarcodeSymbology.Ean8:
					return "01234565";
				case BarcodeSymbology.Ean13:
				// Plessey uses the same sample payload as Ean13.
				case BarcodeSymbology.Plessey:
					return "4006381333931";
				case BarcodeSymbology.UpcA:
					return "01234567890";
				case BarcodeSymbology.Msi:
					return "51234560";
				case BarcodeSymbology.Gs1Code128:
				case BarcodeSymbology.Gs1DataMatrix:
				case BarcodeSymbology.Gs1QrCode:
					return "(10)123456";

				// Any symbology without a case above gets this payload.
				default:
					return "01234567";
			}
		}
	}
}
