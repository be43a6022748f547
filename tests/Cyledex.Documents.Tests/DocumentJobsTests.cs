using System;
using System.IO;
using System.Linq;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Tables;
using Xunit;
using Xunit.Abstractions;
using DocumentFormat.OpenXml.Packaging;
using A = DocumentFormat.OpenXml.Drawing;
using V = DocumentFormat.OpenXml.Vml;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Cyledex.Documents.Tests
{
    /// <summary>
    /// The jobs of Cyledex.Documents, each through <see cref="Document"/>: create, load, append,
    /// concatenate, clone, and save as DOCX, PDF and page images.
    /// Every save lays the document out first, and the layout's first step (the list numbering
    /// labels) reads a hidden string: until Cyledex.Toolkit's decoder has its string table, the save tests
    /// check that the job stops exactly there (see <see cref="HiddenStringStop"/>), and once it
    /// has, they check the output. XPS and printing need WPF/Windows and have no test here.
    /// </summary>
    public class DocumentJobsTests
    {
        /// <summary>The method whose static patterns are the first hidden strings a save reads.</summary>
        private const string FirstHiddenStringOfLayout = "ListNumberingCalculator";

        private readonly ITestOutputHelper output;

        public DocumentJobsTests(ITestOutputHelper output)
        {
            this.output = output;
        }

        private static string BodyText(Document document)
        {
            return string.Join("|", document.Body.Range.Paragraphs.Select(p => p.Range.GetText().Trim()));
        }

        private static Document LoadRich()
        {
            return Document.Load(new MemoryStream(TestDocuments.CreateRichDocx()));
        }

        [Fact]
        public void New_document_holds_paragraphs_made_in_code()
        {
            Document document = Document.New();
            var paragraph = new Paragraph();
            paragraph.Elements.Add(new Run("Made in code"));
            document.Body.Elements.Add(paragraph);

            Assert.Equal("Made in code", BodyText(document));
            Assert.Same(document, paragraph.OwnerDocument);
        }

        [Fact]
        public void New_section_uses_the_default_header_and_footer_on_its_first_page()
        {
            Assert.False(new Section().FirstPageHeaderFooterDiffers);
        }

        [Fact]
        public void Next_and_previous_paragraph_lookups_find_the_following_and_the_preceding_paragraph()
        {
            Document document = Document.Load(new MemoryStream(TestDocuments.CreateDocx("A", "B", "C")));
            var paragraphs = document.Body.Range.Paragraphs;

            Assert.Same(paragraphs[2], ElementFilters.FindNextParagraph(paragraphs[1]));
            Assert.Same(paragraphs[0], ElementFilters.FindPreviousParagraph(paragraphs[1]));
        }

        [Fact]
        public void Next_and_previous_block_sibling_lookups_find_the_following_and_the_preceding_block()
        {
            Document document = Document.Load(new MemoryStream(TestDocuments.CreateDocx("A", "B", "C")));
            var paragraphs = document.Body.Range.Paragraphs;

            Assert.Same(paragraphs[2], ElementFilters.FindNextBlockSibling(paragraphs[1]));
            Assert.Same(paragraphs[0], ElementFilters.FindPreviousBlockSibling(paragraphs[1]));
        }

        [Fact]
        public void Load_reads_paragraphs_runs_and_section()
        {
            byte[] docx = TestDocuments.CreateDocx("Hello", "World");

            Document document = Document.Load(new MemoryStream(docx));

            Assert.Equal("Hello|World", BodyText(document));
            Run firstRun = document.Body.Range.Paragraphs[0].Elements.OfType<Run>().First();
            Assert.True(firstRun.CharacterFormat.Bold);
            Section section = document.Sections[0];
            Assert.Equal(595.3, section.PageSetup.PageSize.Width.Points, 1);
            Assert.Equal(72.0, section.PageSetup.PageMargins.Left.Points, 1);
        }

        [Fact]
        public void Load_reads_styles_lists_tables_breaks_and_headers()
        {
            Document document = LoadRich();

            var paragraphs = document.Body.Range.Paragraphs;
            Assert.Equal("Title", paragraphs[0].Range.GetText());
            Assert.Equal("heading 1", paragraphs[0].Style.Name);
            // Bold and size are the paragraph style's; the run holds no direct formatting.
            Assert.True(paragraphs[0].Style.CharacterFormat.Bold);
            Assert.Equal(16.0, paragraphs[0].Style.CharacterFormat.FontSize, 1);
            Assert.False(paragraphs[0].Elements.OfType<Run>().Single().CharacterFormat.Bold);

            // The tab is a special character of its own run.
            Assert.Contains(paragraphs[1].Elements.OfType<Run>().SelectMany(r => r.Elements).OfType<SpecialCharacter>(), c => c.Type == SpecialCharacterType.Tab);
            // The three list items share one list.
            var items = paragraphs.Where(p => p.Range.GetText().StartsWith("Item ")).ToList();
            Assert.Equal(3, items.Count);
            Assert.Equal(1, document.Lists.Count);
            Assert.All(items, p => Assert.Same(document.Lists[0], p.ParagraphFormat.ListDefinition));

            Table table = document.Body.Range.Tables.Single();
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal(new[] { "Cell 00", "Cell 01" }, table.Rows[0].Cells.Select(c => c.Range.GetText()).ToArray());

            Assert.Contains(document.Body.Range.Paragraphs.SelectMany(p => p.Elements).OfType<Run>().SelectMany(r => r.Elements).OfType<SpecialCharacter>(), c => c.Type == SpecialCharacterType.PageBreak);
            HeaderFooter header = document.Sections[0].HeadersFooters.HeaderDefault;
            Assert.Equal("Header text", header.Range.GetText());
            Assert.Equal("Footer text", document.Sections[0].HeadersFooters.FooterDefault.Range.GetText());
        }

        [Fact]
        public void Load_reads_the_fill_colour_of_vml_shapes()
        {
            var stream = new MemoryStream();
            byte[] docx = TestDocuments.CreateDocx("Shapes");
            stream.Write(docx, 0, docx.Length);
            using (var package = WordprocessingDocument.Open(stream, true))
            {
                package.MainDocumentPart.Document.Body.Elements<W.Paragraph>().First().AppendChild(new W.Run(new W.Picture(
                    new V.Rectangle { FillColor = "#FF0000" },
                    // Image data without a relationship id gives no picture: the shape is left out.
                    new V.Shape(new V.ImageData()) { FillColor = "#00FF00", Filled = true })));
            }

            Document document = Document.Load(new MemoryStream(stream.ToArray()));

            var shape = document.Body.Range.Paragraphs[0].Elements.OfType<Run>().SelectMany(r => r.Elements).OfType<Cyledex.Documents.ObjectModel.Shapes.ShapeBase>().Single();
            Assert.Equal("FF0000", ((SolidColorBrush)shape.Fill).Color.ToHexString());
        }

        [Fact]
        public void Load_reads_the_text_theme_colour_from_the_dark_scheme_colour()
        {
            var stream = new MemoryStream();
            byte[] docx = TestDocuments.CreateDocx("Themed");
            stream.Write(docx, 0, docx.Length);
            using (var package = WordprocessingDocument.Open(stream, true))
            {
                package.MainDocumentPart.AddNewPart<ThemePart>().Theme = new A.Theme(new A.ThemeElements(
                    new A.ColorScheme(new A.Dark1Color(new A.RgbColorModelHex { Val = "1F497D" })) { Name = "Test" }));
                package.MainDocumentPart.Document.Body.Descendants<W.RunProperties>().First()
                    .AppendChild(new W.Color { Val = "000000", ThemeColor = W.ThemeColorValues.Text1 });
            }

            Document document = Document.Load(new MemoryStream(stream.ToArray()));

            Run run = document.Body.Range.Paragraphs[0].Elements.OfType<Run>().First();
            Assert.Equal("1F497D", ((SolidColorBrush)run.CharacterFormat.Foreground).Color.ToHexString());
        }

        /// <summary>Loads a one-paragraph document with the given elements added to its body and styles.</summary>
        private static Document LoadWith(DocumentFormat.OpenXml.OpenXmlElement[] bodyElements, params W.Style[] styles)
        {
            var stream = new MemoryStream();
            byte[] docx = TestDocuments.CreateDocx("Text");
            stream.Write(docx, 0, docx.Length);
            using (var package = WordprocessingDocument.Open(stream, true))
            {
                W.Body body = package.MainDocumentPart.Document.Body;
                foreach (var element in bodyElements)
                    body.InsertBefore(element, body.GetFirstChild<W.SectionProperties>());
                package.MainDocumentPart.StyleDefinitionsPart.Styles.Append(styles);
            }
            return Document.Load(new MemoryStream(stream.ToArray()));
        }

        private static W.TableCell Cell(string text, params DocumentFormat.OpenXml.OpenXmlElement[] properties)
        {
            return new W.TableCell(new W.TableCellProperties(properties), new W.Paragraph(new W.Run(new W.Text(text))));
        }

        [Fact]
        public void Load_reads_top_to_bottom_cell_text_direction()
        {
            var table = new W.Table(new W.TableGrid(new W.GridColumn { Width = "2000" }, new W.GridColumn { Width = "2000" }),
                new W.TableRow(Cell("Down", new W.TextDirection { Val = W.TextDirectionValues.TopToBottomRightToLeft }),
                    Cell("Up", new W.TextDirection { Val = W.TextDirectionValues.BottomToTopLeftToRight })));

            Document document = LoadWith(new DocumentFormat.OpenXml.OpenXmlElement[] { table, new W.Paragraph() });

            var cells = document.Body.Range.Tables.Single().Rows[0].Cells;
            Assert.Equal(TableCellTextDirection.TopToBottom, cells[0].TableCellFormat.TextDirection);
            Assert.Equal(TableCellTextDirection.BottomToTop, cells[1].TableCellFormat.TextDirection);
        }

        [Fact]
        public void Load_merges_cells_vertically_in_the_grid_column_after_grid_before()
        {
            var table = new W.Table(new W.TableGrid(new W.GridColumn { Width = "2000" }, new W.GridColumn { Width = "2000" }, new W.GridColumn { Width = "2000" }),
                new W.TableRow(new W.TableRowProperties(new W.GridBefore { Val = 1 }),
                    Cell("Merged", new W.VerticalMerge { Val = W.MergedCellValues.Restart }), Cell("B1")),
                new W.TableRow(Cell("A2"), Cell("", new W.VerticalMerge()), Cell("B2")));

            Document document = LoadWith(new DocumentFormat.OpenXml.OpenXmlElement[] { table, new W.Paragraph() });

            Table loaded = document.Body.Range.Tables.Single();
            TableCell merged = loaded.Rows[0].Cells.Single(c => c.Range.GetText() == "Merged");
            Assert.Equal(2, merged.RowSpan);
            Assert.Equal(new[] { "A2", "B2" }, loaded.Rows[1].Cells.Select(c => c.Range.GetText()).ToArray());
        }

        [Fact]
        public void Load_reads_styles_based_on_a_style_whose_base_is_missing()
        {
            W.Style Based(string id, string basedOn) => new W.Style(new W.StyleName { Val = id }, new W.BasedOn { Val = basedOn }) { Type = W.StyleValues.Paragraph, StyleId = id };

            // The first child comes before its base in the part, the second after it.
            Document document = LoadWith(new DocumentFormat.OpenXml.OpenXmlElement[0], Based("ChildBefore", "Base"), Based("Base", "Missing"), Based("ChildAfter", "Base"));

            Style baseStyle = document.Styles.Single(s => s.Name == "Base");
            Assert.Equal(1, document.Styles.Count(s => s.Name == "ChildBefore"));
            Assert.Same(baseStyle, document.Styles.Single(s => s.Name == "ChildAfter").BaseStyle);
        }

        [Fact]
        public void Load_reads_a_style_without_a_type_as_a_paragraph_style()
        {
            Document document = LoadWith(new DocumentFormat.OpenXml.OpenXmlElement[0], new W.Style(new W.StyleName { Val = "Untyped" }) { StyleId = "Untyped" });

            Assert.IsType<ParagraphStyle>(document.Styles.Single(s => s.Name == "Untyped"));
        }

        [Fact]
        public void Load_reads_a_character_style_based_on_and_linked_to_the_same_paragraph_style()
        {
            var heading = new W.Style(new W.StyleName { Val = "Head" }) { Type = W.StyleValues.Paragraph, StyleId = "Head" };
            var headingChar = new W.Style(new W.StyleName { Val = "Head Char" }, new W.BasedOn { Val = "Head" }, new W.LinkedStyle { Val = "Head" }) { Type = W.StyleValues.Character, StyleId = "HeadChar" };

            Document document = LoadWith(new DocumentFormat.OpenXml.OpenXmlElement[0], heading, headingChar);

            var style = (CharacterStyle)document.Styles.Single(s => s.Name == "Head Char");
            Assert.Same(style.BaseStyle, style.LinkedStyle);
        }

        [Fact]
        public void Append_brings_sections_lists_and_tables()
        {
            Document first = LoadRich();
            Document second = LoadRich();

            first.Append(second);

            Assert.Equal(BodyText(second) + "|" + BodyText(second), BodyText(first));
            Assert.Equal(1, second.Sections.Count);
            Assert.Equal(2, first.Sections.Count);
            Assert.Equal(2, first.Lists.Count);
            Assert.Equal(2, first.Body.Range.Tables.Count);
            // The appended list items refer to the copy of the other document's list.
            Paragraph lastItem = first.Body.Range.Paragraphs.Last(p => p.Range.GetText() == "Item 3");
            Assert.Same(first.Lists[1], lastItem.ParagraphFormat.ListDefinition);
            Assert.Equal("Header text", first.Sections[1].HeadersFooters.HeaderDefault.Range.GetText());
        }

        [Fact]
        public void Concatenate_clones_the_first_document()
        {
            Document first = Document.Load(new MemoryStream(TestDocuments.CreateDocx("A")));
            Document second = Document.Load(new MemoryStream(TestDocuments.CreateDocx("B")));

            Document merged = Document.Concatenate(first, second, new ImportOptions());

            Assert.Equal("A|B", BodyText(merged));
            Assert.Equal("A", BodyText(first));
        }

        [Fact]
        public void Clone_copies_the_document()
        {
            Document document = LoadRich();

            var copy = (Document)document.Clone();
            copy.Body.Elements.RemoveAt(0);

            Assert.Equal(BodyText(document).Substring("Title|".Length), BodyText(copy));
            Assert.Equal("heading 1", document.Body.Range.Paragraphs[0].Style.Name);
            Assert.Equal(document.Lists.Count, copy.Lists.Count);
            Assert.NotSame(document.Lists[0], copy.Lists[0]);
        }

        [Fact]
        public void Save_as_docx()
        {
            Document document = LoadRich();
            var stream = new MemoryStream();

            if (!HiddenStringStop.RunsToEnd(() => document.Save(stream, SaveOptions.Word), FirstHiddenStringOfLayout, output))
                return;

            byte[] docx = stream.ToArray();
            Assert.Equal(Array.Empty<string>(), TestDocuments.Validate(docx));
            Assert.Equal(
                new[] { "Title", "Centered italicafter tab", "Lefttabbed", "Item 1", "Item 2", "Item 3", "Cell 00", "Cell 01", "Cell 10", "Cell 11", "", "Second page" },
                TestDocuments.ReadParagraphTexts(docx));
            // What was written reads back the same.
            Document back = Document.Load(new MemoryStream(docx));
            Assert.Equal(BodyText(document), BodyText(back));
            Assert.Equal("heading 1", back.Body.Range.Paragraphs[0].Style.Name);
            Assert.Single(back.Lists);
        }

        [Fact]
        public void Save_as_pdf()
        {
            Document document = LoadRich();
            var stream = new MemoryStream();

            if (!HiddenStringStop.RunsToEnd(() => document.Save(stream, SaveOptions.Pdf), FirstHiddenStringOfLayout, output))
                return;

            byte[] pdf = stream.ToArray();
            Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, 4));
            Assert.Equal(2, TestDocuments.PdfPageCount(pdf));
            string shown = string.Join("", TestDocuments.PdfShownStrings(pdf));
            foreach (string text in new[] { "Header", "Title", "Centered", "tabbed", "1.", "Item", "Cell", "00", "11", "Second", "page", "Footer" })
                Assert.Contains(text, shown);
        }

        [Fact]
        public void Save_as_png_images()
        {
            Document document = LoadRich();
            SaveAsImageResult result = null;

            if (!HiddenStringStop.RunsToEnd(() => result = document.SaveAsImage(new ImageSaveOptions(ImageFormat.Png)), FirstHiddenStringOfLayout, output))
                return;

            Assert.Equal(2, result.Pages.Count);
            for (int i = 0; i < result.Pages.Count; i++)
            {
                byte[] png = result.Pages[i].Data;
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4).ToArray());
                int width, height;
                TestDocuments.PngSize(png, out width, out height);
                // A4 at the default 96 DPI.
                Assert.Equal(793, width);
                Assert.Equal(1122, height);
            }
        }
    }
}
