/*
 * Builds shape objects from DrawingML graphics wrapped in an inline or anchor element. CreateShape
 * finds the graphic data and takes its first picture-type child. It builds a picture or a
 * Wordprocessing shape from that child, then applies inline or anchor layout, depending on which
 * wrapper was passed. ApplyShapeProperties copies flip flags, fill and outline from a composite
 * element onto a shape that already exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Shapes;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Pictures;
using DocumentFormat.OpenXml.Drawing.Wordprocessing;
using DocumentFormat.OpenXml.Office2010.Word.DrawingShape;
using DocumentFormat.OpenXml.Packaging;
using NonVisualDrawingProperties = DocumentFormat.OpenXml.Drawing.Wordprocessing.NonVisualDrawingProperties;
using Anchor = DocumentFormat.OpenXml.Drawing.Wordprocessing.Anchor;
using Inline = DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline;
using Transform2D = DocumentFormat.OpenXml.Drawing.Transform2D;
using Outline = DocumentFormat.OpenXml.Drawing.Outline;
using BlipFill = DocumentFormat.OpenXml.Drawing.Pictures.BlipFill;
using Picture = DocumentFormat.OpenXml.Drawing.Pictures.Picture;

partial class DocumentConverter
{
    private sealed partial class DrawingConverter
    {
        /// <summary>
        /// The enclosing converter, supplied by the constructor.
        /// </summary>
        private DocumentConverter owner;

        private static Dictionary<DocumentFormat.OpenXml.Drawing.ShapeTypeValues, GeometryType> GeometryMap;

        public DrawingConverter(DocumentConverter parser)
        {
            owner = parser;
        }

        public ShapeBase CreateShape(Inline wpInline, Anchor wpAnchor, OpenXmlPart mainPart)
        {
            ShapeBase shape;
            
            // An inline supplies its Graphic directly, while an anchor is searched for its first
            // Graphic child. When both are passed, the inline wins.
            var graphic = (wpInline != null) ? wpInline.Graphic : wpAnchor.GetFirstChild<Graphic>();

            if (graphic == null)
            {
                return null;
            }

            // The as-cast gives null for any other element type; like a missing graphic, this
            // produces no shape.
            var graphicData = graphic.GraphicData as DocumentFormat.OpenXml.Drawing.GraphicData;

            if (graphicData == null)
            {
                return null;
            }

            var children = graphicData.ChildElements;
            // Only the first child accepted by IsPictureElement decides the kind of shape; later
            // children are ignored.
            var child = children.FirstOrDefault(IsPictureElement);

            // BlipFill and Picture children both become pictures. Any other element type yields
            // null.
            if (child is BlipFill || child is Picture)
            {
                shape = CreatePicture(child, mainPart);
            }
            else if (child is WordprocessingShape)
            {
                shape = CreateShape((WordprocessingShape) child, mainPart);
            }
            else
            {
                return null;
            }

            // The creators can return null, and then no layout is applied.
            if (shape == null)
            {
                return null;
            }

            // The layout follows the same wrapper that supplied the graphic, so a shape gets
            // inline or anchor layout, never both.
            if (wpInline != null)
            {
                ApplyInlineLayout(wpInline, shape);
            }
            else if (wpAnchor != null)
            {
                ApplyAnchorLayout(wpAnchor, shape);
            }
            else
            {
                throw new Exception(StringTable.azt(-527955486));
            }

            return shape;
        }

        private void ApplyShapeProperties(ShapeBase shape, OpenXmlCompositeElement transformElement)
        {
            Transform2D xfrm = transformElement.GetFirstChild<Transform2D>();

            if (xfrm != null)
            {
                // An absent or unset flip attribute counts as false.
                bool horizontalFlip = xfrm.HorizontalFlip != null && xfrm.HorizontalFlip.HasValue && xfrm.HorizontalFlip.Value;
                bool verticalFlip = xfrm.VerticalFlip != null && xfrm.VerticalFlip.HasValue && xfrm.VerticalFlip.Value;

                // If neither flag is set, FlipOrientation keeps whatever value the shape already
                // had.
                if (horizontalFlip && !verticalFlip)
                {
                    shape.FlipOrientation = FlipOrientation.Horizontal;
                }
                else if (!horizontalFlip && verticalFlip)
                {
                    shape.FlipOrientation = FlipOrientation.Vertical;
                }
                else if (horizontalFlip && verticalFlip)
                {
                    shape.FlipOrientation = FlipOrientation.Both;
                }
            }

            //Fill
            var srcFill = transformElement.FirstOrDefault(IsFillElement);
            // Only the first element accepted by IsFillElement is used, and CreateBrush is called
            // with null as its second argument.
            if (srcFill != null)
            {
                shape.Fill = CreateBrush(srcFill, null);
            }

            // The direct cast throws InvalidCastException if the matched element is not an
            // Outline.
            var srcLine = (Outline) transformElement.FirstOrDefault(IsOutlineElement);
            if (srcLine != null)
            {
                // A new outline is made only when the shape has none. An existing outline is kept,
                // and the source format is applied on top of it.
                if (!shape.HasValue(ShapeBase.OutlineProperty) && shape.Outline == null)
                {
                    shape.Outline = new ShapeOutline();
                }

                ApplyOutlineFormat(srcLine, null, shape.Outline);
            }
        }

        private void ClearOutline(ShapeOutline shapeOutline)
        {
        }
    }
}
