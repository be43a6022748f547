/*
 * Converts a shape from the object model into a WordprocessingML Drawing element. CreateDrawing
 * wraps the shape-specific content in a Graphic/GraphicData pair and tags it with a content URI.
 * That content is a picture, shape, group or canvas built by sibling Create methods. It then hosts
 * the graphic in either an Inline or an Anchor, chosen by the wrapping style. CreateInline fills
 * the inline's spacing and size and takes a fresh id from a counter kept on the owning converter,
 * so successive inline drawings get distinct ids.
 */
using System;
using Cyledex.Documents.ObjectModel.Shapes;
using DocumentFormat.OpenXml;
using Drawing = DocumentFormat.OpenXml.Wordprocessing.Drawing;

internal sealed partial class DocumentConverter
{
		private sealed partial class BodyWriter
		{
			/// <summary>
			/// Shape types are tried in a fixed order, and the first match decides both the child
			/// element and the URI. Any type other than the four handled ones raises an exception
			/// naming its runtime type.
			/// </summary>
			private Drawing CreateDrawing(ShapeBase shape)
			{
				DocumentFormat.OpenXml.Drawing.GraphicData graphicData;
				Drawing drawing = new Drawing();
				DocumentFormat.OpenXml.Drawing.Graphic graphic = new DocumentFormat.OpenXml.Drawing.Graphic();
				graphicData = new DocumentFormat.OpenXml.Drawing.GraphicData();
				graphic.GraphicData = graphicData;
				if (shape is Picture)
				{
					DocumentFormat.OpenXml.Drawing.Pictures.Picture picture = this.CreatePicture((Picture)shape);
					graphicData.AppendChild<DocumentFormat.OpenXml.Drawing.Pictures.Picture>(picture);
					graphicData.Uri = ResourceStrings.hwa(1626262207);
				}
				else if (shape is Shape)
				{
					DocumentFormat.OpenXml.Office2010.Word.DrawingShape.WordprocessingShape wordprocessingShape = this.CreateShape((Shape)shape);
					graphicData.AppendChild<DocumentFormat.OpenXml.Office2010.Word.DrawingShape.WordprocessingShape>(wordprocessingShape);
					graphicData.Uri = ResourceStrings.hwa(1626262368);
				}
				else if (shape is ShapeGroup)
				{
					DocumentFormat.OpenXml.Office2010.Word.DrawingGroup.WordprocessingGroup group = this.CreateGroup((ShapeGroup)shape);
					graphicData.AppendChild<DocumentFormat.OpenXml.Office2010.Word.DrawingGroup.WordprocessingGroup>(group);
					graphicData.Uri = ResourceStrings.hwa(1626262328);
				}
				else
				{
					if (!(shape is DrawingCanvas))
					{
						throw new Exception(string.Format(ResourceStrings.hwa(1626262407), shape.GetType()));
					}
					DocumentFormat.OpenXml.Office2010.Word.DrawingCanvas.WordprocessingCanvas canvas = this.CreateCanvas((DrawingCanvas)shape);
					graphicData.AppendChild<DocumentFormat.OpenXml.Office2010.Word.DrawingCanvas.WordprocessingCanvas>(canvas);
					graphicData.Uri = ResourceStrings.hwa(1626262512);
				}
				// Only InLineWithText produces an Inline. Every other wrapping style goes through
				// CreateAnchor, and the graphic is appended after whatever children CreateAnchor
				// has already added.
				if (shape.TextWrappingStyle == TextWrappingStyle.InLineWithText)
				{
					DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline inline = this.CreateInline(shape);
					drawing.Inline = inline;
					inline.Graphic = graphic;
				}
				else
				{
					DocumentFormat.OpenXml.Drawing.Wordprocessing.Anchor anchor = this.CreateAnchor(shape);
					drawing.Anchor = anchor;
					anchor.AppendChild<DocumentFormat.OpenXml.Drawing.Graphic>(graphic);
				}
				return drawing;
			}

			private DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline CreateInline(ShapeBase shape)
			{
				// The DocProperties element reaches the Inline constructor through this
				// one-element array, which makes it the inline's first child.
				OpenXmlElement[] g = new OpenXmlElement[1];
				OpenXmlElement[] h = g;
				int i = 0;
				DocumentFormat.OpenXml.Drawing.Wordprocessing.DocProperties j = new DocumentFormat.OpenXml.Drawing.Wordprocessing.DocProperties();
				DocumentFormat.OpenXml.Drawing.Wordprocessing.DocProperties docProperties = j;
				DocumentConverter parent = this.converter;
				// This post-increments the converter's shared counter: if it holds 5, this inline
				// gets Id 5 and the counter becomes 6.
				uint num = parent.nextNumberingId;
				parent.nextNumberingId = (num + 1u);
				docProperties.Id = num;
				j.Name = string.Empty;
				h[i] = j;
				DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline inline = new DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline(g);
				inline.DistanceFromLeft = (uint)shape.DistanceFromText.Left.ToWholeEmus();
				inline.DistanceFromTop = (uint)shape.DistanceFromText.Top.ToWholeEmus();
				inline.DistanceFromRight = (uint)shape.DistanceFromText.Right.ToWholeEmus();
				inline.DistanceFromBottom = (uint)shape.DistanceFromText.Bottom.ToWholeEmus();
				inline.Extent = new DocumentFormat.OpenXml.Drawing.Wordprocessing.Extent
				{
					Cx = (long)shape.Width.ToWholeEmus(),
					Cy = (long)shape.Height.ToWholeEmus()
				};
				// An effect extent is written only when a non-null outline is set. The outline
				// width is used on all four edges, so a 1 pt outline adds 12700 EMUs per side.
				ShapeOutline shapeOutline;
				if (shape.TryGetValue(ShapeBase.OutlineProperty, out shapeOutline) && shapeOutline != null)
				{
					inline.EffectExtent = new DocumentFormat.OpenXml.Drawing.Wordprocessing.EffectExtent
					{
						LeftEdge = (long)shapeOutline.Width.ToWholeEmus(),
						TopEdge = (long)shapeOutline.Width.ToWholeEmus(),
						RightEdge = (long)shapeOutline.Width.ToWholeEmus(),
						BottomEdge = (long)shapeOutline.Width.ToWholeEmus()
					};
				}
				return inline;
			}
		}
}
