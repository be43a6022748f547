/*
 * Turns a symbology and a payload into a rendered barcode through ZXing, either as DrawingML path
 * content or as an SVG image with a chosen fill colour. Both render methods follow the same
 * sequence: decide from the symbology whether the aspect ratio is fixed, build per-symbology
 * encoding options, map the symbology to a ZXing format, write the payload, and report width
 * divided by height for fixed-ratio codes. Symbology values with no mapping throw from
 * ConvertToBarcodeFormat while the writer is being set up.
 */
using System.Drawing;
using ZXing;
using ZXing.Common;
using ZXing.Datamatrix;
using ZXing.PDF417;
using ZXing.QrCode;
using ZXing.QrCode.Internal;

namespace Cyledex.Barcodes
{
	internal static class BarcodeBuilder
	{
		public static string RenderBarcodeDrawingMLPath(
			Symbology symbology,
			string payload,
			bool displayTextCode,
			out bool hasFixedAspectRatio,
			out double fixedAspectRatio)
		{
			hasFixedAspectRatio = HasSymbologyFixedAspectRatio(symbology);

			EncodingOptions encodingOptions = BuildEncodingOptions(symbology, displayTextCode);

			var barcodeWriter = new BarcodeWriter
			{
				Format = ConvertToBarcodeFormat(symbology),
				Options = encodingOptions
			};
			var barcode = barcodeWriter.Write(payload);
			// The ratio comes from the renderer's Width and Height, cast to BarcodeMatrix, after
			// Write has run, so a 21 by 21 matrix gives 1.0. The ints are divided as doubles, so a
			// zero height gives infinity or NaN rather than an exception.
			if (hasFixedAspectRatio)
			{
				var width = ((BarcodeMatrix)barcodeWriter.Renderer).Width;
				var height = ((BarcodeMatrix)barcodeWriter.Renderer).Height;
				fixedAspectRatio = ((double)width) / height;
			}
			else
			{
				fixedAspectRatio = 0.0;
			}

			return barcode.Content;
		}

		public static string RenderBarcodeSvgImage(
			Symbology symbology,
			string payload,
			bool displayTextCode,
			int fillColor,
			out bool hasFixedAspectRatio,
			out double fixedAspectRatio)
		{
			hasFixedAspectRatio = HasSymbologyFixedAspectRatio(symbology);

			EncodingOptions encodingOptions = BuildEncodingOptions(symbology, displayTextCode);

			// fillColor is a packed ARGB int passed to Color.FromArgb, so its top byte is alpha:
			// 0x00FF0000 is fully transparent red, while 0xFF000000 (int -16777216) is opaque
			// black.
			var barcodeWriter = new BarcodeWriterSvg
			{
				Format = ConvertToBarcodeFormat(symbology),
				Options = encodingOptions
			};
			((SvgRenderer)barcodeWriter.Renderer).Foreground = Color.FromArgb(fillColor);

			SvgRenderer.SvgImage barcode = barcodeWriter.Write(payload);
			// Here the ratio is read from the SVG image that Write returns, not from the renderer.
			if (hasFixedAspectRatio)
			{
				var width = barcode.Width;
				var height = barcode.Height;
				fixedAspectRatio = ((double)width) / height;
			}
			else
			{
				fixedAspectRatio = 0.0;
			}
			return barcode.Content;
		}

		/// <summary>
		/// These five symbologies are two-dimensional matrix codes whose shape must not be
		/// stretched. Gs1DataMatrix is listed too, since it maps to DATA_MATRIX and is forced
		/// square.
		/// </summary>
		private static bool HasSymbologyFixedAspectRatio(Symbology symbology)
		{
			switch (symbology)
			{
				case Symbology.Aztec:
				case Symbology.DataMatrix:
				case Symbology.Gs1DataMatrix:
				case Symbology.Gs1QrCode:
				case Symbology.QrCode:
				{
					return true;
				}
				default:
					return false;
			}
		}

		/// <summary>
		/// The GS1 variants reuse the plain formats. The GS1 difference is carried only by
		/// GS1Format in BuildEncodingOptions.
		/// </summary>
		private static BarcodeFormat ConvertToBarcodeFormat(Symbology symbology)
		{
			switch (symbology)
			{
				case Symbology.Aztec:
					return BarcodeFormat.AZTEC;
				case Symbology.Codabar:
					return BarcodeFormat.CODABAR;
				case Symbology.Code39:
					return BarcodeFormat.CODE_39;
				case Symbology.Code93:
					return BarcodeFormat.CODE_93;
				case Symbology.Code128:
					return BarcodeFormat.CODE_128;
				case Symbology.DataMatrix:
					return BarcodeFormat.DATA_MATRIX;
				case Symbology.Ean8:
					return BarcodeFormat.EAN_8;
				case Symbology.Ean13:
					return BarcodeFormat.EAN_13;
				case Symbology.Interleaved2of5:
					return BarcodeFormat.ITF;
				case Symbology.MaxiCode:
					return BarcodeFormat.MAXICODE;
				case Symbology.Pdf417:
					return BarcodeFormat.PDF_417;
				case Symbology.QrCode:
					return BarcodeFormat.QR_CODE;
				case Symbology.Rss14:
					return BarcodeFormat.RSS_14;
				case Symbology.UpcA:
					return BarcodeFormat.UPC_A;
				case Symbology.UpcE:
					return BarcodeFormat.UPC_E;
				case Symbology.Msi:
					return BarcodeFormat.MSI;
				case Symbology.Plessey:
					return BarcodeFormat.PLESSEY;
				case Symbology.Gs1Code128:
					return BarcodeFormat.CODE_128;
				case Symbology.Gs1DataMatrix:
					return BarcodeFormat.DATA_MATRIX;
				case Symbology.Gs1QrCode:
					return BarcodeFormat.QR_CODE;
				default:
					throw new System.ArgumentOutOfRangeException(nameof(symbology), symbology, null);
			}
		}

		/// <summary>
		/// Only the Aztec, Code 128, DataMatrix, PDF417 and QR families get specialised option
		/// types, and every other symbology falls through to plain EncodingOptions. Both DataMatrix
		/// variants force a square symbol. Plain QR is pinned to the lowest error correction level,
		/// L. Gs1QrCode sets no level, so it keeps the default of QrCodeEncodingOptions.
		/// </summary>
		private static EncodingOptions BuildEncodingOptions(Symbology symbology, bool displayTextCode)
		{
			EncodingOptions encodingOptions;
			switch (symbology)
			{
				case Symbology.Aztec:
					encodingOptions = new ZXing.Aztec.AztecEncodingOptions { ErrorCorrection = 33 };
					break;
				case Symbology.Code128:
					encodingOptions = new ZXing.OneD.Code128EncodingOptions();
					break;
				case Symbology.DataMatrix:
					encodingOptions = new DatamatrixEncodingOptions { SymbolShape = ZXing.Datamatrix.Encoder.SymbolShapeHint.FORCE_SQUARE };
					break;
				case Symbology.Pdf417:
					encodingOptions = new PDF417EncodingOptions();
					break;
				case Symbology.QrCode:
					encodingOptions = new QrCodeEncodingOptions { ErrorCorrection = ErrorCorrectionLevel.L };
					break;
				case Symbology.Gs1Code128:
					encodingOptions = new ZXing.OneD.Code128EncodingOptions { GS1Format = true };
					break;
				case Symbology.Gs1DataMatrix:
					encodingOptions = new DatamatrixEncodingOptions { GS1Format = true, SymbolShape = ZXing.Datamatrix.Encoder.SymbolShapeHint.FORCE_SQUARE };
					break;
				case Symbology.Gs1QrCode:
					encodingOptions = new QrCodeEncodingOptions { GS1Format = true };
					break;
				default:
					encodingOptions = new EncodingOptions();
					break;
			}

			// These apply to every symbology. There is no margin around the symbol, and
			// PureBarcode suppresses the human-readable text, so displayTextCode true gives
			// PureBarcode false.
			encodingOptions.Margin = 0;
			encodingOptions.PureBarcode = !displayTextCode;

			return encodingOptions;
		}
	}
}
