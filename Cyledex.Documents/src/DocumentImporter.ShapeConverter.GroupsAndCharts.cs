/*
 * Translates parts of a Word drawing into the shape object model: a group's transform, a drawing
 * canvas with its fill, outline and child shapes, a chart reference, and the spacing and size of
 * an inline drawing. ApplyGroupTransform writes the group's own flip, position, size and rotation
 * onto the group. Through its ref parameters it also hands back a child offset and scale taken
 * from the group's child extents. ConvertCanvas builds a new canvas with the help of ReadBrush,
 * ApplyOutline and ConvertShapeElement, and ConvertChart passes the chart part to a
 * ChartConversionContext that fills a new ChartShape. Values absent from the XML leave the target
 * property or ref argument as it was, except the distance from text, which ApplyInlineProperties
 * always sets.
 */
using Cyledex.Documents.ObjectModel.Shapes;
internal sealed partial class DocumentImporter
{
    private sealed partial class ShapeConverter
    {
        /// <summary>
        /// Reads the first TransformGroup child of the group's properties. If there is none, the
        /// method returns at once, so the group and all four ref arguments keep the values they
        /// came in with. Each attribute below is likewise applied only when present, so the
        /// caller's starting values act as the defaults for anything the XML omits.
        /// </summary>
        private void ApplyGroupTransform(Cyledex.Documents.ObjectModel.Shapes.ShapeGroup group, DocumentFormat.OpenXml.Office2010.Word.DrawingGroup.GroupShapeProperties properties, ref double childOffsetX, ref double childOffsetY, ref double scaleX, ref double scaleY)
        {
            DocumentFormat.OpenXml.Drawing.TransformGroup transform = ((DocumentFormat.OpenXml.OpenXmlElement)properties).GetFirstChild<DocumentFormat.OpenXml.Drawing.TransformGroup>();
            if ((object)transform != null)
            {
                // An attribute counts as set only when its wrapper is non-null and holds a value;
                // a missing or unset flip attribute reads as false.
                bool flipHorizontal = (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<bool>)transform.HorizontalFlip != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<bool>)null && ((DocumentFormat.OpenXml.OpenXmlSimpleType)transform.HorizontalFlip).HasValue && ((DocumentFormat.OpenXml.OpenXmlSimpleValue<bool>)transform.HorizontalFlip).Value;
                bool flipVertical = (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<bool>)transform.VerticalFlip != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<bool>)null && ((DocumentFormat.OpenXml.OpenXmlSimpleType)transform.VerticalFlip).HasValue && ((DocumentFormat.OpenXml.OpenXmlSimpleValue<bool>)transform.VerticalFlip).Value;
                // FlipOrientation changes only when at least one flip flag is true. With both
                // flags false, the group keeps its current value rather than being reset to no
                // flip.
                if (flipHorizontal && !flipVertical)
                {
                    group.FlipOrientation = Cyledex.Documents.ObjectModel.FlipOrientation.Horizontal;
                }
                else if (!flipHorizontal & flipVertical)
                {
                    group.FlipOrientation = Cyledex.Documents.ObjectModel.FlipOrientation.Vertical;
                }
                else if (flipHorizontal & flipVertical)
                {
                    group.FlipOrientation = Cyledex.Documents.ObjectModel.FlipOrientation.Both;
                }
                // Each axis of the offset is checked on its own, so a transform with only X set
                // moves the group horizontally and leaves OffsetY untouched.
                if ((object)transform.Offset != null)
                {
                    if ((DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<long>)((DocumentFormat.OpenXml.Drawing.Point2DType)transform.Offset).X != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<long>)null && ((DocumentFormat.OpenXml.OpenXmlSimpleType)((DocumentFormat.OpenXml.Drawing.Point2DType)transform.Offset).X).HasValue)
                    {
                        group.OffsetX = Cyledex.Documents.ObjectModel.Length.FromEmus(((DocumentFormat.OpenXml.OpenXmlSimpleValue<long>)((DocumentFormat.OpenXml.Drawing.Point2DType)transform.Offset).X).Value);
                    }
                    if ((DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<long>)((DocumentFormat.OpenXml.Drawing.Point2DType)transform.Offset).Y != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<long>)null && ((DocumentFormat.OpenXml.OpenXmlSimpleType)((DocumentFormat.OpenXml.Drawing.Point2DType)transform.Offset).Y).HasValue)
                    {
                        group.OffsetY = Cyledex.Documents.ObjectModel.Length.FromEmus(((DocumentFormat.OpenXml.OpenXmlSimpleValue<long>)((DocumentFormat.OpenXml.Drawing.Point2DType)transform.Offset).Y).Value);
                    }
                }

                // Width and height are kept as raw EMU counts in doubles because the scale below
                // divides them by child extents that are also in EMUs, so the units cancel. They
                // stay 0 when Extents or one of its axes is missing, which makes the matching
                // scale 0 whenever child extents are present.
                double width = 0d;
                double height = 0d;
                if ((object)transform.Extents != null)
                {
                    if ((DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<long>)((DocumentFormat.OpenXml.Drawing.PositiveSize2DType)transform.Extents).Cx != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<long>)null && ((DocumentFormat.OpenXml.OpenXmlSimpleType)((DocumentFormat.OpenXml.Drawing.PositiveSize2DType)transform.Extents).Cx).HasValue)
                    {
                        width = ((DocumentFormat.OpenXml.OpenXmlSimpleValue<long>)((DocumentFormat.OpenXml.Drawing.PositiveSize2DType)transform.Extents).Cx).Value;
                        group.Width = Cyledex.Documents.ObjectModel.Length.FromEmus(width);
                    }
                    if ((DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<long>)((DocumentFormat.OpenXml.Drawing.PositiveSize2DType)transform.Extents).Cy != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<long>)null && ((DocumentFormat.OpenXml.OpenXmlSimpleType)((DocumentFormat.OpenXml.Drawing.PositiveSize2DType)transform.Extents).Cy).HasValue)
                    {
                        height = ((DocumentFormat.OpenXml.OpenXmlSimpleValue<long>)((DocumentFormat.OpenXml.Drawing.PositiveSize2DType)transform.Extents).Cy).Value;
                        group.Height = Cyledex.Documents.ObjectModel.Length.FromEmus(height);
                    }
                }

                // Child offset and scale are read only when ChildExtents exists. A ChildOffset
                // without ChildExtents is ignored, and the ref arguments keep their incoming
                // values.
                if ((object)transform.ChildExtents != null)
                {
                    // The child offset is returned negated and expressed in points through Length,
                    // unlike the scale, which is a plain ratio. Each axis is checked separately,
                    // and ChildOffset itself may be absent.
                    if ((object)transform.ChildOffset != null && (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<long>)((DocumentFormat.OpenXml.Drawing.Point2DType)transform.ChildOffset).X != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<long>)null && ((DocumentFormat.OpenXml.OpenXmlSimpleType)((DocumentFormat.OpenXml.Drawing.Point2DType)transform.ChildOffset).X).HasValue)
                    {
                        childOffsetX = -Cyledex.Documents.ObjectModel.Length.FromEmus(((DocumentFormat.OpenXml.OpenXmlSimpleValue<long>)((DocumentFormat.OpenXml.Drawing.Point2DType)transform.ChildOffset).X).Value).Points;
                    }
                    if ((object)transform.ChildOffset != null && (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<long>)((DocumentFormat.OpenXml.Drawing.Point2DType)transform.ChildOffset).Y != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<long>)null && ((DocumentFormat.OpenXml.OpenXmlSimpleType)((DocumentFormat.OpenXml.Drawing.Point2DType)transform.ChildOffset).Y).HasValue)
                    {
                        childOffsetY = -Cyledex.Documents.ObjectModel.Length.FromEmus(((DocumentFormat.OpenXml.OpenXmlSimpleValue<long>)((DocumentFormat.OpenXml.Drawing.Point2DType)transform.ChildOffset).Y).Value).Points;
                    }
                    if ((DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<long>)((DocumentFormat.OpenXml.Drawing.PositiveSize2DType)transform.ChildExtents).Cx != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<long>)null && ((DocumentFormat.OpenXml.OpenXmlSimpleType)((DocumentFormat.OpenXml.Drawing.PositiveSize2DType)transform.ChildExtents).Cx).HasValue)
                    {
                        // The scale is the group's extent divided by its child extent, both in
                        // EMUs. For example, an extent Cx of 2000000 over a child extent Cx of
                        // 1000000 gives scaleX = 2, and a child extent twice the extent gives 0.5.
                        scaleX = width / ((DocumentFormat.OpenXml.OpenXmlSimpleValue<long>)((DocumentFormat.OpenXml.Drawing.PositiveSize2DType)transform.ChildExtents).Cx).Value;
                    }
                    if ((DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<long>)((DocumentFormat.OpenXml.Drawing.PositiveSize2DType)transform.ChildExtents).Cy != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<long>)null && ((DocumentFormat.OpenXml.OpenXmlSimpleType)((DocumentFormat.OpenXml.Drawing.PositiveSize2DType)transform.ChildExtents).Cy).HasValue)
                    {
                        scaleY = height / ((DocumentFormat.OpenXml.OpenXmlSimpleValue<long>)((DocumentFormat.OpenXml.Drawing.PositiveSize2DType)transform.ChildExtents).Cy).Value;
                    }
                }

                if ((DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<int>)transform.Rotation != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<int>)null && ((DocumentFormat.OpenXml.OpenXmlSimpleType)transform.Rotation).HasValue)
                {
                    // Rotation is stored in 60000ths of a degree, and dividing by 60000d gives
                    // degrees as a double. For example, 5400000 becomes 90 and 2700000 becomes 45.
                    group.Rotation = ((DocumentFormat.OpenXml.OpenXmlSimpleValue<int>)transform.Rotation).Value / 60000d;
                }
            }
        }

        /// <summary>
        /// Builds a new canvas with at most one background fill, an outline taken from
        /// WholeFormatting, and the converted picture, shape and group children in their document
        /// order. Formatting that is absent leaves the matching canvas property unset.
        /// </summary>
        private Cyledex.Documents.ObjectModel.Shapes.DrawingCanvas ConvertCanvas(DocumentFormat.OpenXml.Office2010.Word.DrawingCanvas.WordprocessingCanvas canvas, DocumentFormat.OpenXml.Packaging.OpenXmlPart part)
        {
            Cyledex.Documents.ObjectModel.Shapes.DrawingCanvas result = new Cyledex.Documents.ObjectModel.Shapes.DrawingCanvas();
            DocumentFormat.OpenXml.OpenXmlElement fillElement;
            Cyledex.Documents.ObjectModel.Shapes.ShapeBase shape;
            if ((object)canvas.BackgroundFormatting != null)
            {
                // Only the first child of BackgroundFormatting that is one of these five fill
                // kinds is used. Later fill children are ignored, and if there is none the canvas
                // Fill stays unset.
                fillElement = System.Linq.Enumerable.FirstOrDefault<DocumentFormat.OpenXml.OpenXmlElement>((System.Collections.Generic.IEnumerable<DocumentFormat.OpenXml.OpenXmlElement>)canvas.BackgroundFormatting, new System.Func<DocumentFormat.OpenXml.OpenXmlElement, bool>((DocumentFormat.OpenXml.OpenXmlElement element) => {
                    return (object)element is DocumentFormat.OpenXml.Drawing.SolidFill || (object)element is DocumentFormat.OpenXml.Drawing.GradientFill || (object)element is DocumentFormat.OpenXml.Drawing.PatternFill || (object)element is DocumentFormat.OpenXml.Drawing.BlipFill || (object)element is DocumentFormat.OpenXml.Drawing.NoFill;
                }));
                
                if ((object)fillElement != null)
                {
                    bool ignored;
                    // ReadBrush receives null for its second argument, and its out flag is
                    // discarded here.
                    result.Fill = ReadBrush(fillElement, null, out ignored);
                }
            }

            // An outline is created only when both WholeFormatting and its Outline exist. A fresh
            // ShapeOutline is attached first, and ApplyOutline then fills it in place.
            if ((object)canvas.WholeFormatting != null && (object)canvas.WholeFormatting.Outline != null)
            {
                result.Outline = new Cyledex.Documents.ObjectModel.Shapes.ShapeOutline();
                ApplyOutline(canvas.WholeFormatting.Outline, null, result.Outline);
            }

            foreach (DocumentFormat.OpenXml.OpenXmlElement child in ((DocumentFormat.OpenXml.OpenXmlElement)canvas).ChildElements)
            {
                // Only these three element types are converted; the formatting children read above
                // and any other elements are skipped. A null from ConvertShapeElement drops that
                // child, so the canvas can hold fewer shapes than the XML lists.
                if ((object)child is DocumentFormat.OpenXml.Drawing.Pictures.Picture || (object)child is DocumentFormat.OpenXml.Office2010.Word.DrawingShape.WordprocessingShape || (object)child is DocumentFormat.OpenXml.Office2010.Word.DrawingGroup.WordprocessingGroup)
                {
                    shape = ConvertShapeElement(child, part);
                    if (shape != null)
                    {
                        result.Shapes.Add(shape);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Resolves the chart's relationship id against the part that contains the drawing. It
        /// returns null, with no chart, when the id is null or empty or when the resolved part is
        /// not a ChartPart.
        /// </summary>
        private ChartShape ConvertChart(DocumentFormat.OpenXml.Drawing.Charts.ChartReference chartReference, DocumentFormat.OpenXml.Packaging.OpenXmlPart part)
        {
            string relationshipId = ((DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)((DocumentFormat.OpenXml.Drawing.Charts.RelationshipIdType)chartReference).Id)?.Value;
            if (string.IsNullOrEmpty(relationshipId))
            {
                return null;
            }

            // The as cast turns a related part of any other type into null, which the next check
            // treats as no chart.
            DocumentFormat.OpenXml.Packaging.ChartPart chartPart = (object)((DocumentFormat.OpenXml.Packaging.OpenXmlPartContainer)part).GetPartById(relationshipId) as DocumentFormat.OpenXml.Packaging.ChartPart;
            if ((object)chartPart == null)
            {
                return null;
            }

            ChartShape chart = new ChartShape();
            // The context receives owner, the chart part, this converter and the still-empty
            // chart. Convert fills the chart in place, and the same object is returned afterwards.
            DocumentImporter.ChartConversionContext context = new DocumentImporter.ChartConversionContext(owner, chartPart, this, chart);
            context.Convert();
            return chart;
        }

        /// <summary>
        /// Copies an inline drawing's distance-from-text margins and its extent onto the given
        /// shape.
        /// </summary>
        public void ApplyInlineProperties(DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline inline, Cyledex.Documents.ObjectModel.Shapes.ShapeBase shape)
        {
            // Each side starts at zero. DistanceFromText is assigned even when no distance
            // attribute exists, so any margin already on the shape is replaced, by all zeros in
            // that case.
            Cyledex.Documents.ObjectModel.Length left = (Cyledex.Documents.ObjectModel.Length)0;
            Cyledex.Documents.ObjectModel.Length top = (Cyledex.Documents.ObjectModel.Length)0;
            Cyledex.Documents.ObjectModel.Length right = (Cyledex.Documents.ObjectModel.Length)0;
            Cyledex.Documents.ObjectModel.Length bottom = (Cyledex.Documents.ObjectModel.Length)0;
            // Each distance attribute is read as an unsigned EMU count and converted through
            // Length only when it is present; a missing side stays zero.
            if ((DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<uint>)inline.DistanceFromLeft != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<uint>)null && ((DocumentFormat.OpenXml.OpenXmlSimpleType)inline.DistanceFromLeft).HasValue)
            {
                left = Cyledex.Documents.ObjectModel.Length.FromEmus(((DocumentFormat.OpenXml.OpenXmlSimpleValue<uint>)inline.DistanceFromLeft).Value);
            }
            if ((DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<uint>)inline.DistanceFromTop != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<uint>)null && ((DocumentFormat.OpenXml.OpenXmlSimpleType)inline.DistanceFromTop).HasValue)
            {
                top = Cyledex.Documents.ObjectModel.Length.FromEmus(((DocumentFormat.OpenXml.OpenXmlSimpleValue<uint>)inline.DistanceFromTop).Value);
            }
            if ((DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<uint>)inline.DistanceFromRight != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<uint>)null && ((DocumentFormat.OpenXml.OpenXmlSimpleType)inline.DistanceFromRight).HasValue)
            {
                right = Cyledex.Documents.ObjectModel.Length.FromEmus(((DocumentFormat.OpenXml.OpenXmlSimpleValue<uint>)inline.DistanceFromRight).Value);
            }
            if ((DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<uint>)inline.DistanceFromBottom != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<uint>)null && ((DocumentFormat.OpenXml.OpenXmlSimpleType)inline.DistanceFromBottom).HasValue)
            {
                bottom = Cyledex.Documents.ObjectModel.Length.FromEmus(((DocumentFormat.OpenXml.OpenXmlSimpleValue<uint>)inline.DistanceFromBottom).Value);
            }
            shape.DistanceFromText = new Cyledex.Documents.ObjectModel.Margin(left, top, right, bottom);
            // Width and height are set per axis and only when the extent carries that value.
            // Without an Extent, or with one axis missing, the shape keeps its existing size on
            // that axis.
            if ((object)inline.Extent != null)
            {
                if ((DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<long>)inline.Extent.Cx != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<long>)null && ((DocumentFormat.OpenXml.OpenXmlSimpleType)inline.Extent.Cx).HasValue)
                {
                    shape.Width = Cyledex.Documents.ObjectModel.Length.FromEmus(((DocumentFormat.OpenXml.OpenXmlSimpleValue<long>)inline.Extent.Cx).Value);
                }
                if ((DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<long>)inline.Extent.Cy != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<long>)null && ((DocumentFormat.OpenXml.OpenXmlSimpleType)inline.Extent.Cy).HasValue)
                {
                    shape.Height = Cyledex.Documents.ObjectModel.Length.FromEmus(((DocumentFormat.OpenXml.OpenXmlSimpleValue<long>)inline.Extent.Cy).Value);
                }
            }
        }
    }
}
