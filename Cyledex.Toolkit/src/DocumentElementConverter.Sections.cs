/*
 * Builds the WordprocessingML section properties for one document section from its page setup:
 * line numbering, page borders, margins, page numbering, page size and orientation, section break
 * type, text columns, paper trays, the title-page flag and header and footer references. Lengths
 * pass through ToTwips() and a Convert call before they reach an attribute. Each header or footer
 * becomes a new part in mainPart, and an AnchorBuilder writes its content there. When an
 * AnchorBuilder's story is the body, it calls back into CreateSectionProperties for the last
 * section, so the two call each other. GetBrushColor reduces a brush to one color.
 */
using System;
using System.Collections.Generic;

sealed partial class DocumentElementConverter
{
    /// <summary>
    /// Every call creates a fresh SectionProperties element and, for each header or footer entry,
    /// adds a new part to mainPart. Calling it twice for the same section therefore adds that
    /// section's header and footer parts twice.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.SectionProperties CreateSectionProperties(Cyledex.Toolkit.Documents.Section section)
    {
        Cyledex.Toolkit.Documents.PageSetup pageSetup = section.PageSetup;
        DocumentFormat.OpenXml.Wordprocessing.SectionProperties sectionProperties = new DocumentFormat.OpenXml.Wordprocessing.SectionProperties();
        // Line numbering is written only when a restart mode other than None is set. With None, no
        // LineNumberType child is added.
        if (pageSetup.LineNumbersRestartType != Cyledex.Toolkit.Documents.LineNumbersRestartType.None)
        {
            DocumentFormat.OpenXml.Wordprocessing.LineNumberType lineNumberType = new DocumentFormat.OpenXml.Wordprocessing.LineNumberType();
            // The element is appended before its attributes are set. This still works because the
            // object in the tree is the same one that is changed below.
            sectionProperties.Append(new DocumentFormat.OpenXml.OpenXmlElement[] { lineNumberType });
            // Convert.ToInt16 throws OverflowException for counts above 32767, and so does the
            // Start conversion below.
            lineNumberType.CountBy = Convert.ToInt16(pageSetup.LineNumbersCountBy);
            // ToTwips() gives the length as a number that is rounded to an integer and written as an
            // invariant-culture string, so the decimal separator does not follow the current
            // locale.
            lineNumberType.Distance = Convert.ToInt32(pageSetup.LineNumbersDistanceFromText.ToTwips()).ToString(System.Globalization.CultureInfo.InvariantCulture);
            Cyledex.Toolkit.Documents.LineNumbersRestartType restartType = pageSetup.LineNumbersRestartType;
            // Only Continuous and NewSection are mapped. Any other non-None restart type leaves
            // Restart unset, so that attribute is omitted.
            if (restartType == Cyledex.Toolkit.Documents.LineNumbersRestartType.Continuous)
            {
                lineNumberType.Restart = DocumentFormat.OpenXml.Wordprocessing.LineNumberRestartValues.Continuous;
            }
            else if (restartType == Cyledex.Toolkit.Documents.LineNumbersRestartType.NewSection)
            {
                lineNumberType.Restart = DocumentFormat.OpenXml.Wordprocessing.LineNumberRestartValues.NewSection;
            }
            lineNumberType.Start = Convert.ToInt16(pageSetup.LineNumbersStartingNumber);
        }

        // The PageBorders child is added only when the page setup stores a PageBorders value. If
        // one is stored but has no visible side, an empty PageBorders element is still added.
        if (section.PageSetup.TryGetValue3<Cyledex.Toolkit.Documents.PageBorders>(Cyledex.Toolkit.Documents.PageSetup.PageBordersProperty, out Cyledex.Toolkit.Documents.PageBorders borderSettings))
        {
            DocumentFormat.OpenXml.Wordprocessing.PageBorders pageBorders = new DocumentFormat.OpenXml.Wordprocessing.PageBorders();
            sectionProperties.AppendChild(pageBorders);
            // OffsetFrom is set only when the positioning is stored and equals Page. In every
            // other case the attribute is omitted.
            if (borderSettings.TryGetValue3<Cyledex.Toolkit.Documents.PageBordersRelativePositioning>(Cyledex.Toolkit.Documents.PageBorders.RelativePositioningProperty, out Cyledex.Toolkit.Documents.PageBordersRelativePositioning relativePositioning) && relativePositioning == Cyledex.Toolkit.Documents.PageBordersRelativePositioning.Page)
            {
                pageBorders.OffsetFrom = DocumentFormat.OpenXml.Wordprocessing.PageBorderOffsetValues.Page;
            }
            if (borderSettings.TryGetValue3<Cyledex.Toolkit.Documents.PageBordersApplyTo>(Cyledex.Toolkit.Documents.PageBorders.ApplyToProperty, out Cyledex.Toolkit.Documents.PageBordersApplyTo applyTo))
            {
                // Only two apply-to values set Display. Any other value, or none stored, leaves
                // the attribute out.
                switch (applyTo)
                {
                    case Cyledex.Toolkit.Documents.PageBordersApplyTo.FirstPageOnly:
                        pageBorders.Display = DocumentFormat.OpenXml.Wordprocessing.PageBorderDisplayValues.FirstPage;
                        break;
                    case Cyledex.Toolkit.Documents.PageBordersApplyTo.AllPagesExteptFirstPage:
                        pageBorders.Display = DocumentFormat.OpenXml.Wordprocessing.PageBorderDisplayValues.NotFirstPage;
                        break;
                }
            }
            // A side is written only when its border is stored and IsVisible() returns true. If the
            // spacing for that side is missing, it falls back to zero.
            if (borderSettings.TryGetValue3<Cyledex.Toolkit.Documents.Border>(Cyledex.Toolkit.Documents.PageBorders.LeftProperty, out Cyledex.Toolkit.Documents.Border leftBorder) && leftBorder.IsVisible())
            {
                pageBorders.LeftBorder = new DocumentFormat.OpenXml.Wordprocessing.LeftBorder();
                if (!borderSettings.TryGetValue3<Cyledex.Toolkit.Documents.Length>(Cyledex.Toolkit.Documents.PageBorders.LeftDistanceProperty, out Cyledex.Toolkit.Documents.Length leftSpacing))
                {
                    leftSpacing = Cyledex.Toolkit.Documents.Length.Zero;
                }

                // The toolkit border, its spacing and the new side element go to ApplyBorder,
                // which fills in that element. The other three sides below follow the same pattern
                // with their own properties.
                ApplyBorder(leftBorder, leftSpacing, pageBorders.LeftBorder);
            }
            if (borderSettings.TryGetValue3<Cyledex.Toolkit.Documents.Border>(Cyledex.Toolkit.Documents.PageBorders.TopProperty, out Cyledex.Toolkit.Documents.Border topBorder) && topBorder.IsVisible())
            {
                pageBorders.TopBorder = new DocumentFormat.OpenXml.Wordprocessing.TopBorder();
                if (!borderSettings.TryGetValue3<Cyledex.Toolkit.Documents.Length>(Cyledex.Toolkit.Documents.PageBorders.TopDistanceProperty, out Cyledex.Toolkit.Documents.Length topSpacing))
                {
                    topSpacing = Cyledex.Toolkit.Documents.Length.Zero;
                }

                ApplyBorder(topBorder, topSpacing, pageBorders.TopBorder);
            }
            if (borderSettings.TryGetValue3<Cyledex.Toolkit.Documents.Border>(Cyledex.Toolkit.Documents.PageBorders.RightProperty, out Cyledex.Toolkit.Documents.Border rightBorder) && rightBorder.IsVisible())
            {
                pageBorders.RightBorder = new DocumentFormat.OpenXml.Wordprocessing.RightBorder();
                if (!borderSettings.TryGetValue3<Cyledex.Toolkit.Documents.Length>(Cyledex.Toolkit.Documents.PageBorders.RightDistanceProperty, out Cyledex.Toolkit.Documents.Length rightSpacing))
                {
                    rightSpacing = Cyledex.Toolkit.Documents.Length.Zero;
                }

                ApplyBorder(rightBorder, rightSpacing, pageBorders.RightBorder);
            }
            if (borderSettings.TryGetValue3<Cyledex.Toolkit.Documents.Border>(Cyledex.Toolkit.Documents.PageBorders.BottomProperty, out Cyledex.Toolkit.Documents.Border bottomBorder) && bottomBorder.IsVisible())
            {
                pageBorders.BottomBorder = new DocumentFormat.OpenXml.Wordprocessing.BottomBorder();
                if (!borderSettings.TryGetValue3<Cyledex.Toolkit.Documents.Length>(Cyledex.Toolkit.Documents.PageBorders.BottomDistanceProperty, out Cyledex.Toolkit.Documents.Length bottomSpacing))
                {
                    bottomSpacing = Cyledex.Toolkit.Documents.Length.Zero;
                }

                ApplyBorder(bottomBorder, bottomSpacing, pageBorders.BottomBorder);
            }
        }
        // Margins are always written, even when no other page setting is present.
        DocumentFormat.OpenXml.Wordprocessing.PageMargin pageMargin = new DocumentFormat.OpenXml.Wordprocessing.PageMargin();
        sectionProperties.Append(new DocumentFormat.OpenXml.OpenXmlElement[] { pageMargin });
        // Left, Right, Header, Footer and Gutter use Convert.ToUInt32, which throws
        // OverflowException on a negative twip value. Top and Bottom use Int32 and accept
        // negatives. As an example, a left margin of 1 inch becomes 1440.
        pageMargin.Left = Convert.ToUInt32(pageSetup.PageMargins.Left.ToTwips());
        pageMargin.Right = Convert.ToUInt32(pageSetup.PageMargins.Right.ToTwips());
        pageMargin.Top = Convert.ToInt32(pageSetup.PageMargins.Top.ToTwips());
        pageMargin.Bottom = Convert.ToInt32(pageSetup.PageMargins.Bottom.ToTwips());
        pageMargin.Header = Convert.ToUInt32(pageSetup.PageMargins.Header.ToTwips());
        pageMargin.Footer = Convert.ToUInt32(pageSetup.PageMargins.Footer.ToTwips());
        pageMargin.Gutter = Convert.ToUInt32(pageSetup.PageMargins.Gutter.ToTwips());
        // PageNumberType is always appended. Start is set only when a starting number is given,
        // while Format is always set.
        DocumentFormat.OpenXml.Wordprocessing.PageNumberType pageNumberType = new DocumentFormat.OpenXml.Wordprocessing.PageNumberType();
        sectionProperties.Append(new DocumentFormat.OpenXml.OpenXmlElement[] { pageNumberType });
        int? startingNumber = pageSetup.PageNumbersStartingNumber;
        if (startingNumber != null)
        {
            pageNumberType.Start = Convert.ToInt32(pageSetup.PageNumbersStartingNumber.Value);
        }
        Cyledex.Toolkit.Documents.NumberStyle numberStyle = pageSetup.PageNumbersStyle;
        // Styles without a matching case fall back to Decimal, the same result as an explicit
        // Decimal.
        switch (numberStyle)
        {
            case Cyledex.Toolkit.Documents.NumberStyle.Decimal:
                pageNumberType.Format = DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues.Decimal;
                break;
            case Cyledex.Toolkit.Documents.NumberStyle.UpperRoman:
                pageNumberType.Format = DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues.UpperRoman;
                break;
            case Cyledex.Toolkit.Documents.NumberStyle.LowerRoman:
                pageNumberType.Format = DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues.LowerRoman;
                break;
            case Cyledex.Toolkit.Documents.NumberStyle.UpperLetter:
                pageNumberType.Format = DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues.UpperLetter;
                break;
            case Cyledex.Toolkit.Documents.NumberStyle.LowerLetter:
                pageNumberType.Format = DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues.LowerLetter;
                break;
            case Cyledex.Toolkit.Documents.NumberStyle.Bullet:
                pageNumberType.Format = DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues.Bullet;
                break;
            case Cyledex.Toolkit.Documents.NumberStyle.None:
                pageNumberType.Format = DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues.None;
                break;
            default:
                pageNumberType.Format = DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues.Decimal;
                break;
        }

        DocumentFormat.OpenXml.Wordprocessing.PageSize pageSize = new DocumentFormat.OpenXml.Wordprocessing.PageSize();
        sectionProperties.Append(new DocumentFormat.OpenXml.OpenXmlElement[] { pageSize });
        // Orient is set only for landscape. For portrait the attribute is omitted.
        if (pageSetup.Orientation == Cyledex.Toolkit.Documents.Orientation.Landscape)
        {
            pageSize.Orient = DocumentFormat.OpenXml.Wordprocessing.PageOrientationValues.Landscape;
        }

        // Width and height are copied as stored and are not swapped by orientation. A landscape
        // page must already hold the larger value as its width.
        DocumentFormat.OpenXml.Wordprocessing.PageSize widthTarget = pageSize;
        Cyledex.Toolkit.Documents.PageSize widthSource = pageSetup.PageSize;
        widthTarget.Width = Convert.ToUInt32(widthSource.Width.ToTwips());
        DocumentFormat.OpenXml.Wordprocessing.PageSize heightTarget = pageSize;
        Cyledex.Toolkit.Documents.PageSize heightSource = pageSetup.PageSize;
        heightTarget.Height = Convert.ToUInt32(heightSource.Height.ToTwips());
        DocumentFormat.OpenXml.Wordprocessing.SectionType sectionType = new DocumentFormat.OpenXml.Wordprocessing.SectionType();
        sectionProperties.Append(new DocumentFormat.OpenXml.OpenXmlElement[] { sectionType });
        // Unmapped start values fall back to NextPage, the same result as NewPage.
        switch (section.Start)
        {
            case Cyledex.Toolkit.Documents.SectionStart.NewPage:
                sectionType.Val = DocumentFormat.OpenXml.Wordprocessing.SectionMarkValues.NextPage;
                break;
            case Cyledex.Toolkit.Documents.SectionStart.Continuous:
                sectionType.Val = DocumentFormat.OpenXml.Wordprocessing.SectionMarkValues.Continuous;
                break;
            case Cyledex.Toolkit.Documents.SectionStart.EvenPage:
                sectionType.Val = DocumentFormat.OpenXml.Wordprocessing.SectionMarkValues.EvenPage;
                break;
            case Cyledex.Toolkit.Documents.SectionStart.OddPage:
                sectionType.Val = DocumentFormat.OpenXml.Wordprocessing.SectionMarkValues.OddPage;
                break;
            default:
                sectionType.Val = DocumentFormat.OpenXml.Wordprocessing.SectionMarkValues.NextPage;
                break;
        }

        // A Columns element is always appended, even for a single column. With one column and
        // uneven spacing it may carry only the separator flag.
        DocumentFormat.OpenXml.Wordprocessing.Columns columns = new DocumentFormat.OpenXml.Wordprocessing.Columns();
        sectionProperties.Append(new DocumentFormat.OpenXml.OpenXmlElement[] { columns });
        // EqualWidth is written only with two or more columns. For example, three evenly spaced
        // columns give EqualWidth true, and three uneven columns give EqualWidth false plus three
        // Column children.
        if (pageSetup.TextColumns.Count > 1)
        {
            columns.EqualWidth = pageSetup.TextColumnsEvenlySpaced;
        }
        if (pageSetup.TextColumnsLineBetween)
        {
            columns.Separator = true;
        }
        // With even spacing, one shared gap is written, and the count only when there are two or
        // more columns. For example, three columns with a 0.5 inch gap give Space "720" and
        // ColumnCount 3.
        if (pageSetup.TextColumnsEvenlySpaced)
        {
            columns.Space = Convert.ToInt32(pageSetup.TextColumnsSpaceAfter.ToTwips()).ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (pageSetup.TextColumns.Count > 1)
            {
                columns.ColumnCount = Convert.ToInt16(pageSetup.TextColumns.Count);
            }
        }
        else if (pageSetup.TextColumns.Count > 1)
        {
            // With uneven spacing, each column gets its own width and trailing space, in list
            // order.
            for (int index = 0; index < pageSetup.TextColumns.Count; index++)
            {
                DocumentFormat.OpenXml.Wordprocessing.Column column = new DocumentFormat.OpenXml.Wordprocessing.Column();
                columns.Append(new DocumentFormat.OpenXml.OpenXmlElement[] { column });
                column.Space = Convert.ToInt32(pageSetup.TextColumns[index].SpaceAfter.ToTwips()).ToString(System.Globalization.CultureInfo.InvariantCulture);
                column.Width = Convert.ToInt32(pageSetup.TextColumns[index].Width.ToTwips()).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        if (section.TryGetValue3<Cyledex.Toolkit.Documents.PaperSourceSettings>(Cyledex.Toolkit.Documents.Section.PaperSourceProperty, out Cyledex.Toolkit.Documents.PaperSourceSettings paperSourceSettings))
        {
            // The PaperSource element is created lazily, only when at least one tray code is
            // greater than 1. Codes 0 and 1 write nothing.
            DocumentFormat.OpenXml.Wordprocessing.PaperSource paperSource = null;
            // For example, first-page code 1 and other-pages code 4 produce a PaperSource with
            // only Other = 4.
            if (paperSourceSettings.TryGetValue3<Cyledex.Toolkit.Documents.PaperSource>(Cyledex.Toolkit.Documents.PaperSourceSettings.FirstPageProperty, out Cyledex.Toolkit.Documents.PaperSource firstPageSource) && firstPageSource.Code > 1)
            {
                if (paperSource == null)
                {
                    paperSource = new DocumentFormat.OpenXml.Wordprocessing.PaperSource();
                }

                paperSource.First = Convert.ToUInt16(firstPageSource.Code);
            }
            if (paperSourceSettings.TryGetValue3<Cyledex.Toolkit.Documents.PaperSource>(Cyledex.Toolkit.Documents.PaperSourceSettings.OtherPagesProperty, out Cyledex.Toolkit.Documents.PaperSource otherPagesSource) && otherPagesSource.Code > 1)
            {
                if (paperSource == null)
                {
                    paperSource = new DocumentFormat.OpenXml.Wordprocessing.PaperSource();
                }

                paperSource.Other = Convert.ToUInt16(otherPagesSource.Code);
            }
            // If neither code passed the check, no PaperSource child is added, even though
            // settings were stored.
            if (paperSource != null)
            {
                sectionProperties.AppendChild(paperSource);
            }
        }
        // The non-short-circuit & evaluates both operands. The block still runs only when the
        // lookup succeeds and the stored flag is true.
        if (section.TryGetValue3<bool>(Cyledex.Toolkit.Documents.Section.TitlePageProperty, out bool titlePage) & titlePage)
        {
            sectionProperties.Append(new DocumentFormat.OpenXml.OpenXmlElement[] { new DocumentFormat.OpenXml.Wordprocessing.TitlePage() { Val = true } });
        }
        // A stored but null header/footer set is treated like an absent one, and no references are
        // written.
        if (section.TryGetValue3<Cyledex.Toolkit.Documents.HeaderFooterSet>(Cyledex.Toolkit.Documents.Section.HeadersFootersProperty, out Cyledex.Toolkit.Documents.HeaderFooterSet headerFooterSet) && headerFooterSet != null)
        {
            headerFooterSet.TryGetValue3<Cyledex.Toolkit.Documents.HeaderFooter>(Cyledex.Toolkit.Documents.HeaderFooterSet.HeaderDefaultKey, out Cyledex.Toolkit.Documents.HeaderFooter headerFooter);

            // Each entry in the set yields one new part and one reference, so the number of
            // references equals the number of entries.
            foreach (KeyValuePair<Cyledex.Toolkit.Documents.HeaderFooterType, Cyledex.Toolkit.Documents.HeaderFooter> entry in headerFooterSet)
            {
                bool isHeader;
                DocumentFormat.OpenXml.Wordprocessing.HeaderFooterValues referenceType;
                // The key decides both the kind of part (header or footer) and the reference type.
                // Header and footer variants share the same Default, First and Even values.
                switch (entry.Key)
                {
                    case Cyledex.Toolkit.Documents.HeaderFooterType.HeaderDefault:
                        isHeader = true;
                        referenceType = DocumentFormat.OpenXml.Wordprocessing.HeaderFooterValues.Default;
                        break;
                    case Cyledex.Toolkit.Documents.HeaderFooterType.HeaderFirstPage:
                        isHeader = true;
                        referenceType = DocumentFormat.OpenXml.Wordprocessing.HeaderFooterValues.First;
                        break;
                    case Cyledex.Toolkit.Documents.HeaderFooterType.HeaderEvenPages:
                        isHeader = true;
                        referenceType = DocumentFormat.OpenXml.Wordprocessing.HeaderFooterValues.Even;
                        break;
                    case Cyledex.Toolkit.Documents.HeaderFooterType.FooterDefault:
                        isHeader = false;
                        referenceType = DocumentFormat.OpenXml.Wordprocessing.HeaderFooterValues.Default;
                        break;
                    case Cyledex.Toolkit.Documents.HeaderFooterType.FooterFirstPage:
                        isHeader = false;
                        referenceType = DocumentFormat.OpenXml.Wordprocessing.HeaderFooterValues.First;
                        break;
                    case Cyledex.Toolkit.Documents.HeaderFooterType.FooterEvenPages:
                        isHeader = false;
                        referenceType = DocumentFormat.OpenXml.Wordprocessing.HeaderFooterValues.Even;
                        break;
                    default:
                        // A key outside the six known types aborts the whole conversion with an
                        // exception. The exception names the enum type and the key.
                        throw new System.Exception(string.Format(ResourceStrings2.DecodeString(1197445281), typeof(Cyledex.Toolkit.Documents.HeaderFooterType), entry.Key));
                }

                DocumentFormat.OpenXml.Packaging.OpenXmlPart part;
                string partId;
                DocumentFormat.OpenXml.OpenXmlPartRootElement rootElement;

                if (isHeader)
                {
                    // AddNewPart creates the part under the main document part, and GetIdOfPart
                    // returns the relationship id for it. That id is what the reference below
                    // points at.
                    DocumentFormat.OpenXml.Packaging.HeaderPart headerPart = mainPart.AddNewPart<DocumentFormat.OpenXml.Packaging.HeaderPart>();
                    part = headerPart;
                    partId = mainPart.GetIdOfPart(headerPart);
                    // A new empty Header root is assigned before any content is written, so the
                    // AnchorBuilder has a container to fill.
                    headerPart.Header = new DocumentFormat.OpenXml.Wordprocessing.Header();
                    rootElement = headerPart.Header;
                }
                else
                {
                    DocumentFormat.OpenXml.Packaging.FooterPart footerPart = mainPart.AddNewPart<DocumentFormat.OpenXml.Packaging.FooterPart>();
                    part = footerPart;
                    partId = mainPart.GetIdOfPart(footerPart);
                    footerPart.Footer = new DocumentFormat.OpenXml.Wordprocessing.Footer();
                    rootElement = footerPart.Footer;
                }
                // The reference is added to the section properties before the part's content is
                // written. The content write doesn't depend on the reference.
                if (isHeader)
                {
                    sectionProperties.Append(new DocumentFormat.OpenXml.OpenXmlElement[] { new DocumentFormat.OpenXml.Wordprocessing.HeaderReference() { Id = partId, Type = referenceType } });
                }
                else
                {
                    sectionProperties.Append(new DocumentFormat.OpenXml.OpenXmlElement[] { new DocumentFormat.OpenXml.Wordprocessing.FooterReference() { Id = partId, Type = referenceType } });
                }
                // The entry's story is written into the new part's root element. Its own
                // section-properties step runs only if that story is a Body.
                new AnchorBuilder(this, entry.Value, part, rootElement).WriteContent();
            }
        }
        return sectionProperties;
    }
    /// <summary>
    /// A solid brush gives its color, and a linear gradient gives the color of its first stop. Any
    /// other brush type throws. A null brush matches neither test and fails at brush.GetType() with
    /// a NullReferenceException.
    /// </summary>
    private static Cyledex.Toolkit.Documents.Color GetBrushColor(Cyledex.Toolkit.Documents.Brush brush)
    {
        if (brush is Cyledex.Toolkit.Documents.SolidColorBrush)
        {
            return ((Cyledex.Toolkit.Documents.SolidColorBrush)brush).Color;
        }
        else if (brush is Cyledex.Toolkit.Documents.LinearGradientBrush)
        {
            return ((Cyledex.Toolkit.Documents.LinearGradientBrush)brush).GradientStops[0].Color;
        }
        throw new System.Exception(string.Format(ResourceStrings2.DecodeString(1197444378), brush.GetType()));
    }
    sealed partial class AnchorBuilder
    {
        /// <summary>
        /// The converter that created this builder. Its CreateSectionProperties and document are
        /// used when the story is the body.
        /// </summary>
        private DocumentElementConverter owner;
        /// <summary>
        /// The story whose elements are written. Its runtime type decides whether section
        /// properties are appended.
        /// </summary>
        private Cyledex.Toolkit.Documents.Story story;
        /// <summary>
        /// The package part that holds the container, such as a new header or footer part.
        /// </summary>
        private DocumentFormat.OpenXml.Packaging.OpenXmlPart containerPart;
        /// <summary>
        /// The element that receives the converted children, such as a Header or Footer root.
        /// </summary>
        private DocumentFormat.OpenXml.OpenXmlCompositeElement container;
        private System.Collections.Generic.Stack<DocumentFormat.OpenXml.OpenXmlCompositeElement> elementStack = new System.Collections.Generic.Stack<DocumentFormat.OpenXml.OpenXmlCompositeElement>();
        private System.Collections.Generic.Dictionary<Cyledex.Toolkit.Documents.Paragraph, DocumentFormat.OpenXml.Wordprocessing.Paragraph> paragraphMap = new System.Collections.Generic.Dictionary<Cyledex.Toolkit.Documents.Paragraph, DocumentFormat.OpenXml.Wordprocessing.Paragraph>();
        private System.Collections.Generic.Dictionary<Cyledex.Toolkit.Documents.Tables.TableCell, DocumentFormat.OpenXml.Wordprocessing.TableCell> cellMap = new System.Collections.Generic.Dictionary<Cyledex.Toolkit.Documents.Tables.TableCell, DocumentFormat.OpenXml.Wordprocessing.TableCell>();

        public AnchorBuilder(DocumentElementConverter owner, Cyledex.Toolkit.Documents.Story story, DocumentFormat.OpenXml.Packaging.OpenXmlPart containerPart, DocumentFormat.OpenXml.OpenXmlCompositeElement container)
        {
            this.owner = owner;
            this.story = story;
            this.containerPart = containerPart;
            this.container = container;
        }
        /// <summary>
        /// Built once and shared by all instances. Multiline makes ^ and $ match at each line
        /// break, not only at the ends of the input.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex MultilinePattern = new System.Text.RegularExpressions.Regex(ResourceStrings2.DecodeString(1197443128), System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.Compiled);

        /// <summary>
        /// Content goes in first and section properties last. For a body, the closing
        /// SectionProperties must follow all converted elements in the container.
        /// </summary>
        public void WriteContent()
        {
            ProcessChildren(story.Elements, container);
            if (story is Cyledex.Toolkit.Documents.Body)
            {
                // The body's trailing section properties describe the last section, so this step
                // needs the document to have at least one section. The call can create header and
                // footer parts, whose builders skip this step unless their story is itself a Body.
                DocumentFormat.OpenXml.Wordprocessing.SectionProperties sectionProperties = owner.CreateSectionProperties(owner.document.Sections[owner.document.Sections.Count - 1]);
                container.Append(new DocumentFormat.OpenXml.OpenXmlElement[] { sectionProperties });
            }
        }
    }
}
