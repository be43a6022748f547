/*
 * Builds the Open XML section properties element (sectPr) for one model section from its page
 * setup and section-level settings. It covers line numbering, page borders, margins, page
 * numbering, page size, start type, columns, paper source and the title-page flag. For each header
 * or footer it adds a new package part and a reference, and it runs a nested BodyWriter, so
 * building a section's properties also writes that section's header and footer content. The
 * children are appended as they are built and reordered through SchemaOrder.Sort at the end.
 * GetBrushColor turns a brush into a single color.
 */
using Cyledex.Documents.ObjectModel.Properties;
using System;
using System.Collections.Generic;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using ObjectModel = Cyledex.Documents.ObjectModel;

// ReSharper disable once CheckNamespace
// ReSharper disable PartialTypeWithSinglePart
internal sealed partial class DocumentConverter
{
    /// <summary>
    /// Most values come from section.PageSetup. Start type, paper source, the title-page flag and
    /// headers and footers come from the section itself. mainDocumentPart must already exist,
    /// because header and footer parts are added under it.
    /// </summary>
    private SectionProperties CreateSectionProperties(ObjectModel.Section section)
    {
        var secPr = section.PageSetup;
        DocumentFormat.OpenXml.Wordprocessing.SectionProperties sectionProps = new DocumentFormat.OpenXml.Wordprocessing.SectionProperties();
        DocumentFormat.OpenXml.Wordprocessing.LineNumberType lineNumType;
        DocumentFormat.OpenXml.Wordprocessing.PageBorders pageBorders;
        ObjectModel.Length length;
        DocumentFormat.OpenXml.Wordprocessing.PageNumberType pgNumType;
        DocumentFormat.OpenXml.Wordprocessing.PageMargin pageMargin;
        DocumentFormat.OpenXml.Wordprocessing.PaperSource paperSource;
        ObjectModel.HeaderFooterSet headerFooterSet;
        DocumentFormat.OpenXml.Wordprocessing.SectionType sectionType;
        DocumentFormat.OpenXml.Wordprocessing.Columns columns;
        int i;
        DocumentFormat.OpenXml.Wordprocessing.PageSize pageSize;

        // Line numbering is written only when the restart type is not None. The switch below sets
        // Restart only for Continuous and NewSection and leaves it unset for any other value.
        if (secPr.LineNumbersRestartType != ObjectModel.LineNumbersRestartType.None)
        {
            lineNumType = new DocumentFormat.OpenXml.Wordprocessing.LineNumberType();
            sectionProps.Append(lineNumType);
            lineNumType.CountBy = (short)secPr.LineNumbersCountBy;
            // Distance is the twips count as an invariant-culture string, so the output is the
            // same in every locale.
            lineNumType.Distance = secPr.LineNumbersDistanceFromText.ToTwips().ToString(System.Globalization.CultureInfo.InvariantCulture);
            switch (secPr.LineNumbersRestartType)
            {
                case ObjectModel.LineNumbersRestartType.Continuous:
                    lineNumType.Restart = DocumentFormat.OpenXml.Wordprocessing.LineNumberRestartValues.Continuous;
                    break;
                case ObjectModel.LineNumbersRestartType.NewSection:
                    lineNumType.Restart = DocumentFormat.OpenXml.Wordprocessing.LineNumberRestartValues.NewSection;
                    break;
            }

            lineNumType.Start = (short)secPr.LineNumbersStartingNumber;
        }

        // The pageBorders element is created only when the setup has a PageBorders value, and each
        // side is added only when its style is present and IsInitialized reports true.
        if (secPr.TryGetValue(ObjectModel.PageSetup.PageBordersProperty, out ObjectModel.PageBorders borders))
        {
            pageBorders = new DocumentFormat.OpenXml.Wordprocessing.PageBorders();
            sectionProps.AppendChild(pageBorders);
            if (borders.TryGetValue(ObjectModel.PageBorders.OffsetsRelativeProperty, out ObjectModel.PageBordersRelativePositioning offsetsRelative))
            {
                // Offsets relative to Page are written as OffsetFrom=Page, and any other
                // positioning leaves OffsetFrom unset, which is the text-relative default.
                if (offsetsRelative == ObjectModel.PageBordersRelativePositioning.Page)
                {
                    pageBorders.OffsetFrom = DocumentFormat.OpenXml.Wordprocessing.PageBorderOffsetValues.Page;
                }
            }

            // Only FirstPageOnly and AllPagesExteptFirstPage set Display; any other value leaves
            // the attribute off.
            if (borders.TryGetValue(ObjectModel.PageBorders.ApplyToProperty, out ObjectModel.PageBordersApplyTo applyTo))
            {
                switch (applyTo)
                {
                    case ObjectModel.PageBordersApplyTo.FirstPageOnly:
                        pageBorders.Display = DocumentFormat.OpenXml.Wordprocessing.PageBorderDisplayValues.FirstPage;
                        break;
                    case ObjectModel.PageBordersApplyTo.AllPagesExteptFirstPage:
                        pageBorders.Display = DocumentFormat.OpenXml.Wordprocessing.PageBorderDisplayValues.NotFirstPage;
                        break;
                }
            }

            if (borders.TryGetValue(ObjectModel.PageBorders.LeftBorderStyleProperty, out ObjectModel.Border leftBr) && leftBr.IsInitialized())
            {
                pageBorders.LeftBorder = new DocumentFormat.OpenXml.Wordprocessing.LeftBorder();
                // A side whose space-from-text is missing is written with Length.Zero. The shared
                // length variable is reassigned for each side, so no value carries over from the
                // side before.
                if (!borders.TryGetValue(ObjectModel.PageBorders.LeftBorderSpaceFromTextProperty, out length))
                {
                    length = ObjectModel.Length.Zero;
                }

                ApplyBorder(leftBr, length,
                    pageBorders.LeftBorder);
            }

            if (borders.TryGetValue(ObjectModel.PageBorders.TopBorderStyleProperty, out ObjectModel.Border topBr) && topBr.IsInitialized())
            {
                pageBorders.TopBorder = new DocumentFormat.OpenXml.Wordprocessing.TopBorder();
                if (!borders.TryGetValue(ObjectModel.PageBorders.TopBorderSpaceFromTextProperty, out length))
                {
                    length = ObjectModel.Length.Zero;
                }

                ApplyBorder(topBr, length, pageBorders.TopBorder);
            }

            if (borders.TryGetValue(ObjectModel.PageBorders.RightBorderStyleProperty, out ObjectModel.Border rightBr) && rightBr.IsInitialized())
            {
                pageBorders.RightBorder = new DocumentFormat.OpenXml.Wordprocessing.RightBorder();
                if (!borders.TryGetValue(ObjectModel.PageBorders.RightBorderSpaceFromTextProperty, out length))
                {
                    length = ObjectModel.Length.Zero;
                }

                ApplyBorder(rightBr, length, pageBorders.RightBorder);
            }

            if (borders.TryGetValue(ObjectModel.PageBorders.BottomBorderStyleProperty, out ObjectModel.Border bottomBr) && bottomBr.IsInitialized())
            {
                pageBorders.BottomBorder = new DocumentFormat.OpenXml.Wordprocessing.BottomBorder();
                if (!borders.TryGetValue(ObjectModel.PageBorders.BottomBorderSpaceFromTextProperty, out length))
                {
                    length = ObjectModel.Length.Zero;
                }

                ApplyBorder(bottomBr, length,
                    pageBorders.BottomBorder);
            }
        }

        // Margins are always written, converted to twips. One inch is 1440 twips, so a 1 in left
        // margin becomes Left = 1440.
        pageMargin = new DocumentFormat.OpenXml.Wordprocessing.PageMargin();
        sectionProps.Append(pageMargin);
        pageMargin.Left = (uint)secPr.PageMargins.Left.ToTwips();
        pageMargin.Right = (uint)secPr.PageMargins.Right.ToTwips();
        // Top and Bottom are signed in the schema, while the other margins are unsigned, hence the
        // different casts.
        pageMargin.Top = (int)secPr.PageMargins.Top.ToTwips();
        pageMargin.Bottom = (int)secPr.PageMargins.Bottom.ToTwips();
        pageMargin.Header = (uint)secPr.PageMargins.Header.ToTwips();
        pageMargin.Footer = (uint)secPr.PageMargins.Footer.ToTwips();
        pageMargin.Gutter = (uint)secPr.PageMargins.Gutter.ToTwips();
        // The page number element is always added. Start is set only when a starting number is
        // given, so without one numbering continues from the previous section.
        pgNumType = new DocumentFormat.OpenXml.Wordprocessing.PageNumberType();
        sectionProps.Append(pgNumType);
        if (secPr.PageNumbersStartingNumber != null)
        {
            pgNumType.Start = (int)secPr.PageNumbersStartingNumber;
        }

        // DecimalZero is written as Decimal, and any style not listed also falls back to Decimal.
        switch (secPr.PageNumbersStyle)
        {
            case ObjectModel.NumberStyle.Decimal:
                pgNumType.Format = DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues.Decimal;
                break;
            case ObjectModel.NumberStyle.DecimalZero:
                pgNumType.Format = DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues.Decimal;
                break;
            case ObjectModel.NumberStyle.UpperRoman:
                pgNumType.Format = DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues.UpperRoman;
                break;
            case ObjectModel.NumberStyle.LowerRoman:
                pgNumType.Format = DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues.LowerRoman;
                break;
            case ObjectModel.NumberStyle.UpperLetter:
                pgNumType.Format = DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues.UpperLetter;
                break;
            case ObjectModel.NumberStyle.LowerLetter:
                pgNumType.Format = DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues.LowerLetter;
                break;
            case ObjectModel.NumberStyle.Bullet:
                pgNumType.Format = DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues.Bullet;
                break;
            case ObjectModel.NumberStyle.None:
                pgNumType.Format = DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues.None;
                break;
            default:
                pgNumType.Format = DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues.Decimal;
                break;
        }

        pageSize = new DocumentFormat.OpenXml.Wordprocessing.PageSize();
        sectionProps.Append(pageSize);
        // Orient is set only for landscape. Width and height are copied as given and are never
        // swapped here to match the orientation.
        if (secPr.Orientation == ObjectModel.Orientation.Landscape)
        {
            pageSize.Orient = DocumentFormat.OpenXml.Wordprocessing.PageOrientationValues.Landscape;
        }

        if (secPr.PageSize != null)
        {
            pageSize.Width = (uint)secPr.PageSize.Width.ToTwips();
            pageSize.Height = (uint)secPr.PageSize.Height.ToTwips();
        }

        sectionType = new DocumentFormat.OpenXml.Wordprocessing.SectionType();
        sectionProps.Append(sectionType);
        // Any start value not listed is written as NextPage, the same as NewPage.
        switch (section.Start)
        {
            case ObjectModel.SectionStart.NewPage:
                sectionType.Val = DocumentFormat.OpenXml.Wordprocessing.SectionMarkValues.NextPage;
                break;
            case ObjectModel.SectionStart.Continuous:
                sectionType.Val = DocumentFormat.OpenXml.Wordprocessing.SectionMarkValues.Continuous;
                break;
            case ObjectModel.SectionStart.EvenPage:
                sectionType.Val = DocumentFormat.OpenXml.Wordprocessing.SectionMarkValues.EvenPage;
                break;
            case ObjectModel.SectionStart.OddPage:
                sectionType.Val = DocumentFormat.OpenXml.Wordprocessing.SectionMarkValues.OddPage;
                break;
            default:
                sectionType.Val = DocumentFormat.OpenXml.Wordprocessing.SectionMarkValues.NextPage;
                break;
        }

        columns = new DocumentFormat.OpenXml.Wordprocessing.Columns();
        sectionProps.Append(columns);
        // EqualWidth is written only for more than one column. For a single column the flag is
        // left off.
        if (secPr.TextColumns.Count > 1)
        {
            columns.EqualWidth = secPr.TextColumnsEvenlySpaced;
        }

        if (secPr.TextColumnsLineBetween)
        {
            columns.Separator = true;
        }

        // With even spacing only one gap and a count are written. For example, 3 columns with a
        // 0.5 in gap give Space = "720" and ColumnCount = 3. A single column writes only Space.
        if (secPr.TextColumnsEvenlySpaced)
        {
            columns.Space = (secPr.TextColumnsSpaceAfter.ToTwips()).ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (secPr.TextColumns.Count > 1)
            {
                columns.ColumnCount = (short)secPr.TextColumns.Count;
            }
        }
        else if (secPr.TextColumns.Count > 1)
        {
            // With uneven spacing each column gets its own Column child with its own width and gap
            // in twips, taken in list order.
            for (i = 0; i < secPr.TextColumns.Count; i++)
            {
                DocumentFormat.OpenXml.Wordprocessing.Column curumn = new DocumentFormat.OpenXml.Wordprocessing.Column();
                columns.Append(curumn);
                curumn.Space = secPr.TextColumns[i].SpaceAfter.ToTwips().ToString(System.Globalization.CultureInfo.InvariantCulture);
                curumn.Width = secPr.TextColumns[i].Width.ToTwips().ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        if (section.TryGetValue(ObjectModel.Section.PaperSourceSettingsProperty, out ObjectModel.PaperSourceSettings settings))
        {
            // One PaperSource element is created on demand and shared by the First and Other
            // values.
            paperSource = null;

            // Only codes above 1 are written. With codes 0 or 1 for both pages, no PaperSource
            // element is added at all.
            if (settings.TryGetValue(ObjectModel.PaperSourceSettings.FirstPageProperty, out ObjectModel.PaperSource psFirst) &&
                psFirst.Code > 1)
            {
                if (paperSource == null)
                {
                    paperSource = new PaperSource();
                }

                paperSource.First = (ushort)psFirst.Code;
            }

            if (settings.TryGetValue(ObjectModel.PaperSourceSettings.OtherPageProperty, out ObjectModel.PaperSource psOther) &&
                psOther.Code > 1)
            {
                if (paperSource == null)
                {
                    paperSource = new PaperSource();
                }

                paperSource.Other = (ushort)psOther.Code;
            }

            if (paperSource != null)
            {
                sectionProps.AppendChild(paperSource);
            }
        }

        // TitlePage is added only when the property exists and is true; false and missing give the
        // same output.
        if (section.TryGetValue(ObjectModel.Section.FirstPageHeaderFooterDiffersProperty, out bool dfp) && dfp)
        {
            sectionProps.Append(new DocumentFormat.OpenXml.Wordprocessing.TitlePage() { Val = true });
        }

        if (section.TryGetValue(ObjectModel.Section.HeadersFootersProperty, out headerFooterSet) && headerFooterSet != null)
        {
            headerFooterSet.TryGetValue(ObjectModel.HeaderFooterSet.HeaderDefaultKey, out ObjectModel.HeaderFooter runOfHeaderFooter);

            // Each entry gets its own new part and a reference whose relationship id comes from
            // the main document part. The part's root element is set before BodyWriter writes
            // into it.
            foreach (KeyValuePair<ObjectModel.HeaderFooterType, ObjectModel.HeaderFooter> pair in headerFooterSet)
            {
                DocumentFormat.OpenXml.Wordprocessing.HeaderFooterValues type;
                ObjectModel.HeaderFooter hf = pair.Value;

                ObjectModel.HeaderFooterType hfType = pair.Key;
                bool isHeader;
                // Each of the six model types maps to a header-or-footer flag plus the schema's
                // Default, First or Even value. Any other value throws with the type and value in
                // the message.
                switch (hfType)
                {
                    case ObjectModel.HeaderFooterType.HeaderDefault:
                        isHeader = true;
                        type = DocumentFormat.OpenXml.Wordprocessing.HeaderFooterValues.Default;
                        break;
                    case ObjectModel.HeaderFooterType.HeaderFirstPage:
                        isHeader = true;
                        type = DocumentFormat.OpenXml.Wordprocessing.HeaderFooterValues.First;
                        break;
                    case ObjectModel.HeaderFooterType.HeaderEvenPages:
                        isHeader = true;
                        type = DocumentFormat.OpenXml.Wordprocessing.HeaderFooterValues.Even;
                        break;

                    case ObjectModel.HeaderFooterType.FooterDefault:
                        isHeader = false;
                        type = DocumentFormat.OpenXml.Wordprocessing.HeaderFooterValues.Default;
                        break;
                    case ObjectModel.HeaderFooterType.FooterFirstPage:
                        isHeader = false;
                        type = DocumentFormat.OpenXml.Wordprocessing.HeaderFooterValues.First;
                        break;
                    case ObjectModel.HeaderFooterType.FooterEvenPages:
                        isHeader = false;
                        type = DocumentFormat.OpenXml.Wordprocessing.HeaderFooterValues.Even;
                        break;
                    default:
                        throw new Exception(string.Format(Cyledex.Documents.ObjectModel.Properties.Strings.Writers.UnexpectedEnumValue, typeof(ObjectModel.HeaderFooterType), hfType));
                }

                OpenXmlPart part;
                DocumentFormat.OpenXml.OpenXmlPartRootElement root;
                string rId;

                // The relationship id is taken from mainDocumentPart because the reference in
                // sectPr is resolved against the main document part.
                if (isHeader)
                {
                    HeaderPart headerPart = mainDocumentPart.AddNewPart<HeaderPart>();
                    part = headerPart;
                    rId = mainDocumentPart.GetIdOfPart(headerPart);
                    root = headerPart.Header = new DocumentFormat.OpenXml.Wordprocessing.Header();
                }
                else
                {
                    FooterPart footerPart = mainDocumentPart.AddNewPart<FooterPart>();
                    part = footerPart;
                    rId = mainDocumentPart.GetIdOfPart(footerPart);
                    root = footerPart.Footer = new DocumentFormat.OpenXml.Wordprocessing.Footer();
                }

                if (isHeader)
                {
                    sectionProps.Append(new DocumentFormat.OpenXml.Wordprocessing.HeaderReference() { Id = rId, Type = type });
                }
                else
                {
                    sectionProps.Append(new DocumentFormat.OpenXml.Wordprocessing.FooterReference() { Id = rId, Type = type });
                }

                // The nested writer gets this converter and the fresh root, so the header or
                // footer story is written straight into its own part.
                new BodyWriter(this, hf, part, root).Write();
            }
        }
        // Borders, paper source, the title page and the header and footer references are appended
        // out of schema sequence, so the children are reordered here before the element is
        // returned.
        SchemaOrder.Sort(sectionProps, SchemaOrder.SectionProperties);
        return sectionProps;
    }

    /// <summary>
    /// A solid brush yields its color and a linear gradient yields the color of its first stop. Any
    /// other brush type throws with the type in the message.
    /// </summary>
    private static ObjectModel.Color GetBrushColor(ObjectModel.Brush brush)
    {
        switch (brush)
        {
            case ObjectModel.SolidColorBrush solid:
                return solid.Color;
            case ObjectModel.LinearGradientBrush gradient:
                // A gradient with no stops fails here with an index exception.
                return gradient.GradientStops[0].Color;
            default:
               throw new Exception(string.Format(Cyledex.Documents.ObjectModel.Properties.Strings.Writers.BrushTypeNotSupported, brush.GetType()));
        }
    }
}
