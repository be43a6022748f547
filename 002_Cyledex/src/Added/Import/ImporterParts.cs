using System.Collections.Generic;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Fields;
using Cyledex.Documents.ObjectModel.Tables;
using A = DocumentFormat.OpenXml.Drawing;
using W = DocumentFormat.OpenXml.Wordprocessing;

// Written for this build: the members of the DOCX importer (DocumentImporter and its nested
// readers) that its parts call and that no part holds.
internal sealed partial class DocumentImporter
{
    /// <summary>Every paragraph format read (from styles and paragraphs).</summary>
    private List<ParagraphFormat> _paragraphFormats = new List<ParagraphFormat>();

    /// <summary>Paragraph formats whose list and level are resolved after the whole document is read.</summary>
    private List<ParagraphFormat> _paraFormatsWithNumbering = new List<ParagraphFormat>();

    /// <summary>Paragraph formats marked while reading, handed on after the body is read.</summary>
    private List<ParagraphFormat> markedParagraphFormats;

    private sealed partial class ColorResolver
    {
        private readonly DocumentImporter owner;

        /// <summary>Theme colour by scheme name, built on first use (BuildColorMap).</summary>
        private Dictionary<A.SchemeColorValues, A.Color2Type> schemeColors;

        /// <summary>The theme's fill styles (fillStyleLst), null without a theme.</summary>
        private A.FillStyleList fillStyles;

        /// <summary>The theme's line styles (lnStyleLst), null without a theme.</summary>
        private A.LineStyleList lineStyles;

        public ColorResolver(DocumentImporter owner)
        {
            this.owner = owner;
            var formatScheme = owner.themePart?.Theme?.ThemeElements?.FormatScheme;
            if (formatScheme != null)
            {
                fillStyles = formatScheme.FillStyleList;
                lineStyles = formatScheme.LineStyleList;
            }
        }
    }

    internal sealed partial class BodyConverter
    {
        /// <summary>
        /// pPr of the paragraph being read: its style, format, paragraph-mark run format, and a
        /// section break carried in it.
        /// </summary>
        private void ApplyParagraphProperties(W.ParagraphProperties properties)
        {
            var paragraph = elementStack.Count > 0 ? elementStack.Peek() as Paragraph : null;
            if (paragraph == null)
                return;

            var styleId = properties.ParagraphStyleId;
            if (styleId != null && styleId.Val != null && styleId.Val.HasValue)
            {
                var style = owner.GetStyle<ParagraphStyle>(styleId.Val.Value);
                if (style != null)
                    paragraph.Style = style;
            }

            paragraph.ParagraphFormat = owner.ReadParagraphFormat(properties);

            var markProperties = properties.ParagraphMarkRunProperties;
            if (markProperties != null)
                paragraph.ParagraphMarkCharacterFormat = owner.ReadCharacterFormat(markProperties);

            var sectionProperties = properties.SectionProperties;
            if (sectionProperties != null && storyKind == StoryKind.Body)
                ApplySectionProperties(sectionProperties);
        }

        /// <summary>
        /// rPr of the run being read: its character style and format.
        /// </summary>
        private void ApplyRunProperties(W.RunProperties properties)
        {
            var run = elementStack.Count > 0 ? elementStack.Peek() as Run : null;
            if (run == null)
                return;

            var styleId = properties.RunStyle;
            if (styleId != null && styleId.Val != null && styleId.Val.HasValue)
            {
                var style = owner.GetStyle<CharacterStyle>(styleId.Val.Value);
                if (style != null)
                    run.Style = style;
            }

            run.CharacterFormat = owner.ReadCharacterFormat(properties);
        }

        /// <summary>
        /// tblPr of the table being read: its style, format and which conditional formats apply.
        /// </summary>
        private void ApplyTableProperties(W.TableProperties properties)
        {
            var table = elementStack.Count > 0 ? elementStack.Peek() as Table : null;
            if (table == null)
                return;

            var styleId = properties.TableStyle;
            if (styleId != null && styleId.Val != null && styleId.Val.HasValue)
            {
                var style = owner.GetStyle<TableStyle>(styleId.Val.Value);
                if (style != null)
                    table.Style = style;
            }

            table.TableFormat = owner.ReadTableFormat(properties);

            var look = properties.TableLook;
            if (look != null)
                table.ConditionalFormattingUsage = owner.ConvertConditionalFormatting(look);
        }

        /// <summary>
        /// A complex field character: the field start (with its form field data, read with the
        /// start on the element stack), separator or end.
        /// </summary>
        private void WriteFieldChar(W.FieldChar fieldChar)
        {
            if (fieldChar.FieldCharType == null || !fieldChar.FieldCharType.HasValue)
                return;

            Element marker;
            switch (fieldChar.FieldCharType.Value)
            {
                case var _ when fieldChar.FieldCharType.Value == W.FieldCharValues.Begin:
                    marker = new FieldStart();
                    break;
                case var _ when fieldChar.FieldCharType.Value == W.FieldCharValues.Separate:
                    marker = new FieldSeparator();
                    break;
                case var _ when fieldChar.FieldCharType.Value == W.FieldCharValues.End:
                    marker = new FieldEnd();
                    break;
                default:
                    return;
            }

            collectionStack.Peek().Add(marker);
            if (fieldChar.HasChildren)
                ProcessChildren(fieldChar.ChildElements, marker);
        }
    }
}
