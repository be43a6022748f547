/*
 * Converts parts of a WordprocessingML package into the toolkit's document model: numbering
 * levels, page borders, section setup, the font table with its embedded font data, and DrawingML
 * graphics. ApplySectionProperties reads one sectPr into a Section. It hands borders to
 * ConvertPageBorders and each referenced header or footer part to a StoryContentImporter.
 * ImportFonts walks the font table and calls ReadEmbeddedFont once per style. ApplyPendingFormats
 * turns each collected paragraph's pending list and depth into a ListLevel and normalizes the
 * collected tables, and ProcessStoryTables shifts table indents when the compatibility mode is
 * below 15. DrawingElementConverter builds a shape from the first supported graphic child, then
 * applies layout, hyperlink and transform data, using the tops of its stacks for group offsets and
 * scales.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Wordprocessing;
using DocumentFormat.OpenXml.Office2010.Word.DrawingCanvas;
using DocumentFormat.OpenXml.Office2010.Word.DrawingGroup;
using DocumentFormat.OpenXml.Office2010.Word.DrawingShape;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Shapes;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Transform2D = DocumentFormat.OpenXml.Drawing.Transform2D;
using HeaderFooterType = Cyledex.Toolkit.Documents.HeaderFooterType;
using Anchor = DocumentFormat.OpenXml.Drawing.Wordprocessing.Anchor;
using BlipFill = DocumentFormat.OpenXml.Drawing.Pictures.BlipFill;
using ChartReference = DocumentFormat.OpenXml.Drawing.Charts.ChartReference;
using EffectList = DocumentFormat.OpenXml.Drawing.EffectList;
using Font = DocumentFormat.OpenXml.Wordprocessing.Font;
using GroupShape = DocumentFormat.OpenXml.Office2010.Word.DrawingGroup.GroupShape;
using Inline = DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline;
using Length = Cyledex.Toolkit.Documents.Length;
using Level = DocumentFormat.OpenXml.Wordprocessing.Level;
using List = Cyledex.Toolkit.Documents.List;
using Outline = DocumentFormat.OpenXml.Drawing.Outline;
using PageBorders = Cyledex.Toolkit.Documents.PageBorders;
using Picture = DocumentFormat.OpenXml.Drawing.Pictures.Picture;

#pragma warning disable CS1591 
#nullable disable warnings

internal sealed partial class OpenXmlConverter
{
    /// <summary>
    ///   Reads list level of multilevel list and sets its properties.
    /// </summary>
    /// <param name="list">Multilevel list containing list level to read.</param>
    /// <param name="level">XML list level to read.</param>
    private void ApplyListLevel(List list, Level level)
    {
        // The markup's level index picks which entry of list.Levels is filled, and it is used as
        // given, so it has to fall inside the range of Levels.
        int levelIndex = level.LevelIndex.Value;
        ListLevel listLevel = list.Levels[levelIndex];

        // Legal Numbering Style
        var isLegal = OnOffHelper.OnOffTypeToNullableBool(level.IsLegalNumberingStyle);
        // Both branches assign, so IsLegal is always overwritten: a missing isLgl element, or one
        // that yields no value, counts as false.
        if (isLegal.HasValue)
        {
            listLevel.IsLegal = isLegal.Value;
        }
        else
        {
            listLevel.IsLegal = false;
        }

        if (level.NumberingSymbolRunProperties != null)
        {
            // The run properties of the numbering symbol become the number's character format;
            // without them the level keeps its current NumberCharacterFormat.
            listLevel.NumberCharacterFormat = CreateCharacterFormat(level.NumberingSymbolRunProperties);
        }

        // Only Right and Center are recognized; every other justification value, and a missing
        // one, yields Left.
        if (level.LevelJustification != null && level.LevelJustification.Val != null && level.LevelJustification.Val.HasValue)
        {
            // Number Alignment
            if (level.LevelJustification.Val.Value == LevelJustificationValues.Right)
                listLevel.NumberAlignment = ListNumberAlignment.Right;
            else if (level.LevelJustification.Val.Value == LevelJustificationValues.Center)
                listLevel.NumberAlignment = ListNumberAlignment.Center;
            else
                listLevel.NumberAlignment = ListNumberAlignment.Left;
        }
        else
            listLevel.NumberAlignment = ListNumberAlignment.Left;
        // Number Format, Bullet Symbol etc
        if (level.LevelText != null && level.LevelText.Val != null && level.LevelText.Val.HasValue)
        {
            // The lvlText string is copied verbatim, placeholders such as %1 included; when it is
            // absent, NumberFormat keeps its previous value.
            listLevel.NumberFormat = level.LevelText.Val.Value;
        }

        // Number Format
        if (level.NumberingFormat != null && level.NumberingFormat.Val != null && level.NumberingFormat.Val.HasValue)
        {
            // All eight decimal variants collapse to Decimal, and each of the six other listed
            // formats maps to its namesake. Anything else, such as ordinal text or a bullet,
            // becomes Bullet, and so does a missing numFmt.
            NumberFormatValues format = level.NumberingFormat.Val.Value;
            if (format == NumberFormatValues.Decimal ||
                format == NumberFormatValues.DecimalEnclosedCircle ||
                format == NumberFormatValues.DecimalEnclosedCircleChinese ||
                format == NumberFormatValues.DecimalEnclosedFullstop ||
                format == NumberFormatValues.DecimalEnclosedParen ||
                format == NumberFormatValues.DecimalFullWidth ||
                format == NumberFormatValues.DecimalFullWidth2 ||
                format == NumberFormatValues.DecimalHalfWidth)
                listLevel.NumberStyle = NumberStyle.Decimal;
            else if (format == NumberFormatValues.DecimalZero)
                listLevel.NumberStyle = NumberStyle.DecimalZero;
            else if (format == NumberFormatValues.LowerLetter)
                listLevel.NumberStyle = NumberStyle.LowerLetter;
            else if (format == NumberFormatValues.LowerRoman)
                listLevel.NumberStyle = NumberStyle.LowerRoman;
            else if (format == NumberFormatValues.None)
                listLevel.NumberStyle = NumberStyle.None;
            else if (format == NumberFormatValues.UpperLetter)
                listLevel.NumberStyle = NumberStyle.UpperLetter;
            else if (format == NumberFormatValues.UpperRoman)
                listLevel.NumberStyle = NumberStyle.UpperRoman;
            else
                listLevel.NumberStyle = NumberStyle.Bullet;
        }
        else
            listLevel.NumberStyle = NumberStyle.Bullet;

        // Previous Paragraph Properties
        if (level.PreviousParagraphProperties != null)
        {
            // The level's paragraph format is replaced by the result of ReadParagraphFormat only
            // when pPr is present.
            listLevel.ParagraphFormat = ReadParagraphFormat(level.PreviousParagraphProperties);
        }

        // Restart After Level
        if (level.LevelRestart != null && level.LevelRestart.Val != null && level.LevelRestart.Val.HasValue)
            listLevel.RestartAfterLevel = (ListDepth)level.LevelRestart.Val.Value - 1;

        // Start Numbering Value
        if (level.StartNumberingValue != null && level.StartNumberingValue.Val != null && level.StartNumberingValue.Val.HasValue)
        {
            // The start value is copied unchanged; without a start element, StartAt keeps what the
            // level already held.
            listLevel.StartAt = level.StartNumberingValue.Val.Value;
        }

        // Number Trailing Character
        if (level.LevelSuffix != null && level.LevelSuffix.Val != null && level.LevelSuffix.Val.HasValue)
        {
            // Space and Tab map directly, and any other suffix value gives Nothing. A level with
            // no suffix element gets Tab.
            if (level.LevelSuffix.Val.Value == LevelSuffixValues.Space)
                listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Space;
            else if (level.LevelSuffix.Val.Value == LevelSuffixValues.Tab)
                listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;
            else
                listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Nothing;
        }
        else
            listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;
    }

    /// <summary>
    ///   Reads markup page border definition element and creates page border.
    /// </summary>
    /// <param name="pageBorders">Border element to read.</param>
    /// <returns>Page border.</returns>
    private PageBorders ConvertPageBorders(DocumentFormat.OpenXml.Wordprocessing.PageBorders pageBorders)
    {
        // A null element yields null, so callers can pass an absent pgBorders straight through.
        PageBorders output = null;
        if (pageBorders == null)
            return null;
        output = new PageBorders();

        if (pageBorders != null)
        {
            // FirstPage and NotFirstPage are mapped. Any other display value, or none, leaves
            // ApplyTo at the value a new PageBorders starts with.
            PageBorderDisplayValues? value = pageBorders.Display?.Value;
            if (value.HasValue)
            {
                if (pageBorders.Display.Value == PageBorderDisplayValues.FirstPage)
                    output.ApplyTo = PageBordersApplyTo.FirstPageOnly;
                else if (pageBorders.Display.Value == PageBorderDisplayValues.NotFirstPage)
                    output.ApplyTo = PageBordersApplyTo.AllPagesExteptFirstPage;
            }
        }

        if (pageBorders != null)
        {
            // Page and Text set RelativePositioning. A missing offsetFrom leaves the value a new
            // PageBorders starts with.
            PageBorderOffsetValues? value = pageBorders.OffsetFrom?.Value;
            if (value.HasValue)
            {
                if (pageBorders.OffsetFrom.Value == PageBorderOffsetValues.Page)
                    output.RelativePositioning = PageBordersRelativePositioning.Page;
                else if (pageBorders.OffsetFrom.Value == PageBorderOffsetValues.Text)
                    output.RelativePositioning = PageBordersRelativePositioning.Text;
            }
        }

        if (pageBorders.LeftBorder != null)
        {
            // ReadBorder also returns the side's distance through its out parameter, so each side
            // and its distance are set together. A missing side leaves both at their initial
            // values.
            output.Left = ReadBorder(pageBorders.LeftBorder, out var distance, false);
            output.LeftDistance = distance;
        }

        if (pageBorders.TopBorder != null)
        {
            output.Top = ReadBorder(pageBorders.TopBorder, out var distance, false);
            output.TopDistance = distance;
        }

        if (pageBorders.RightBorder != null)
        {
            output.Right = ReadBorder(pageBorders.RightBorder, out var distance, false);
            output.RightDistance = distance;
        }

        if (pageBorders.BottomBorder != null)
        {
            output.Bottom = ReadBorder(pageBorders.BottomBorder, out var distance, false);
            output.BottomDistance = distance;
        }
        return output;
    }

    /// <summary>
    ///   Applies a sectPr to a section: line numbering, page size, margins, page numbering, section
    ///   start, text columns, paper trays, page borders, title page and the header and footer
    ///   parts. Only what the element holds is applied, so anything absent keeps the section's
    ///   value.
    /// </summary>
    private void ApplySectionProperties(Section section, SectionProperties sectionProperties)
    {
        // Page-level settings go through this PageSetup. Start, PaperSource, the title-page flag
        // and the headers and footers are set on the section itself.
        PageSetup pageSetup = section.PageSetup;

        LineNumberType lineNumberType = sectionProperties.GetFirstChild<LineNumberType>();
        if (lineNumberType != null)
        {
            // Each attribute of lnNumType is copied only when present, except the restart type,
            // which is always assigned once the element exists.
            if (lineNumberType.CountBy != null && lineNumberType.CountBy.HasValue)
                pageSetup.LineNumbersCountBy = lineNumberType.CountBy.Value;
            // Distance is held as a string, so it is parsed with the invariant culture; an
            // unparsable value leaves the old distance.
            if (lineNumberType.Distance != null && lineNumberType.Distance.HasValue && TryParseNumber(lineNumberType.Distance.Value, out double distance))
                pageSetup.LineNumbersDistanceFromText = Length.FromTwips(distance);
            // A missing restart attribute means Continuous, which replaces any earlier restart
            // type for the section.
            LineNumberRestartValues restart = lineNumberType.Restart != null && lineNumberType.Restart.HasValue ? lineNumberType.Restart.Value : LineNumberRestartValues.Continuous;
            pageSetup.LineNumbersRestartType = restart == LineNumberRestartValues.NewPage ? LineNumbersRestartType.NewPage
                : restart == LineNumberRestartValues.NewSection ? LineNumbersRestartType.NewSection : LineNumbersRestartType.Continuous;
            if (lineNumberType.Start != null && lineNumberType.Start.HasValue)
                pageSetup.LineNumbersStartingNumber = lineNumberType.Start.Value;
        }

        // Page sizes are in twips, 1440 to the inch. For example, w:w 12240 and w:h 15840 give an
        // 8.5 by 11 inch page.
        DocumentFormat.OpenXml.Wordprocessing.PageSize pageSize = sectionProperties.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.PageSize>();
        if (pageSize != null)
        {
            // Any orientation other than Portrait is taken as Landscape.
            if (pageSize.Orient != null && pageSize.Orient.HasValue)
                pageSetup.Orientation = pageSize.Orient.Value == PageOrientationValues.Portrait ? Orientation.Portrait : Orientation.Landscape;
            // Width and height are applied only as a pair.
            if (pageSize.Width != null && pageSize.Width.HasValue && pageSize.Height != null && pageSize.Height.HasValue)
                pageSetup.PageSize = new Cyledex.Toolkit.Documents.PageSize(Length.FromTwips(pageSize.Width.Value), Length.FromTwips(pageSize.Height.Value));
        }

        PageMargin pageMargin = sectionProperties.GetFirstChild<PageMargin>();
        if (pageMargin != null)
        {
            PageMargins margins = pageSetup.PageMargins;
            // A new PageMargins mixes the attributes that are present with the section's current
            // margins. For example, a pgMar holding only top 1440 sets Top to one inch and keeps
            // the other six sides.
            pageSetup.PageMargins = new PageMargins(
                pageMargin.Left != null && pageMargin.Left.HasValue ? Length.FromTwips(pageMargin.Left.Value) : margins.Left,
                pageMargin.Top != null && pageMargin.Top.HasValue ? Length.FromTwips(pageMargin.Top.Value) : margins.Top,
                pageMargin.Right != null && pageMargin.Right.HasValue ? Length.FromTwips(pageMargin.Right.Value) : margins.Right,
                pageMargin.Bottom != null && pageMargin.Bottom.HasValue ? Length.FromTwips(pageMargin.Bottom.Value) : margins.Bottom,
                pageMargin.Header != null && pageMargin.Header.HasValue ? Length.FromTwips(pageMargin.Header.Value) : margins.Header,
                pageMargin.Footer != null && pageMargin.Footer.HasValue ? Length.FromTwips(pageMargin.Footer.Value) : margins.Footer,
                pageMargin.Gutter != null && pageMargin.Gutter.HasValue ? Length.FromTwips(pageMargin.Gutter.Value) : margins.Gutter);
        }

        PageNumberType pageNumberType = sectionProperties.GetFirstChild<PageNumberType>();
        if (pageNumberType != null)
        {
            // The starting page number is copied only when pgNumType has a start attribute.
            if (pageNumberType.Start != null && pageNumberType.Start.HasValue)
                pageSetup.PageNumbersStartingNumber = pageNumberType.Start.Value;
            // A missing or unlisted format falls back to decimal numbering.
            NumberFormatValues format = pageNumberType.Format != null && pageNumberType.Format.HasValue ? pageNumberType.Format.Value : NumberFormatValues.Decimal;
            // The style is assigned whenever pgNumType exists, even with no fmt attribute, so a
            // present but empty element resets it to Decimal. Only six formats are told apart:
            // decimalZero, for instance, ends up as Decimal.
            pageSetup.PageNumbersStyle = format == NumberFormatValues.UpperRoman ? NumberStyle.UpperRoman
                : format == NumberFormatValues.LowerRoman ? NumberStyle.LowerRoman
                : format == NumberFormatValues.UpperLetter ? NumberStyle.UpperLetter
                : format == NumberFormatValues.LowerLetter ? NumberStyle.LowerLetter
                : format == NumberFormatValues.Bullet ? NumberStyle.Bullet
                : format == NumberFormatValues.None ? NumberStyle.None : NumberStyle.Decimal;
        }

        SectionType sectionType = sectionProperties.GetFirstChild<SectionType>();
        if (sectionType != null && sectionType.Val != null && sectionType.Val.HasValue)
        {
            SectionMarkValues mark = sectionType.Val.Value;
            // Continuous, EvenPage and OddPage map to their namesakes; every other mark value,
            // NextPage included, gives NewPage.
            section.Start = mark == SectionMarkValues.Continuous ? SectionStart.Continuous
                : mark == SectionMarkValues.EvenPage ? SectionStart.EvenPage
                : mark == SectionMarkValues.OddPage ? SectionStart.OddPage : SectionStart.NewPage;
        }

        Columns columns = sectionProperties.GetFirstChild<Columns>();
        if (columns != null)
        {
            // The separator flag follows the on/off value. A missing equalWidth counts as evenly
            // spaced.
            pageSetup.TextColumnsLineBetween = OnOffHelper.OnOffValueToBool(columns.Separator);
            pageSetup.TextColumnsEvenlySpaced = columns.EqualWidth == null || !columns.EqualWidth.HasValue || columns.EqualWidth.Value;
            // The shared spacing is read before any column is created, so columns built from a
            // bare count inherit it.
            if (columns.Space != null && columns.Space.HasValue && TryParseNumber(columns.Space.Value, out double space))
                pageSetup.TextColumnsSpaceAfter = Length.FromTwips(space);
            Column[] wColumns = columns.Elements<Column>().ToArray();
            // With no col children, the num attribute alone makes the columns. For example, num 3
            // with space 720 adds three TextColumns, each with a half-inch SpaceAfter. When col
            // children exist, num is ignored.
            if (wColumns.Length == 0 && columns.ColumnCount != null && columns.ColumnCount.HasValue)
            {
                for (int i = 0; i < columns.ColumnCount.Value; i++)
                    pageSetup.TextColumns.Add(new TextColumn { SpaceAfter = pageSetup.TextColumnsSpaceAfter });
            }
            // Each col element appends its own TextColumn to the existing collection. Space and
            // width are parsed from strings, and whatever is missing keeps the TextColumn's
            // defaults.
            foreach (Column wColumn in wColumns)
            {
                TextColumn column = new TextColumn();
                pageSetup.TextColumns.Add(column);
                if (wColumn.Space != null && wColumn.Space.HasValue && TryParseNumber(wColumn.Space.Value, out double columnSpace))
                    column.SpaceAfter = Length.FromTwips(columnSpace);
                if (wColumn.Width != null && wColumn.Width.HasValue && TryParseNumber(wColumn.Width.Value, out double columnWidth))
                    column.Width = Length.FromTwips(columnWidth);
            }
        }

        DocumentFormat.OpenXml.Wordprocessing.PaperSource paperSource = sectionProperties.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.PaperSource>();
        if (paperSource != null)
        {
            // A new settings object replaces the section's previous paper source, so a tray
            // missing from the markup is left unset rather than inherited.
            PaperSourceSettings trays = new PaperSourceSettings();
            if (paperSource.First != null && paperSource.First.HasValue)
                trays.FirstPage = new Cyledex.Toolkit.Documents.PaperSource(paperSource.First.Value);
            if (paperSource.Other != null && paperSource.Other.HasValue)
                trays.OtherPages = new Cyledex.Toolkit.Documents.PaperSource(paperSource.Other.Value);
            section.PaperSource = trays;
        }

        // Borders are replaced only when pgBorders is present; otherwise the section keeps its
        // borders.
        DocumentFormat.OpenXml.Wordprocessing.PageBorders pageBorders = sectionProperties.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.PageBorders>();
        if (pageBorders != null)
            pageSetup.PageBorders = ConvertPageBorders(pageBorders);

        // A title-page element with no value counts as on.
        section.FirstPageHeaderFooterDiffers = OnOffHelper.OnOffTypeToNullableBool(sectionProperties.GetFirstChild<TitlePage>()) ?? false;

        // References are handled in document order. Each one is keyed by header-or-footer and
        // default, first or even, so a later reference of the same kind replaces the earlier
        // entry.
        foreach (HeaderFooterReferenceType reference in sectionProperties.Elements<HeaderFooterReferenceType>())
        {
            bool isHeader = reference is HeaderReference;
            // A reference without a type attribute is treated as the default header or footer.
            HeaderFooterValues value = reference.Type != null && reference.Type.HasValue ? reference.Type.Value : HeaderFooterValues.Default;
            HeaderFooterType type = value == HeaderFooterValues.First ? (isHeader ? HeaderFooterType.HeaderFirstPage : HeaderFooterType.FooterFirstPage)
                : value == HeaderFooterValues.Even ? (isHeader ? HeaderFooterType.HeaderEvenPages : HeaderFooterType.FooterEvenPages)
                : (isHeader ? HeaderFooterType.HeaderDefault : HeaderFooterType.FooterDefault);
            // A reference with no relationship id is skipped before any part lookup.
            if (reference.Id == null || !reference.Id.HasValue)
                continue;
            // A relationship id that resolves to a part of the other kind is skipped.
            OpenXmlPart part = isHeader ? (OpenXmlPart)(mainPart.GetPartById(reference.Id.Value) as HeaderPart) : mainPart.GetPartById(reference.Id.Value) as FooterPart;
            if (part == null)
                continue;
            // The HeaderFooter is registered under its type first, then filled as
            // StoryContentImporter converts the part's content into its Elements.
            HeaderFooter headerFooter = new HeaderFooter();
            section.HeadersFooters[type] = headerFooter;
            new StoryContentImporter(this, part, headerFooter.Elements).Convert(null);
        }
    }

    /// <summary>
    ///   Reads the fonts of the font table part, including embedded font data, into the document.
    /// </summary>
    private void ImportFonts()
    {
        // Nothing is imported when there is no main part, no font table part or no fonts element.
        if (mainPart?.FontTablePart?.Fonts == null)
            return;
        int i;
        foreach (Font f in mainPart.FontTablePart.Fonts.Elements<Font>())
        {
            string name = f.Name;
            string panose = f.Panose1Number?.Val?.Value;
            // A 20-character panose string is read as ten two-digit hexadecimal bytes: characters
            // 0 and 1 become byte 0, characters 2 and 3 become byte 1, and so on. A missing
            // panose, or one of another length, leaves ten zero bytes.
            byte[] panoseByteArray = new byte[10];
            if (panose != null && panose.Length == 20)
            {
                for (i = 0; i < 10; i++)
                {
                    panoseByteArray[i] = byte.Parse(panose.Substring(i * 2, 2), NumberStyles.HexNumber);
                }
            }

            byte[] regular = null;
            byte[] bold = null;
            byte[] italic = null;
            byte[] boldItalic = null;

            // Each of the four styles is read on its own, and a style without an embed element
            // gives null.
            regular = ReadEmbeddedFont(f.EmbedRegularFont);
            bold = ReadEmbeddedFont(f.EmbedBoldFont);
            italic = ReadEmbeddedFont(f.EmbedItalicFont);
            boldItalic = ReadEmbeddedFont(f.EmbedBoldItalicFont);

            // Fonts are added to document.FontInfos in font table order, one entry per font
            // element.
            DocumentFontInfo info = new(name, panoseByteArray, regular, bold, italic, boldItalic);
            document.FontInfos.Add(info);
        }
    }

    /// <summary>
    /// Reads the font part that the embed element's relationship id points to in the font table
    /// part. When the element carries a fontKey, it combines the data with that key before
    /// returning it.
    /// </summary>
    private byte[] ReadEmbeddedFont(FontRelationshipType fontType)
    {
        // A null element or a missing id means there is no embedded data for this style.
        string fontId = fontType?.Id?.Value;
        if (fontId == null)
            return null;
        string valueGuid = fontType?.FontKey?.Value;

        // The whole part stream is read into memory; its length is cast to int to size the read.
        using var reader = new BinaryReader(mainPart.FontTablePart.GetPartById(fontId).GetStream());
        var bytes = reader.ReadBytes((int)reader.BaseStream.Length);
        // Without a key, the bytes are returned exactly as stored.
        if (!string.IsNullOrEmpty(valueGuid))
        {
            Guid guidValue;
            try
            {
                guidValue = new Guid(valueGuid);
            }
            catch
            {
                // A key that does not parse as a GUID drops this style's data entirely instead of
                // returning the raw bytes.
                return null;
            }
            // ToByteArray stores the first three GUID groups little-endian. The index table below
            // turns the bytes into the reverse of the order in which the key's digits are written:
            // key 00112233-4455-6677-8899-AABBCCDDEEFF yields FF EE DD CC BB AA 99 88 77 66 55 44
            // 33 22 11 00.
            byte[] guidBytes = guidValue.ToByteArray();
            byte[] guidBytesOrdered =
            {
                guidBytes[15], guidBytes[14], guidBytes[13], guidBytes[12],
                guidBytes[11], guidBytes[10], guidBytes[9], guidBytes[8],
                guidBytes[6], guidBytes[7],
                guidBytes[4], guidBytes[5],
                guidBytes[0], guidBytes[1], guidBytes[2], guidBytes[3]
            };
            // The 16 reordered key bytes are XORed into bytes 0 to 15 and again into bytes 16 to
            // 31. Only the first 32 bytes change, and applying the same step twice restores them.
            for (int i = 0; i < guidBytesOrdered.Length; i++)
            {
                bytes[i] = (byte)(guidBytesOrdered[i] ^ bytes[i]);
                bytes[16 + i] = (byte)(guidBytesOrdered[i] ^ bytes[16 + i]);
            }
        }

        return bytes;
    }

    /// <summary>
    ///   Resolves the list levels of the collected paragraph formats and finalizes the collected tables.
    /// </summary>
    private void ApplyPendingFormats()
    {
        // Every collected paragraph format is resolved before any table is finalized.
        for (int i = 0; i < pendingParagraphFormats.Count; i++)
        {
            ResolveParagraphList(pendingParagraphFormats[i]);
        }

        // Each collected table is passed to FinalizeTable, which normalizes it.
        foreach (Cyledex.Toolkit.Documents.Tables.Table table in tables)
        {
            FinalizeTable(table);
        }
    }

    /// <summary>
    ///   Sets the list level of <paramref name="paragraph"/> from its pending list and list depth.
    /// </summary>
    /// <param name="paragraph">Paragraph format to process.</param>
    private void ResolveParagraphList(ParagraphFormat paragraph)
    {
        // Paragraphs with neither pending value set are left alone, so a ListLevel set some other
        // way survives.
        if (paragraph.IsValueSet(ParagraphFormat.PendingListProperty) || paragraph.IsValueSet(ParagraphFormat.PendingListDepthProperty))
        {
            List list = paragraph.PendingList;
            // A level is assigned only when both the list and a valid depth are present. A depth
            // without a list, or an out-of-range depth, clears ListLevel.
            if (list != null && ListLevel.IsValidDepth(paragraph.PendingListDepth))
            {
                ListLevel level = list.Levels[paragraph.PendingListDepth];
                paragraph.ListLevel = level;
            }
            else
            {
                paragraph.ListLevel = null;
            }

            paragraph.ResetValue(ParagraphFormat.PendingListProperty);  // not needed anymore
            paragraph.ResetValue(ParagraphFormat.PendingListDepthProperty);  // not needed anymore
        }
    }

    /// <summary>
    ///   Normalizes <see cref="Cyledex.Toolkit.Documents.Tables.Table"/>.
    /// </summary>
    /// <param name="table">Table to process.</param>
    private void FinalizeTable(Cyledex.Toolkit.Documents.Tables.Table table)
    {
        // Normalization is left entirely to the table itself.
        table.Normalize();
    }

    /// <summary>
    ///   Processes the tables of all stories when the document uses a compatibility mode below 15.
    /// </summary>
    private void ProcessStoryTables()
    {
        // Mode 14 or lower adjusts every table in every story; mode 15 or higher changes nothing.
        if (compatibilityMode < 15)
        {
            foreach (var story in document.GetAllStories())
            {
                foreach (var table in story.GetContentCache().GetTables())
                {
                    ProcessLegacyTable(table);
                }
            }
        }
    }

    /// <summary>
    ///   Word before 2013 (compatibility mode below 15) measures a table's indent to the text of
    ///   its first cell, not to its border; the indent is moved left by the default left cell
    ///   padding so the table stands where the older Word puts it.
    /// </summary>
    private void ProcessLegacyTable(Cyledex.Toolkit.Documents.Tables.Table table)
    {
        Cyledex.Toolkit.Documents.Tables.TableFormat format = table.TableFormat;
        // The indent moves only when it was set explicitly and a default padding exists. For
        // example, a 720-twip indent with a 108-twip left padding becomes 612 twips.
        if (format.IsValueSet(Cyledex.Toolkit.Documents.Tables.TableFormat.LeftIndentationProperty) && format.DefaultCellPadding != null)
            format.LeftIndentation -= format.DefaultCellPadding.Left;
    }

    /// <summary>
    /// Provides the functionality of double.TryParse, but uses CultureInfo.InvariantCulture instead of CultureInfo.CurrentCulture
    /// </summary>
    /// <param name="s">The string representation of a double.</param>
    /// <param name="result">Parsed double value.</param>
    /// <returns>TRUE if the string converted to a double; FALSE if this representation is not in an expected format and could not be converted.</returns>
    internal static bool TryParseNumber(string s, out double result)
    {
        // NumberStyles.Number accepts surrounding white space, a sign, a decimal point and
        // thousands separators, but no exponent. "1,440" parses as 1440, "1.5" gives 1.5 under any
        // current culture, and "1e3" fails.
        return double.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out result);
    }

    internal OpenXmlElement GetNonAlternateParent(OpenXmlElement o)
    {
        // The loop climbs past any mix of AlternateContent, Choice and Fallback wrappers. It
        // returns the first other ancestor, or null when o has no such ancestor.
        OpenXmlElement parent = o.Parent;
        while (parent is AlternateContent ||
            parent is AlternateContentChoice ||
            parent is AlternateContentFallback)
            parent = parent.Parent;

        return parent;
    }

    private sealed partial class DrawingElementConverter
    {
        /// <summary>
        /// The owning converter supplies the document helper used for fills.
        /// </summary>
        private OpenXmlConverter owner;
        /// <summary>
        /// ApplyTransform peeks at all four stacks whenever scaleXStack is non-empty, so the four
        /// must be pushed and popped together.
        /// </summary>
        private Stack<double> scaleXStack;
        private Stack<double> scaleYStack;
        private Stack<double> offsetXStack;
        private Stack<double> offsetYStack;
        /// <summary>
        /// Static, so one dictionary is shared by every converter instance.
        /// </summary>
        private static Dictionary<ShapeTypeValues, GeometryType> geometryTypes;

        public DrawingElementConverter(OpenXmlConverter owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Static, so every converter instance shares one lock object.
        /// </summary>
        private static readonly object syncRoot = new object();

        #region Drawings

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeBase"/> class from the specified Open XML markup element.
        /// </summary>
        /// <param name="inline">Inline object representing a Drawing markup element.</param>
        /// <param name="anchor">Anchored object representing a Drawing markup element.</param>
        /// <param name="part">Part containing the OpenXML element.</param>
        /// <param name="hyperlink">Hyperlink of the drawing, if any.</param>
        /// <returns>A new instance of the tookit shape.</returns>
        public ShapeBase ImportDrawing(Inline inline, Anchor anchor, OpenXmlPart part, out string hyperlink)
        {
            // Cleared first so every early return leaves the out parameter null.
            hyperlink = null;
            // An inline drawing exposes its graphic directly; for an anchor, the first graphic
            // child is used.
            Graphic graphic = inline != null ? inline.Graphic : anchor.GetFirstChild<Graphic>();
            if (graphic == null)
                return null;
            GraphicData graphicData = graphic.GraphicData;
            if (graphicData == null)
                return null;

            // Only the first child of a supported kind is used, and any other children are
            // ignored. When none matches, CreateShape gets null and the drawing yields no shape.
            OpenXmlElement child = graphicData.ChildElements.FirstOrDefault(
                j =>
                    j is BlipFill ||
                    j is Picture ||
                    j is WordprocessingShape ||
                    j is WordprocessingGroup ||
                    j is WordprocessingCanvas ||
                    j is ChartReference
                );
            ShapeBase output = CreateShape(child, part);
            if (output == null)
                return null;

            // Layout is applied only after a shape was built, from whichever of inline or anchor
            // was given, inline first.
            if (inline != null)
                ApplyInlineLayout(inline, output);
            else if (anchor != null)
                ApplyAnchorLayout(anchor, output);
            else
                throw new Exception("Internal error: all arguments are null.");

            // The docPr element is taken the same way as the graphic: a property on inline, the
            // first child on anchor.
            DocProperties docProperties = inline != null ? inline.DocProperties : anchor.GetFirstChild<DocProperties>();
            if (docProperties != null)
            {
                // The hyperlink target found on docPr is passed back through the out parameter.
                CheckHyperlinkOnClick(docProperties, part, out hyperlink);
            }

            // ShapeFlag is set only when the description equals the exact text background.
            if (docProperties != null && docProperties.Description != null && docProperties.Description.Equals("background"))
            {
                output.ShapeFlag = true;
            }

            return output;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeBase"/> class from the specified Open XML markup element.
        /// </summary>
        /// <param name="element">An OpenXmlElement.</param>
        /// <param name="part">Part containing the OpenXML element.</param>
        /// <returns>A new instance of the tookit shape.</returns>
        private ShapeBase CreateShape(OpenXmlElement element, OpenXmlPart part)
        {
            // Both a bare blip fill and a picture go to ConvertPicture; null or any unlisted
            // element returns null.
            if (element is BlipFill || element is Picture)
            {
                return ConvertPicture(element, part);
            }

            if (element is WordprocessingShape)
            {
                return ConvertShape((WordprocessingShape) element, part);
            }

            if (element is WordprocessingGroup)
            {
                return ConvertShapeGroup((WordprocessingGroup) element, part);
            }

            // The pattern variable lets a drawing group shape reach the ConvertShapeGroup overload
            // for its type.
            if (element is GroupShape @shape)
            {
                return ConvertShapeGroup(shape, part);
            }

            if (element is WordprocessingCanvas)
            {
                return ConvertDrawingCanvas((WordprocessingCanvas) element, part);
            }

            if (element is ChartReference)
            {
                // A chart reference is turned into a shape by resolving its chart model within the
                // given part.
                return ResolveChartModel((ChartReference) element, part);
            }

            return null;
        }

        /// <summary>
        /// Initializes the common shape properties (including its geometry) of the specified toolkit shape from the content of the specifed Open XML element.
        /// </summary>
        /// <param name="toolkitShape">The toolkit shape to set the common properties to.</param>
        /// <param name="openXmlShapeProperties">The Open XML element that specifies shape properties of the specified toolkit shape.</param>
        private void ApplyTransform(ShapeBase toolkitShape, OpenXmlCompositeElement openXmlShapeProperties)
        {
            // Without an xfrm child, flip, offset, size, rotation and the group adjustment are all
            // skipped, while fill, outline and effects are still read.
            Transform2D transformData = openXmlShapeProperties.GetFirstChild<Transform2D>();

            if (transformData != null)
            {
                // Shape Flip Orientation
                var flipHorizontal =
                    transformData.HorizontalFlip != null &&
                    transformData.HorizontalFlip.HasValue &&
                    transformData.HorizontalFlip.Value;
                var flipVertical =
                    transformData.VerticalFlip != null &&
                    transformData.VerticalFlip.HasValue &&
                    transformData.VerticalFlip.Value;
                // When neither flip is set, FlipOrientation is left as it was.
                if (flipHorizontal && !flipVertical)
                    toolkitShape.FlipOrientation = FlipOrientation.Horizontal;
                else if (!flipHorizontal && flipVertical)
                    toolkitShape.FlipOrientation = FlipOrientation.Vertical;
                else if (flipHorizontal && flipVertical)
                    toolkitShape.FlipOrientation = FlipOrientation.Both;

                // Shape Offset and its Extents
                if (transformData.Offset != null)
                {
                    // Offsets and extents are in EMU, 914400 to the inch: an X of 914400 gives a
                    // one-inch OffsetX.
                    if (transformData.Offset.X != null && transformData.Offset.X.HasValue)
                    {
                        toolkitShape.OffsetX = Length.FromEmu(transformData.Offset.X.Value);
                    }

                    if (transformData.Offset.Y != null && transformData.Offset.Y.HasValue)
                    {
                        toolkitShape.OffsetY = Length.FromEmu(transformData.Offset.Y.Value);
                    }
                }
                if (transformData.Extents != null)
                {
                    if (transformData.Extents.Cx != null && transformData.Extents.Cx.HasValue)
                    {
                        toolkitShape.Width = Length.FromEmu(transformData.Extents.Cx.Value);
                    }

                    if (transformData.Extents.Cy != null && transformData.Extents.Cy.HasValue)
                    {
                        toolkitShape.Height = Length.FromEmu(transformData.Extents.Cy.Value);
                    }
                }
                // Shape Rotation
                if (transformData.Rotation != null && transformData.Rotation.HasValue)
                {
                    // Rotation is stored in 60000ths of a degree: 5400000 becomes 90.
                    toolkitShape.Rotation = ((double) transformData.Rotation.Value) / ((double) 60000);
                }

                //  Adjustment for group
                if (scaleXStack != null && scaleXStack.Count > 0)
                {
                    // Offsets are shifted by the enclosing group's offset before both are scaled,
                    // while width and height are only scaled. For example, OffsetX 2 with a
                    // stacked offset of -1 and scale 0.5 gives (2 - 1) × 0.5 = 0.5.
                    toolkitShape.OffsetX += (Length) offsetXStack.Peek();
                    toolkitShape.OffsetY += (Length) offsetYStack.Peek();
                    toolkitShape.OffsetX *= scaleXStack.Peek();
                    toolkitShape.OffsetY *= scaleYStack.Peek();
                    toolkitShape.Width *= scaleXStack.Peek();
                    toolkitShape.Height *= scaleYStack.Peek();
                }
            }

            // Shape Fill:
            // Find any Fill Format child, we are sure that's a shape properties element

            OpenXmlElement fillFormat =
                openXmlShapeProperties.FirstOrDefault(
                    fill =>
                        fill is DocumentFormat.OpenXml.Drawing.NoFill ||
                        fill is DocumentFormat.OpenXml.Drawing.SolidFill ||
                        fill is DocumentFormat.OpenXml.Drawing.GradientFill ||
                        fill is DocumentFormat.OpenXml.Drawing.GroupFill ||
                        fill is DocumentFormat.OpenXml.Drawing.BlipFill ||
                        fill is DocumentFormat.OpenXml.Drawing.PatternFill);
            // Only the first fill child of the six listed kinds is read. Without one, the shape's
            // Fill is left unchanged.
            if (fillFormat != null)
            {
                toolkitShape.Fill = this.owner.documentHelper.DrawingML.CreateFillBrush(fillFormat, null, out _);
            }

            // Shape ContourInfo (Outline):
            // Find Outline child, we are sure that's is valid
            Outline outline =
                openXmlShapeProperties.FirstOrDefault(o => o is Outline) as Outline;
            // An outline object is created only when none is set, then ApplyOutline writes the ln
            // element's settings into it.
            if (outline != null)
            {
                if (!toolkitShape.IsValueSet(ShapeBase.OutlineProperty) && toolkitShape.Outline == null)
                {
                    toolkitShape.Outline = new ShapeOutline();
                }
                ApplyOutline(outline, null, toolkitShape.Outline);
            }

            // Shape Effects
            EffectList effectList =
                openXmlShapeProperties.FirstOrDefault(
                       o => o is EffectList) as EffectList;
            // Effects are written into the shape's existing Effects collection rather than a new
            // one.
            if (effectList != null)
            {
                ApplyEffectList(effectList, toolkitShape.Effects);
            }
        }
        #endregion
    }
}
