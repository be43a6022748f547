using System.IO;
using System.Text;
using Cyledex.Barcodes;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Fonts;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.Execution;
using Xunit;

namespace Cyledex.Toolkit.Tests.Documents
{
    /// <summary>
    /// Barcodes drawn as SVG and DrawingML, font files told apart, the length and colour rules
    /// the DOCX reader rests on, and the deflater's byte counts.
    /// </summary>
    public class DocumentRulesTests
    {
        [Fact]
        public void Svg_Ean13_ShowsTextWithCheckDigit()
        {
            string svg = BarcodeBuilder.RenderBarcodeSvgImage(Symbology.Ean13, "590123412345", true, unchecked((int)0xFF000000), out bool fixedRatio, out _);

            Assert.StartsWith("<?xml", svg);
            Assert.Contains(">5   901234   123457<", svg);
            Assert.False(fixedRatio);
        }

        [Theory]
        [InlineData(BarcodeSymbology.Ean13)]
        [InlineData(BarcodeSymbology.Ean8)]
        [InlineData(BarcodeSymbology.Codabar)]
        public void SampleBarcodePayload_EncodesInItsSymbology(BarcodeSymbology symbology)
        {
            string payload = BarcodeImageGenerator.GenerateSampleBarcodePayload(symbology);

            Assert.StartsWith("<?xml", BarcodeImageGenerator.GenerateBarcodeSvgImage(symbology, payload, Colors.Black, out _, out _));
        }

        [Fact]
        public void DrawingMLPath_MatrixCodesKeepTheirAspectRatio()
        {
            string qr = BarcodeBuilder.RenderBarcodeDrawingMLPath(Symbology.QrCode, "hello", false, out bool qrFixed, out double qrRatio);
            BarcodeBuilder.RenderBarcodeDrawingMLPath(Symbology.Code128, "hello", false, out bool linearFixed, out double linearRatio);

            Assert.Contains("<a:path w=\"21\" h=\"21\">", qr);
            Assert.True(qrFixed);
            Assert.Equal(1.0, qrRatio);
            Assert.False(linearFixed);
            Assert.Equal(0.0, linearRatio);
        }

        [Fact]
        public void IsValidFontFile_OnlyTrueTypeTagsGiveFaces()
        {
            Assert.False(FontFile.IsValidFontFile(new MemoryStream(Encoding.ASCII.GetBytes("OTTO\0\0\0\0"))));
            Assert.False(FontFile.IsValidFontFile(new MemoryStream(new byte[0])));
        }

        [Fact]
        public void Length_ParsesBareNumbersInTheGivenUnitAndSuffixedTextByItsOwn()
        {
            Assert.Equal(36.0, Length.Parse("720", LengthUnit.Twip).Points);
            Assert.Equal(1440, Length.Parse("2.54cm", LengthUnit.Twip).ToTwips());
            Assert.Equal(914400, Length.FromInches(1).ToEmu());
            Assert.Equal(24.0, Length.FromPoints(12).ToHalfPoints());
        }

        [Fact]
        public void Color_ParsesHexWithAndWithoutAlphaAndKnownNames()
        {
            Assert.Equal(new Color(0xFF00FF00), Color.FromHex("#00FF00"));
            Assert.Equal(new Color(0x80FF0000), Color.FromHex("80FF0000"));
            Assert.Equal(Colors.Black, Color.FromHex("automatic"));
            Assert.True(Color.TryGetFromName("red", out Color red));
            Assert.Equal(Colors.Red, red);
            Assert.False(Color.TryFromHex("not a colour", out _));
        }

        [Fact]
        public void Deflater_CountsBytesTakenInAndWrittenOut()
        {
            var deflater = new Deflater();
            deflater.SetInput(new byte[1000]);
            deflater.RequestFullFlush();
            int written = deflater.Deflate(new byte[2000]);

            Assert.True(deflater.IsFinished());
            Assert.Equal(1000, deflater.GetTotalInput());
            Assert.Equal(written, deflater.GetTotalOutput());
        }
    }
}
