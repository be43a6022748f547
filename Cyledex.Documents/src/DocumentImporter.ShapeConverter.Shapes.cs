/*
 * Converts DrawingML picture, shape and group elements from a Word document into the importer's
 * shape model. Group conversion pushes one translate and scale entry onto each of four shared
 * stacks, converts its children, then pops them. ApplyTransform reads the top entries, so nested
 * children are mapped through their innermost enclosing group. Shapes take theme style references
 * first and then their own spPr transform, fill, outline and effects. Text box content is handed
 * to a BodyConverter that writes into the shape's content.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Office2010.Word.DrawingShape;

using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Shapes;
using Cyledex.Documents.ObjectModel.Shapes.Expressions;

using Picture = Cyledex.Documents.ObjectModel.Shapes.Picture;
using Shape = Cyledex.Documents.ObjectModel.Shapes.Shape;
using Outline = DocumentFormat.OpenXml.Drawing.Outline;
using BlipFill = DocumentFormat.OpenXml.Drawing.Pictures.BlipFill;
using ShapeProperties = DocumentFormat.OpenXml.Office2010.Word.DrawingShape.ShapeProperties;
using ShapeStyle = DocumentFormat.OpenXml.Office2010.Word.DrawingShape.ShapeStyle;

internal sealed partial class DocumentImporter
{
    private sealed partial class ShapeConverter
    {
        #region Common

        /// <summary>
        /// Reads xfrm flips, offset, extents and rotation, then fill, outline and effects from any
        /// element that holds them, such as wps:spPr or pic:spPr. Attributes that are absent leave
        /// the existing value on the shape untouched.
        /// </summary>
        private void ApplyTransform(ShapeBase shapeBase, OpenXmlCompositeElement commonTransformable)
        {
            Transform2D transform = commonTransformable.GetFirstChild<Transform2D>();
            if (transform != null)
            {
                // Each flip attribute counts as set only when present and true. When neither is
                // set, FlipOrientation is not assigned.
                bool flipH = transform.HorizontalFlip != null && transform.HorizontalFlip.HasValue && transform.HorizontalFlip.Value;
                bool flipV = transform.VerticalFlip != null && transform.VerticalFlip.HasValue && transform.VerticalFlip.Value;
                if (flipH && !flipV)
                {
                    shapeBase.FlipOrientation = FlipOrientation.Horizontal;
                }
                else if (!flipH && flipV)
                {
                    shapeBase.FlipOrientation = FlipOrientation.Vertical;
                }
                else if (flipH && flipV)
                {
                    shapeBase.FlipOrientation = FlipOrientation.Both;
                }

                if (transform.Offset != null)
                {
                    if (transform.Offset.X != null && transform.Offset.X.HasValue)
                    {
                        // Offsets and extents are in EMUs, as OOXML stores them, and FromEmus
                        // turns them into Length values.
                        shapeBase.OffsetX = Length.FromEmus(transform.Offset.X.Value);
                    }
                    if (transform.Offset.Y != null && transform.Offset.Y.HasValue)
                    {
                        shapeBase.OffsetY = Length.FromEmus(transform.Offset.Y.Value);
                    }
                }
                if (transform.Extents != null)
                {
                    if (transform.Extents.Cx != null && transform.Extents.Cx.HasValue)
                    {
                        shapeBase.Width = Length.FromEmus(transform.Extents.Cx.Value);
                    }
                    if (transform.Extents.Cy != null && transform.Extents.Cy.HasValue)
                    {
                        shapeBase.Height = Length.FromEmus(transform.Extents.Cy.Value);
                    }
                }
                if (transform.Rotation != null && transform.Rotation.HasValue)
                {
                    // DrawingML stores angles in 60000ths of a degree, so 5400000 becomes 90.
                    shapeBase.Rotation = transform.Rotation.Value / 60000d;
                }
                // Inside a group, the top stack entries are the innermost group's translate
                // (offsetXStack for X, marginStack for Y) and scale (extentStack for X,
                // offsetStack for Y). Translation is added before scaling: with translate 100 and
                // scale 0.5, an offset of 200 becomes (200 + 100) × 0.5 = 150 and a width of 400
                // becomes 200. Outside any group the stacks are null or empty and nothing changes.
                if (extentStack != null && extentStack.Count > 0)
                {
                    shapeBase.OffsetX += (Length)offsetXStack.Peek();
                    shapeBase.OffsetY += (Length)marginStack.Peek();
                    shapeBase.OffsetX *= extentStack.Peek();
                    shapeBase.OffsetY *= offsetStack.Peek();
                    shapeBase.Width *= extentStack.Peek();
                    shapeBase.Height *= offsetStack.Peek();
                }
            }

            // Only the first fill-type child is used. Because ApplyShapeStyle runs before this
            // method, an explicit fill here replaces a fill taken from the style.
            OpenXmlElement fill = commonTransformable.FirstOrDefault(e => e is NoFill || e is SolidFill || e is GradientFill || e is DocumentFormat.OpenXml.Drawing.BlipFill || e is PatternFill || e is GroupFill);
            if (fill != null)
            {
                bool dynamicColor;
                // The dynamic-color flag returned by ReadBrush is not used here.
                shapeBase.Fill = ReadBrush(fill, null, out dynamicColor);
            }

            Outline outline = commonTransformable.FirstOrDefault(e => e is Outline) as Outline;
            if (outline != null)
            {
                // An outline is created only when none exists. Settings from a style line
                // reference and from this ln element are then layered onto the same object.
                if (!shapeBase.HasValue(ShapeBase.OutlineProperty) && shapeBase.Outline == null)
                {
                    shapeBase.Outline = new ShapeOutline();
                }
                ApplyOutline(outline, null, shapeBase.Outline);
            }
            EffectList effectList = commonTransformable.FirstOrDefault(e => e is EffectList) as EffectList;
            if (effectList != null)
            {
                ReadEffects(effectList, shapeBase.Effects);
            }

        }

        /// <summary>
        /// Accepts either a pic:pic or a bare blipFill and returns null for anything else. Image
        /// bytes come from an embedded part, or else from an external link.
        /// </summary>
        private Picture CreatePicture(OpenXmlElement source, OpenXmlPart sourcePart)
        {
            BlipFill blipFill;
            if (source is BlipFill)
            {
                blipFill = (BlipFill)source;
            }
            else if (source is DocumentFormat.OpenXml.Drawing.Pictures.Picture)
            {
                blipFill = ((DocumentFormat.OpenXml.Drawing.Pictures.Picture)source).BlipFill;
            }
            else
            {
                return null;
            }
            Blip blip = blipFill.Blip;
            Picture picture = new Picture();
            // This is looked up on the source itself, so a bare blipFill source normally finds no
            // spPr and the picture keeps its default geometry.
            DocumentFormat.OpenXml.Drawing.Pictures.ShapeProperties shapeProperties = source.GetFirstChild<DocumentFormat.OpenXml.Drawing.Pictures.ShapeProperties>();
            if (shapeProperties != null)
            {
                ApplyTransform(picture, shapeProperties);
            }

            // An embedded relationship takes priority over a linked one. An id that resolves to a
            // part that is not an ImagePart throws.
            if (blip.Embed != null && !string.IsNullOrEmpty(blip.Embed.Value))
            {
                ImagePart image = sourcePart.GetPartById(blip.Embed.Value) as ImagePart;
                if (image == null)
                {
                    throw new Exception(string.Format(ResourceStrings.GetString(1626271831), blip.Embed.Value));
                }
                // The whole part stream is read at once, and its length is cast to int.
                using (BinaryReader reader = new BinaryReader(image.GetStream()))
                {
                    picture.ImageData = ImageData.FromBytes(reader.ReadBytes((int)reader.BaseStream.Length));
                }
            }
            else if (blip.Link != null && !string.IsNullOrEmpty(blip.Link.Value))
            {
                ReferenceRelationship r = sourcePart.GetReferenceRelationship(blip.Link);
                if (r == null)
                {
                    throw new Exception(ResourceStrings.GetString(1626271766) + blip.Link.Value + ResourceStrings.GetString(1626271985));
                }
                // A relationship that is found but is not external leaves ImageData null, which
                // also skips the cropping below.
                if (r.IsExternal)
                {
                    picture.ImageData = ImageData.FromUri(r.Uri);
                }
            }

            RelativeRectangleType srcRect = blipFill.SourceRectangle;
            if (srcRect != null && picture.ImageData != null)
            {
                if (srcRect.Left != null && srcRect.Left.HasValue)
                {
                    // srcRect values are in thousandths of a percent, so 25000 becomes 25.
                    picture.ImageData.CropLeft = srcRect.Left.Value / 1000.0;
                }
                if (srcRect.Top != null && srcRect.Top.HasValue)
                {
                    picture.ImageData.CropTop = srcRect.Top.Value / 1000.0;
                }
                if (srcRect.Right != null && srcRect.Right.HasValue)
                {
                    picture.ImageData.CropRight = srcRect.Right.Value / 1000.0;
                }
                if (srcRect.Bottom != null && srcRect.Bottom.HasValue)
                {
                    picture.ImageData.CropBottom = srcRect.Bottom.Value / 1000.0;
                }
            }

            AlphaModulationFixed alpha = blip.GetFirstChild<AlphaModulationFixed>();
            // alphaModFix amount is in thousandths of a percent of opacity: 40000 gives a
            // transparency of 1 − 0.4 = 0.6. A missing or zero amount leaves Transparency
            // unchanged.
            if (alpha?.Amount != null && alpha.Amount > 0)
            {
                picture.Transparency = 1 - (alpha.Amount / 100000.0);
            }

            return picture;
        }

        /// <summary>
        /// Geometry and style are applied only when the shape has spPr. Text content is loaded only
        /// when the shape has a txbx child.
        /// </summary>
        private Shape CreateShape(WordprocessingShape source, OpenXmlPart sourcePart)
        {
            Shape shape = new Shape();
            ShapeProperties shapeProperties = source.GetFirstChild<ShapeProperties>();
            if (shapeProperties != null)
            {
                ApplyShapeProperties(shape, source, shapeProperties);
            }
            OpenXmlElement textBox = source.FirstOrDefault(f => f is TextBoxInfo2);
            if (textBox is TextBoxInfo2)
            {
                ApplyTextBoxContent(shape, source, (TextBoxInfo2)textBox, sourcePart);
            }

            return shape;
        }

        /// <summary>
        /// Nothing is done, not even insets, when the text box has no txbxContent.
        /// </summary>
        private void ApplyTextBoxContent(Shape shape, WordprocessingShape wordprocessingShape, TextBoxInfo2 textBoxInfo, OpenXmlPart sourcePart)
        {
            if (textBoxInfo.TextBoxContent == null)
            {
                return;
            }

            // The converter appends the body's paragraphs and tables directly into the shape's
            // content element list.
            BodyConverter builder = new BodyConverter(owner, sourcePart, shape.Content.Elements);
            builder.ProcessContent(textBoxInfo.TextBoxContent);

            TextBodyProperties textBody = wordprocessingShape.GetFirstChild<TextBodyProperties>();
            if (textBody != null)
            {
                // Insets that are absent stay at zero. The left inset is held in w and the right
                // inset in h, and the Padding arguments run left, top, right, bottom.
                Length w = (Length)0;
                Length h = (Length)0;
                Length top = (Length)0, bottom = (Length)0;

                if (textBody.LeftInset != null && textBody.LeftInset.HasValue)
                {
                    w = Length.FromEmus(textBody.LeftInset.Value);
                }
                if (textBody.TopInset != null && textBody.TopInset.HasValue)
                {
                    top = Length.FromEmus(textBody.TopInset.Value);
                }
                if (textBody.RightInset != null && textBody.RightInset.HasValue)
                {
                    h = Length.FromEmus(textBody.RightInset.Value);
                }
                if (textBody.BottomInset != null && textBody.BottomInset.HasValue)
                {
                    bottom = Length.FromEmus(textBody.BottomInset.Value);
                }

                shape.Content.Padding = new Padding(w, top, h, bottom);

                if (textBody.Anchor != null && textBody.Anchor.HasValue)
                {
                    // Only Center and Bottom anchors are mapped. Top and any other anchor keep the
                    // content's default vertical alignment.
                    switch (textBody.Anchor.Value)
                    {
                        case var _ when textBody.Anchor.Value == TextAnchoringTypeValues.Center:
                            shape.Content.VerticalAlignment = TextBoxContentVerticalAlignment.Center;
                            break;

                        case var _ when textBody.Anchor.Value == TextAnchoringTypeValues.Bottom:
                            shape.Content.VerticalAlignment = TextBoxContentVerticalAlignment.Bottom;
                            break;
                    }
                }

                // Only the presence of spAutoFit is checked. Its attributes are not read.
                if (textBody.GetFirstChild<ShapeAutoFit>() != null)
                {
                    shape.ResizeToFitContent = true;
                }
            }
        }

        /// <summary>
        /// The style is applied before the transform so that explicit spPr fill and outline values
        /// override the style's theme values.
        /// </summary>
        private void ApplyShapeProperties(Shape shape, WordprocessingShape wordprocessingShape, ShapeProperties properties)
        {
            ShapeStyle style = wordprocessingShape.GetFirstChild<ShapeStyle>();
            if (style != null)
            {
                ApplyShapeStyle(shape, style);
            }

            if (properties != null)
            {
                ApplyTransform(shape, properties);
            }

            // This dereferences properties without a null check, so it relies on callers passing a
            // non-null value, as CreateShape does.
            OpenXmlElement p = properties.Elements().FirstOrDefault(e => e is PresetGeometry || e is CustomGeometry);
            if (p is PresetGeometry)
            {
                var preset = (PresetGeometry)p;
                // A prstGeom without a prst attribute is treated as a line.
                ShapeTypeValues pst = preset.Preset != null && preset.Preset.HasValue ? preset.Preset.Value : ShapeTypeValues.Line;
                shape.GeometryType = GetGeometryType(pst);
            }
            else if (p is CustomGeometry)
            {
                var cust = (CustomGeometry)p;
                // A custGeom without a path list leaves GeometryType unchanged and loads no
                // geometry XML.
                if (cust.PathList != null)
                {
                    shape.GeometryType = GeometryType.Custom;
                    shape.LoadGeometryXml(cust.OuterXml);
                }
            }
            // Adjust values are read from whichever geometry element was found. Each gd with both
            // a name and a formula becomes a shape formula, and a repeated name replaces the
            // earlier one.
            AdjustValueList avList = p?.GetFirstChild<AdjustValueList>();
            if (avList != null)
            {
                for (int i = 0; i < avList.ChildElements.Count; i++)
                {
                    var sg = avList.ChildElements[i] as ShapeGuide;
                    if (sg != null && sg.Name != null && sg.Name.HasValue)
                    {
                        string name = sg.Name.Value;
                        if (sg.Formula != null && sg.Formula.HasValue)
                        {
                            string form = sg.Formula.Value;
                            var formula = shape.CreateFormula(name, form);
                            shape.Formulas.AddOrReplace(formula);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Style references use idx 0 to mean no reference, so only positive indices are applied.
        /// They are passed zero-based, so idx 1 becomes 0, together with the reference's first
        /// child, which is usually its color.
        /// </summary>
        private void ApplyShapeStyle(ShapeBase shape, ShapeStyle style)
        {
            LineReference l = style.LineReference;
            if (l != null && l.Index != null && l.Index.HasValue && l.Index.Value > 0)
            {
                if (!shape.HasValue(ShapeBase.OutlineProperty) && shape.Outline == null)
                {
                    shape.Outline = new ShapeOutline();
                }
                owner.colorResolver.ApplyOutline((int)l.Index.Value - 1, l.FirstChild, shape.Outline);
            }

            FillReference f = style.FillReference;
            if (f != null && f.Index != null && f.Index.HasValue && f.Index.Value > 0)
            {
                Brush fill = owner.colorResolver.GetFill((int)f.Index.Value - 1, f.FirstChild);
                // A null fill from the resolver leaves the shape's current Fill in place.
                if (fill != null)
                {
                    shape.Fill = fill;
                }
            }
        }

        /// <summary>
        /// Starts with identity values, translate 0 and scale 1, so a group without grpSpPr does
        /// not move or scale its children.
        /// </summary>
        private ShapeGroup CreateShapeGroup(OpenXmlElement source, OpenXmlPart sourcePart)
        {
            ShapeGroup result = new ShapeGroup();

            DocumentFormat.OpenXml.Office2010.Word.DrawingGroup.GroupShapeProperties props = source.GetFirstChild<DocumentFormat.OpenXml.Office2010.Word.DrawingGroup.GroupShapeProperties>();
            double translateX = 0;
            double translateY = 0;
            double scaleX = 1;
            double scaleY = 1;
            if (props != null)
            {
                ApplyGroupTransform(result, props, ref translateX, ref translateY, ref scaleX, ref scaleY);
            }

            // The four stacks are created together on the first group and reused afterwards. They
            // always hold the same number of entries.
            if (extentStack == null)
            {
                offsetXStack = new Stack<double>();
                marginStack = new Stack<double>();
                extentStack = new Stack<double>();
                offsetStack = new Stack<double>();
            }
            // Each nested group pushes its own entry, and children read only the top one through
            // Peek, so the translate and scale of outer groups are not combined into it.
            offsetXStack.Push(translateX);
            marginStack.Push(translateY);
            extentStack.Push(scaleX);
            offsetStack.Push(scaleY);

            foreach (OpenXmlElement child in source.ChildElements)
            {
                // Only pictures, shapes and nested groups are converted. Group properties and
                // other children are skipped, and a null conversion result is dropped.
                if (child is DocumentFormat.OpenXml.Drawing.Pictures.Picture ||
                   child is WordprocessingShape ||
                   child is DocumentFormat.OpenXml.Office2010.Word.DrawingGroup.GroupShape)
                {
                    ShapeBase c = ConvertShapeElement(child, sourcePart);
                    if (c != null)
                    {
                        result.Shapes.Add(c);
                    }
                }
            }

            // Popping after the children restores the enclosing group's entries for its remaining
            // siblings.
            offsetXStack.Pop();
            marginStack.Pop();
            extentStack.Pop();
            offsetStack.Pop();

            return result;
        }
        #endregion
    }
}
