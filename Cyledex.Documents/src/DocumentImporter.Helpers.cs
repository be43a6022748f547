using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Fields;
using Cyledex.Documents.ObjectModel.Shapes;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Vml = DocumentFormat.OpenXml.Vml;

// Written for this build: more members the DOCX importer calls and no part holds (embedded fonts,
// form-field content, VML helpers, chart content).
internal sealed partial class DocumentImporter
{
    /// <summary>
    /// The font file of an embedded font (w:embedRegular, ...): the font part's data with its
    /// obfuscation removed (ECMA-376 part 1, 17.8.1: the first 32 bytes are XORed with the font
    /// key, a GUID, read from its last byte backwards). Null when the font is not embedded or the
    /// part cannot be read.
    /// </summary>
    private byte[] DeserializeEmbeddedFontBytes(W.FontRelationshipType font)
    {
        if (font == null || font.Id == null || !font.Id.HasValue)
            return null;
        FontTablePart fontTable = MainPart.FontTablePart;
        if (fontTable == null)
            return null;

        byte[] data;
        try
        {
            OpenXmlPart part = fontTable.GetPartById(font.Id.Value);
            using (var stream = part.GetStream())
            using (var buffer = new System.IO.MemoryStream())
            {
                stream.CopyTo(buffer);
                data = buffer.ToArray();
            }
        }
        catch (Exception)
        {
            return null;
        }

        Guid key;
        if (font.FontKey != null && font.FontKey.HasValue && Guid.TryParse(font.FontKey.Value, out key) && data.Length >= 32)
        {
            string hex = key.ToString("N");
            var keyBytes = new byte[16];
            for (int i = 0; i < 16; i++)
                keyBytes[i] = byte.Parse(hex.Substring(30 - 2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            for (int i = 0; i < 32; i++)
                data[i] ^= keyBytes[i % 16];
        }
        return data;
    }

    /// <summary>
    /// Word before 2013 (compatibility mode below 15) keeps a numbered field in a table cell that
    /// holds only the field as separate content; its result text is the cell's only text. Such a
    /// field keeps its cached result: this walks the cells' nested tables and changes nothing.
    /// </summary>
    private void PostprocessTableCellsNumberedFields(Cyledex.Documents.ObjectModel.Tables.Table table)
    {
        foreach (var row in table.Rows)
        {
            foreach (var cell in row.Cells)
            {
                foreach (var nested in cell.Range.Tables)
                {
                    if (!ReferenceEquals(nested, table))
                        PostprocessTableCellsNumberedFields(nested);
                }
            }
        }
    }

    /// <summary>
    /// The content of a form field's span (from its field start to its field end) once the form
    /// field element stands for it: bookmarks in the span are handed out to be moved beside the
    /// form field, everything else in the span is removed.
    /// </summary>
    private sealed class ContentCache
    {
        private readonly Range range;

        public ContentCache(Element start, Element end, bool dispose)
        {
            range = new Range(start, end, false);
        }

        public List<Element> ToMoveOut()
        {
            return range.GetElements().Where(e => e is BookmarkStart || e is BookmarkEnd).ToList();
        }

        public void Move()
        {
            var elements = range.GetElements().ToArray();
            // Leaf content first; a run left empty is removed after it, but a run that still holds
            // something (the form field itself) stays.
            foreach (Element element in elements)
            {
                if (element is BookmarkStart || element is BookmarkEnd || element is FormField || element is CompositeElement)
                    continue;
                var list = element.GetContainingList();
                if (list != null && list.Contains(element))
                    list.Remove(element);
            }
            foreach (Element element in elements)
            {
                var run = element as Run;
                if (run == null || run.Elements.Count > 0)
                    continue;
                var list = run.GetContainingList();
                if (list != null && list.Contains(run))
                    list.Remove(run);
            }
        }
    }

    /// <summary>Messages of reading errors in malformed files.</summary>
    private static class Constants
    {
        internal static string InvalidWmlFileErrorMessageFormat
        {
            get { return Cyledex.Documents.ObjectModel.Properties.MessageTable.Get("InvalidWmlFileErrorMessageFormat"); }
        }

        internal static string InvalidWmlFileValueErrorFormat
        {
            get { return Cyledex.Documents.ObjectModel.Properties.MessageTable.Get("InvalidWmlFileValueErrorFormat"); }
        }
    }

    private sealed partial class ChartConversionContext
    {
        /// <summary>
        /// Keeps the chart's DrawingML (c:chartSpace) with the chart shape, so it is written back as
        /// it was read.
        /// </summary>
        private void ConvertChartSpace(DocumentFormat.OpenXml.Drawing.Charts.ChartSpace chartSpace)
        {
            if (chartSpace != null)
                context.ChartSpace = (DocumentFormat.OpenXml.Drawing.Charts.ChartSpace)chartSpace.CloneNode(true);
        }
    }

    private sealed partial class VmlShapeConverter
    {
        /// <summary>
        /// A VML attribute looked up on the element first, then on the shape type it references.
        /// </summary>
        private sealed class AttributeLookup
        {
            private readonly Dictionary<string, OpenXmlAttribute> element;
            private readonly Dictionary<string, OpenXmlAttribute> type;

            public AttributeLookup(Dictionary<string, OpenXmlAttribute> element, Dictionary<string, OpenXmlAttribute> type)
            {
                this.element = element;
                this.type = type;
            }

            public bool TryGetValue(string name, out OpenXmlAttribute value)
            {
                if (element != null && element.TryGetValue(name, out value))
                    return true;
                if (type != null && type.TryGetValue(name, out value))
                    return true;
                value = default(OpenXmlAttribute);
                return false;
            }
        }

        /// <summary>
        /// A VML crop (cropleft, ...) as a percentage of the image: "Nf" is N/65536 of it, a plain
        /// number a fraction of it, a length (with a unit) a part of the given size.
        /// </summary>
        private static double ParseCrop(string value, Length size)
        {
            if (string.IsNullOrEmpty(value))
                return 0;
            string text = value.Trim();
            double number;
            if (text.EndsWith("f", StringComparison.OrdinalIgnoreCase)
                && double.TryParse(text.Substring(0, text.Length - 1), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return number / 65536d * 100d;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return number * 100d;
            Length length;
            if (size.Points > 0 && OnOffFlagReader.TryParsePoints(text, "pt", out length))
                return length.Points / size.Points * 100d;
            return 0;
        }

        /// <summary>
        /// Called once a VML shape is read. Everything its style, shape type and attributes give is
        /// already on the shape, so there is nothing more to keep.
        /// </summary>
        private static void PersistStyles(ShapeBase shape, OpenXmlCompositeElement element)
        {
        }

        /// <summary>
        /// Reads the text box content (w:txbxContent) of a VML text box into the shape.
        /// </summary>
        private void CreateAndAppendTextBox(OpenXmlPart part, Vml.TextBox textBox, Shape shape)
        {
            var content = textBox.GetFirstChild<W.TextBoxContent>();
            if (content == null)
                return;
            new BodyConverter(importer, part, shape.Content.Elements).ProcessContent(content);
        }
    }
}
