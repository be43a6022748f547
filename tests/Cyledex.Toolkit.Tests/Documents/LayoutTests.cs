using System.IO;
using System.Linq;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Pagination;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

namespace Cyledex.Toolkit.Tests.Documents
{
    /// <summary>
    /// Pages laid out from the sections of a document and saved as PDF and as images. Text needs
    /// fonts, and the font tables name themselves with hidden strings, so these documents hold
    /// sections only: the runs stop at the first font a paragraph asks for.
    /// </summary>
    public class LayoutTests
    {
        private static Section CreateSection(SectionStart start, double height)
        {
            return SetUp(new Section { Start = start }, height);
        }

        private static Section SetUp(Section section, double height)
        {
            section.PageSetup.PageSize = new PageSize(Length.FromPoints(200), Length.FromPoints(height));
            section.PageSetup.PageMargins = new PageMargins(Length.FromPoints(20), Length.FromPoints(30), Length.FromPoints(20), Length.FromPoints(30), Length.FromPoints(10), Length.FromPoints(10), Length.Zero);
            return section;
        }

        private static Document CreateDocument(params Section[] nextSections)
        {
            var document = new Document();
            SetUp(document.Sections[0], 300);
            foreach (Section section in nextSections)
                document.Body.Elements.Add(new SectionBreak(section));
            return document;
        }

        private static LayoutingResult Layout(Document document)
        {
            return new DocumentLayouter(document, new ExportContext(), LayoutMode.Pdf, null, new FlatFormatProvider(), null).DoLayoutAndGet();
        }

        [Fact]
        public void Save_AsPdf_WritesEachPageInItsSectionsSize()
        {
            Document document = CreateDocument(CreateSection(SectionStart.NewPage, 400));
            var stream = new MemoryStream();

            document.Save(stream, new PdfSaveOptions());

            PdfDocument pdf = PdfReader.Open(new MemoryStream(stream.ToArray()), PdfDocumentOpenMode.Import);
            Assert.Equal(2, pdf.PageCount);
            Assert.Equal(300, pdf.Pages[0].Height.Point, 3);
            Assert.Equal(400, pdf.Pages[1].Height.Point, 3);
        }

        [Fact]
        public void Pages_SavedAsPngImages_HaveThePageSizeAtTheResolution()
        {
            Document document = CreateDocument();
            var result = new SaveAsImageResult();
            var options = new ImageSaveOptions(ImageFormat.Png);

            new PdfPageRenderer(document, new ExportContext(), new FixedDocumentImageBuilder2(document, result, options), new ExportOptions(options), null, new FlatFormatProvider(), null, null).Render();

            byte[] png = Assert.Single(result.PageImages).Data;
            Assert.Equal(0x89, png[0]);
            Assert.Equal(266, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
            Assert.Equal(400, png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]);
        }

        [Fact]
        public void Body_LiesBetweenTheMargins_AndAContinuousSectionStaysOnThePage()
        {
            LayoutingResult result = Layout(CreateDocument(CreateSection(SectionStart.Continuous, 300), CreateSection(SectionStart.NewPage, 300)));

            Assert.Equal(2, result.PageCanvases.Count);
            SectionCanvas2[] first = result.PageCanvases[0].ChildCanvases.Cast<SectionCanvas2>().ToArray();
            Assert.Equal(2, first.Length);
            Assert.Equal(20, first[0].X);
            Assert.Equal(30, first[0].Y);
            Assert.Equal(160, first[0].Width);
            Assert.Equal(30, first[1].Y);
            Assert.Equal(240, first[1].MaxHeight);
            Assert.Equal(2, result.PageCanvases[1].ChildCanvases.Cast<SectionCanvas2>().Single().Section().OwnerDocument.Sections.IndexOf(result.PageCanvases[1].StartingSection));
        }

        [Fact]
        public void FullColumn_ContinuesInTheNextColumn_AndTheLastColumnOnTheNextPage()
        {
            Document document = CreateDocument();
            document.Sections[0].PageSetup.TextColumns.Add(new TextColumn { Width = Length.FromPoints(70), SpaceAfter = Length.FromPoints(20) });
            document.Sections[0].PageSetup.TextColumns.Add(new TextColumn { Width = Length.FromPoints(70) });
            LayoutingResult result = Layout(document);
            Canvas firstColumn = result.PageCanvases[0].ChildCanvases.First.Value.ChildCanvases.First.Value;

            Canvas secondColumn = firstColumn.EnsureNextCanvas();
            Canvas nextPageColumn = secondColumn.EnsureNextCanvas();

            Assert.Same(result.PageCanvases[0], secondColumn.PageCanvas);
            Assert.Equal(90, secondColumn.X);
            Assert.Equal(70, secondColumn.Width);
            Assert.Equal(2, result.PageCanvases.Count);
            Assert.Same(result.PageCanvases[1], nextPageColumn.PageCanvas);
            Assert.Equal(0, nextPageColumn.X);
            Assert.Same(secondColumn, firstColumn.EnsureNextCanvas());
        }
    }
}
