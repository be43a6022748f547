using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Cyledex.Toolkit.Reporting.Execution;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.DataObjects;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using Element = Cyledex.Toolkit.Reporting.Model.DataObjects.Element;
using ExecutionDiagnostic = Cyledex.Toolkit.Reporting.Execution.Diagnostic;
using RepeatMode = Cyledex.Toolkit.Reporting.Word.Model.RepeatMode;
using SdtContentHelper = Cyledex.Toolkit.Documents.SdtContentHelper;
using WordAttachedProperties = Cyledex.Toolkit.Reporting.Word.Model.AttachedProperties;

namespace Cyledex.Toolkit.Reporting.Word.Execution
{
    /// <summary>
    /// Fills a Word template: each content control tagging a template element (its w:id is the
    /// element id) is replaced by the element's result: a field by its text, an if by its content
    /// or nothing, a list or group by one copy of its content per item, an image by the picture,
    /// and so on. The controls of the elements do not stay in the generated document.
    /// </summary>
    internal sealed class WordDocumentRenderer
    {
        private readonly WordprocessingDocument _document;
        private readonly TemplateExecutionContext _context;
        private readonly Dictionary<string, Element> _elements = new Dictionary<string, Element>();
        private uint _nextDrawingId = 10000;

        public WordDocumentRenderer(WordprocessingDocument document, ReportTemplate template, TemplateExecutionContext context)
        {
            _document = document;
            _context = context;
            foreach (StoryDataObject story in template.GetStories())
            {
                foreach (Element element in story.EnumerateElements())
                    _elements[element.Id] = element;
            }
        }

        /// <summary>Fills the body, then the headers and footers, the footnotes and the endnotes.</summary>
        public void Render()
        {
            MainDocumentPart main = _document.MainDocumentPart ?? throw new Exception("The document has no main document part.");
            ProcessChildren(main.Document.Body, main);
            foreach (HeaderPart part in main.HeaderParts)
                ProcessChildren(part.Header, part);
            foreach (FooterPart part in main.FooterParts)
                ProcessChildren(part.Footer, part);
            if (main.FootnotesPart?.Footnotes != null)
                ProcessChildren(main.FootnotesPart.Footnotes, main.FootnotesPart);
            if (main.EndnotesPart?.Endnotes != null)
                ProcessChildren(main.EndnotesPart.Endnotes, main.EndnotesPart);
        }

        /// <summary>Appends one paragraph per diagnostic at the end of the body.</summary>
        public static void WriteDiagnostics(WordprocessingDocument document, IEnumerable<ExecutionDiagnostic> diagnostics)
        {
            Body body = document.MainDocumentPart?.Document?.Body;
            if (body == null)
                return;
            OpenXmlElement last = body.LastChild is SectionProperties ? body.LastChild : null;
            foreach (ExecutionDiagnostic diagnostic in diagnostics)
            {
                var paragraph = new Paragraph(new Run(new Text(diagnostic.Severity + ": " + diagnostic.Message) { Space = SpaceProcessingModeValues.Preserve }));
                if (last != null)
                    body.InsertBefore(paragraph, last);
                else
                    body.AppendChild(paragraph);
            }
        }

        private void ProcessChildren(OpenXmlElement parent, OpenXmlPart part)
        {
            if (parent == null)
                return;
            // A copy, since processing replaces children.
            foreach (OpenXmlElement child in parent.ChildElements.ToList())
                ProcessElement(child, part);
        }

        private void ProcessElement(OpenXmlElement element, OpenXmlPart part)
        {
            if (element is SdtElement sdt && TryGetTemplateElement(sdt, out Element templateElement))
            {
                ProcessTemplateElement(sdt, templateElement, part);
                return;
            }
            ProcessChildren(element, part);
        }

        private bool TryGetTemplateElement(SdtElement sdt, out Element element)
        {
            Int32Value id = sdt.GetFirstChild<SdtProperties>()?.GetFirstChild<SdtId>()?.Val;
            element = null;
            // As StoryInfoBuilder reads it: the w:id taken as unsigned.
            return id != null && _elements.TryGetValue(((uint)id.Value).ToString(System.Globalization.CultureInfo.InvariantCulture), out element);
        }

        private void ProcessTemplateElement(SdtElement sdt, Element element, OpenXmlPart part)
        {
            ElementInstance instance = _context.GetElementInstance(element);
            using (_context.EnterElementInstance(instance))
            {
                switch (instance)
                {
                    case FieldElementInstance field:
                        ReplaceWithText(sdt, field.ResultFormattedValue);
                        break;
                    case SummaryFieldElementInstance summaryField:
                        ReplaceWithText(sdt, summaryField.ResultFormattedValue);
                        break;
                    case LabelElementInstance label:
                        ReplaceWithText(sdt, label.ResultText ?? string.Empty);
                        break;
                    case IfElementInstance ifInstance:
                        if (ifInstance.ResultValue)
                        {
                            using (ifInstance.StartChildren())
                                ProcessChildren(SdtContentHelper.GetSdtContentElement(sdt), part);
                            Unwrap(sdt);
                        }
                        else
                        {
                            sdt.Remove();
                        }
                        break;
                    case ContextElementInstance contextInstance:
                        using (contextInstance.StartChildren())
                            ProcessChildren(SdtContentHelper.GetSdtContentElement(sdt), part);
                        Unwrap(sdt);
                        break;
                    case HyperlinkElementInstance hyperlink:
                        using (hyperlink.StartChildren())
                            ProcessChildren(SdtContentHelper.GetSdtContentElement(sdt), part);
                        if (hyperlink.Uri != null)
                            WrapRunsInHyperlink(SdtContentHelper.GetSdtContentElement(sdt), part, hyperlink.Uri);
                        Unwrap(sdt);
                        break;
                    case RepeaterElementInstance repeater:
                        Repeat(sdt, repeater, element, part);
                        break;
                    case ImageElementInstance image:
                        ReplacePicture(sdt, image.ResultBinaryData == null ? null : ImageInspector.ToPng(image.ResultBinaryData), "image/png", part, image.ImageNode.GetSizeMode());
                        Unwrap(sdt);
                        break;
                    case BarcodeElementInstance barcode:
                        byte[] svg = null;
                        if (barcode.ResultText != null)
                        {
                            try
                            {
                                string svgText = Office.Execution.BarcodeImageGenerator.GenerateBarcodeSvgImage(barcode.BarcodeNode.GetBarcodeSymbology(), barcode.ResultText, Cyledex.Toolkit.Documents.Colors.Black, out _, out _);
                                svg = new System.Text.UTF8Encoding(false).GetBytes(svgText);
                            }
                            catch (Exception exception)
                            {
                                _context.LogWarning($"The barcode of element '{element.Id}' could not be drawn: {exception.Message}", element);
                            }
                        }
                        ReplacePicture(sdt, svg, "image/svg+xml", part, ImageSizeMode.UsePlaceholderSize);
                        Unwrap(sdt);
                        break;
                    case SubDocumentElementInstance subDocument:
                        InsertSubDocument(sdt, subDocument, part);
                        break;
                    case VarElementInstance _:
                        // A variable only gives its value to the elements after it.
                        sdt.Remove();
                        break;
                    case ChartElementInstance _:
                        _context.LogWarning($"Chart element '{element.Id}' is not filled in Word documents; the template chart is kept.", element);
                        Unwrap(sdt);
                        break;
                    default:
                        throw new Exception("Unexpected element instance: " + instance.GetType().Name);
                }
            }
        }

        #region Content controls

        /// <summary>Replaces the control by its content.</summary>
        private static void Unwrap(SdtElement sdt)
        {
            if (sdt.Parent == null)
                return;
            OpenXmlElement content = SdtContentHelper.GetSdtContentElement(sdt);
            if (content != null)
            {
                foreach (OpenXmlElement child in content.ChildElements.ToList())
                {
                    child.Remove();
                    sdt.InsertBeforeSelf(child);
                }
            }
            sdt.Remove();
        }

        /// <summary>
        /// Replaces the control's content by <paramref name="text"/>, formatted as the first run
        /// (and paragraph) of the content was; line breaks become breaks.
        /// </summary>
        private static void ReplaceWithText(SdtElement sdt, string text)
        {
            OpenXmlElement content = SdtContentHelper.GetSdtContentElement(sdt);
            RunProperties runProperties = content?.Descendants<RunProperties>().FirstOrDefault()?.CloneNode(true) as RunProperties
                ?? sdt.GetFirstChild<SdtProperties>()?.GetFirstChild<RunProperties>()?.CloneNode(true) as RunProperties;
            Run run = CreateTextRun(text ?? string.Empty, runProperties);

            switch (sdt)
            {
                case SdtRun _:
                    content?.RemoveAllChildren();
                    content?.AppendChild(run);
                    break;
                case SdtBlock _:
                    ParagraphProperties paragraphProperties = content?.Descendants<ParagraphProperties>().FirstOrDefault()?.CloneNode(true) as ParagraphProperties;
                    content?.RemoveAllChildren();
                    var paragraph = new Paragraph();
                    if (paragraphProperties != null)
                        paragraph.AppendChild(paragraphProperties);
                    paragraph.AppendChild(run);
                    content?.AppendChild(paragraph);
                    break;
                default:
                    // A cell or row control: the text goes into the first paragraph it holds.
                    Paragraph first = content?.Descendants<Paragraph>().FirstOrDefault();
                    if (first != null)
                    {
                        foreach (OpenXmlElement child in first.ChildElements.Where(c => !(c is ParagraphProperties)).ToList())
                            child.Remove();
                        first.AppendChild(run);
                    }
                    break;
            }
            Unwrap(sdt);
        }

        private static Run CreateTextRun(string text, RunProperties runProperties)
        {
            var run = new Run();
            if (runProperties != null)
                run.AppendChild(runProperties);
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                    run.AppendChild(new Break());
                run.AppendChild(new Text(lines[i]) { Space = SpaceProcessingModeValues.Preserve });
            }
            return run;
        }

        #endregion

        #region Repeaters

        /// <summary>
        /// One copy of the repeated content per item, each filled in the item's data context. What
        /// is repeated follows the element's repeat mode: the rows or cells a row or cell control
        /// wraps, otherwise everything in the control.
        /// </summary>
        private void Repeat(SdtElement sdt, RepeaterElementInstance repeater, Element element, OpenXmlPart part)
        {
            RepeatMode mode = element.GetAttachedPropertyValue<RepeaterElement, RepeatMode>(WordAttachedProperties.RepeatMode) ?? RepeatMode.Auto;
            OpenXmlElement content = SdtContentHelper.GetSdtContentElement(sdt);
            List<OpenXmlElement> unit = content?.ChildElements.ToList() ?? new List<OpenXmlElement>();
            if (mode == RepeatMode.TableRow && !(sdt is SdtRow))
            {
                TableRow row = sdt.Ancestors<TableRow>().FirstOrDefault();
                if (row != null)
                {
                    RepeatRow(row, sdt, repeater, part);
                    return;
                }
            }

            foreach (object _ in repeater.ResultCollection)
            {
                var copies = unit.Select(u => u.CloneNode(true)).ToList();
                foreach (OpenXmlElement copy in copies)
                    sdt.InsertBeforeSelf(copy);
                using (repeater.StartChildren())
                {
                    foreach (OpenXmlElement copy in copies)
                        ProcessElement(copy, part);
                }
            }
            sdt.Remove();
        }

        /// <summary>A control inside a table row repeating the whole row.</summary>
        private void RepeatRow(TableRow row, SdtElement sdt, RepeaterElementInstance repeater, OpenXmlPart part)
        {
            // The template row with the control unwrapped, copied once per item.
            Unwrap(sdt);
            foreach (object _ in repeater.ResultCollection)
            {
                var copy = (TableRow)row.CloneNode(true);
                row.InsertBeforeSelf(copy);
                using (repeater.StartChildren())
                    ProcessElement(copy, part);
            }
            row.Remove();
        }

        #endregion

        #region Pictures, hyperlinks and sub-documents

        /// <summary>
        /// Points the first picture in the control to <paramref name="data"/> (no data removes the
        /// picture), sized by <paramref name="sizeMode"/>.
        /// </summary>
        private void ReplacePicture(SdtElement sdt, byte[] data, string contentType, OpenXmlPart part, ImageSizeMode sizeMode)
        {
            Drawing drawing = sdt.Descendants<Drawing>().FirstOrDefault();
            if (drawing == null)
            {
                _context.LogWarning("An image or barcode element has no picture in the template.");
                return;
            }
            if (data == null)
            {
                drawing.Remove();
                return;
            }
            A.Blip blip = drawing.Descendants<A.Blip>().FirstOrDefault();
            if (blip == null)
            {
                _context.LogWarning("The picture of an image or barcode element has no image.");
                return;
            }
            ImagePart imagePart = part.AddNewPart<ImagePart>(contentType, null);
            using (var stream = new MemoryStream(data))
                imagePart.FeedData(stream);
            blip.Embed = part.GetIdOfPart(imagePart);
            foreach (var docProperties in drawing.Descendants<DW.DocProperties>())
                docProperties.Id = _nextDrawingId++;
            if (sizeMode != ImageSizeMode.UsePlaceholderSize && contentType == "image/png")
                Resize(drawing, data, sizeMode);
        }

        private void Resize(Drawing drawing, byte[] png, ImageSizeMode sizeMode)
        {
            DW.Extent extent = drawing.Descendants<DW.Extent>().FirstOrDefault();
            A.Extents extents = drawing.Descendants<A.Extents>().FirstOrDefault();
            if (extent?.Cx == null || extent.Cy == null)
                return;
            ImageInspector.GetImageSize(png, out int width, out int height, out double horizontalDpi, out double verticalDpi);
            if (width == 0 || height == 0)
                return;
            long boxWidth = extent.Cx.Value, boxHeight = extent.Cy.Value;
            double imageRatio = (double)width / height, boxRatio = (double)boxWidth / boxHeight;
            long naturalWidth = (long)(width * 914400L / horizontalDpi), naturalHeight = (long)(height * 914400L / verticalDpi);
            long newWidth, newHeight;
            switch (sizeMode)
            {
                case ImageSizeMode.FitPlaceholderWidth:
                    newWidth = boxWidth; newHeight = (long)(boxWidth / imageRatio);
                    break;
                case ImageSizeMode.FitPlaceholderHeight:
                    newHeight = boxHeight; newWidth = (long)(boxHeight * imageRatio);
                    break;
                case ImageSizeMode.UseImageSize:
                    newWidth = naturalWidth; newHeight = naturalHeight;
                    break;
                case ImageSizeMode.FitPlaceholder:
                    if (boxRatio < imageRatio) { newWidth = boxWidth; newHeight = (long)(boxWidth / imageRatio); }
                    else { newHeight = boxHeight; newWidth = (long)(boxHeight * imageRatio); }
                    break;
                case ImageSizeMode.TryUseImageSizeOrFitPlaceholder:
                    newWidth = naturalWidth; newHeight = naturalHeight;
                    if (newWidth > boxWidth || newHeight > boxHeight)
                    {
                        if (boxRatio < imageRatio) { newWidth = boxWidth; newHeight = (long)(boxWidth / imageRatio); }
                        else { newHeight = boxHeight; newWidth = (long)(boxHeight * imageRatio); }
                    }
                    break;
                default:
                    return;
            }
            extent.Cx = newWidth;
            extent.Cy = newHeight;
            if (extents != null)
            {
                extents.Cx = newWidth;
                extents.Cy = newHeight;
            }
        }

        private static void WrapRunsInHyperlink(OpenXmlElement content, OpenXmlPart part, Uri uri)
        {
            if (content == null)
                return;
            string id = part.AddHyperlinkRelationship(uri, true).Id;
            // The runs of each paragraph (or the runs of an inline control) become one hyperlink.
            IEnumerable<OpenXmlElement> containers = content.Descendants<Paragraph>().Any()
                ? content.Descendants<Paragraph>().Cast<OpenXmlElement>().ToList()
                : new List<OpenXmlElement> { content };
            foreach (OpenXmlElement container in containers)
            {
                List<Run> runs = container.Elements<Run>().ToList();
                if (runs.Count == 0)
                    continue;
                var hyperlink = new Hyperlink { Id = id, History = OnOffValue.FromBoolean(true) };
                runs[0].InsertBeforeSelf(hyperlink);
                foreach (Run run in runs)
                {
                    run.Remove();
                    hyperlink.AppendChild(run);
                }
            }
        }

        /// <summary>A sub-document becomes an alternative-format chunk in place of a block control.</summary>
        private void InsertSubDocument(SdtElement sdt, SubDocumentElementInstance subDocument, OpenXmlPart part)
        {
            if (subDocument.ResultBinaryData == null)
            {
                sdt.Remove();
                return;
            }
            if (!(sdt is SdtBlock) || !(part is MainDocumentPart main))
            {
                _context.LogWarning("A sub-document element must be a block in the document body; it is left out.");
                sdt.Remove();
                return;
            }
            PartTypeInfo type = subDocument.SubDocumentHandle.GetFormat() == SubDocumentFormat.Html
                ? AlternativeFormatImportPartType.Html
                : AlternativeFormatImportPartType.WordprocessingML;
            AlternativeFormatImportPart chunk = main.AddAlternativeFormatImportPart(type);
            using (var stream = new MemoryStream(subDocument.ResultBinaryData))
                chunk.FeedData(stream);
            sdt.InsertBeforeSelf(new AltChunk { Id = main.GetIdOfPart(chunk) });
            sdt.Remove();
        }

        #endregion
    }
}
