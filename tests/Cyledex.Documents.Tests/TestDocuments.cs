using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Validation;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Cyledex.Documents.Tests
{
    /// <summary>
    /// Small DOCX inputs built with the Open XML SDK, and readers for what the library writes.
    /// The inputs hold no colours, theme, settings or language parts: reading those reaches hidden
    /// strings of the importer (the "auto" colour, language names), which only Cyledex.Toolkit's decoder
    /// gives.
    /// </summary>
    internal static class TestDocuments
    {
        /// <summary>
        /// A main part with the given paragraphs (one run each, the first one bold), a styles part
        /// with document defaults and a Normal style, and a section of A4 with 1-inch margins.
        /// </summary>
        internal static byte[] CreateDocx(params string[] paragraphs)
        {
            return Create((main, body) =>
            {
                for (int i = 0; i < paragraphs.Length; i++)
                {
                    var run = new W.Run(new W.Text(paragraphs[i]) { Space = SpaceProcessingModeValues.Preserve });
                    if (i == 0)
                        run.PrependChild(new W.RunProperties(new W.Bold()));
                    body.AppendChild(new W.Paragraph(run));
                }
                body.AppendChild(A4Section());
            });
        }

        /// <summary>
        /// Two pages: a "heading 1" paragraph, a centred italic paragraph with a tab, a paragraph
        /// with a tab, a three-item numbered list, a 2 x 2 table with single borders, a page break
        /// and a last paragraph; a default header and footer.
        /// </summary>
        internal static byte[] CreateRichDocx()
        {
            return Create((main, body) =>
            {
                main.StyleDefinitionsPart.Styles.AppendChild(new W.Style(
                    new W.StyleName { Val = "heading 1" },
                    new W.BasedOn { Val = "Normal" },
                    new W.StyleParagraphProperties(new W.KeepNext(), new W.SpacingBetweenLines { Before = "240" }),
                    new W.StyleRunProperties(new W.Bold(), new W.FontSize { Val = "32" }))
                { Type = W.StyleValues.Paragraph, StyleId = "Heading1" });
                main.StyleDefinitionsPart.Styles.Save();

                var numberingPart = main.AddNewPart<NumberingDefinitionsPart>();
                numberingPart.Numbering = new W.Numbering(
                    new W.AbstractNum(
                        new W.Level(
                            new W.StartNumberingValue { Val = 1 },
                            new W.NumberingFormat { Val = W.NumberFormatValues.Decimal },
                            new W.LevelText { Val = "%1." },
                            new W.PreviousParagraphProperties(new W.Indentation { Left = "720", Hanging = "360" }))
                        { LevelIndex = 0 })
                    { AbstractNumberId = 1 },
                    new W.NumberingInstance(new W.AbstractNumId { Val = 1 }) { NumberID = 1 });
                numberingPart.Numbering.Save();

                var headerPart = main.AddNewPart<HeaderPart>();
                headerPart.Header = new W.Header(new W.Paragraph(new W.Run(new W.Text("Header text"))));
                headerPart.Header.Save();
                var footerPart = main.AddNewPart<FooterPart>();
                footerPart.Footer = new W.Footer(new W.Paragraph(new W.Run(new W.Text("Footer text"))));
                footerPart.Footer.Save();

                body.AppendChild(new W.Paragraph(
                    new W.ParagraphProperties(new W.ParagraphStyleId { Val = "Heading1" }),
                    new W.Run(new W.Text("Title"))));
                body.AppendChild(new W.Paragraph(
                    new W.ParagraphProperties(new W.Justification { Val = W.JustificationValues.Center }),
                    new W.Run(new W.RunProperties(new W.Italic()), new W.Text("Centered italic")),
                    new W.Run(new W.TabChar(), new W.Text("after tab"))));
                body.AppendChild(new W.Paragraph(
                    new W.Run(new W.Text("Left")),
                    new W.Run(new W.TabChar(), new W.Text("tabbed"))));
                for (int i = 1; i <= 3; i++)
                {
                    body.AppendChild(new W.Paragraph(
                        new W.ParagraphProperties(new W.NumberingProperties(new W.NumberingLevelReference { Val = 0 }, new W.NumberingId { Val = 1 })),
                        new W.Run(new W.Text("Item " + i))));
                }

                var table = new W.Table(
                    new W.TableProperties(
                        new W.TableWidth { Width = "5000", Type = W.TableWidthUnitValues.Pct },
                        new W.TableBorders(
                            new W.TopBorder { Val = W.BorderValues.Single, Size = 4 },
                            new W.LeftBorder { Val = W.BorderValues.Single, Size = 4 },
                            new W.BottomBorder { Val = W.BorderValues.Single, Size = 4 },
                            new W.RightBorder { Val = W.BorderValues.Single, Size = 4 },
                            new W.InsideHorizontalBorder { Val = W.BorderValues.Single, Size = 4 },
                            new W.InsideVerticalBorder { Val = W.BorderValues.Single, Size = 4 })),
                    new W.TableGrid(new W.GridColumn { Width = "4500" }, new W.GridColumn { Width = "4500" }));
                for (int r = 0; r < 2; r++)
                {
                    var row = new W.TableRow();
                    for (int c = 0; c < 2; c++)
                    {
                        row.AppendChild(new W.TableCell(
                            new W.TableCellProperties(new W.TableCellWidth { Width = "4500", Type = W.TableWidthUnitValues.Dxa }),
                            new W.Paragraph(new W.Run(new W.Text("Cell " + r + c)))));
                    }
                    table.AppendChild(row);
                }
                body.AppendChild(table);

                body.AppendChild(new W.Paragraph(new W.Run(new W.Break { Type = W.BreakValues.Page })));
                body.AppendChild(new W.Paragraph(new W.Run(new W.Text("Second page"))));

                W.SectionProperties section = A4Section();
                section.PrependChild(new W.FooterReference { Type = W.HeaderFooterValues.Default, Id = main.GetIdOfPart(footerPart) });
                section.PrependChild(new W.HeaderReference { Type = W.HeaderFooterValues.Default, Id = main.GetIdOfPart(headerPart) });
                body.AppendChild(section);
            });
        }

        private static byte[] Create(Action<MainDocumentPart, W.Body> fill)
        {
            using (var stream = new MemoryStream())
            {
                using (var package = WordprocessingDocument.Create(stream, WordprocessingDocumentType.Document))
                {
                    var main = package.AddMainDocumentPart();
                    // Word always writes a styles part; the importer reads it unchecked.
                    var stylesPart = main.AddNewPart<StyleDefinitionsPart>();
                    stylesPart.Styles = new W.Styles(
                        new W.DocDefaults(
                            new W.RunPropertiesDefault(new W.RunPropertiesBaseStyle(
                                new W.RunFonts { Ascii = "DejaVu Sans", HighAnsi = "DejaVu Sans" },
                                new W.FontSize { Val = "22" })),
                            new W.ParagraphPropertiesDefault(new W.ParagraphPropertiesBaseStyle(
                                new W.SpacingBetweenLines { After = "160" }))),
                        new W.Style(new W.StyleName { Val = "Normal" }) { Type = W.StyleValues.Paragraph, StyleId = "Normal", Default = true });
                    stylesPart.Styles.Save();
                    var body = new W.Body();
                    main.Document = new W.Document(body);
                    fill(main, body);
                    main.Document.Save();
                }
                return stream.ToArray();
            }
        }

        private static W.SectionProperties A4Section()
        {
            return new W.SectionProperties(
                new W.PageSize { Width = 11906U, Height = 16838U },
                new W.PageMargin { Top = 1440, Bottom = 1440, Left = 1440U, Right = 1440U, Header = 720U, Footer = 720U, Gutter = 0U });
        }

        /// <summary>The text of every body paragraph (tables included) of a DOCX package.</summary>
        internal static string[] ReadParagraphTexts(byte[] docx)
        {
            using (var stream = new MemoryStream(docx))
            using (var package = WordprocessingDocument.Open(stream, false))
            {
                return package.MainDocumentPart.Document.Body.Descendants<W.Paragraph>().Select(p => p.InnerText).ToArray();
            }
        }

        /// <summary>Schema errors of a DOCX package (Office 2019 rules), one line each.</summary>
        internal static string[] Validate(byte[] docx)
        {
            using (var stream = new MemoryStream(docx))
            using (var package = WordprocessingDocument.Open(stream, false))
            {
                return new OpenXmlValidator(FileFormatVersions.Office2019).Validate(package)
                    .Select(e => e.Part?.Uri + " " + e.Path?.XPath + ": " + e.Description).ToArray();
            }
        }

        /// <summary>The number of pages of a PDF, from its page tree root.</summary>
        internal static int PdfPageCount(byte[] pdf)
        {
            string text = Encoding.ASCII.GetString(pdf);
            Match match = Regex.Match(text, @"/Type\s*/Pages\b[^>]*?/Count\s+(\d+)");
            if (!match.Success)
                match = Regex.Match(text, @"/Count\s+(\d+)[^>]*?/Type\s*/Pages\b");
            return match.Success ? int.Parse(match.Groups[1].Value) : 0;
        }

        /// <summary>
        /// The strings shown by the text operators (Tj) of every Flate-compressed content stream of
        /// a PDF, in stream order.
        /// </summary>
        internal static List<string> PdfShownStrings(byte[] pdf)
        {
            var result = new List<string>();
            string text = Encoding.GetEncoding("ISO-8859-1").GetString(pdf);
            foreach (Match match in Regex.Matches(text, @"/Filter\s*/FlateDecode[^>]*>>\s*stream\r?\n"))
            {
                int start = match.Index + match.Length;
                int end = text.IndexOf("endstream", start, StringComparison.Ordinal);
                if (end < 0)
                    continue;
                string content;
                try
                {
                    // Skips the two-byte zlib header; DeflateStream reads the raw deflate data.
                    using (var deflate = new DeflateStream(new MemoryStream(pdf, start + 2, end - start - 2), CompressionMode.Decompress))
                    using (var reader = new StreamReader(deflate, Encoding.GetEncoding("ISO-8859-1")))
                        content = reader.ReadToEnd();
                }
                catch (InvalidDataException)
                {
                    continue;
                }
                foreach (Match shown in Regex.Matches(content, @"\(((?:[^()\\]|\\.)*)\)\s*Tj"))
                    result.Add(shown.Groups[1].Value);
            }
            return result;
        }

        /// <summary>Width and height of a PNG image, from its header chunk.</summary>
        internal static void PngSize(byte[] png, out int width, out int height)
        {
            width = (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19];
            height = (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23];
        }
    }
}
