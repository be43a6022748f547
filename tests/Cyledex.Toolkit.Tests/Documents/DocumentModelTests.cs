using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Tables;
using Cyledex.Toolkit.Tests.Reporting;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Xunit;
using A = DocumentFormat.OpenXml.Drawing;
using C = DocumentFormat.OpenXml.Drawing.Charts;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Cyledex.Toolkit.Tests.Documents
{
    /// <summary>
    /// DOCX files read into the document model, searched and given a table of contents. The files
    /// are made with the Open XML SDK and carry no run fonts: the font names are hidden strings.
    /// </summary>
    public class DocumentModelTests
    {
        private static Document Load(params OpenXmlElement[] paragraphs)
        {
            var stream = new MemoryStream();
            using (var package = WordprocessingDocument.Create(stream, WordprocessingDocumentType.Document))
            {
                MainDocumentPart main = package.AddMainDocumentPart();
                main.Document = new W.Document(new W.Body(paragraphs));
                main.AddNewPart<StyleDefinitionsPart>().Styles = new W.Styles(
                    new W.Style(new W.StyleName { Val = "Normal" }) { Type = W.StyleValues.Paragraph, StyleId = "Normal", Default = true });
                main.AddNewPart<DocumentSettingsPart>().Settings = new W.Settings(new W.DefaultTabStop { Val = 720 });
            }
            return Document.Load(new MemoryStream(stream.ToArray()));
        }

        private static W.Paragraph Heading(int level, string text)
        {
            return new W.Paragraph(new W.ParagraphProperties(new W.OutlineLevel { Val = level }), new W.Run(new W.Text(text)));
        }

        private static string[] Texts(Document document)
        {
            return document.Body.Elements.OfType<Paragraph>().Select(p => p.GetPlainText()).ToArray();
        }

        private static Document LoadPackage(Action<MainDocumentPart> build)
        {
            var stream = new MemoryStream();
            using (var package = WordprocessingDocument.Create(stream, WordprocessingDocumentType.Document))
                build(package.AddMainDocumentPart());
            return Document.Load(new MemoryStream(stream.ToArray()));
        }

        [Fact]
        public void Load_PackageWithoutStylesPart_ReadsTheBody()
        {
            Document document = LoadPackage(main => main.Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Text("Body"))))));

            Assert.Equal(new[] { "Body" }, Texts(document));
        }

        [Fact]
        public void Load_RunShadingWithThemeFill_TakesTheFillTint()
        {
            Document document = LoadPackage(main =>
            {
                var shading = new W.Shading { Val = W.ShadingPatternValues.Clear, Fill = "4472C4", ThemeFill = W.ThemeColorValues.Accent1, ThemeFillTint = "80" };
                main.Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.RunProperties(shading), new W.Text("x")))));
                main.AddNewPart<ThemePart>().Theme = new A.Theme(new A.ThemeElements(
                    new A.ColorScheme(new A.Accent1Color(new A.RgbColorModelHex { Val = "4472C4" })) { Name = "Office" },
                    new A.FontScheme(), new A.FormatScheme())) { Name = "Office Theme" };
            });

            Run run = document.Body.GetDescendants<Run>().Single();
            Assert.Equal(Color.FromRgb(0xA1, 0xB8, 0xE1), ((SolidColorBrush)run.CharacterFormat.Background).Color);
        }

        [Fact]
        public void Load_AreaChart_GivesAChartShape()
        {
            Document document = LoadPackage(main =>
            {
                main.AddNewPart<ChartPart>("rIdChart").ChartSpace = new C.ChartSpace(new C.Chart(new C.PlotArea(new C.AreaChart(
                    new C.AreaChartSeries(new C.Index { Val = 0U }, new C.Order { Val = 0U }, new C.Values(new C.NumberReference(new C.NumberingCache(
                        new C.NumericPoint(new C.NumericValue("4")) { Index = 0U }, new C.NumericPoint(new C.NumericValue("7")) { Index = 1U }))))))));
                var chart = new A.Graphic(new A.GraphicData(new C.ChartReference { Id = "rIdChart" }) { Uri = "http://schemas.openxmlformats.org/drawingml/2006/chart" });
                main.Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Drawing(new DW.Inline(
                    new DW.Extent { Cx = 3000000L, Cy = 2000000L }, new DW.DocProperties { Id = 1U, Name = "Chart 1" }, chart))))));
            });

            ShapeContainer shape = document.Body.GetDescendants<ShapeContainer>().Single();
            Assert.Equal(3000000, shape.Width.ToEmu());
        }

        [Fact]
        public void Load_ReadsParagraphTextAndOutlineLevel()
        {
            Document document = Load(Heading(0, "Title"), new W.Paragraph(new W.Run(new W.Text("Body"))));

            Assert.Equal(new[] { "Title", "Body" }, Texts(document));
            Assert.Equal(OutlineLevel.Level1, ((Paragraph)document.Body.Elements[0]).ParagraphFormat.OutlineLevel);
        }

        [Fact]
        public void Load_ReadsTableColumnsAndCells()
        {
            W.TableCell Cell(string text) => new W.TableCell(new W.Paragraph(new W.Run(new W.Text(text))));
            Document document = Load(new W.Table(new W.TableGrid(new W.GridColumn { Width = "2000" }, new W.GridColumn { Width = "3000" }),
                new W.TableRow(Cell("A1"), Cell("B1")), new W.TableRow(Cell("A2"), Cell("B2"))), new W.Paragraph());

            Table table = document.Body.Elements.OfType<Table>().Single();
            Assert.Equal(new[] { 100.0, 150.0 }, table.Columns.Select(c => c.PreferredWidth.Value));
            Assert.Equal(new[] { "A1", "B1", "A2", "B2" }, table.Rows.SelectMany(r => r.Cells).Select(c => c.GetPlainText()));
            Assert.Equal("B2", table.GetCellAt(1, 1).GetPlainText());
        }

        private static W.TableCell MergeCell(string text, params OpenXmlElement[] properties)
        {
            return new W.TableCell(new W.TableCellProperties(properties), new W.Paragraph(new W.Run(new W.Text(text))));
        }

        [Fact]
        public void Load_VerticalMerge_GivesTheStartCellTheRowSpan()
        {
            Document document = Load(new W.Table(new W.TableGrid(new W.GridColumn { Width = "2000" }, new W.GridColumn { Width = "2000" }),
                new W.TableRow(MergeCell("Merged", new W.VerticalMerge { Val = W.MergedCellValues.Restart }), MergeCell("B1")),
                new W.TableRow(MergeCell("", new W.VerticalMerge()), MergeCell("B2"))), new W.Paragraph());

            Table table = document.Body.Elements.OfType<Table>().Single();
            Assert.Equal(2, table.Rows[0].Cells[0].RowSpan);
            Assert.Equal(new[] { "B2" }, table.Rows[1].Cells.Select(c => c.GetPlainText()));
        }

        [Fact]
        public void Load_VerticalMergeAfterGridBefore_MergesInTheSameGridColumn()
        {
            Document document = Load(new W.Table(new W.TableGrid(new W.GridColumn { Width = "2000" }, new W.GridColumn { Width = "2000" }, new W.GridColumn { Width = "2000" }),
                new W.TableRow(new W.TableRowProperties(new W.GridBefore { Val = 1 }), MergeCell("Merged", new W.VerticalMerge { Val = W.MergedCellValues.Restart }), MergeCell("B1")),
                new W.TableRow(MergeCell("A2"), MergeCell("", new W.VerticalMerge()), MergeCell("B2"))), new W.Paragraph());

            Table table = document.Body.Elements.OfType<Table>().Single();
            Assert.Equal(2, table.Rows[0].Cells.Single(c => c.GetPlainText() == "Merged").RowSpan);
            Assert.Equal(new[] { "A2", "B2" }, table.Rows[1].Cells.Select(c => c.GetPlainText()));
        }

        [Fact]
        public void Load_StyleListedBeforeItsBaseWhoseBaseIsMissing_IsReadOnce()
        {
            W.Style Based(string id, string basedOn) => new W.Style(new W.StyleName { Val = id }, new W.BasedOn { Val = basedOn }) { Type = W.StyleValues.Paragraph, StyleId = id };
            Document document = LoadPackage(main =>
            {
                main.Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Text("Body")))));
                main.AddNewPart<StyleDefinitionsPart>().Styles = new W.Styles(Based("Child", "Base"), Based("Base", "Missing"));
            });

            Assert.Equal(1, document.Styles.Count(s => s.Name == "Child"));
            Assert.Equal("Base", document.Styles.Single(s => s.Name == "Base").Name);
        }

        [Fact]
        public void Load_RunFonts_GoOnToTheFontNames()
        {
            var run = new W.Run(new W.RunProperties(new W.RunFonts { Ascii = "Arial" }), new W.Text("x"));

            Exception stop = HiddenStrings.AssertStops(() => Load(new W.Paragraph(run)));
            Assert.Contains("FontIdentifier", stop.ToString());
        }

        [Fact]
        public void Replace_FindsTextSplitAcrossRuns()
        {
            Document document = Load(new W.Paragraph(new W.Run(new W.Text("Hello wo")), new W.Run(new W.Text("rld"))));

            document.Body.ContentRange.Replace("world", "there");

            Assert.Equal(new[] { "Hello there" }, Texts(document));
        }

        [Fact]
        public void Field_KeepsItsArgumentsApartFromSwitchValues()
        {
            Document document = Load(new W.Paragraph(new W.SimpleField(new W.Run(new W.Text("link"))) { Instruction = @" HYPERLINK \o ""tip"" ""http://example.com/"" " }));

            Assert.Equal("http://example.com/", document.Body.ContentRange.Fields().Single().GetFirstArgument());
        }

        [Fact]
        public void TableOfContents_ListsOutlineParagraphsIndentedByLevel()
        {
            Document document = Load(
                new W.Paragraph(new W.Run(new W.FieldChar { FieldCharType = W.FieldCharValues.Begin }), new W.Run(new W.FieldCode(" TOC ")),
                    new W.Run(new W.FieldChar { FieldCharType = W.FieldCharValues.Separate }), new W.Run(new W.Text("old")),
                    new W.Run(new W.FieldChar { FieldCharType = W.FieldCharValues.End })),
                Heading(0, "Alpha"), new W.Paragraph(new W.Run(new W.Text("Body"))), Heading(1, "Chapter 10"));
            var field = document.Body.ContentRange.Fields().Single();

            field.UpdateTableOfContents(new FormatContext(new FlatFormatProvider(), new Dictionary<Paragraph, string>(), new ElementRange(document.Body)));

            List<Paragraph> entries = document.Body.Elements.OfType<Paragraph>().Skip(1).Take(2).ToList();
            Assert.Equal(new[] { "Alpha*** Error!", "Chapter 10*** Error!" }, entries.Select(p => p.GetPlainText()));
            Assert.Equal(new[] { 0.0, 18.0 }, entries.Select(p => p.ParagraphFormat.LeftIndentation.Points));
            Assert.Equal(TabStopLeader.Dot, entries[0].ParagraphFormat.TabStops.Single().Leader);
        }

        [Fact]
        public void TableOfContents_TakesTheOutlineLevelsOfItsOSwitch()
        {
            Document document = Load(
                new W.Paragraph(new W.Run(new W.FieldChar { FieldCharType = W.FieldCharValues.Begin }), new W.Run(new W.FieldCode(@" TOC \o ""1-1"" ")),
                    new W.Run(new W.FieldChar { FieldCharType = W.FieldCharValues.Separate }), new W.Run(new W.Text("old")),
                    new W.Run(new W.FieldChar { FieldCharType = W.FieldCharValues.End })),
                Heading(0, "Alpha"), Heading(1, "Chapter 10"));

            document.Body.ContentRange.Fields().Single().UpdateTableOfContents(new FormatContext(new FlatFormatProvider(), new Dictionary<Paragraph, string>(), new ElementRange(document.Body)));

            Assert.Equal(new[] { "", "Alpha*** Error!", "", "Alpha", "Chapter 10" }, Texts(document));
        }

        [Fact]
        public void Find_RegexMatchingEmptyText_MovesOnAfterEachMatch()
        {
            Document document = Load(new W.Paragraph(new W.Run(new W.Text("Hello world"))));

            Assert.Equal(2, document.Body.ContentRange.Find(new System.Text.RegularExpressions.Regex("(?=o)")).Take(3).Count());
        }

        [Fact]
        public void Replace_InAFoundRange_ReplacesEachMatchOnce()
        {
            Document document = Load(new W.Paragraph(new W.Run(new W.Text("Total: 10 + 20"))));
            ContentRange sum = document.Body.ContentRange.Find("10 + 20").Single();

            sum.Replace(new System.Text.RegularExpressions.Regex(@"\d+"), m => (int.Parse(m.Value) * 2).ToString());

            Assert.Equal(new[] { "Total: 20 + 40" }, Texts(document));
        }
    }
}
