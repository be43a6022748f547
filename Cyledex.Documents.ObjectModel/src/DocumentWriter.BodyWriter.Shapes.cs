/*
 * Converts object-model shapes into Open XML drawing elements for a WordprocessingML part.
 * CreateAnchor builds the floating wp:anchor holding spacing, size, stacking, position and
 * wrapping; CreatePicture builds a pic:pic whose image bytes go into an image part of the part
 * being written; CreateTextBoxShape builds a wps:wsp with shape properties and, when it has
 * content, a text box. Each method returns a new element and leaves placing it in the drawing to
 * its caller. They share the enclosing builder's id counters and its imageIds lookup from image
 * data to relationship id, and both shape kinds fill their properties through FillShapeProps.
 */
using System;
using System.Globalization;
using System.IO;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Wordprocessing;
using DocumentFormat.OpenXml.Packaging;

using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Shapes;

internal sealed partial class DocumentWriter
{
    private sealed partial class BodyWriter
    {
        /// <summary>
        /// Builds the anchor for a floating shape. Locked, LayoutInCell and AllowOverlap are fixed
        /// and do not come from the shape. Any enum value without a case below throws, so the
        /// caller gets either a complete anchor or an exception.
        /// </summary>
        private DocumentFormat.OpenXml.Drawing.Wordprocessing.Anchor CreateAnchor(ShapeBase shape)
        {
            var anchor = new DocumentFormat.OpenXml.Drawing.Wordprocessing.Anchor()
                {
                    Locked = false,
                    LayoutInCell = true,
                    AllowOverlap = true
                };

            // Each side of the wrap spacing goes through the same ccl() conversion as the extent
            // below, cast to the unsigned attribute type.
            anchor.DistanceFromLeft = (UInt32)shape.DistanceFromText.Left.ccl();
            anchor.DistanceFromTop = (UInt32)shape.DistanceFromText.Top.ccl();
            anchor.DistanceFromRight = (UInt32)shape.DistanceFromText.Right.ccl();
            anchor.DistanceFromBottom = (UInt32)shape.DistanceFromText.Bottom.ccl();

            // Extent carries the shape's own width and height, without room for any outline.
            anchor.Extent = new DocumentFormat.OpenXml.Drawing.Wordprocessing.Extent()
            {
                Cx = (Int64)shape.Width.ccl(),
                Cy = (Int64)shape.Height.ccl()
            };

            ShapeOutline outline;
            // The effect extent is written only when the outline property is present and not null;
            // otherwise EffectExtent stays unset.
            if (shape.TryGetValue2<ShapeOutline>(ShapeBase.OutlineProperty, out outline) && outline != null)
            {
                // All four edges get the outline width, so an outline of width w adds ccl(w) on
                // every side around the extent.
                anchor.EffectExtent = new DocumentFormat.OpenXml.Drawing.Wordprocessing.EffectExtent()
                {
                    LeftEdge = (Int64)outline.Width.ccl(),
                    TopEdge = (Int64)outline.Width.ccl(),
                    RightEdge = (Int64)outline.Width.ccl(),
                    BottomEdge = (Int64)outline.Width.ccl()
                };
            }

            // ZIndex becomes the relative height, which orders overlapping anchored objects.
            anchor.RelativeHeight = (UInt32)shape.ZIndex;

            // BehindDoc starts false; of the wrapping styles below, only BehindText changes it to
            // true.
            anchor.BehindDoc = false;
            anchor.SimplePos = false;
            // SimplePos is false, so these zero coordinates are not used for placement; the
            // horizontal and vertical positions below decide where the shape sits.
            anchor.SimplePosition = new SimplePosition() {X = 0L, Y = 0L};

            DocumentFormat.OpenXml.Drawing.Wordprocessing.HorizontalPosition x = new DocumentFormat.OpenXml.Drawing.Wordprocessing.HorizontalPosition();
            // The element is attached before it is filled, so the later assignments on x show up
            // in the anchor.
            anchor.HorizontalPosition = x;

            // Maps the positioning base one to one onto the Open XML relativeFrom value; any other
            // value throws with a message naming the enum type and the value.
            switch (shape.HorizontalPosition.PositioningBase)
            {
                case HorizontalPositionPositioningBase.Character:
                    x.RelativeFrom = HorizontalRelativePositionValues.Character;
                    break;
                case HorizontalPositionPositioningBase.Column:
                    x.RelativeFrom = HorizontalRelativePositionValues.Column;
                    break;
                case HorizontalPositionPositioningBase.InsideMargin:
                    x.RelativeFrom = HorizontalRelativePositionValues.InsideMargin;
                    break;
                case HorizontalPositionPositioningBase.LeftMargin:
                    x.RelativeFrom = HorizontalRelativePositionValues.LeftMargin;
                    break;
                case HorizontalPositionPositioningBase.Margin:
                    x.RelativeFrom = HorizontalRelativePositionValues.Margin;
                    break;
                case HorizontalPositionPositioningBase.OutsideMargin:
                    x.RelativeFrom = HorizontalRelativePositionValues.OutsideMargin;
                    break;
                case HorizontalPositionPositioningBase.Page:
                    x.RelativeFrom = HorizontalRelativePositionValues.Page;
                    break;
                case HorizontalPositionPositioningBase.RightMargin:
                    x.RelativeFrom = HorizontalRelativePositionValues.RightMargin;
                    break;
                default:
                    throw new Exception(String.Format(StringTable.azt(-527950413), typeof(HorizontalPositionPositioningBase), shape.HorizontalPosition.PositioningBase));
            }

            // Type selects exactly one child for the horizontal position: an alignment keyword, an
            // absolute offset or a percentage offset.
            switch (shape.HorizontalPosition.Type)
            {
                case HorizontalPositionType.Alignment:
                    // Each alignment writes a fixed text from StringTable; Center, Inside and
                    // Outside use the same table entries as the vertical alignments further down.
                    switch (shape.HorizontalPosition.Alignment)
                    {
                        case HorizontalPositionAlignment.Left:
                            x.HorizontalAlignment = new DocumentFormat.OpenXml.Drawing.Wordprocessing.HorizontalAlignment(StringTable.azt(-527955299));
                            break;
                        case HorizontalPositionAlignment.Right:
                            x.HorizontalAlignment = new DocumentFormat.OpenXml.Drawing.Wordprocessing.HorizontalAlignment(StringTable.azt(-527955312));
                            break;
                        case HorizontalPositionAlignment.Center:
                            x.HorizontalAlignment = new DocumentFormat.OpenXml.Drawing.Wordprocessing.HorizontalAlignment(StringTable.azt(-527955100));
                            break;
                        case HorizontalPositionAlignment.Inside:
                            x.HorizontalAlignment = new DocumentFormat.OpenXml.Drawing.Wordprocessing.HorizontalAlignment(StringTable.azt(-527955079));
                            break;
                        case HorizontalPositionAlignment.Outside:
                            x.HorizontalAlignment = new DocumentFormat.OpenXml.Drawing.Wordprocessing.HorizontalAlignment(StringTable.azt(-527955122));
                            break;
                        default:
                            throw new Exception(String.Format(StringTable.azt(-527950413), typeof(HorizontalPositionAlignment), shape.HorizontalPosition.Alignment));
                    }
                    break;
                case HorizontalPositionType.AbsoluteOffset:
                    // Offset is taken as points, converted with Length.FromPoints and ccl(),
                    // truncated to long and formatted with the invariant culture so the text does
                    // not depend on the thread's culture.
                    x.PositionOffset = new PositionOffset(((long)Length.FromPoints(shape.HorizontalPosition.Offset).ccl()).ToString(CultureInfo.InvariantCulture)); 
                    break;
                case HorizontalPositionType.PercentageOffset:
                    // Math.Round with no mode rounds halves to even, so an offset of 12.5 is
                    // written as "12" and 13.5 as "14".
                    x.PercentagePositionHeightOffset = new DocumentFormat.OpenXml.Office2010.Word.Drawing.PercentagePositionHeightOffset(Math.Round(shape.HorizontalPosition.Offset).ToString(CultureInfo.InvariantCulture));
                    break;
                default:
                    throw new Exception(String.Format(StringTable.azt(-527950413), typeof(HorizontalPositionType), shape.HorizontalPosition.Type));
            }

            DocumentFormat.OpenXml.Drawing.Wordprocessing.VerticalPosition y = new DocumentFormat.OpenXml.Drawing.Wordprocessing.VerticalPosition();
            // Attached before filling, for the same reason as the horizontal position.
            anchor.VerticalPosition = y;

            // Maps the vertical positioning base one to one onto the Open XML relativeFrom value.
            switch (shape.VerticalPosition.PositioningBase)
            {
                case VerticalPositionPositioningBase.BottomMargin:
                    y.RelativeFrom = VerticalRelativePositionValues.BottomMargin;
                    break;
                case VerticalPositionPositioningBase.InsideMargin:
                    y.RelativeFrom = VerticalRelativePositionValues.InsideMargin;
                    break;
                case VerticalPositionPositioningBase.Line:
                    y.RelativeFrom = VerticalRelativePositionValues.Line;
                    break;
                case VerticalPositionPositioningBase.Margin:
                    y.RelativeFrom = VerticalRelativePositionValues.Margin;
                    break;
                case VerticalPositionPositioningBase.OutsideMargin:
                    y.RelativeFrom = VerticalRelativePositionValues.OutsideMargin;
                    break;
                case VerticalPositionPositioningBase.Page:
                    y.RelativeFrom = VerticalRelativePositionValues.Page;
                    break;
                case VerticalPositionPositioningBase.Paragraph:
                    y.RelativeFrom = VerticalRelativePositionValues.Paragraph;
                    break;
                case VerticalPositionPositioningBase.TopMargin:
                    y.RelativeFrom = VerticalRelativePositionValues.TopMargin;
                    break;
                default:
                    throw new Exception(String.Format(StringTable.azt(-527955233), y.RelativeFrom.Value));
            }

            // As for the horizontal position, Type selects exactly one child: alignment, absolute
            // offset or percentage offset.
            switch (shape.VerticalPosition.Type)
            {
                case VerticalPositionType.Alignment:
                    switch (shape.VerticalPosition.Alignment)
                    {
                        case VerticalPositionAlignment.Top:
                            y.VerticalAlignment = new DocumentFormat.OpenXml.Drawing.Wordprocessing.VerticalAlignment(StringTable.azt(-527956630));
                            break;
                        case VerticalPositionAlignment.Bottom:
                            y.VerticalAlignment = new DocumentFormat.OpenXml.Drawing.Wordprocessing.VerticalAlignment(StringTable.azt(-527956612));
                            break;
                        case VerticalPositionAlignment.Center:
                            y.VerticalAlignment = new DocumentFormat.OpenXml.Drawing.Wordprocessing.VerticalAlignment(StringTable.azt(-527955100));
                            break;
                        case VerticalPositionAlignment.Inside:
                            y.VerticalAlignment = new DocumentFormat.OpenXml.Drawing.Wordprocessing.VerticalAlignment(StringTable.azt(-527955079));
                            break;
                        case VerticalPositionAlignment.Outside:
                            y.VerticalAlignment = new DocumentFormat.OpenXml.Drawing.Wordprocessing.VerticalAlignment(StringTable.azt(-527955122));
                            break;
                        default:
                            throw new Exception(String.Format(StringTable.azt(-527950413), typeof(VerticalPositionAlignment), shape.VerticalPosition.Alignment));
                    }
                    break;
                case VerticalPositionType.AbsoluteOffset:
                    // Same conversion as the horizontal offset: points through Length.FromPoints
                    // and ccl(), truncated to long, invariant text.
                    y.PositionOffset = new PositionOffset(((long)Length.FromPoints(shape.VerticalPosition.Offset).ccl()).ToString(CultureInfo.InvariantCulture)); 
                    break;
                case VerticalPositionType.PercentageOffset:
                    // Rounded half to even like the horizontal percentage, so 7.5 is written as
                    // "8" and 6.5 as "6".
                    y.PercentagePositionVerticalOffset = new DocumentFormat.OpenXml.Office2010.Word.Drawing.PercentagePositionVerticalOffset(Math.Round(shape.VerticalPosition.Offset).ToString(CultureInfo.InvariantCulture));
                    break;
                default:
                    throw new Exception(String.Format(StringTable.azt(-527950413), typeof(VerticalPositionType), shape.VerticalPosition.Type));
            }

            // The wrap sides are mapped before the style is known, so an unsupported side value
            // throws even for styles that never use it, such as BehindText.
            WrapTextValues textWrappingSides;
            switch (shape.TextWrappingSides)
            {
                case TextWrappingSides.Both:
                    textWrappingSides = WrapTextValues.BothSides;
                    break;
                case TextWrappingSides.Largest:
                    textWrappingSides = WrapTextValues.Largest;
                    break;
                case TextWrappingSides.Left:
                    textWrappingSides = WrapTextValues.Left;
                    break;
                case TextWrappingSides.Right:
                    textWrappingSides = WrapTextValues.Right;
                    break;
                default:
                    throw new Exception(String.Format(StringTable.azt(-527950413), typeof(TextWrappingSides), shape.TextWrappingSides));
            }

            // Exactly one wrap element is added. AppendChild adds at the end, so it has to come
            // before DocProperties to keep the schema order of wrap then docPr. Square, Through
            // and Tight are the styles that carry the sides chosen above.
            switch (shape.TextWrappingStyle)
            {
                case TextWrappingStyle.BehindText:
                    // BehindText is the only style that places the shape behind the text; both it
                    // and InFrontOfText use WrapNone, so text flows as if the shape were absent.
                    anchor.BehindDoc = true;
                    anchor.AppendChild(new WrapNone());
                    break;
                case TextWrappingStyle.InFrontOfText:
                    anchor.BehindDoc = false;
                    anchor.AppendChild(new WrapNone());
                    break;
                case TextWrappingStyle.Square:
                    anchor.AppendChild(new WrapSquare() { WrapText = textWrappingSides });
                    break;
                case TextWrappingStyle.Through:
                    anchor.BehindDoc = false;
                    anchor.AppendChild(new WrapThrough() { WrapText = textWrappingSides });
                    break;
                case TextWrappingStyle.Tight:
                    anchor.BehindDoc = false;
                    anchor.AppendChild(new WrapTight() { WrapText = textWrappingSides } );
                    break;
                case TextWrappingStyle.TopAndBottom:
                    anchor.BehindDoc = false;
                    anchor.AppendChild(new WrapTopBottom());
                    break;
                default:
                    throw new Exception(String.Format(StringTable.azt(-527950413), typeof(TextWrappingStyle), shape.TextWrappingStyle));
            }
            // The post-increment gives this anchor the counter's current value and advances the
            // shared counter for the next drawing.
            anchor.AppendChild(new DocProperties() { Id = builder.nextNumberingId++, Name = string.Empty });

            return anchor;
        }
        /// <summary>
        /// Builds a picture element that shows pic's image data stretched over the shape and
        /// carries its shape properties.
        /// </summary>
        private DocumentFormat.OpenXml.Drawing.Pictures.Picture CreatePicture(Cyledex.Documents.ObjectModel.Shapes.Picture pic)
        {
            // The non-visual id comes from a different builder counter than the anchor's
            // DocProperties id, and it is also post-incremented.
            DocumentFormat.OpenXml.Drawing.Pictures.Picture picture = new DocumentFormat.OpenXml.Drawing.Pictures.Picture(
                              new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualPictureProperties(
                                  new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualDrawingProperties() { Id = builder.nextAbstractId++, Name = string.Empty },
                                  new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualPictureDrawingProperties()));

            DocumentFormat.OpenXml.Drawing.Pictures.BlipFill blipFill = new DocumentFormat.OpenXml.Drawing.Pictures.BlipFill();
            // BlipFill is attached first and filled afterwards; the blip and stretch added below
            // reach the picture through the same reference.
            picture.BlipFill = blipFill;

            Blip blip = new Blip();
            blipFill.Blip = blip;

            string id;
            // When imageIds already holds this ImageData, its relationship id is reused and no new
            // image part is created.
            if (!builder.imageIds.TryGetValue(pic.ImageData, out id))
            {
                ImagePart imagePart;
                // AddImagePart is declared separately on each part class, hence the type checks
                // and casts; each branch adds a part of type Jpeg, and any other part type throws
                // with that type in the message.
                if (part is MainDocumentPart)
                    imagePart = ((MainDocumentPart)part).AddImagePart(ImagePartType.Jpeg);
                else if (part is HeaderPart)
                    imagePart = ((HeaderPart)part).AddImagePart(ImagePartType.Jpeg);
                else if (part is FooterPart)
                    imagePart = ((FooterPart)part).AddImagePart(ImagePartType.Jpeg);
                else if (part is EndnotesPart)
                    imagePart = ((EndnotesPart)part).AddImagePart(ImagePartType.Jpeg);
                else if (part is FootnotesPart)
                    imagePart = ((FootnotesPart)part).AddImagePart(ImagePartType.Jpeg);
                else
                    throw new Exception(String.Format(StringTable.azt(-527947736), part.GetType()));
                // The relationship id is taken from the same part the image was added to, which is
                // the id the blip's Embed attribute must reference.
                id = part.GetIdOfPart(imagePart);
                // The image part's content is set from a MemoryStream over the bytes returned by
                // cko().
                imagePart.FeedData(new MemoryStream(pic.ImageData.cko()));
            }

            blip.Embed = id;

            // A stretch with an empty fill rectangle scales the image to fill the shape's whole
            // bounds.
            Stretch s = new Stretch();
            s.FillRectangle = new FillRectangle();
            blipFill.AppendChild(s);

            // Shape properties are appended after the blip fill, following the order non-visual
            // properties, blip fill, shape properties.
            DocumentFormat.OpenXml.Drawing.Pictures.ShapeProperties p = new DocumentFormat.OpenXml.Drawing.Pictures.ShapeProperties();
            FillShapeProps(pic, p);
            picture.AppendChild(p);

            return picture;
        }
        /// <summary>
        /// Builds a wps shape for a text box; its body properties element is always added, while
        /// the text box itself is added only when there is content.
        /// </summary>
        private DocumentFormat.OpenXml.Office2010.Word.DrawingShape.WordprocessingShape CreateTextBoxShape(Cyledex.Documents.ObjectModel.Shapes.Shape shape)
        {
            var wordprocessingShape = new DocumentFormat.OpenXml.Office2010.Word.DrawingShape.WordprocessingShape();

            // Non-visual shape properties are added empty; they only occupy their required first
            // position.
            wordprocessingShape.Append(new DocumentFormat.OpenXml.Office2010.Word.DrawingShape.NonVisualDrawingShapeProperties());

            DocumentFormat.OpenXml.Office2010.Word.DrawingShape.ShapeProperties sp = new DocumentFormat.OpenXml.Office2010.Word.DrawingShape.ShapeProperties();
            // The same FillShapeProps routine that fills picture shape properties fills this one.
            FillShapeProps(shape, sp);

            wordprocessingShape.AppendChild(sp);

            DocumentFormat.OpenXml.Office2010.Word.DrawingShape.TextBodyProperties textBodyProperties = new DocumentFormat.OpenXml.Office2010.Word.DrawingShape.TextBodyProperties();
            // Content must be non-null and hold at least one element; otherwise no text box is
            // appended and the body properties stay at their defaults.
            if (shape.Content != null && shape.Content.Elements.Count > 0)
            {
                wordprocessingShape.Append(GetInfoTextBox(shape));
                // GetTextBodyProperties fills the body properties object created above in place
                // rather than returning a new one.
                GetTextBodyProperties(shape, textBodyProperties);
            }
            // Appended last, after any text box, so the body properties come after the shape
            // properties and text box in the shape.
            wordprocessingShape.AppendChild(textBodyProperties);

            return wordprocessingShape;
        }
    }
}
