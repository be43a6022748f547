internal sealed partial class OpenXmlConverter
{
    private sealed partial class ChartConverter
    {
        /// <summary>
        /// Routes one element to its handler by type. The first matching test wins, so order
        /// matters where types overlap, and every specific test sits above the general composite
        /// test at the end. An area series is only walked for its children, so its shape
        /// properties, categories and values go through the general handlers rather than
        /// VisitBarChartSeries. An element that matches no test and is not composite, such as a
        /// leaf without a handler, is dropped without effect.
        /// </summary>
        private void Dispatch(DocumentFormat.OpenXml.OpenXmlElement element)
        {
            if (element is DocumentFormat.OpenXml.Drawing.Charts.AreaChartSeries)
            {
                VisitCompositeElement((DocumentFormat.OpenXml.OpenXmlCompositeElement)element);
                return;
            }

            if (element is DocumentFormat.OpenXml.Drawing.Charts.ChartShapeProperties)
            {
                VisitChartShapeProperties((DocumentFormat.OpenXml.Drawing.Charts.ChartShapeProperties)element);
                return;
            }

            if (element is DocumentFormat.OpenXml.Drawing.Charts.ChartSpace)
            {
                VisitChartSpace((DocumentFormat.OpenXml.Drawing.Charts.ChartSpace)element);
                return;
            }

            if (element is DocumentFormat.OpenXml.Drawing.Charts.BarChartSeries)
            {
                VisitBarChartSeries((DocumentFormat.OpenXml.Drawing.Charts.BarChartSeries)element);
                return;
            }

            if (element is DocumentFormat.OpenXml.Drawing.Charts.CategoryAxis)
            {
                VisitCategoryAxis((DocumentFormat.OpenXml.Drawing.Charts.CategoryAxis)element);
                return;
            }

            if (element is DocumentFormat.OpenXml.Drawing.DefaultRunProperties)
            {
                VisitDefaultRunProperties((DocumentFormat.OpenXml.Drawing.DefaultRunProperties)element);
                return;
            }

            if (element is DocumentFormat.OpenXml.Drawing.Charts.Legend)
            {
                VisitLegend((DocumentFormat.OpenXml.Drawing.Charts.Legend)element);
                return;
            }

            if (element is DocumentFormat.OpenXml.Drawing.Charts.MajorGridlines)
            {
                VisitMajorGridlines((DocumentFormat.OpenXml.Drawing.Charts.MajorGridlines)element);
                return;
            }

            if (element is DocumentFormat.OpenXml.Drawing.Outline)
            {
                VisitOutline((DocumentFormat.OpenXml.Drawing.Outline)element);
                return;
            }

            if (element is DocumentFormat.OpenXml.Drawing.Paragraph)
            {
                VisitParagraph((DocumentFormat.OpenXml.Drawing.Paragraph)element);
                return;
            }

            if (element is DocumentFormat.OpenXml.Drawing.Charts.PlotArea)
            {
                VisitPlotArea((DocumentFormat.OpenXml.Drawing.Charts.PlotArea)element);
                return;
            }

            if (element is DocumentFormat.OpenXml.Drawing.Run)
            {
                VisitRun((DocumentFormat.OpenXml.Drawing.Run)element);
                return;
            }

            if (element is DocumentFormat.OpenXml.Drawing.Text)
            {
                VisitText((DocumentFormat.OpenXml.Drawing.Text)element);
                return;
            }

            if (element is DocumentFormat.OpenXml.Drawing.Charts.TextProperties)
            {
                VisitTextProperties((DocumentFormat.OpenXml.Drawing.Charts.TextProperties)element);
                return;
            }

            if (element is DocumentFormat.OpenXml.Drawing.Charts.Title)
            {
                VisitTitle((DocumentFormat.OpenXml.Drawing.Charts.Title)element);
                return;
            }

            if (element is DocumentFormat.OpenXml.Drawing.Charts.ValueAxis)
            {
                VisitValueAxis((DocumentFormat.OpenXml.Drawing.Charts.ValueAxis)element);
                return;
            }

            // Fallback for every other container element: its children are visited, so deeper
            // elements that have handlers are still reached, for example a bar chart inside the
            // plot area.
            if (element is DocumentFormat.OpenXml.OpenXmlCompositeElement)
            {
                VisitCompositeElement((DocumentFormat.OpenXml.OpenXmlCompositeElement)element);
            }
        }

        /// <summary>
        /// Dispatches each element in document order. Handlers that push onto PendingObjects rely
        /// on this, because children expect their parent object to be on top of the stack while
        /// they are visited.
        /// </summary>
        private void VisitChildren(
        System.Collections.Generic.IEnumerable<DocumentFormat.OpenXml.OpenXmlElement> elements)
        {
            foreach (DocumentFormat.OpenXml.OpenXmlElement child in elements)
            {
                Dispatch(child);
            }
        }

        /// <summary>
        /// Visits only the children of the first Choice inside the alternate content. A Fallback
        /// branch and any later Choice are not walked, and when no Choice is present nothing is
        /// visited.
        /// </summary>
        private void VisitAlternateContent(DocumentFormat.OpenXml.AlternateContent alternateContent)
        {
            // The predicate delegate is created once and cached in a static field of
            // ChartPredicates, so later calls reuse it.
            DocumentFormat.OpenXml.AlternateContentChoice choice = (DocumentFormat.OpenXml.AlternateContentChoice)
                System.Linq.Enumerable.FirstOrDefault(
                    alternateContent, ChartPredicates.AlternateChoicePredicate ?? (ChartPredicates.AlternateChoicePredicate = new System.Func<DocumentFormat.OpenXml.OpenXmlElement, bool>(ChartPredicates.Instance.IsAlternateChoice)));
            if (choice != null)
            {
                VisitChildren(
                    choice.ChildElements);
            }
        }

        /// <summary>
        /// Builds one chart Series from a bar series element and writes its name, categories and
        /// values into the chart data reached through Sink.Style.GetData(). The series index
        /// (c:idx) is the column key for SetSeriesName and SetValue, while each point's own index
        /// is the row key. Shape properties are dispatched with the series on top of PendingObjects
        /// so VisitChartShapeProperties can find it.
        /// </summary>
        private void VisitBarChartSeries(DocumentFormat.OpenXml.Drawing.Charts.BarChartSeries seriesElement)
        {
            Cyledex.Toolkit.Documents.Shapes.Charts.Series series = new Cyledex.Toolkit.Documents.Shapes.Charts.Series();

            // The series joins Sink.Series before the index is checked, so it is already in the
            // list when the missing-index exception is thrown.
            Sink.Series.Add(series);
            uint? nullable = seriesElement.Index?.Val?.Value;

            // A series without an index value cannot be placed in the data grid, so the conversion
            // stops with an exception.
            if (!nullable.HasValue)
            {
                throw new System.Exception(
                ResourceStrings2.DecodeString(1197449425));
            }

            int seriesIndex;
            seriesIndex = (int)nullable.GetValueOrDefault();

            DocumentFormat.OpenXml.Drawing.Charts.SeriesText
            seriesText = seriesElement.GetFirstChild<DocumentFormat.OpenXml.Drawing.Charts.SeriesText>();
            // The name is the text of the first numeric-value (c:v) descendant of the series text,
            // whether it sits in a reference cache or is given directly. With none, Name stays
            // null and null is passed to SetSeriesName.
            if (seriesText != null)
            {
                series.Name = System.Linq.Enumerable.FirstOrDefault(seriesText.Descendants<DocumentFormat.OpenXml.Drawing.Charts.NumericValue>())?.Text;
                Sink.Style.GetData().SetSeriesName(seriesIndex, series.Name);
            }

            // VisitChartShapeProperties finds its target with Peek when the properties belong to a
            // bar series, so the series must be on top of the stack while they are dispatched, and
            // it is popped straight after.
            PendingObjects.Push(series);
            DocumentFormat.OpenXml.Drawing.Charts.ChartShapeProperties
            shapeProperties = seriesElement.GetFirstChild<DocumentFormat.OpenXml.Drawing.Charts.ChartShapeProperties>();
            if (shapeProperties != null)
            {
                Dispatch(shapeProperties);
            }

            PendingObjects.Pop();
            // Category labels come only from the cached strings of a category string reference.
            // Other category sources make the GetFirstChild chain yield null, and the categories
            // are left untouched.
            DocumentFormat.OpenXml.Drawing.Charts.StringCache
            stringCache = seriesElement.GetFirstChild<DocumentFormat.OpenXml.Drawing.Charts.CategoryAxisData>()?.GetFirstChild<DocumentFormat.OpenXml.Drawing.Charts.StringReference>()?.GetFirstChild<DocumentFormat.OpenXml.Drawing.Charts.StringCache>();
            if (stringCache != null)
            {
                // Each category point needs both an index and a text; either one missing ends the
                // conversion with an exception. Every bar series writes its categories again
                // through SetCategory with its own cached indices.
                foreach (DocumentFormat.OpenXml.Drawing.Charts.StringPoint
                stringPoint in stringCache.Elements<DocumentFormat.OpenXml.Drawing.Charts.StringPoint>())
                {
                    int
                    categoryIndex = (int)(stringPoint.Index ?? throw new System.Exception(ResourceStrings2.DecodeString(1197449269))).Value;

                    string categoryText = stringPoint.NumericValue?.Text;

                    if (categoryText == null)
                    {
                        throw new System.Exception(ResourceStrings2.DecodeString(1197449332));
                    }

                    string category;
                    category = categoryText;

                    Sink.Style.GetData().SetCategory(categoryIndex, category);
                }
            }

            // Values come only from the cached numbers of the value reference; with no cache, the
            // series gets a name and categories but no values.
            DocumentFormat.OpenXml.Drawing.Charts.NumberingCache
            numberingCache = seriesElement.GetFirstChild<DocumentFormat.OpenXml.Drawing.Charts.Values>()?.GetFirstChild<DocumentFormat.OpenXml.Drawing.Charts.NumberReference>()?.GetFirstChild<DocumentFormat.OpenXml.Drawing.Charts.NumberingCache>();

            if (numberingCache != null)
            {
                foreach (DocumentFormat.OpenXml.Drawing.Charts.NumericPoint
                numericPoint in numberingCache.Elements<DocumentFormat.OpenXml.Drawing.Charts.NumericPoint>())
                {
                    int
                    pointIndex = (int)(numericPoint.Index ?? throw new System.Exception(ResourceStrings2.DecodeString(1197449269))).Value;

                    string valueText = numericPoint.NumericValue?.Text;

                    if (valueText == null)
                    {
                        throw new System.Exception(ResourceStrings2.DecodeString(1197449332));
                    }

                    // Parsing uses NumberStyles.Any with the invariant culture, so "1,250.5" reads
                    // as 1250.5 and "1.5E3" as 1500 whatever the current culture. For a series
                    // with index 1, a point with index 2 and text "3.5" ends as SetValue(2, 1,
                    // 3.5m).
                    decimal value;
                    if (!decimal.TryParse(
                    valueText, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out value))
                    {
                        throw new System.Exception(string.Format(
                        ResourceStrings2.DecodeString(1197449655), 0));
                    }
                    Sink.Style.GetData().SetValue(pointIndex, seriesIndex, value);
                }
            }
        }

        /// <summary>
        /// Matched in Dispatch and left empty, so the whole category axis subtree, its shape and
        /// text properties included, is skipped instead of being walked by the composite fallback.
        /// </summary>
        private void VisitCategoryAxis(DocumentFormat.OpenXml.Drawing.Charts.CategoryAxis categoryAxis) { }
        private void VisitCompositeElement(DocumentFormat.OpenXml.OpenXmlCompositeElement element)
        {
            VisitChildren(
                element.ChildElements);
        }

        /// <summary>
        /// Applies the outline and fill of a shape properties element to the chart object it
        /// describes. The target is chosen from the parent returned by
        /// Converter.GetNonAlternateParent: a bar series maps to the Series on top of
        /// PendingObjects, the chart space to Sink, and a title to Sink.Anchor. Any other parent,
        /// or a Charts.ShapeProperties whose parent is not the chart space, yields no target, and
        /// the method returns without changes.
        /// </summary>
        private void VisitChartShapeProperties(DocumentFormat.OpenXml.OpenXmlCompositeElement element)
        {
            ChartElement2 target;
            DocumentFormat.OpenXml.Drawing.Charts.ChartShapeProperties chartShapeProperties = element as DocumentFormat.OpenXml.Drawing.Charts.ChartShapeProperties;
            DocumentFormat.OpenXml.Drawing.Charts.ShapeProperties shapeProperties;
            if (chartShapeProperties != null)
            {
                DocumentFormat.OpenXml.OpenXmlElement parent = Converter.GetNonAlternateParent(chartShapeProperties);

                switch (parent)
                {
                    case DocumentFormat.OpenXml.Drawing.Charts.BarChartSeries _:
                        // Peek returns the series pushed by VisitBarChartSeries; if the top object
                        // is of another type the cast gives null and the properties are ignored.
                        target = PendingObjects.Peek() as Cyledex.Toolkit.Documents.Shapes.Charts.Series;
                        break;
                    case DocumentFormat.OpenXml.Drawing.Charts.ChartSpace _:
                        target = Sink;
                        break;
                    case DocumentFormat.OpenXml.Drawing.Charts.Title _:
                        target = Sink.Anchor;
                        break;
                    default:
                        target = null;
                        break;
                }
            }
            else
            {
                shapeProperties = element as DocumentFormat.OpenXml.Drawing.Charts.ShapeProperties;
                if (shapeProperties != null && Converter.GetNonAlternateParent(shapeProperties) is DocumentFormat.OpenXml.Drawing.Charts.ChartSpace)
                {
                    target = Sink;
                }
                else
                {
                    target = null;
                }
            }

            if (target == null)
            {
                return;
            }
            // Only the first outline child is read. The outline is applied onto an existing
            // ShapeOutline when one is stored, otherwise a new empty one is created first, so
            // values from the element are layered onto whatever the target already holds.
            DocumentFormat.OpenXml.Drawing.Outline
            outline = element.GetFirstChild<DocumentFormat.OpenXml.Drawing.Outline>();
            if (outline != null)
            {
                // Target types are tested in the order Series, ShapeContainer, ShapeStyleBase, and
                // only the first match is changed; a target of none of these types gets no
                // outline.
                Cyledex.Toolkit.Documents.Shapes.Charts.Series
                series = target as Cyledex.Toolkit.Documents.Shapes.Charts.Series;
                if (series != null)
                {
                    Cyledex.Toolkit.Documents.Shapes.ShapeOutline seriesOutline;
                    if (!series.TryGetValue3(
                    Cyledex.Toolkit.Documents.Shapes.Charts.Series.OutlineProperty, out seriesOutline) || seriesOutline == null)
                    {
                        series.Outline = new Cyledex.Toolkit.Documents.Shapes.ShapeOutline();
                    }
                    ImportContext.ApplyOutline(outline, null, series.Outline);
                }
                else
                {
                    // In the container case the outline that is created and passed to ApplyOutline
                    // is Sink.Outline.
                    ShapeContainer container = target as ShapeContainer;
                    if (container != null)
                    {
                        Cyledex.Toolkit.Documents.Shapes.ShapeOutline containerOutline;
                        if (!container.TryGetValue3(
                        Cyledex.Toolkit.Documents.Shapes.ShapeBase.OutlineProperty, out containerOutline) || containerOutline == null)
                        {
                            Sink.Outline = new Cyledex.Toolkit.Documents.Shapes.ShapeOutline();
                        }
                        ImportContext.ApplyOutline(outline, null, Sink.Outline);
                    }
                    else
                    {
                        ShapeStyleBase styleTarget = target as ShapeStyleBase;
                        if (styleTarget != null)
                        {
                            Cyledex.Toolkit.Documents.Shapes.ShapeOutline styleOutline;
                            if (!styleTarget.TryGetValue3(
                            ShapeStyleBase.OutlinePropertyKey, out styleOutline) || styleOutline == null)
                            {
                                styleTarget.Outline = new Cyledex.Toolkit.Documents.Shapes.ShapeOutline();
                            }
                            ImportContext.ApplyOutline(outline, null, styleTarget.Outline);
                        }
                    }
                }
            }
            {
                // The fill is taken from the first fill child (solid, gradient, pattern, picture
                // or no fill) and given to the target using the same type order as the outline.
                // Without a usable fill child, the target's fill is left as it is.
                Cyledex.Toolkit.Documents.Brush fill;
                if (TryGetFill(element, out fill))
                {
                    Cyledex.Toolkit.Documents.Shapes.Charts.Series
                    fillSeries = target as Cyledex.Toolkit.Documents.Shapes.Charts.Series;
                    if (fillSeries != null)
                    {
                        fillSeries.Fill = fill;
                    }
                    else
                    {
                        ShapeContainer fillContainer = target as ShapeContainer;
                        if (fillContainer != null)
                        {
                            fillContainer.Fill = fill;
                        }
                        else
                        {
                            ShapeStyleBase fillStyle = target as ShapeStyleBase;
                            if (fillStyle != null)
                            {
                                fillStyle.Fill = fill;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sink stays pushed for the whole walk of the chart space, so handlers that Peek find a
        /// chart-level object below any title, paragraph or series pushed later.
        /// </summary>
        private void VisitChartSpace(DocumentFormat.OpenXml.Drawing.Charts.ChartSpace chartSpace)
        {
            PendingObjects.Push(Sink);
            VisitChildren(
                chartSpace.ChildElements);
            PendingObjects.Pop();
        }

        /// <summary>
        /// Builds the default character format of the paragraph on top of PendingObjects, and does
        /// nothing outside a paragraph. A new format replaces any earlier default of that
        /// paragraph, so only the last default run properties met in the paragraph count.
        /// </summary>
        private void VisitDefaultRunProperties(DocumentFormat.OpenXml.Drawing.DefaultRunProperties runProperties)
        {
            Cyledex.Toolkit.Documents.Shapes.Charts.ChartParagraph paragraph = PendingObjects.Peek() as Cyledex.Toolkit.Documents.Shapes.Charts.ChartParagraph;
            if (paragraph == null)
            {
                return;
            }
            Cyledex.Toolkit.Documents.Shapes.Charts.ChartCharacterFormat format = new Cyledex.Toolkit.Documents.Shapes.Charts.ChartCharacterFormat();
            paragraph.DefaultCharacterFormat = format;
            // Missing bold and italic attributes mean false, not inherited.
            format.Bold = runProperties.Bold?.Value ?? false;
            {
                System.Nullable<DocumentFormat.OpenXml.Drawing.TextStrikeValues> strike = runProperties.Strike?.Value;
                // Single strike sets Strikethrough and double strike sets DoubleStrikethrough. Any
                // other value, such as no strike, leaves both flags as the new format has them.
                if (strike.HasValue)
                {
                    if (strike.Equals(DocumentFormat.OpenXml.Drawing.TextStrikeValues.SingleStrike))
                    {
                        format.Strikethrough = true;
                    }
                    else if (strike.Equals(DocumentFormat.OpenXml.Drawing.TextStrikeValues.DoubleStrike))
                    {
                        format.DoubleStrikethrough = true;
                    }
                }
            }
            ApplyLatinFonts(format, runProperties);
            // Sizes are stored in hundredths of a point: 1400 gives 14 pt, and a missing size
            // counts as 1800, so 18 pt.
            format.FontSize = (double)(runProperties.FontSize?.Value ?? 1800) / 100;
            // Only fill elements that are direct children of the run properties are considered,
            // and the first one wins.
            DocumentFormat.OpenXml.OpenXmlElement fillElement = System.Linq.Enumerable.FirstOrDefault(runProperties, ChartPredicates.FillElementPredicate ?? (ChartPredicates.FillElementPredicate = new System.Func<DocumentFormat.OpenXml.OpenXmlElement, bool>(ChartPredicates.Instance.IsFillElement)));
            if (fillElement != null)
            {
                bool isEmptyFill;
                Cyledex.Toolkit.Documents.Brush foreground = Converter.documentHelper.DrawingML.CreateFillBrush(fillElement, null, out isEmptyFill);

                // A brush is stored when one was built, or when the element described an empty
                // fill, in which case a null brush is stored as the foreground.
                if (foreground != null || isEmptyFill)
                {
                    format.Foreground = foreground;
                }
            }
            else
            {
                // With no fill element, the fill of the title anchor, not of the character format,
                // is set to black.
                Sink.Anchor.Fill = Cyledex.Toolkit.Documents.Brushes.Black;
            }
            format.Italic = runProperties.Italic?.Value ?? false;
            // Kerning is also in hundredths of a point: 1200 gives 12 pt. A missing value gives
            // int.MaxValue / 100, about 21474836.47, and 0 is turned into double.MaxValue, so both
            // put the threshold far beyond real font sizes.
            double kerning = (double)(runProperties.Kerning?.Value ?? int.MaxValue) / 100;

            if (kerning == 0)
            {
                kerning = double.MaxValue;
            }

            format.Kerning = kerning;
            // Spacing is in hundredths of a point as well: 150 becomes 1.5 pt, and a missing value
            // gives 0.
            format.Spacing = Cyledex.Toolkit.Documents.Length.FromPoints((double)(runProperties.Spacing?.Value ?? 0) / 100);

        }

        /// <summary>
        /// Left empty like the axis handlers, so the legend subtree is not walked.
        /// </summary>
        private void VisitLegend(DocumentFormat.OpenXml.Drawing.Charts.Legend legend) { }
        /// <summary>
        /// Left empty, so gridline shape properties are not applied to any chart object.
        /// </summary>
        private void VisitMajorGridlines(DocumentFormat.OpenXml.Drawing.Charts.MajorGridlines majorGridlines) { }
        /// <summary>
        /// Applies an outline met during the walk to the same kinds of target as
        /// VisitChartShapeProperties, choosing the target from the owner of the outline's parent
        /// shape properties. An outline whose parent is not a shape properties element, or whose
        /// owner gives no target, is ignored.
        /// </summary>
        private void VisitOutline(DocumentFormat.OpenXml.Drawing.Outline outline)
        {
            ChartElement2 target;
            DocumentFormat.OpenXml.OpenXmlElement parent = Converter.GetNonAlternateParent(outline);
            DocumentFormat.OpenXml.Drawing.Charts.ChartShapeProperties chartShapeProperties = parent as DocumentFormat.OpenXml.Drawing.Charts.ChartShapeProperties;
            DocumentFormat.OpenXml.Drawing.Charts.ShapeProperties shapeProperties;

            if (chartShapeProperties != null)
            {
                DocumentFormat.OpenXml.OpenXmlElement owner = Converter.GetNonAlternateParent(chartShapeProperties);

                switch (owner)
                {
                    case DocumentFormat.OpenXml.Drawing.Charts.BarChartSeries _:
                        target = PendingObjects.Peek() as Cyledex.Toolkit.Documents.Shapes.Charts.Series;
                        break;
                    case DocumentFormat.OpenXml.Drawing.Charts.ChartSpace _:
                        target = Sink;
                        break;
                    case DocumentFormat.OpenXml.Drawing.Charts.Title _:
                        target = Sink.Anchor;
                        break;
                    default:
                        target = null;
                        break;
                }
            }
            else
            {
                shapeProperties = parent as DocumentFormat.OpenXml.Drawing.Charts.ShapeProperties;
                if (shapeProperties != null && Converter.GetNonAlternateParent(shapeProperties) is DocumentFormat.OpenXml.Drawing.Charts.ChartSpace)
                {
                    target = Sink;
                }
                else
                {
                    target = null;
                }
            }

            if (target == null)
            {
                return;
            }
            // Stored outlines are checked with IsValueSet here, and the title anchor is matched as
            // a ChartTextElement. In the container case Sink's outline is the one created and
            // filled.
            switch (target)
            {
                case Cyledex.Toolkit.Documents.Shapes.Charts.Series series:
                    if (!series.IsValueSet(
                    Cyledex.Toolkit.Documents.Shapes.Charts.Series.OutlineProperty) || series.Outline == null)
                    {
                        series.Outline = new Cyledex.Toolkit.Documents.Shapes.ShapeOutline();
                    }
                    ImportContext.ApplyOutline(outline, null, series.Outline);
                    break;
                case ShapeContainer _:
                    if (!Sink.IsValueSet(Cyledex.Toolkit.Documents.Shapes.ShapeBase.OutlineProperty) || Sink.Outline == null)
                    {
                        Sink.Outline = new Cyledex.Toolkit.Documents.Shapes.ShapeOutline();
                    }
                    ImportContext.ApplyOutline(outline, null, Sink.Outline);
                    break;
                case ChartTextElement textElement:
                    if (!textElement.IsValueSet(ShapeStyleBase.OutlinePropertyKey) || textElement.Outline == null)
                    {
                        textElement.Outline = new Cyledex.Toolkit.Documents.Shapes.ShapeOutline();
                    }
                    ImportContext.ApplyOutline(outline, null, textElement.Outline);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Creates a chart paragraph. When the top of PendingObjects is a text element, such as the
        /// title anchor, the paragraph is appended to that element's text block, which is created
        /// first when no value is stored. The paragraph is pushed while its children are visited so
        /// default run properties and runs attach to it; elsewhere it is still filled but linked to
        /// no object.
        /// </summary>
        private void VisitParagraph(DocumentFormat.OpenXml.Drawing.Paragraph paragraphElement)
        {
            Cyledex.Toolkit.Documents.Shapes.Charts.ChartParagraph paragraph = new Cyledex.Toolkit.Documents.Shapes.Charts.ChartParagraph();

            if (PendingObjects.Peek() is ChartTextElement textElement)
            {
                if (!textElement.TryGetValue3(ChartTextElement.TextProperty, out Cyledex.Toolkit.Documents.Shapes.Charts.TextBlock textBlock) && textBlock == null)
                {
                    textElement.Text = new Cyledex.Toolkit.Documents.Shapes.Charts.TextBlock();
                }

                textElement.Text.Elements.Add(paragraph);
            }

            PendingObjects.Push(paragraph);
            VisitChildren(
                paragraphElement.ChildElements);
            PendingObjects.Pop();
        }

        /// <summary>
        /// Plot area children such as the bar chart, axes and shape properties are dispatched one
        /// by one; the bar chart itself takes the composite path, which reaches its series.
        /// </summary>
        private void VisitPlotArea(DocumentFormat.OpenXml.Drawing.Charts.PlotArea plotArea)
        {
            VisitChildren(
                plotArea.ChildElements);
        }

        /// <summary>
        /// Runs are only built inside a paragraph; a run met elsewhere is skipped together with its
        /// text. The new run is pushed so the text elements below it add themselves to it.
        /// </summary>
        private void VisitRun(DocumentFormat.OpenXml.Drawing.Run runElement)
        {
            Cyledex.Toolkit.Documents.Shapes.Charts.ChartParagraph paragraph = PendingObjects.Peek() as Cyledex.Toolkit.Documents.Shapes.Charts.ChartParagraph;
            if (paragraph == null)
            {
                return;
            }
            Cyledex.Toolkit.Documents.Shapes.Charts.ChartRun run = new Cyledex.Toolkit.Documents.Shapes.Charts.ChartRun();
            paragraph.Elements.Add(run);
            PendingObjects.Push(run);
            VisitChildren(
                runElement.ChildElements);
            PendingObjects.Pop();
        }

        /// <summary>
        /// Adds the text of an a:t element to the run on top of the stack. An empty string still
        /// produces a ChartText, while null text adds nothing.
        /// </summary>
        private void VisitText(DocumentFormat.OpenXml.Drawing.Text textElement)
        {
            Cyledex.Toolkit.Documents.Shapes.Charts.ChartRun run = PendingObjects.Peek() as Cyledex.Toolkit.Documents.Shapes.Charts.ChartRun;
            if (run == null)
            {
                return;
            }
            if (textElement != null && textElement.Text != null)
            {
                run.Elements.Add(
                    new Cyledex.Toolkit.Documents.Shapes.Charts.ChartText(textElement.Text));
            }
        }

        /// <summary>
        /// Handles text properties that belong to a title: the first default run properties found
        /// anywhere below them set the foreground and fonts of Sink.Anchor's character format. Text
        /// properties under other parents are ignored, and because children are not dispatched,
        /// their default run properties never reach VisitDefaultRunProperties.
        /// </summary>
        private void VisitTextProperties(DocumentFormat.OpenXml.Drawing.Charts.TextProperties textProperties)
        {
            object owner;
            if (Converter.GetNonAlternateParent(textProperties) is DocumentFormat.OpenXml.Drawing.Charts.Title)
            {
                // The owner is only checked for null; the values are written to Sink.Anchor, which
                // VisitTitle has pushed as the top object.
                owner = PendingObjects.Peek();
            }
            else
            {
                owner = null;
            }
            if (owner == null)
            {
                return;
            }
            DocumentFormat.OpenXml.Drawing.DefaultRunProperties runProperties = System.Linq.Enumerable.FirstOrDefault(
            textProperties.Descendants<DocumentFormat.OpenXml.Drawing.DefaultRunProperties>());

            if (runProperties != null)
            {
                Cyledex.Toolkit.Documents.Shapes.Charts.ChartCharacterFormat format = Sink.Anchor.CharacterFormat;

                Cyledex.Toolkit.Documents.Brush foreground;
                if (TryGetFill(runProperties, out foreground))
                {
                    format.Foreground = foreground;
                }
                ApplyLatinFonts(format, runProperties);
            }
        }

        /// <summary>
        /// Each title replaces Sink.Anchor with a new text element, so when several titles are
        /// walked the last one remains. The anchor stays on top of the stack for the title's
        /// children, which lets paragraphs, text properties and shape properties find it.
        /// </summary>
        private void VisitTitle(DocumentFormat.OpenXml.Drawing.Charts.Title title)
        {
            Sink.Anchor = new ChartTextElement();
            PendingObjects.Push(Sink.Anchor);
            VisitChildren(
                title.ChildElements);
            PendingObjects.Pop();
        }

        /// <summary>
        /// Left empty, so the value axis subtree is skipped.
        /// </summary>
        private void VisitValueAxis(DocumentFormat.OpenXml.Drawing.Charts.ValueAxis valueAxis) { }
        /// <summary>
        /// Copies the Latin, East Asian and complex script typefaces into the matching font names
        /// of the format. A font element that is missing or has an empty typeface leaves that name
        /// unchanged.
        /// </summary>
        private void ApplyLatinFonts(
        Cyledex.Toolkit.Documents.Shapes.Charts.ChartCharacterFormat format, DocumentFormat.OpenXml.OpenXmlElement runProperties)
        {
            DocumentFormat.OpenXml.Drawing.LatinFont
            latinFont = runProperties.GetFirstChild<DocumentFormat.OpenXml.Drawing.LatinFont>();
            if (!string.IsNullOrEmpty(latinFont?.Typeface?.Value))
            {
                format.Font.FontNameAscii = ResolveFontName(latinFont);
            }
            DocumentFormat.OpenXml.Drawing.EastAsianFont
            eastAsianFont = runProperties.GetFirstChild<DocumentFormat.OpenXml.Drawing.EastAsianFont>();
            if (!string.IsNullOrEmpty(eastAsianFont?.Typeface?.Value))
            {
                format.Font.FontNameEastAsia = ResolveFontName(eastAsianFont);
            }
            DocumentFormat.OpenXml.Drawing.ComplexScriptFont
            complexScriptFont = runProperties.GetFirstChild<DocumentFormat.OpenXml.Drawing.ComplexScriptFont>();
            if (!string.IsNullOrEmpty(complexScriptFont?.Typeface?.Value))
            {
                format.Font.FontNameOther = ResolveFontName(complexScriptFont);
            }
        }

        /// <summary>
        /// Turns a typeface into a font name. A six-character theme reference of the form "+xx-yy"
        /// is resolved through the document theme: "+mj-lt" gives the major ASCII font, "+mn-ea"
        /// the minor East Asian font, and "+mn-cs" the minor Bidi font. Any other typeface is
        /// returned as written.
        /// </summary>
        private string ResolveFontName(DocumentFormat.OpenXml.Drawing.TextFontType font)
        {
            string
            typeface = font?.Typeface?.Value;

            bool isMajor;
            DocumentFormat.OpenXml.Wordprocessing.ThemeFontValues themeFont;
            string fontName;
            if (typeface[0] == '+' && typeface[3] == '-' && typeface.Length == 6)
            {
                if (typeface[1] == 'm' && typeface[2] == 'j')
                {
                    isMajor = true;
                }
                else if (typeface[1] == 'm' && typeface[2] == 'n')
                {
                    isMajor = false;
                }
                else
                {
                    // A six-character reference with an unknown major or minor code, or an unknown
                    // script code, resolves to null, and ApplyLatinFonts writes that null into the
                    // font name.
                    return null;
                }

                if (typeface[4] == 'l' && typeface[5] == 't')
                {
                    themeFont = isMajor ? DocumentFormat.OpenXml.Wordprocessing.ThemeFontValues.MajorAscii : DocumentFormat.OpenXml.Wordprocessing.ThemeFontValues.MinorAscii;
                }
                else if (typeface[4] == 'e' && typeface[5] == 'a')
                {
                    themeFont = isMajor ? DocumentFormat.OpenXml.Wordprocessing.ThemeFontValues.MajorEastAsia : DocumentFormat.OpenXml.Wordprocessing.ThemeFontValues.MinorEastAsia;
                }
                else if (typeface[4] == 'c' && typeface[5] == 's')
                {
                    themeFont = isMajor ? DocumentFormat.OpenXml.Wordprocessing.ThemeFontValues.MajorBidi : DocumentFormat.OpenXml.Wordprocessing.ThemeFontValues.MinorBidi;
                }
                else
                {
                    return null;
                }
                fontName = Converter.documentHelper.Theme.GetThemeFont(themeFont);
            }
            else
            {
                fontName = typeface;
            }

            return fontName;

        }

        /// <summary>
        /// Finds the first direct child that is a fill element and builds a brush from it. Returns
        /// true with a brush, or true with null when the fill is empty. Returns false with null
        /// when there is no fill child or no brush could be built for a non-empty fill.
        /// </summary>
        private bool TryGetFill(
        DocumentFormat.OpenXml.OpenXmlElement element, out Cyledex.Toolkit.Documents.Brush brush)
        {
            DocumentFormat.OpenXml.OpenXmlElement fillElement = System.Linq.Enumerable.FirstOrDefault(element, ChartPredicates.FillCandidatePredicate ?? (ChartPredicates.FillCandidatePredicate = new System.Func<DocumentFormat.OpenXml.OpenXmlElement, bool>(ChartPredicates.Instance.IsFillCandidate)));
            if (fillElement == null)
            {
                brush = null;
                return false;
            }
            bool isEmptyFill;
            brush = Converter.documentHelper.DrawingML.CreateFillBrush(fillElement, null, out isEmptyFill);

            if (brush == null && !isEmptyFill)
            {
                brush = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Holds the element tests used with Enumerable.FirstOrDefault in this class, plus static
        /// fields that cache their delegates after first use. Instance is the single object whose
        /// methods back those delegates.
        /// </summary>
        [System.Serializable]
        internal sealed class ChartPredicates
        {
            public static readonly
            OpenXmlConverter.ChartConverter.ChartPredicates Instance = new OpenXmlConverter.ChartConverter.ChartPredicates();
            public static System.Func<DocumentFormat.OpenXml.OpenXmlElement, bool> AlternateChoicePredicate;

            public static System.Func<DocumentFormat.OpenXml.OpenXmlElement, bool> FillElementPredicate;

            public static System.Func<DocumentFormat.OpenXml.OpenXmlElement, bool> FillCandidatePredicate;

            internal bool IsAlternateChoice(
            DocumentFormat.OpenXml.OpenXmlElement element)
            {
                return element is DocumentFormat.OpenXml.AlternateContentChoice;
            }

            /// <summary>
            /// Both fill tests accept the same five types: solid, gradient, pattern, picture (blip)
            /// and no fill.
            /// </summary>
            internal bool IsFillElement(DocumentFormat.OpenXml.OpenXmlElement element)
            {
                return element is DocumentFormat.OpenXml.Drawing.SolidFill || element is DocumentFormat.OpenXml.Drawing.GradientFill || element is DocumentFormat.OpenXml.Drawing.PatternFill || element is DocumentFormat.OpenXml.Drawing.BlipFill || element is DocumentFormat.OpenXml.Drawing.NoFill;
            }

            internal bool IsFillCandidate(DocumentFormat.OpenXml.OpenXmlElement element)
            {
                return element is DocumentFormat.OpenXml.Drawing.SolidFill || element is DocumentFormat.OpenXml.Drawing.GradientFill || element is DocumentFormat.OpenXml.Drawing.PatternFill || element is DocumentFormat.OpenXml.Drawing.BlipFill || element is DocumentFormat.OpenXml.Drawing.NoFill;
            }
        }
    }

    private sealed partial class VmlShapeConverter
    {
        /// <summary>
        /// The owning converter, set once by the constructor.
        /// </summary>
        private OpenXmlConverter converter;

        public VmlShapeConverter(OpenXmlConverter owner)
        {
            converter = owner;
        }

        /// <summary>
        /// Each CreateShape overload hands the VML element and its style attribute to ConvertShape,
        /// so the overloads differ only in the element type passed.
        /// </summary>
        internal Cyledex.Toolkit.Documents.Shapes.ShapeBase CreateShape(
        DocumentFormat.OpenXml.Packaging.OpenXmlPart part, DocumentFormat.OpenXml.Vml.Shape shape)
        {
            return ConvertShape(part, shape, shape.Style);

        }

        internal Cyledex.Toolkit.Documents.Shapes.ShapeBase CreateShape(
        DocumentFormat.OpenXml.Packaging.OpenXmlPart part, DocumentFormat.OpenXml.Vml.Line line)
        {
            return ConvertShape(part, line, line.Style);

        }

        internal Cyledex.Toolkit.Documents.Shapes.ShapeBase CreateShape(
        DocumentFormat.OpenXml.Packaging.OpenXmlPart part, DocumentFormat.OpenXml.Vml.Rectangle rectangle)
        {
            Cyledex.Toolkit.Documents.Shapes.ShapeBase
            result = ConvertShape(part, rectangle, rectangle.Style);

            // Horizontal is a nullable true/false attribute, and the three checks together mean it
            // is present and true. Such a rectangle is centered on the column, placed at zero
            // offset from the line and wrapped top and bottom, replacing whatever positions and
            // wrapping ConvertShape set.
            if (rectangle.Horizontal != null && rectangle.Horizontal.HasValue && rectangle.Horizontal.Value)
            {
                result.HorizontalPosition = Cyledex.Toolkit.Documents.Shapes.HorizontalPosition.Aligned(Cyledex.Toolkit.Documents.Shapes.HorizontalPositionAlignment.Center, Cyledex.Toolkit.Documents.Shapes.HorizontalPositionPositioningBase.Column);
                result.VerticalPosition = Cyledex.Toolkit.Documents.Shapes.VerticalPosition.AbsoluteOffset((Cyledex.Toolkit.Documents.Length)0, Cyledex.Toolkit.Documents.Shapes.VerticalPositionPositioningBase.Line);
                result.TextWrappingStyle = Cyledex.Toolkit.Documents.Shapes.TextWrappingStyle.TopAndBottom;
            }
            return result;

        }

        internal Cyledex.Toolkit.Documents.Shapes.ShapeBase CreateShape(
        DocumentFormat.OpenXml.Packaging.OpenXmlPart part, DocumentFormat.OpenXml.Vml.RoundRectangle roundRectangle)
        {
            return ConvertShape(part, roundRectangle, roundRectangle.Style);

        }
    }
}
