using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Tables;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using PageSize = Cyledex.Documents.ObjectModel.PageSize;
using Style = DocumentFormat.OpenXml.Wordprocessing.Style;
using Table = Cyledex.Documents.ObjectModel.Tables.Table;
using TableCell = Cyledex.Documents.ObjectModel.Tables.TableCell;

internal sealed partial class DocumentConverter
{
    /// <summary>
    /// Parses <see cref="SectionProperties"/> and applies the parsed formatting to a new section.
    /// </summary>
    /// <param name="pgSec">Section to format.</param>
    /// <param name="sectionProperties">A <see cref="SectionProperties"/> element containing formatting settings.</param>
    private void ApplySectionProperties(Section pgSec, SectionProperties sectionProperties)
    {
        // Every setting below is copied only when its element or attribute is present, so anything
        // absent keeps the value the section already had.
        PageSetup pageSetup = pgSec.PageSetup;

        LineNumberType lineNumberType = sectionProperties.GetFirstChild<LineNumberType>();
        if (lineNumberType != null)
        {
            if (lineNumberType.CountBy != null && lineNumberType.CountBy.HasValue)
            {
                pageSetup.LineNumbersCountBy = lineNumberType.CountBy.Value;
            }
            
            double value;
            // Distance is a string attribute here; text that does not parse as an
            // invariant-culture number is skipped and the existing distance stays.
            if (lineNumberType.Distance != null && lineNumberType.Distance.HasValue && TryParseLength(lineNumberType.Distance.Value, out value))
            {
                pageSetup.LineNumbersDistanceFromText = Length.FromTwips(value);
            }

            // A line-numbering element without a restart attribute is treated as continuous
            // numbering rather than left unchanged.
            var restart = BrushParser.Convert(lineNumberType.Restart);
            if (restart.HasValue)
            {
                switch (restart.Value)
                {
                    case LineNumberRestartValues.NewPage:
                        pageSetup.LineNumbersRestartType = LineNumbersRestartType.NewPage;
                        break;
                    case LineNumberRestartValues.NewSection:
                        pageSetup.LineNumbersRestartType = LineNumbersRestartType.NewSection;
                        break;
                    case LineNumberRestartValues.Continuous:
                        pageSetup.LineNumbersRestartType = LineNumbersRestartType.Continuous;
                        break;
                }
            }
            else
            {
                pageSetup.LineNumbersRestartType = LineNumbersRestartType.Continuous;
            }

            if (lineNumberType.Start != null && lineNumberType.Start.HasValue)
            {
                pageSetup.LineNumbersStartingNumber = lineNumberType.Start.Value;
            }
        } // end of line numbers

        DocumentFormat.OpenXml.Wordprocessing.PageSize pageSize = sectionProperties.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.PageSize>();
        if (pageSize != null)
        {
            var orient = BrushParser.Convert(pageSize.Orient);
            if (orient.HasValue)
            {
                // Any orientation other than portrait becomes landscape.
                pageSetup.Orientation = orient.Value == PageOrientationValues.Portrait
                                            ? Orientation.Portrait
                                            : Orientation.Landscape;
            }

            // Width and height are applied only as a pair, so a page size with only one dimension
            // set leaves the page size unchanged.
            if (pageSize.Width != null && pageSize.Width.HasValue && pageSize.Height != null && pageSize.Height.HasValue)
            {
                pageSetup.PageSize = new PageSize(Length.FromTwips(pageSize.Width.Value), Length.FromTwips(pageSize.Height.Value));
            }
        } // end page size

        PageMargin pageMargin = sectionProperties.GetFirstChild<PageMargin>();
        if (pageMargin != null)
        {
            if (pageMargin.Left != null && pageMargin.Left.HasValue)
            {
                pageSetup.PageMargins.Left = Length.FromTwips(pageMargin.Left.Value);
            }

            if (pageMargin.Right != null && pageMargin.Right.HasValue)
            {
                pageSetup.PageMargins.Right = Length.FromTwips(pageMargin.Right.Value);
            }

            if (pageMargin.Top != null && pageMargin.Top.HasValue)
            {
                pageSetup.PageMargins.Top = Length.FromTwips(pageMargin.Top.Value);
            }

            if (pageMargin.Bottom != null && pageMargin.Bottom.HasValue)
            {
                pageSetup.PageMargins.Bottom = Length.FromTwips(pageMargin.Bottom.Value);
            }

            if (pageMargin.Header != null && pageMargin.Header.HasValue)
            {
                pageSetup.PageMargins.Header = Length.FromTwips(pageMargin.Header.Value);
            }

            if (pageMargin.Footer != null && pageMargin.Footer.HasValue)
            {
                pageSetup.PageMargins.Footer = Length.FromTwips(pageMargin.Footer.Value);
            }

            if (pageMargin.Gutter != null && pageMargin.Gutter.HasValue)
            {
                pageSetup.PageMargins.Gutter = Length.FromTwips(pageMargin.Gutter.Value);
            }
        } // end page margins

        PageNumberType pageNumberType = sectionProperties.GetFirstChild<PageNumberType>();
        if (pageNumberType != null)
        {
            if (pageNumberType.Start != null && pageNumberType.Start.HasValue)
            {
                pageSetup.PageNumbersStartingNumber = pageNumberType.Start.Value;
            }

            // A page numbering element with no format, or with a format not listed here, falls
            // back to decimal numbering.
            var format = BrushParser.Convert(pageNumberType.Format);

            if (format.HasValue)
            {
                switch (format.Value)
                {
                    case NumberFormatValues.Bullet:
                        pageSetup.PageNumbersStyle = NumberStyle.Bullet;
                        break;
                    case NumberFormatValues.Decimal:
                        pageSetup.PageNumbersStyle = NumberStyle.Decimal;
                        break;
                    case NumberFormatValues.LowerLetter:
                        pageSetup.PageNumbersStyle = NumberStyle.LowerLetter;
                        break;
                    case NumberFormatValues.LowerRoman:
                        pageSetup.PageNumbersStyle = NumberStyle.LowerRoman;
                        break;
                    case NumberFormatValues.UpperLetter:
                        pageSetup.PageNumbersStyle = NumberStyle.UpperLetter;
                        break;
                    case NumberFormatValues.UpperRoman:
                        pageSetup.PageNumbersStyle = NumberStyle.UpperRoman;
                        break;
                    case NumberFormatValues.None:
                        pageSetup.PageNumbersStyle = NumberStyle.None;
                        break;
                    default:
                        pageSetup.PageNumbersStyle = NumberStyle.Decimal;
                        break;
                }
            }
            else
            {
                pageSetup.PageNumbersStyle = NumberStyle.Decimal;
            }
        } // end page numbers

        SectionType sectionType = sectionProperties.GetFirstChild<SectionType>();
        if (sectionType != null)
        {
            if (sectionType.Val != null && sectionType.Val.HasValue)
            {
                // Next-column breaks are mapped to a new page, as are unlisted values.
                switch (sectionType.Val.Value)
                {
                    case SectionMarkValues.Continuous:
                        pgSec.Start = SectionStart.Continuous;
                        break;
                    case SectionMarkValues.EvenPage:
                        pgSec.Start = SectionStart.EvenPage;
                        break;
                    case SectionMarkValues.NextColumn:
                    case SectionMarkValues.NextPage:
                        pgSec.Start = SectionStart.NewPage;
                        break;
                    case SectionMarkValues.OddPage:
                        pgSec.Start = SectionStart.OddPage;
                        break;
                    default:
                        pgSec.Start = SectionStart.NewPage;
                        break;
                }
            }
        } // end section start

        Columns columns = sectionProperties.GetFirstChild<Columns>();
        if (columns != null)
        {
            // The line-between flag is written whenever a columns element exists, not only when
            // its attribute is present.
            pageSetup.TextColumnsLineBetween = BrushParser.GetBoolValue(columns.Separator);

            if (columns.EqualWidth != null && columns.EqualWidth.HasValue)
            {
                pageSetup.TextColumnsEvenlySpaced = columns.EqualWidth.Value;
            }
            else
            {
                // A missing equal-width attribute means the columns are evenly spaced.
                pageSetup.TextColumnsEvenlySpaced = true;
            }

            var wColumns = columns.Elements<Column>().ToArray();

            // Identical columns are generated only when there are no explicit column children,
            // spacing is even, and a count is given. Otherwise the explicit columns are used, and
            // an empty column list adds nothing.
            if (wColumns.Length == 0 && pageSetup.TextColumnsEvenlySpaced &&
                columns.ColumnCount != null && columns.ColumnCount.HasValue)
            {
                double space;
                if (columns.Space != null && columns.Space.HasValue && TryParseLength(columns.Space.Value, out space))
                {
                    pageSetup.TextColumnsSpaceAfter = Length.FromTwips(space);
                }
                // This always holds here because the enclosing condition already required even
                // spacing.
                if (pageSetup.TextColumnsEvenlySpaced)
                {
                    // When the space attribute is absent or does not parse, the section's previous
                    // space-after value is reused for every column.
                    pageSetup.SetupIdenticalTextColumns(columns.ColumnCount, pageSetup.TextColumnsSpaceAfter);
                }
            }
            else
            {
                for (int k = 0; k < wColumns.Length; k++)
                {
                    Column wColumn = wColumns[k];

                    TextColumn column = new TextColumn();
                    // The column is added before its space and width are read, so a column whose
                    // attributes fail to parse still counts toward the total with default values.
                    pageSetup.TextColumns.Add(column);

                    double space;
                    if (wColumn.Space != null && wColumn.Space.HasValue && TryParseLength(wColumn.Space.Value, out space))
                    {
                        column.SpaceAfter = Length.FromTwips(space);
                    }

                    double width;
                    if (wColumn.Width != null && wColumn.Width.HasValue && TryParseLength(wColumn.Width.Value, out width))
                    {
                        column.Width = Length.FromTwips(width);
                    }
                }

                // With even spacing, the widths just read may be recalculated by the page setup.
                if (pageSetup.TextColumnsEvenlySpaced)
                {
                    pageSetup.ApplyTextColumnsWidth();
                }
            }
        } // end columns

        bool firstPageHFDiffers = false;
        TitlePage titlePage = sectionProperties.GetFirstChild<TitlePage>();
        if (titlePage != null)
        {
            // A title-page element with no value counts as on. Only an explicit false value turns
            // it off.
            if ((titlePage.Val == null) || (titlePage.Val != null && titlePage.Val.HasValue && titlePage.Val.Value))
            {
                firstPageHFDiffers = true;
            }
        }

        // This is always assigned, so a section without a title-page element is reset to "not
        // different".
        pgSec.FirtPageHeaderFooterDiffers = firstPageHFDiffers;

        var hfReferences = sectionProperties.Elements<HeaderFooterReferenceType>().ToList();
        foreach (HeaderFooterReferenceType hfReference in hfReferences)
        {
            var isHeader = hfReference is HeaderReference;

            // A missing or unrecognised reference type maps to the primary header or footer.
            HeaderFooterType? type;
            var eType = BrushParser.Convert(hfReference.Type);
            if (eType.HasValue)
            {
                switch (eType.Value)
                {
                    case HeaderFooterValues.Default:
                        type = isHeader ? HeaderFooterType.HeaderPrimary : HeaderFooterType.FooterPrimary;
                        break;
                    case HeaderFooterValues.Even:
                        type = isHeader ? HeaderFooterType.HeaderEven : HeaderFooterType.FooterEven;
                        break;
                    case HeaderFooterValues.First:
                        type = isHeader ? HeaderFooterType.HeaderFirstPage : HeaderFooterType.FooterFirstPage;
                        break;
                    default:
                        type = isHeader ? HeaderFooterType.HeaderPrimary : HeaderFooterType.FooterPrimary;
                        break;
                }
            }
            else
            {
                type = isHeader ? HeaderFooterType.HeaderPrimary : HeaderFooterType.FooterPrimary;
            }

            if (hfReference.Id != null && hfReference.Id.HasValue)
            {
                string id = hfReference.Id.Value;

                OpenXmlPart part;
                if (isHeader)
                {
                    // A relationship id that resolves to a part of the other kind gives null, and
                    // that reference is then skipped.
                    part = mainPart.GetPartById(id) as HeaderPart;
                }
                else
                {
                    part = mainPart.GetPartById(id) as FooterPart;
                }

                if (part != null)
                {
                    var hf = new HeaderFooter();
                    // A later reference of the same type replaces an earlier one in the map.
                    pgSec.HeadersFooters[type.Value] = hf;

                    // The header or footer content is converted into the new element list after it
                    // has been registered on the section.
                    var subParser = new ContentConverter2(this, part, hf.Elements);
                    subParser.Convert(null);
                }
            }
        }
    }

    private void ConvertParagraphsAndTables()
    {
        // List levels and indents are resolved for every collected paragraph format before the
        // tables are adjusted.
        for (int i = 0; i < paragraphFormats.Count; ++i)
        {
            ApplyListLevelAndIndents(paragraphFormats[i]);
        }
        foreach (Table table in tables)
        {
            AdjustTable(table);
        }
    }

    /// <summary>
    /// Explicitly sets the list level of paragraph formats that reference a list.
    /// </summary>
    /// <param name="pgFmt">Format of a paragraph.</param>
    private void ApplyListLevelAndIndents(ParagraphFormat pgFmt)
    {
        // The list level is taken from the list definition at the format's depth. If no list is
        // resolved, the level is cleared.
        if (pgFmt.HasValue(ParagraphFormat.ListProperty) || pgFmt.HasValue(ParagraphFormat.ListDepthProperty))
        {
            List list = pgFmt.ListDefinition;

            if (list != null)
            {
                ListLevel level = list.Levels[pgFmt.ListDepthValue];
                pgFmt.ListLevel = level;
            }
            else
            {
                pgFmt.ListLevel = null;
            }
        }

        // Spacing amount, offset and scale are read as left, first-line and right indents in
        // twips. A positive offset keeps the left indent as it is. A zero or negative offset is
        // added into the left indent, for example left 720 with offset -360 gives a left indent of
        // 360.
        if (pgFmt.HasValue(ParagraphFormat.SpacingAmountProperty) ||
            pgFmt.HasValue(ParagraphFormat.SpacingOffsetProperty) ||
            pgFmt.HasValue(ParagraphFormat.SpacingScaleProperty))
        {
            double li = pgFmt.SpacingAmount;
            double fl = pgFmt.SpacingOffset;
            double ri = pgFmt.SpacingScale;
            if (fl > 0)
            {
                pgFmt.LeftIndentation = Length.FromTwips(li);
                pgFmt.SpecialIndentation = Length.FromTwips(fl);
            }
            else
            {
                pgFmt.LeftIndentation = Length.FromTwips(li + fl);
                pgFmt.SpecialIndentation = Length.FromTwips(fl);
            }
            pgFmt.RightIndentation = Length.FromTwips(ri);
        }
    }

    private void AdjustTable(Table table)
    {
        table.FormatInvisibleBorders();
    }

    private void AdjustTablesInBody()
    {
        // The table indent shift applies only to compatibility modes below 15.
        if (compatibilityMode < 15)
        {
            //fix left table indent
            foreach (Table table in document.Body.Range.Tables)
            {
                AdjustTableIndent(table);
            }
        }
    }

    private void AdjustTableIndent(Table table)
    {
        TableFormat tf = table.GetComputedFormat<TableFormat>(CharacterFormatResolveMode.Normal);
        // This reads the first cell of the first row, so every table passed in must have at least
        // one row with at least one cell.
        TableCell tc = table.Rows[0].Cells[0];
        var tcf = tc.GetComputedFormat<TableCellFormat>(CharacterFormatResolveMode.Normal);
        double borderWidth;

        // The first cell's left border takes priority over the table's left border. With neither,
        // the border width counts as zero.
        if (tcf.Borders != null && tcf.Borders.Left.HasBorder())
        {
            borderWidth = tcf.Borders.Left.Width.Points;
        }
        else if (tf.Borders != null)
        {
            borderWidth = tf.Borders.Left.Width.Points;
        }
        else
        {
            borderWidth = 0;
        }

        // Cell padding falls back to the table's default cell padding.
        double paddingLeft = tcf.Padding != null ? tcf.Padding.Left.Points : tf.DefaultCellPadding.Left.Points;

        // Worked example: a 1 pt border with 5.4 pt padding and no spacing moves the table 0.5 +
        // 5.4 = 5.9 pt left.
        if (tf.CellSpacing == 0)
        {
            // if there is no cell spacing then shift the table 
            // left by the half border width + padding value
            table.TableFormat.LeftIndentation -= (Length)(borderWidth / 2 + paddingLeft);
        }
        else
        {
            // With cell spacing, the table's own left border is counted in full in addition to the
            // cell's border width.
            var brdStart = tf.Borders != null ? tf.Borders.Left.Width.Points : 0;

            // if there is cell spacing then shift the table 
            // left by border width + (cell spacing * 2) + left padding value
            table.TableFormat.LeftIndentation -= (Length)(brdStart + 2 * tf.CellSpacing.Points + borderWidth + paddingLeft);
        }
    }

    internal static bool TryParseLength(string txt, out double value)
    {
        // The invariant culture keeps parsing the same whatever the machine locale. Number style
        // accepts thousands separators and a sign.
        return double.TryParse(txt, NumberStyles.Number, CultureInfo.InvariantCulture, out value);
    }
    
    private static bool IsCompatibilityModeSetting(CompatibilitySetting setting)
    {
        return (setting.Name != null) && setting.Name.HasValue && (setting.Name.Value == CompatSettingNameValues.CompatibilityMode);
    }

    #region Helper methods

    private static bool HasStyleName(Style w)
    {
        return w.StyleName != null && w.StyleName.Val != null;
    }

    private static string GetStyleId(Style w)
    {
        // This assumes the style has an id attribute.
        return w.StyleId.Value;
    }
    
    private static Style AsStyle(Style w)
    {
        return w;
    }

    private static bool HasNoBasedOn(Style style)
    {
        return style.BasedOn == null;
    }

    private sealed class StyleContext
    {
        public Style TargetStyle;

        public bool IsBasedOnTargetStyle(Style style)
        {
            // The comparison is ordinal and case-sensitive, by style id.
            return style.BasedOn != null && style.BasedOn.Val != null && style.BasedOn.Val.HasValue &&
                   style.BasedOn.Val.Value.Equals(TargetStyle.StyleId.Value);
        }
    }

    #endregion
}
