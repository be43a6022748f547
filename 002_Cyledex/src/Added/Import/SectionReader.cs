using System.Linq;
using Cyledex.Documents.ObjectModel;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;
using PageSize = Cyledex.Documents.ObjectModel.PageSize;

// Written for this build: the reader of section properties (w:sectPr) that BodyConverter calls as
// owner.ParseSection. Ported from 003's older reader (003 DocumentConverter.5.cs,
// ApplySectionProperties), with the page borders reader of DocumentImporter.4 hooked in.
internal sealed partial class DocumentImporter
{
    private static T? ValueOf<T>(EnumValue<T> value) where T : struct, IEnumValue, IEnumValueFactory<T>
    {
        return value != null && value.HasValue ? value.Value : (T?)null;
    }

    /// <summary>
    /// Applies w:sectPr to the section. Everything absent keeps the section's value, except the
    /// title page flag, which is always set.
    /// </summary>
    private void ParseSection(Section section, W.SectionProperties sectionProperties)
    {
        if (section == null || sectionProperties == null)
            return;

        PageSetup pageSetup = section.PageSetup;

        W.LineNumberType lineNumberType = sectionProperties.GetFirstChild<W.LineNumberType>();
        if (lineNumberType != null)
        {
            if (lineNumberType.CountBy != null && lineNumberType.CountBy.HasValue)
                pageSetup.LineNumbersCountBy = lineNumberType.CountBy.Value;

            double value;
            if (lineNumberType.Distance != null && lineNumberType.Distance.HasValue && TryParseDouble(lineNumberType.Distance.Value, out value))
                pageSetup.LineNumbersDistanceFromText = Length.FromTwips(value);

            // A line-numbering element without a restart attribute means continuous numbering.
            var restart = ValueOf(lineNumberType.Restart);
            if (restart == W.LineNumberRestartValues.NewPage)
                pageSetup.LineNumbersRestartType = LineNumbersRestartType.NewPage;
            else if (restart == W.LineNumberRestartValues.NewSection)
                pageSetup.LineNumbersRestartType = LineNumbersRestartType.NewSection;
            else
                pageSetup.LineNumbersRestartType = LineNumbersRestartType.Continuous;

            if (lineNumberType.Start != null && lineNumberType.Start.HasValue)
                pageSetup.LineNumbersStartingNumber = lineNumberType.Start.Value;
        }

        W.PageSize pageSize = sectionProperties.GetFirstChild<W.PageSize>();
        if (pageSize != null)
        {
            var orient = ValueOf(pageSize.Orient);
            if (orient.HasValue)
                pageSetup.Orientation = orient.Value == W.PageOrientationValues.Portrait ? Orientation.Portrait : Orientation.Landscape;

            // Width and height are applied only as a pair.
            if (pageSize.Width != null && pageSize.Width.HasValue && pageSize.Height != null && pageSize.Height.HasValue)
                pageSetup.PageSize = new PageSize(Length.FromTwips(pageSize.Width.Value), Length.FromTwips(pageSize.Height.Value));
        }

        W.PageMargin pageMargin = sectionProperties.GetFirstChild<W.PageMargin>();
        if (pageMargin != null)
        {
            if (pageMargin.Left != null && pageMargin.Left.HasValue)
                pageSetup.PageMargins.Left = Length.FromTwips(pageMargin.Left.Value);
            if (pageMargin.Right != null && pageMargin.Right.HasValue)
                pageSetup.PageMargins.Right = Length.FromTwips(pageMargin.Right.Value);
            if (pageMargin.Top != null && pageMargin.Top.HasValue)
                pageSetup.PageMargins.Top = Length.FromTwips(pageMargin.Top.Value);
            if (pageMargin.Bottom != null && pageMargin.Bottom.HasValue)
                pageSetup.PageMargins.Bottom = Length.FromTwips(pageMargin.Bottom.Value);
            if (pageMargin.Header != null && pageMargin.Header.HasValue)
                pageSetup.PageMargins.Header = Length.FromTwips(pageMargin.Header.Value);
            if (pageMargin.Footer != null && pageMargin.Footer.HasValue)
                pageSetup.PageMargins.Footer = Length.FromTwips(pageMargin.Footer.Value);
            if (pageMargin.Gutter != null && pageMargin.Gutter.HasValue)
                pageSetup.PageMargins.Gutter = Length.FromTwips(pageMargin.Gutter.Value);
        }

        W.PageBorders pageBorders = sectionProperties.GetFirstChild<W.PageBorders>();
        if (pageBorders != null)
            pageSetup.PageBorders = ConvertPageBorders(pageBorders);

        W.PageNumberType pageNumberType = sectionProperties.GetFirstChild<W.PageNumberType>();
        if (pageNumberType != null)
        {
            if (pageNumberType.Start != null && pageNumberType.Start.HasValue)
                pageSetup.PageNumbersStartingNumber = pageNumberType.Start.Value;

            // No format, or one not listed here, means decimal numbering.
            switch (ValueOf(pageNumberType.Format))
            {
                case var switchValue1 when switchValue1 == W.NumberFormatValues.Bullet: pageSetup.PageNumbersStyle = NumberStyle.Bullet; break;
                case var switchValue2 when switchValue2 == W.NumberFormatValues.LowerLetter: pageSetup.PageNumbersStyle = NumberStyle.LowerLetter; break;
                case var switchValue3 when switchValue3 == W.NumberFormatValues.LowerRoman: pageSetup.PageNumbersStyle = NumberStyle.LowerRoman; break;
                case var switchValue4 when switchValue4 == W.NumberFormatValues.UpperLetter: pageSetup.PageNumbersStyle = NumberStyle.UpperLetter; break;
                case var switchValue5 when switchValue5 == W.NumberFormatValues.UpperRoman: pageSetup.PageNumbersStyle = NumberStyle.UpperRoman; break;
                case var switchValue6 when switchValue6 == W.NumberFormatValues.None: pageSetup.PageNumbersStyle = NumberStyle.None; break;
                default: pageSetup.PageNumbersStyle = NumberStyle.Decimal; break;
            }
        }

        W.SectionType sectionType = sectionProperties.GetFirstChild<W.SectionType>();
        if (sectionType != null && sectionType.Val != null && sectionType.Val.HasValue)
        {
            // Next-column breaks and unlisted values start a new page.
            switch (sectionType.Val.Value)
            {
                case var _ when sectionType.Val.Value == W.SectionMarkValues.Continuous: section.Start = SectionStart.Continuous; break;
                case var _ when sectionType.Val.Value == W.SectionMarkValues.EvenPage: section.Start = SectionStart.EvenPage; break;
                case var _ when sectionType.Val.Value == W.SectionMarkValues.OddPage: section.Start = SectionStart.OddPage; break;
                default: section.Start = SectionStart.NewPage; break;
            }
        }

        W.Columns columns = sectionProperties.GetFirstChild<W.Columns>();
        if (columns != null)
        {
            pageSetup.TextColumnsLineBetween = columns.Separator != null && columns.Separator.HasValue && columns.Separator.Value;
            // A missing equal-width attribute means the columns are evenly spaced.
            pageSetup.TextColumnsEvenlySpaced = columns.EqualWidth == null || !columns.EqualWidth.HasValue || columns.EqualWidth.Value;

            var wColumns = columns.Elements<W.Column>().ToArray();
            if (wColumns.Length == 0 && pageSetup.TextColumnsEvenlySpaced && columns.ColumnCount != null && columns.ColumnCount.HasValue)
            {
                double space;
                if (columns.Space != null && columns.Space.HasValue && TryParseDouble(columns.Space.Value, out space))
                    pageSetup.TextColumnsSpaceAfter = Length.FromTwips(space);
                pageSetup.SetupIdenticalTextColumns(columns.ColumnCount.Value, pageSetup.TextColumnsSpaceAfter);
            }
            else
            {
                foreach (W.Column wColumn in wColumns)
                {
                    TextColumn column = new TextColumn();
                    pageSetup.TextColumns.Add(column);

                    double space;
                    if (wColumn.Space != null && wColumn.Space.HasValue && TryParseDouble(wColumn.Space.Value, out space))
                        column.SpaceAfter = Length.FromTwips(space);

                    double width;
                    if (wColumn.Width != null && wColumn.Width.HasValue && TryParseDouble(wColumn.Width.Value, out width))
                        column.Width = Length.FromTwips(width);
                }

                if (pageSetup.TextColumnsEvenlySpaced)
                    pageSetup.RecalculateTextColumnWidths();
            }
        }

        // A title-page element without a value counts as on; a section without one is "not
        // different".
        W.TitlePage titlePage = sectionProperties.GetFirstChild<W.TitlePage>();
        section.FirstPageHeaderFooterDiffers = titlePage != null && (titlePage.Val == null || !titlePage.Val.HasValue || titlePage.Val.Value);

        foreach (W.HeaderFooterReferenceType reference in sectionProperties.Elements<W.HeaderFooterReferenceType>().ToList())
        {
            bool isHeader = reference is W.HeaderReference;

            // A missing or unrecognised reference type means the default header or footer.
            HeaderFooterType type;
            switch (ValueOf(reference.Type))
            {
                case var switchValue7 when switchValue7 == W.HeaderFooterValues.Even:
                    type = isHeader ? HeaderFooterType.HeaderEvenPages : HeaderFooterType.FooterEvenPages;
                    break;
                case var switchValue8 when switchValue8 == W.HeaderFooterValues.First:
                    type = isHeader ? HeaderFooterType.HeaderFirstPage : HeaderFooterType.FooterFirstPage;
                    break;
                default:
                    type = isHeader ? HeaderFooterType.HeaderDefault : HeaderFooterType.FooterDefault;
                    break;
            }

            if (reference.Id == null || !reference.Id.HasValue)
                continue;

            // An id that names a part of the other kind is skipped.
            OpenXmlPart part = isHeader
                ? (OpenXmlPart)(MainPart.GetPartById(reference.Id.Value) as HeaderPart)
                : MainPart.GetPartById(reference.Id.Value) as FooterPart;
            if (part == null)
                continue;

            var headerFooter = new HeaderFooter();
            // A later reference of the same type replaces an earlier one.
            section.HeadersFooters[type] = headerFooter;
            new BodyConverter(this, part, headerFooter.Elements).ProcessContent(null);
        }
    }
}
