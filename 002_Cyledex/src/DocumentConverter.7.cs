using System;
using Cyledex.Documents.ObjectModel.Shapes;
using Cyledex.OpenXml;
using Drawing = Cyledex.OpenXml.Wordprocessing.Drawing;

internal sealed partial class DocumentConverter
{
		private sealed partial class AnchorFactory
		{
			/// <summary>
			/// Builds the drawing for one object: the graphic data holds the object's markup and a
			/// URI naming its kind, then it is wrapped inline or anchored.
			/// </summary>
			private Drawing CreateDrawing(ShapeBase a)
			{
				Cyledex.OpenXml.Drawing.GraphicData b;
				Drawing c = new Drawing();
				Cyledex.OpenXml.Drawing.Graphic d = new Cyledex.OpenXml.Drawing.Graphic();
				b = new Cyledex.OpenXml.Drawing.GraphicData();
				d.GraphicData = b;
				if (a is Picture)
				{
					Cyledex.OpenXml.Drawing.Pictures.Picture g = this.rkd((Picture)a);
					b.AppendChild<Cyledex.OpenXml.Drawing.Pictures.Picture>(g);
					b.Uri = ResourceStrings.hwa(1626262207);
				}
				else if (a is Shape)
				{
					Cyledex.OpenXml.Office2010.Word.DrawingShape.WordprocessingShape h = this.rke((Shape)a);
					b.AppendChild<Cyledex.OpenXml.Office2010.Word.DrawingShape.WordprocessingShape>(h);
					b.Uri = ResourceStrings.hwa(1626262368);
				}
				else if (a is ShapeGroup)
				{
					Cyledex.OpenXml.Office2010.Word.DrawingGroup.WordprocessingGroup i = this.rkk((ShapeGroup)a);
					b.AppendChild<Cyledex.OpenXml.Office2010.Word.DrawingGroup.WordprocessingGroup>(i);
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
					Cyledex.OpenXml.Office2010.Word.DrawingCanvas.WordprocessingCanvas j = this.rkl((DrawingCanvas)a);
					b.AppendChild<Cyledex.OpenXml.Office2010.Word.DrawingCanvas.WordprocessingCanvas>(j);
					b.Uri = ResourceStrings.hwa(1626262512);
				}
				// Inline drawings sit in the text flow; every other wrapping style becomes a
				// floating anchor, with the graphic appended after the anchor's own positioning
				// children.
				if (a.TextWrappingStyle == WrappingStyle.InlineWithText)
				{
					Cyledex.OpenXml.Drawing.Wordprocessing.Inline e = this.CreateInline(a);
					c.Inline = e;
					e.Graphic = d;
				}
				else
				{
					Cyledex.OpenXml.Drawing.Wordprocessing.Anchor f = this.CreateAnchor(a);
					c.Anchor = f;
					f.AppendChild<Cyledex.OpenXml.Drawing.Graphic>(d);
				}
				return c;
			}

			private Cyledex.OpenXml.Drawing.Wordprocessing.Inline CreateInline(ShapeBase a)
			{
				// The inline element is created with its document properties as the only initial
				// child.
				OpenXmlElement[] g = new OpenXmlElement[1];
				OpenXmlElement[] h = g;
				int i = 0;
				Cyledex.OpenXml.Drawing.Wordprocessing.DocProperties j = new Cyledex.OpenXml.Drawing.Wordprocessing.DocProperties();
				Cyledex.OpenXml.Drawing.Wordprocessing.DocProperties docProperties = j;
				DocumentConverter parent = this.converter;
				// Each drawing takes the converter's next identifier and advances the counter, so
				// identifiers stay unique across every drawing this converter emits.
				uint num = parent.nextNumberingId;
				parent.nextNumberingId = (num + 1u);
				docProperties.Id = num;
				j.Name = string.Empty;
				h[i] = j;
				Cyledex.OpenXml.Drawing.Wordprocessing.Inline k = new Cyledex.OpenXml.Drawing.Wordprocessing.Inline(g);
				k.DistanceFromLeft = (uint)a.DistanceFromText.Left.acst();
				k.DistanceFromTop = (uint)a.DistanceFromText.Top.acst();
				k.DistanceFromRight = (uint)a.DistanceFromText.Right.acst();
				k.DistanceFromBottom = (uint)a.DistanceFromText.Bottom.acst();
				k.Extent = new Cyledex.OpenXml.Drawing.Wordprocessing.Extent
				{
					Cx = (long)a.Width.acst(),
					Cy = (long)a.Height.acst()
				};
				ShapeOutline shapeOutline;
				// The outline width is applied equally to all four edges of the effect extent;
				// without an outline, or when the stored value is null, no effect extent is
				// written.
				if (a.acji(ShapeBase.OutlineKey, out shapeOutline) && shapeOutline != null)
				{
					k.EffectExtent = new Cyledex.OpenXml.Drawing.Wordprocessing.EffectExtent
					{
						LeftEdge = (long)shapeOutline.Width.acst(),
						TopEdge = (long)shapeOutline.Width.acst(),
						RightEdge = (long)shapeOutline.Width.acst(),
						BottomEdge = (long)shapeOutline.Width.acst()
					};
				}
				return k;
			}
		}
}
