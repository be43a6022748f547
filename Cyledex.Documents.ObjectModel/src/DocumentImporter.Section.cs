// Moved out of DocumentConverter.DeferredFormatting.cs (the older reader in Cyledex.Documents.ObjectModel, not in the build) into the built reader
// DocumentImporter: the reader of section properties (w:sectPr) that BodyConverter calls as owner.ParseSection.
using System.Linq;
using Cyledex.Documents.ObjectModel;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using PageSize = Cyledex.Documents.ObjectModel.PageSize;
using HeaderFooterType = Cyledex.Documents.ObjectModel.HeaderFooterType;

internal sealed partial class DocumentImporter
{
    /// <summary>
    /// Parses <see cref="SectionProperties"/> and applies the parsed formatting to a new section.
    /// </summary>
    /// <param name="pgSec">Section to format.</param>
    /// <param name="sectionProperties">A <see cref="SectionProperties"/> element containing formatting settings.</param>
    private void ParseSection(Section pgSec, SectionProperties sectionProperties)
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
            if (lineNumberType.Distance != null && lineNumberType.Distance.HasValue && TryParseDouble(lineNumberType.Distance.Value, out value))
            {
                pageSetup.LineNumbersDistanceFromText = Length.FromTwips(value);
            }

            // A line-numbering element without a restart attribute is treated as continuous
            // numbering rather than left unchanged.
            var restart = lineNumberType.Restart?.Value;
            if (restart.HasValue)
            {
                switch (restart.Value)
                {
                    case var _ when restart.Value == LineNumberRestartValues.NewPage:
                        pageSetup.LineNumbersRestartType = LineNumbersRestartType.NewPage;
                        break;
                    case var _ when restart.Value == LineNumberRestartValues.NewSection:
                        pageSetup.LineNumbersRestartType = LineNumbersRestartType.NewSection;
                        break;
                    case var _ when restart.Value == LineNumberRestartValues.Continuous:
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
            var orient = pageSize.Orient?.Value;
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

        DocumentFormat.OpenXml.Wordprocessing.PageBorders pageBorders = sectionProperties.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.PageBorders>();
        if (pageBorders != null)
            pageSetup.PageBorders = ConvertPageBorders(pageBorders);

        PageNumberType pageNumberType = sectionProperties.GetFirstChild<PageNumberType>();
        if (pageNumberType != null)
        {
            if (pageNumberType.Start != null && pageNumberType.Start.HasValue)
            {
                pageSetup.PageNumbersStartingNumber = pageNumberType.Start.Value;
            }

            // A page numbering element with no format, or with a format not listed here, falls
            // back to decimal numbering.
            var format = pageNumberType.Format?.Value;

            if (format.HasValue)
            {
                switch (format.Value)
                {
                    case var _ when format.Value == NumberFormatValues.Bullet:
                        pageSetup.PageNumbersStyle = NumberStyle.Bullet;
                        break;
                    case var _ when format.Value == NumberFormatValues.Decimal:
                        pageSetup.PageNumbersStyle = NumberStyle.Decimal;
                        break;
                    case var _ when format.Value == NumberFormatValues.LowerLetter:
                        pageSetup.PageNumbersStyle = NumberStyle.LowerLetter;
                        break;
                    case var _ when format.Value == NumberFormatValues.LowerRoman:
                        pageSetup.PageNumbersStyle = NumberStyle.LowerRoman;
                        break;
                    case var _ when format.Value == NumberFormatValues.UpperLetter:
                        pageSetup.PageNumbersStyle = NumberStyle.UpperLetter;
                        break;
                    case var _ when format.Value == NumberFormatValues.UpperRoman:
                        pageSetup.PageNumbersStyle = NumberStyle.UpperRoman;
                        break;
                    case var _ when format.Value == NumberFormatValues.None:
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
                    case var _ when sectionType.Val.Value == SectionMarkValues.Continuous:
                        pgSec.Start = SectionStart.Continuous;
                        break;
                    case var _ when sectionType.Val.Value == SectionMarkValues.EvenPage:
                        pgSec.Start = SectionStart.EvenPage;
                        break;
                    case var _ when sectionType.Val.Value == SectionMarkValues.NextColumn:
                    case var _ when sectionType.Val.Value == SectionMarkValues.NextPage:
                        pgSec.Start = SectionStart.NewPage;
                        break;
                    case var _ when sectionType.Val.Value == SectionMarkValues.OddPage:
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
            pageSetup.TextColumnsLineBetween = columns.Separator?.Value == true;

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
                if (columns.Space != null && columns.Space.HasValue && TryParseDouble(columns.Space.Value, out space))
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
                    if (wColumn.Space != null && wColumn.Space.HasValue && TryParseDouble(wColumn.Space.Value, out space))
                    {
                        column.SpaceAfter = Length.FromTwips(space);
                    }

                    double width;
                    if (wColumn.Width != null && wColumn.Width.HasValue && TryParseDouble(wColumn.Width.Value, out width))
                    {
                        column.Width = Length.FromTwips(width);
                    }
                }

                // With even spacing, the widths just read may be recalculated by the page setup.
                if (pageSetup.TextColumnsEvenlySpaced)
                {
                    pageSetup.RecalculateTextColumnWidths();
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
        pgSec.FirstPageHeaderFooterDiffers = firstPageHFDiffers;

        var hfReferences = sectionProperties.Elements<HeaderFooterReferenceType>().ToList();
        foreach (HeaderFooterReferenceType hfReference in hfReferences)
        {
            var isHeader = hfReference is HeaderReference;

            // A missing or unrecognised reference type maps to the primary header or footer.
            HeaderFooterType? type;
            var eType = hfReference.Type?.Value;
            if (eType.HasValue)
            {
                switch (eType.Value)
                {
                    case var _ when eType.Value == HeaderFooterValues.Default:
                        type = isHeader ? HeaderFooterType.HeaderDefault : HeaderFooterType.FooterDefault;
                        break;
                    case var _ when eType.Value == HeaderFooterValues.Even:
                        type = isHeader ? HeaderFooterType.HeaderEvenPages : HeaderFooterType.FooterEvenPages;
                        break;
                    case var _ when eType.Value == HeaderFooterValues.First:
                        type = isHeader ? HeaderFooterType.HeaderFirstPage : HeaderFooterType.FooterFirstPage;
                        break;
                    default:
                        type = isHeader ? HeaderFooterType.HeaderDefault : HeaderFooterType.FooterDefault;
                        break;
                }
            }
            else
            {
                type = isHeader ? HeaderFooterType.HeaderDefault : HeaderFooterType.FooterDefault;
            }

            if (hfReference.Id != null && hfReference.Id.HasValue)
            {
                string id = hfReference.Id.Value;

                OpenXmlPart part;
                if (isHeader)
                {
                    // A relationship id that resolves to a part of the other kind gives null, and
                    // that reference is then skipped.
                    part = MainPart.GetPartById(id) as HeaderPart;
                }
                else
                {
                    part = MainPart.GetPartById(id) as FooterPart;
                }

                if (part != null)
                {
                    var hf = new HeaderFooter();
                    // A later reference of the same type replaces an earlier one in the map.
                    pgSec.HeadersFooters[type.Value] = hf;

                    // The header or footer content is converted into the new element list after it
                    // has been registered on the section.
                    var subParser = new BodyConverter(this, part, hf.Elements);
                    subParser.ProcessContent(null);
                }
            }
        }
    }
}
