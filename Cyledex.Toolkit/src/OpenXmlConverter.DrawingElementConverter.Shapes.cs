/*
 * Converts Open XML drawing elements (pictures, word-processing shapes, groups and canvases) into
 * the toolkit's own shape objects. ConvertShapeGroup and ConvertDrawingCanvas walk their child
 * elements and hand each supported one to CreateShape, so nested groups recurse through the same
 * path. While a group's children are converted, its child offset and scale sit on top of four
 * shared stacks, pushed before the loop and popped after it. Shape styling resolves theme line and
 * fill references through the owner's document helper, and preset geometry names are matched
 * through a lazily built, lock-guarded reflection map shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Shapes;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Packaging;
using Picture = Cyledex.Toolkit.Documents.Shapes.Picture;
using Shape = Cyledex.Toolkit.Documents.Shapes.Shape;

internal sealed partial class OpenXmlConverter
{
    private sealed partial class DrawingElementConverter
    {
        #region Image

        /// <summary>
        /// Accepts either a bare BlipFill or a Picture that wraps one; any other element gives null
        /// rather than an exception. Image bytes come from an embedded part or an external link,
        /// and cropping and transparency are applied afterwards.
        /// </summary>
        private Picture ConvertPicture(OpenXmlElement openXmlPicture, OpenXmlPart sourceDocPart)
        {
            DocumentFormat.OpenXml.Drawing.Pictures.BlipFill blipFill;
            if (openXmlPicture is DocumentFormat.OpenXml.Drawing.Pictures.BlipFill fill)
                blipFill = fill;
            else if (openXmlPicture is DocumentFormat.OpenXml.Drawing.Pictures.Picture picture)
                blipFill = picture.BlipFill;
            else
                return null;
            var blip = blipFill.Blip;
            var picResult = new Picture();
            // Looks for the shape properties on the element passed in, so a bare BlipFill argument
            // is searched, not a surrounding picture.
            var shapeProperties = openXmlPicture.GetFirstChild<DocumentFormat.OpenXml.Drawing.Pictures.ShapeProperties>();
            if (shapeProperties != null)
            {
                ApplyTransform(picResult, shapeProperties);
            }

            // An embedded relationship id takes precedence over a link; when both are absent
            // ImageData stays null and the crop block below is skipped.
            if (blip.Embed != null && !string.IsNullOrEmpty(blip.Embed.Value))
            {
                // The relationship is resolved against the part that owns the drawing, so the same
                // id can mean different images in different parts; an id that resolves to a
                // non-image part is treated like a missing one.
                var imagePart = sourceDocPart.GetPartById(blip.Embed.Value) as ImagePart;
                if (imagePart == null)
                {
                    throw new Exception($"The supplied embedded image id '{blip.Embed.Value}' is not found.");
                }

                // The whole part stream is read into memory in one call, with its length cast to
                // int; the reader disposes the part stream when the block ends.
                using (var reader = new BinaryReader(imagePart.GetStream()))
                {
                    // The exact content type string decides the GIF flag; any other image type is
                    // passed as non-GIF.
                    bool isGifImage = imagePart.ContentType.Equals("image/gif");
                    picResult.ImageData = ImageData.FromBytes(reader.ReadBytes((int)reader.BaseStream.Length), isGifImage);
                }
            }
            else if (blip.Link != null && !string.IsNullOrEmpty(blip.Link.Value))
            {
                var pictRel = sourceDocPart.GetReferenceRelationship(blip.Link);
                if (pictRel == null)
                {
                    throw new Exception("Link to an image refers to a media that does not exist: " + blip.Link.Value + ".");
                }
                // Only external relationships are loaded; an internal link relationship leaves
                // ImageData null without raising.
                if (pictRel.IsExternal)
                {
                    picResult.ImageData = ImageData.LoadFromUri(pictRel.Uri);
                }
            }


            var sourceRectangle = blipFill.SourceRectangle;
            // Cropping needs loaded image data, because the crop values are stored on the
            // ImageData object itself.
            if (sourceRectangle != null && picResult.ImageData != null)
            {
                if (sourceRectangle.Left != null && sourceRectangle.Left.HasValue)
                {
                    // Source rectangle values are thousandths of a percent, so dividing by 1000
                    // yields percent: l="25000" gives CropLeft 25. Edges that are absent keep the
                    // ImageData default.
                    picResult.ImageData.CropLeft = sourceRectangle.Left.Value / 1000d;
                }
                if (sourceRectangle.Top != null && sourceRectangle.Top.HasValue)
                {
                    picResult.ImageData.CropTop = sourceRectangle.Top.Value / 1000d;
                }
                if (sourceRectangle.Right != null && sourceRectangle.Right.HasValue)
                {
                    picResult.ImageData.CropRight = sourceRectangle.Right.Value / 1000d;
                }
                if (sourceRectangle.Bottom != null && sourceRectangle.Bottom.HasValue)
                {
                    picResult.ImageData.CropBottom = sourceRectangle.Bottom.Value / 1000d;
                }
            }

            var alphaModulationFixed = blip.GetFirstChild<AlphaModulationFixed>();
            // A zero or absent amount leaves Transparency untouched; amt="40000" gives 1 - 0.4 =
            // 0.6 transparency.
            if (alphaModulationFixed?.Amount != null && alphaModulationFixed.Amount > 0)
            {
                // 100% = 100000
                picResult.Transparency = 1 - (alphaModulationFixed.Amount / 100000.0);
            }

            return picResult;
        }


        #endregion

        #region Shape

        /// <summary>
        /// Geometry and style come from the shape properties; text content is imported only when a
        /// TextBoxInfo2 child is present, and a shape with neither still yields an empty Shape.
        /// </summary>
        private Shape ConvertShape(DocumentFormat.OpenXml.Office2010.Word.DrawingShape.WordprocessingShape openXmlShape, OpenXmlPart sourceDocPart)
        {
            var newShape = new Shape();

            var shapeProperties = openXmlShape.GetFirstChild<DocumentFormat.OpenXml.Office2010.Word.DrawingShape.ShapeProperties>();
            if (shapeProperties != null)
            {
                ApplyShapeGeometry(newShape, openXmlShape, shapeProperties);
            }

            // Only the first TextBoxInfo2 child is used; later ones are ignored.
            var openXmlElement = openXmlShape.FirstOrDefault(el => el is DocumentFormat.OpenXml.Office2010.Word.DrawingShape.TextBoxInfo2);
            if (openXmlElement is DocumentFormat.OpenXml.Office2010.Word.DrawingShape.TextBoxInfo2 shapeTextBoxInfo2)
            {
                ApplyTextBoxProperties(newShape, openXmlShape, shapeTextBoxInfo2, sourceDocPart);
            }

            return newShape;
        }

        private void ApplyTextBoxProperties(Shape newShape, DocumentFormat.OpenXml.Office2010.Word.DrawingShape.WordprocessingShape shape,
            DocumentFormat.OpenXml.Office2010.Word.DrawingShape.TextBoxInfo2 shapeTextBoxInfo2, OpenXmlPart sourceDocPart)
        {
            // Without text box content the body properties are not read either, so insets,
            // anchoring and autofit stay at their defaults.
            if (shapeTextBoxInfo2.TextBoxContent == null)
                return;
            // The importer writes converted paragraphs straight into the shape's content element
            // list, using the same source part so relationships inside the text resolve correctly.
            var context = new StoryContentImporter(owner, sourceDocPart, newShape.Content.Elements);
            context.Convert(shapeTextBoxInfo2.TextBoxContent);

            var textBodyProperties = shape.GetFirstChild<DocumentFormat.OpenXml.Office2010.Word.DrawingShape.TextBodyProperties>();
            if (textBodyProperties != null)
            {
                // Each inset starts at zero, so the Padding built below has zero on every side
                // whose attribute is missing, not a DrawingML default.
                Length lInset = 0;
                Length tInset = 0;
                Length rInset = 0;
                Length bInset = 0;
                if (textBodyProperties.LeftInset != null && textBodyProperties.LeftInset.HasValue)
                {
                    lInset = Length.FromEmu(textBodyProperties.LeftInset.Value);
                }
                if (textBodyProperties.TopInset != null && textBodyProperties.TopInset.HasValue)
                {
                    tInset = Length.FromEmu(textBodyProperties.TopInset.Value);
                }
                if (textBodyProperties.RightInset != null && textBodyProperties.RightInset.HasValue)
                {
                    rInset = Length.FromEmu(textBodyProperties.RightInset.Value);
                }
                if (textBodyProperties.BottomInset != null && textBodyProperties.BottomInset.HasValue)
                {
                    bInset = Length.FromEmu(textBodyProperties.BottomInset.Value);
                }

                newShape.Content.Padding = new Padding(lInset, tInset, rInset, bInset);

                if (textBodyProperties.Anchor != null && textBodyProperties.Anchor.HasValue)
                {
                    // Only Center and Bottom are mapped; Top and any other anchor value leave the
                    // content's existing vertical alignment.
                    if (textBodyProperties.Anchor.Value == TextAnchoringTypeValues.Center)
                    {
                        newShape.Content.VerticalAlignment = TextBoxContentVerticalAlignment.Center;
                    }
                    else if (textBodyProperties.Anchor.Value == TextAnchoringTypeValues.Bottom)
                    {
                        newShape.Content.VerticalAlignment = TextBoxContentVerticalAlignment.Bottom;
                    }
                }

                // The mere presence of the autofit element turns on resizing; it carries no values
                // to read.
                var shapeAutoFit = textBodyProperties.GetFirstChild<ShapeAutoFit>();
                if (shapeAutoFit != null)
                {
                    newShape.ResizeToFitContent = true;
                }
            }
        }

        /// <summary>
        /// Order matters here: the theme style is applied first, then the transform, then geometry
        /// and its adjust guides, so anything set from the style can later be overridden.
        /// </summary>
        private void ApplyShapeGeometry(Shape newShape, DocumentFormat.OpenXml.Office2010.Word.DrawingShape.WordprocessingShape shape,
            DocumentFormat.OpenXml.Office2010.Word.DrawingShape.ShapeProperties shapeProperties)
        {
            var shapeStyle = shape.GetFirstChild<DocumentFormat.OpenXml.Office2010.Word.DrawingShape.ShapeStyle>();
            if (shapeStyle != null)
            {
                ApplyShapeStyle(newShape, shapeStyle);
            }

            if (shapeProperties != null)
            {
                ApplyTransform(newShape, shapeProperties);
            }

            // The first preset or custom geometry child wins; if neither exists GeometryType is
            // left unchanged and no adjust values are read.
            var openXmlElement = shapeProperties.Elements().FirstOrDefault(el =>
                (el is PresetGeometry) || (el is CustomGeometry));

            OpenXmlElement geometryElement = openXmlElement;
            if (openXmlElement is PresetGeometry shapeGeometryPreset)
            {
                // A preset element without a prst value is treated as a line.
                var presetShape = shapeGeometryPreset.Preset != null && shapeGeometryPreset.Preset.HasValue ? shapeGeometryPreset.Preset.Value : ShapeTypeValues.Line;
                newShape.GeometryType = GetGeometryTypeFromOpenXmlPresetShape(presetShape);
            }
            else if (openXmlElement is CustomGeometry shapeGeometryExtended)
            {
                // Custom geometry counts only when it has a path list; in that case the entire
                // geometry element's XML is handed to the shape to parse.
                if (shapeGeometryExtended.PathList != null)
                {
                    newShape.GeometryType = GeometryType.Custom;
                    newShape.LoadGeometryXml(shapeGeometryExtended.OuterXml);
                }
            }

            // Adjust guides are read from whichever geometry element was found, preset or custom.
            var adjValueList = geometryElement?.GetFirstChild<AdjustValueList>();
            if (adjValueList != null)
            {
                for (var i = 0; i < adjValueList.ChildElements.Count; i++)
                {
                    // Entries that are not guides, or lack a name or formula, are skipped
                    // silently; the rest are parsed and appended in document order.
                    if (!(adjValueList.ChildElements[i] is ShapeGuide guide))
                        continue;
                    if (guide.Name == null || !guide.Name.HasValue)
                        continue;
                    var name = guide.Name.Value;
                    if (guide.Formula == null || !guide.Formula.HasValue)
                        continue;
                    var formulaString = guide.Formula.Value;
                    var formula = newShape.ParseFormula(name, formulaString);
                    newShape.Formulas.Add(formula);
                }
            }
        }

        /// <summary>
        /// Theme style references are one-based in DrawingML and index 0 means no theme style, so
        /// only positive indices are looked up, shifted down by one: idx="2" selects theme entry 1.
        /// </summary>
        private void ApplyShapeStyle(ShapeBase newShape, DocumentFormat.OpenXml.Office2010.Word.DrawingShape.ShapeStyle shapeStyle)
        {
            var lineRef = shapeStyle.LineReference;
            if (lineRef != null && lineRef.Index != null && lineRef.Index.HasValue && lineRef.Index.Value > 0)
            {
                // An outline is created only when none was set explicitly and none exists, so a
                // pre-existing outline receives the theme line style instead of being replaced.
                if (!newShape.IsValueSet(ShapeBase.OutlineProperty) && newShape.Outline == null)
                    newShape.Outline = new ShapeOutline();
                // The reference's first child, typically its color, is passed both to the theme
                // lookup and to ApplyOutline so the referenced style can be recolored.
                var pen = owner.documentHelper.Theme.GetLineStyle((int)lineRef.Index.Value - 1, lineRef.FirstChild, newShape.Outline);
                ApplyOutline(pen, lineRef.FirstChild, newShape.Outline);
            }

            var fillRef = shapeStyle.FillReference;
            if (fillRef != null && fillRef.Index != null && fillRef.Index.HasValue && fillRef.Index.Value > 0)
            {
                var brush = owner.documentHelper.Theme.GetFillStyle((int)fillRef.Index.Value - 1, fillRef.FirstChild);
                // A theme lookup that yields no brush keeps whatever fill the shape already had.
                if (brush != null)
                {
                    newShape.Fill = brush;
                }
            }
        }

        #endregion

        #region Group

        /// <summary>
        /// Maps a DrawingML preset to the geometry type that carries its name; a preset without a
        /// geometry type gives None.
        /// </summary>
        private static GeometryType GetGeometryTypeFromOpenXmlPresetShape(ShapeTypeValues presetShape)
        {
            // Double-checked locking: the outer test avoids the lock after the first call, the
            // inner test stops a second thread from rebuilding the map, and the field is assigned
            // only once the map is complete, so readers never see a partial dictionary.
            if (geometryTypes == null)
            {
                lock (syncRoot)
                {
                    if (geometryTypes == null)
                    {
                        var map = new Dictionary<ShapeTypeValues, GeometryType>();
                        // Every public static field of GeometryType that carries a
                        // GeometryNameAttribute contributes one entry keyed by its definition file
                        // name; a duplicate name would make Add throw while the map is being
                        // built.
                        foreach (var field in typeof(GeometryType).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
                        {
                            var name = field.GetCustomAttributes(false).OfType<GeometryNameAttribute>().SingleOrDefault();
                            if (name != null)
                                map.Add(new ShapeTypeValues(name.DefinitionFileName), (GeometryType)field.GetValue(null));
                        }
                        geometryTypes = map;
                    }
                }
            }
            return geometryTypes.TryGetValue(presetShape, out GeometryType type) ? type : GeometryType.None;
        }

        /// <summary>
        /// The group's own transform is read first, and the child coordinate offset and scale it
        /// yields are pushed before the children are converted and popped afterwards, so a nested
        /// group's values sit on top only while its own children are processed.
        /// </summary>
        private ShapeGroup ConvertShapeGroup(OpenXmlElement openXmlGroup, OpenXmlPart sourceDocPart)
        {
            var newGroup = new ShapeGroup();

            // Identity defaults: without group properties the pushed values are zero offset and
            // scale 1.
            double translateX = 0;
            double translateY = 0;
            double scaleX = 1;
            double scaleY = 1;
            var groupShapeProperties = openXmlGroup.GetFirstChild<DocumentFormat.OpenXml.Office2010.Word.DrawingGroup.GroupShapeProperties>();
            if (groupShapeProperties != null)
            {
                ApplyGroupTransform(newGroup, groupShapeProperties, ref translateX, ref translateY, ref scaleX, ref scaleY);
            }

            // The four stacks are created together on first use, so checking one of them is
            // enough.
            if (scaleXStack == null)
            {
                offsetXStack = new Stack<double>();
                offsetYStack = new Stack<double>();
                scaleXStack = new Stack<double>();
                scaleYStack = new Stack<double>();
            }

            offsetXStack.Push(translateX);
            offsetYStack.Push(translateY);
            scaleXStack.Push(scaleX);
            scaleYStack.Push(scaleY);

            var elementList = openXmlGroup.ChildElements;
            foreach (var childElement in elementList)
            {
                // Only pictures, word-processing shapes and nested groups are converted; the
                // group's properties and other children are skipped.
                if (!(childElement is DocumentFormat.OpenXml.Drawing.Pictures.Picture
                    || childElement is DocumentFormat.OpenXml.Office2010.Word.DrawingShape.WordprocessingShape
                    || childElement is DocumentFormat.OpenXml.Office2010.Word.DrawingGroup.GroupShape))
                    continue;
                var result = CreateShape(childElement, sourceDocPart);

                // Children that CreateShape cannot convert come back null and are left out of the
                // group.
                if (result != null)
                {
                    newGroup.Shapes.Add(result);
                }
            }

            offsetXStack.Pop();
            offsetYStack.Pop();
            scaleXStack.Pop();
            scaleYStack.Pop();

            return newGroup;
        }

        private void ApplyGroupTransform(ShapeGroup newGroup, DocumentFormat.OpenXml.Office2010.Word.DrawingGroup.GroupShapeProperties groupShapeProperties, ref double translateX, ref double translateY, ref double scaleX, ref double scaleY)
        {
            var xfrm = groupShapeProperties.GetFirstChild<TransformGroup>();
            if (xfrm != null)
            {
                // An absent flip attribute counts as false; with no flips FlipOrientation keeps
                // its existing value.
                var flipHorizontal = xfrm.HorizontalFlip != null && xfrm.HorizontalFlip.HasValue && xfrm.HorizontalFlip.Value;
                var flipVertical = xfrm.VerticalFlip != null && xfrm.VerticalFlip.HasValue && xfrm.VerticalFlip.Value;
                if (flipHorizontal && !flipVertical)
                {
                    newGroup.FlipOrientation = FlipOrientation.Horizontal;
                }
                else if (!flipHorizontal & flipVertical)
                {
                    newGroup.FlipOrientation = FlipOrientation.Vertical;
                }
                else if (flipHorizontal & flipVertical)
                {
                    newGroup.FlipOrientation = FlipOrientation.Both;
                }

                if (xfrm.Offset != null)
                {
                    if (xfrm.Offset.X != null && xfrm.Offset.X.HasValue)
                    {
                        newGroup.OffsetX = Length.FromEmu(xfrm.Offset.X.Value);
                    }
                    if (xfrm.Offset.Y != null && xfrm.Offset.Y.HasValue)
                    {
                        newGroup.OffsetY = Length.FromEmu(xfrm.Offset.Y.Value);
                    }
                }

                // The outer extents are kept as raw EMU because the child scale below is a ratio
                // of EMU values.
                double currentGroupCx = 0;
                double currentGroupCy = 0;
                if (xfrm.Extents != null)
                {
                    if (xfrm.Extents.Cx != null && xfrm.Extents.Cx.HasValue)
                    {
                        currentGroupCx = xfrm.Extents.Cx.Value;
                        newGroup.Width = Length.FromEmu(currentGroupCx);
                    }
                    if (xfrm.Extents.Cy != null && xfrm.Extents.Cy.HasValue)
                    {
                        currentGroupCy = xfrm.Extents.Cy.Value;
                        newGroup.Height = Length.FromEmu(currentGroupCy);
                    }
                }

                if (xfrm.ChildExtents != null)
                {
                    if (xfrm.ChildOffset.X != null && xfrm.ChildOffset.X.HasValue)
                    {
                        // The child offset is negated so children positioned at the child origin
                        // land at the group's origin; 12700 EMU is one point, so chOff x="12700"
                        // gives translateX = -1.
                        translateX = -Length.FromEmu(xfrm.ChildOffset.X.Value).Points;
                    }
                    if (xfrm.ChildOffset.Y != null && xfrm.ChildOffset.Y.HasValue)
                    {
                        translateY = -Length.FromEmu(xfrm.ChildOffset.Y.Value).Points;
                    }
                    if (xfrm.ChildExtents.Cx != null && xfrm.ChildExtents.Cx.HasValue)
                    {
                        // Scale maps child coordinates onto the group's real size: ext cx="914400"
                        // with chExt cx="1828800" gives scaleX 0.5. With no outer width the scale
                        // becomes 0.
                        scaleX = currentGroupCx / xfrm.ChildExtents.Cx.Value;
                    }
                    if (xfrm.ChildExtents.Cy != null && xfrm.ChildExtents.Cy.HasValue)
                    {
                        scaleY = currentGroupCy / xfrm.ChildExtents.Cy.Value;
                    }
                }

                if (xfrm.Rotation != null && xfrm.Rotation.HasValue)
                {
                    // Rotation is stored in 60000ths of a degree, so rot="5400000" becomes 90.
                    newGroup.Rotation = xfrm.Rotation.Value / 60000.0;
                }
            }
        }

        #endregion

        #region Canvas

        /// <summary>
        /// The canvas takes its fill from background formatting and its outline from whole
        /// formatting, then converts its child drawing elements through the same CreateShape path
        /// used for groups.
        /// </summary>
        private DrawingCanvas ConvertDrawingCanvas(DocumentFormat.OpenXml.Office2010.Word.DrawingCanvas.WordprocessingCanvas openXmlCanvas, OpenXmlPart sourceDocPart)
        {
            var newCanvas = new DrawingCanvas();

            if (openXmlCanvas.BackgroundFormatting != null)
            {
                // The first fill-type child becomes the canvas fill; the null-fill flag returned
                // by CreateFillBrush is not used here.
                var formatting = openXmlCanvas.BackgroundFormatting.FirstOrDefault(e => e is SolidFill || e is GradientFill
                                                                                                        || e is PatternFill || e is BlipFill || e is NoFill);
                if (formatting != null)
                {
                    bool wasNullFill;
                    newCanvas.Fill = owner.documentHelper.DrawingML.CreateFillBrush(formatting, null, out wasNullFill);
                }
            }

            if (openXmlCanvas.WholeFormatting != null)
            {
                if (openXmlCanvas.WholeFormatting.Outline != null)
                {
                    // A new outline is always created when the canvas has one, and no color
                    // reference is passed, so the outline element alone supplies its properties.
                    newCanvas.Outline = new ShapeOutline();
                    ApplyOutline(openXmlCanvas.WholeFormatting.Outline, null, newCanvas.Outline);
                }
            }

            var elementList = openXmlCanvas.ChildElements;
            foreach (var element in elementList)
            {
                // The filter for canvas children names WordprocessingGroup where the group filter
                // above names GroupShape; other children are skipped.
                if (!(element is DocumentFormat.OpenXml.Drawing.Pictures.Picture
                    || element is DocumentFormat.OpenXml.Office2010.Word.DrawingShape.WordprocessingShape
                    || element is DocumentFormat.OpenXml.Office2010.Word.DrawingGroup.WordprocessingGroup))
                    continue;
                var result = CreateShape(element, sourceDocPart);

                // Unconvertible children come back null and are dropped, so the canvas may hold
                // fewer shapes than its element has children.
                if (result != null)
                {
                    newCanvas.Shapes.Add(result);
                }
            }

            return newCanvas;
        }


        #endregion

    }
}
