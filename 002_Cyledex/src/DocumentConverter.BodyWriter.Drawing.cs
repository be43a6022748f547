using System;
using Cyledex.Documents.ObjectModel.Shapes;
using DocumentFormat.OpenXml;
using Drawing = DocumentFormat.OpenXml.Wordprocessing.Drawing;

internal sealed partial class DocumentConverter
{
		private sealed partial class BodyWriter
		{
			/// <summary>
			/// Builds the drawing for one object: the graphic data holds the object's markup and a
			/// URI naming its kind, then it is wrapped inline or anchored.
			/// </summary>
			private Drawing CreateDrawing(ShapeBase a)
			{
				DocumentFormat.OpenXml.Drawing.GraphicData b;
				Drawing c = new Drawing();
				DocumentFormat.OpenXml.Drawing.Graphic d = new DocumentFormat.OpenXml.Drawing.Graphic();
				b = new DocumentFormat.OpenXml.Drawing.GraphicData();
				d.GraphicData = b;
				if (a is Picture)
				{
					DocumentFormat.OpenXml.Drawing.Pictures.Picture g = this.CreatePicture((Picture)a);
					b.AppendChild<DocumentFormat.OpenXml.Drawing.Pictures.Picture>(g);
					b.Uri = ResourceStrings.hwa(1626262207);
				}
				else if (a is Shape)
				{
					DocumentFormat.OpenXml.Office2010.Word.DrawingShape.WordprocessingShape h = this.CreateShape((Shape)a);
					b.AppendChild<DocumentFormat.OpenXml.Office2010.Word.DrawingShape.WordprocessingShape>(h);
					b.Uri = ResourceStrings.hwa(1626262368);
				}
				else if (a is ShapeGroup)
				{
					DocumentFormat.OpenXml.Office2010.Word.DrawingGroup.WordprocessingGroup i = this.CreateGroup((ShapeGroup)a);
					b.AppendChild<DocumentFormat.OpenXml.Office2010.Word.DrawingGroup.WordprocessingGroup>(i);
					b.Uri = ResourceStrings.hwa(1626262328);
				}
				else
				{
					// Only pictures, shapes, groups and canvases are supported; any other shape
					// type stops the conversion with an exception naming that type.
					if (!(a is DrawingCanvas))
					{
						throw new Exception(string.Format(ResourceStrings.hwa(1626262407), a.GetType()));
					}
					DocumentFormat.OpenXml.Office2010.Word.DrawingCanvas.WordprocessingCanvas j = this.CreateCanvas((DrawingCanvas)a);
					b.AppendChild<DocumentFormat.OpenXml.Office2010.Word.DrawingCanvas.WordprocessingCanvas>(j);
					b.Uri = ResourceStrings.hwa(1626262512);
				}
				// Inline drawings sit in the text flow; every other wrapping style becomes a
				// floating anchor, with the graphic appended after the anchor's own positioning
				// children.
				if (a.TextWrappingStyle == TextWrappingStyle.InLineWithText)
				{
					DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline e = this.CreateInline(a);
					c.Inline = e;
					e.Graphic = d;
				}
				else
				{
					DocumentFormat.OpenXml.Drawing.Wordprocessing.Anchor f = this.CreateAnchor(a);
					c.Anchor = f;
					f.AppendChild<DocumentFormat.OpenXml.Drawing.Graphic>(d);
				}
				return c;
			}

			private DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline CreateInline(ShapeBase a)
			{
				// The inline element is created with its document properties as the only initial
				// child.
				OpenXmlElement[] g = new OpenXmlElement[1];
				OpenXmlElement[] h = g;
				int i = 0;
				DocumentFormat.OpenXml.Drawing.Wordprocessing.DocProperties j = new DocumentFormat.OpenXml.Drawing.Wordprocessing.DocProperties();
				DocumentFormat.OpenXml.Drawing.Wordprocessing.DocProperties docProperties = j;
				DocumentConverter parent = this.converter;
				// Each drawing takes the converter's next identifier and advances the counter, so
				// identifiers stay unique across every drawing this converter emits.
				uint num = parent.nextNumberingId;
				parent.nextNumberingId = (num + 1u);
				docProperties.Id = num;
				j.Name = string.Empty;
				h[i] = j;
				DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline k = new DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline(g);
				k.DistanceFromLeft = (uint)a.DistanceFromText.Left.ToWholeEmus();
				k.DistanceFromTop = (uint)a.DistanceFromText.Top.ToWholeEmus();
				k.DistanceFromRight = (uint)a.DistanceFromText.Right.ToWholeEmus();
				k.DistanceFromBottom = (uint)a.DistanceFromText.Bottom.ToWholeEmus();
				k.Extent = new DocumentFormat.OpenXml.Drawing.Wordprocessing.Extent
				{
					Cx = (long)a.Width.ToWholeEmus(),
					Cy = (long)a.Height.ToWholeEmus()
				};
				ShapeOutline shapeOutline;
				// The outline width is applied equally to all four edges of the effect extent;
				// without an outline, or when the stored value is null, no effect extent is
				// written.
				if (a.TryGetValue(ShapeBase.OutlineProperty, out shapeOutline) && shapeOutline != null)
				{
					k.EffectExtent = new DocumentFormat.OpenXml.Drawing.Wordprocessing.EffectExtent
					{
						LeftEdge = (long)shapeOutline.Width.ToWholeEmus(),
						TopEdge = (long)shapeOutline.Width.ToWholeEmus(),
						RightEdge = (long)shapeOutline.Width.ToWholeEmus(),
						BottomEdge = (long)shapeOutline.Width.ToWholeEmus()
					};
				}
				return k;
			}
		}
}
