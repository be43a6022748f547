using System;
using System.Globalization;
using System.Threading;
using EvalReport;
using Xunit;

namespace EvalReport.Tests
{
    public class BarcodeConverterTests
    {
        [Fact]
        public void DigitRunIsEncodedInSetCWithChecksum()
        {
            Assert.Equal("Í,BrÎ", BarcodeConverter.StringToBarcode("1234"));
        }

        [Fact]
        public void MixedTextStaysInSetB()
        {
            Assert.Equal("ÌAB123Î", BarcodeConverter.StringToBarcode("AB12"));
        }

        [Fact]
        public void CharacterOutsidePrintableRangeGivesEmptyText()
        {
            Assert.Equal(string.Empty, BarcodeConverter.StringToBarcode("A\tB"));
        }
    }

    public class EvalReportViewModelTests
    {
        [Fact]
        public void SampleDataDoesNotDependOnTheMachineCulture()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Eval eval = new EvalReportViewModel().Eval;
                Assert.Equal(new DateTime(2016, 8, 25), eval.ArrivedDate);
                Assert.Equal(new DateTime(2016, 8, 22, 18, 30, 0), eval.Samples[2].CollectionStamp);
                Assert.Equal(3, eval.ProductCategories.Count);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }
    }
}
