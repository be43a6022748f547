using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Cyledex.Toolkit.Tests.Reporting
{
    /// <summary>Builds small Office files for the report tests with the Open XML SDK.</summary>
    internal static class OfficeFiles
    {
        public const string WorksheetIdentifier = "8f1c0f2a6d2b4c1e9a7d3b5e4f6a7b8c";

        /// <summary>
        /// A workbook with one sheet ("Report") whose cells hold the given texts, the sheet's
        /// identifier in its custom properties (as the Excel add-in stores it), and the given
        /// hidden sheet-level names ("{ElementType}_{Id}" for tagging elements).
        /// </summary>
        public static MemoryStream Workbook((string Cell, string Text)[] cells, (string Name, string Reference)[] names)
        {
            var stream = new MemoryStream();
            using (SpreadsheetDocument document = SpreadsheetDocument.Create(stream, SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart workbookPart = document.AddWorkbookPart();
                WorksheetPart worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                var sheetData = new SheetData();
                foreach (var group in cells.GroupBy(c => RowOf(c.Cell)).OrderBy(g => g.Key))
                {
                    var row = new Row { RowIndex = group.Key };
                    foreach (var (cell, text) in group)
                        row.Append(new Cell { CellReference = cell, DataType = CellValues.InlineString, InlineString = new InlineString(new Text(text)) });
                    sheetData.Append(row);
                }
                var worksheet = new Worksheet(sheetData);
                CustomPropertyPart propertyPart = worksheetPart.AddNewPart<CustomPropertyPart>("application/vnd.openxmlformats-officedocument.spreadsheetml.customProperty", "rIdProp1");
                using (Stream propertyStream = propertyPart.GetStream())
                {
                    byte[] value = Encoding.Unicode.GetBytes(WorksheetIdentifier);
                    propertyStream.Write(value, 0, value.Length);
                }
                worksheet.Append(new CustomProperties(new CustomProperty { Name = "__CYLEDEX__ID__", Id = "rIdProp1" }));
                worksheetPart.Worksheet = worksheet;

                // the styles every workbook Excel saves has: one font, the two required fills,
                // one border and the default cell format
                WorkbookStylesPart styles = workbookPart.AddNewPart<WorkbookStylesPart>();
                styles.Stylesheet = new Stylesheet(
                    new DocumentFormat.OpenXml.Spreadsheet.Fonts(new DocumentFormat.OpenXml.Spreadsheet.Font(new FontSize { Val = 11 }, new FontName { Val = "Calibri" })) { Count = 1 },
                    new Fills(new Fill(new PatternFill { PatternType = PatternValues.None }), new Fill(new PatternFill { PatternType = PatternValues.Gray125 })) { Count = 2 },
                    new Borders(new Border(new LeftBorder(), new RightBorder(), new TopBorder(), new BottomBorder(), new DiagonalBorder())) { Count = 1 },
                    new CellStyleFormats(new CellFormat { NumberFormatId = 0, FontId = 0, FillId = 0, BorderId = 0 }) { Count = 1 },
                    new CellFormats(new CellFormat { NumberFormatId = 0, FontId = 0, FillId = 0, BorderId = 0, FormatId = 0 }) { Count = 1 });
                styles.Stylesheet.Save();

                var definedNames = new DefinedNames();
                foreach (var (name, reference) in names)
                    definedNames.Append(new DefinedName { Name = name, LocalSheetId = 0, Hidden = true, Text = "Report!" + reference });
                workbookPart.Workbook = new Workbook(
                    new Sheets(new Sheet { Name = "Report", SheetId = 1, Id = workbookPart.GetIdOfPart(worksheetPart) }),
                    definedNames);
                workbookPart.Workbook.Save();
            }
            stream.Position = 0;
            return stream;
        }

        /// <summary>Adds a custom XML part with <paramref name="data"/> to the workbook or document in <paramref name="stream"/>.</summary>
        public static void AddCustomXml(MemoryStream stream, XDocument data, bool spreadsheet)
        {
            stream.Position = 0;
            using (OpenXmlPackage package = spreadsheet ? (OpenXmlPackage)SpreadsheetDocument.Open(stream, true) : WordprocessingDocument.Open(stream, true))
            {
                CustomXmlPart part = spreadsheet
                    ? ((SpreadsheetDocument)package).WorkbookPart.AddCustomXmlPart(CustomXmlPartType.CustomXml)
                    : ((WordprocessingDocument)package).MainDocumentPart.AddCustomXmlPart(CustomXmlPartType.CustomXml);
                using (Stream partStream = part.GetStream(FileMode.Create))
                    data.Save(partStream);
            }
            stream.Position = 0;
        }

        /// <summary>The texts of the cells of the first sheet, by reference.</summary>
        public static System.Collections.Generic.Dictionary<string, string> ReadCells(Stream stream)
        {
            stream.Position = 0;
            using (SpreadsheetDocument document = SpreadsheetDocument.Open(stream, false))
            {
                WorkbookPart workbookPart = document.WorkbookPart;
                Sheet sheet = workbookPart.Workbook.Sheets.Elements<Sheet>().First();
                var worksheetPart = (WorksheetPart)workbookPart.GetPartById(sheet.Id);
                DocumentFormat.OpenXml.Spreadsheet.SharedStringTable shared = workbookPart.SharedStringTablePart?.SharedStringTable;
                return worksheetPart.Worksheet.Descendants<Cell>().ToDictionary(c => c.CellReference.Value, c =>
                {
                    if (c.DataType?.Value == CellValues.InlineString)
                        return c.InlineString?.InnerText;
                    if (c.DataType?.Value == CellValues.SharedString && shared != null)
                        return shared.Elements<SharedStringItem>().ElementAt(int.Parse(c.CellValue.Text)).InnerText;
                    return c.CellValue?.Text;
                });
            }
        }

        private static uint RowOf(string cell) => uint.Parse(new string(cell.Where(char.IsDigit).ToArray()));

        /// <summary>
        /// A Word document whose body has the given paragraphs; a paragraph "[Type:Id]" becomes a
        /// block content control with that tag and id, placeholder text "Id".
        /// </summary>
        public static MemoryStream Document(params string[] paragraphs)
        {
            var stream = new MemoryStream();
            using (WordprocessingDocument document = WordprocessingDocument.Create(stream, WordprocessingDocumentType.Document))
            {
                MainDocumentPart main = document.AddMainDocumentPart();
                // the styles part every document Word saves has: defaults and the Normal style
                StyleDefinitionsPart styles = main.AddNewPart<StyleDefinitionsPart>();
                styles.Styles = new W.Styles(
                    new W.DocDefaults(new W.RunPropertiesDefault(new W.RunPropertiesBaseStyle(new W.FontSize { Val = "22" })), new W.ParagraphPropertiesDefault()),
                    new W.Style(new W.StyleName { Val = "Normal" }, new W.PrimaryStyle()) { Type = W.StyleValues.Paragraph, StyleId = "Normal", Default = true });
                styles.Styles.Save();
                var body = new W.Body();
                foreach (string text in paragraphs)
                    body.Append(new W.Paragraph(new W.Run(new W.Text(text))));
                main.Document = new W.Document(body);
                main.Document.Save();
            }
            stream.Position = 0;
            return stream;
        }

        /// <summary>Wraps the run with text <paramref name="placeholder"/> in a run-level content control with the element's id.</summary>
        public static void TagRun(MemoryStream stream, string placeholder, string tag, int id)
        {
            stream.Position = 0;
            using (WordprocessingDocument document = WordprocessingDocument.Open(stream, true))
            {
                W.Run run = document.MainDocumentPart.Document.Body.Descendants<W.Run>().First(r => r.InnerText == placeholder);
                var sdt = new W.SdtRun(new W.SdtProperties(new W.SdtId { Val = id }, new W.Tag { Val = tag }), new W.SdtContentRun(run.CloneNode(true)));
                run.Parent.ReplaceChild(sdt, run);
                document.MainDocumentPart.Document.Save();
            }
            stream.Position = 0;
        }

        /// <summary>Wraps the paragraph with text <paramref name="text"/> in a block-level content control with the element's id.</summary>
        public static void TagParagraph(MemoryStream stream, string text, string tag, int id)
        {
            stream.Position = 0;
            using (WordprocessingDocument document = WordprocessingDocument.Open(stream, true))
            {
                W.Paragraph paragraph = document.MainDocumentPart.Document.Body.Descendants<W.Paragraph>().First(p => p.InnerText == text);
                var sdt = new W.SdtBlock(new W.SdtProperties(new W.SdtId { Val = id }, new W.Tag { Val = tag }), new W.SdtContentBlock(paragraph.CloneNode(true)));
                paragraph.Parent.ReplaceChild(sdt, paragraph);
                document.MainDocumentPart.Document.Save();
            }
            stream.Position = 0;
        }

        /// <summary>Whether the document still has content controls.</summary>
        public static int ContentControlCount(Stream stream)
        {
            stream.Position = 0;
            using (WordprocessingDocument document = WordprocessingDocument.Open(stream, false))
                return document.MainDocumentPart.Document.Body.Descendants<W.SdtElement>().Count();
        }

        public static string BodyText(Stream stream)
        {
            stream.Position = 0;
            using (WordprocessingDocument document = WordprocessingDocument.Open(stream, false))
                return string.Join("\n", document.MainDocumentPart.Document.Body.Elements<W.Paragraph>().Select(p => p.InnerText));
        }
    }
}
