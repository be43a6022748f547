using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Shapes;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using System;
using System.Linq;
using D = DocumentFormat.OpenXml.Drawing;
using Np = DocumentFormat.OpenXml.Drawing.Pictures;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Wpc = DocumentFormat.OpenXml.Office2010.Word.DrawingCanvas;
using Wpg = DocumentFormat.OpenXml.Office2010.Word.DrawingGroup;
using Wps = DocumentFormat.OpenXml.Office2010.Word.DrawingShape;

internal sealed partial class DocumentConverter
{
	private sealed partial class BodyWriter
	{
		private Np.Picture CreatePicture(Cyledex.Documents.ObjectModel.Shapes.Picture a)
		{
			// The shared counter gives every drawing element a distinct id, including those
			// written by nested factories for text-box content.
			Np.Picture o = new Np.Picture(new Np.NonVisualPictureProperties(new Np.NonVisualDrawingProperties { Id = converter.idCounter ++, Name = string.Empty }, new Np.NonVisualPictureDrawingProperties()));
			Np.BlipFill p = new Np.BlipFill();
			o.BlipFill = p;
			D.Blip q = new D.Blip();
			p.Blip = q;
			double b;
			// Amount is in thousandths of a percent of opacity, so a value of 0.25 gives 75000.
			// Zero or an absent value writes no modulation, leaving the image fully opaque.
			if (a.TryGetValue(Cyledex.Documents.ObjectModel.Shapes.Picture.TransparencyProperty, out b) && b > 0.0)
			{
				D.AlphaModulationFixed l = new D.AlphaModulationFixed { Amount = (int)((1.0 - b) * 100000.0) };
				q.AppendChild(l);
			}

			string e;
			if (a.ImageData != null)
			{
				// A relationship id already recorded for this image is reused, and no new part is
				// created.
				if (!converter.imageIds.TryGetValue(a.ImageData, out e))
				{
					ImagePart c;
					// The image part must belong to the part that holds the drawing, because the
					// embed id is resolved against that part's relationships. Any other part type
					// throws.
					if (part is MainDocumentPart)
					{
						c = (part as MainDocumentPart).AddImagePart(ImagePartType.Jpeg);
					}

					else if (part is HeaderPart)
					{
						c = (part as HeaderPart).AddImagePart(ImagePartType.Jpeg);
					}

					else if (part is FooterPart)
					{
						c = (part as FooterPart).AddImagePart(ImagePartType.Jpeg);
					}

					else if (part is EndnotesPart)
					{
						c = (part as EndnotesPart).AddImagePart(ImagePartType.Jpeg);
					}

					else if (part is FootnotesPart)
					{
						c = (part as FootnotesPart).AddImagePart(ImagePartType.Jpeg);
					}

					else
					{
						throw new Exception(string.Format(@"Unsupported main part type: {0}.", part.GetType()));
					}

					e = part.GetIdOfPart(c);
					c.FeedData(new System.IO.MemoryStream(a.ImageData.GetBytes()));
				}

				q.Embed = e;
			}

			if (a.ImageData != null)
			{
				// The source rectangle is emitted only when at least one edge is cropped. Each
				// edge is in thousandths of a percent, so a crop of 12.5 becomes 12500.
				if (a.ImageData.CropLeft > 0.0 || a.ImageData.CropTop > 0.0 || a.ImageData.CropRight > 0.0 || a.ImageData.CropBottom > 0.0)
				{
					D.SourceRectangle g = new D.SourceRectangle();
					if (a.ImageData.CropLeft > 0.0)
					{
						g.Left = (int)(a.ImageData.CropLeft * 1000.0);
					}

					if (a.ImageData.CropTop > 0.0)
					{
						g.Top = (int)(a.ImageData.CropTop * 1000.0);
					}

					if (a.ImageData.CropRight > 0.0)
					{
						g.Right = (int)(a.ImageData.CropRight * 1000.0);
					}

					if (a.ImageData.CropBottom > 0.0)
					{
						g.Bottom = (int)(a.ImageData.CropBottom * 1000.0);
					}

					p.AppendChild(g);
				}
			}

			// Stretch goes after the source rectangle to keep the blip, crop, fill order the
			// blip-fill schema requires.
			D.Stretch k = new D.Stretch { FillRectangle = new D.FillRectangle() };
			p.AppendChild(k);
			Np.ShapeProperties d = new Np.ShapeProperties();
			ApplyShapeProperties(a, d);
			o.AppendChild(d);
			return o;
		}

		private Wps.WordprocessingShape CreateShape(Cyledex.Documents.ObjectModel.Shapes.Shape a)
		{
			Wps.WordprocessingShape d = new Wps.WordprocessingShape();
			d.Append(new Wps.NonVisualDrawingShapeProperties());
			Wps.ShapeProperties b = new Wps.ShapeProperties();
			ApplyShapeProperties(a, b);
			d.AppendChild(b);
			Wps.TextBodyProperties c = new Wps.TextBodyProperties();
			// The text box is added only for non-empty content. Body properties are always
			// appended, and they come after the text box to keep schema order.
			if (a.Content != null && a.Content.Elements.Count > 0)
			{
				Wps.TextBoxInfo2 e = CreateTextBoxInfo(a);
				d.Append(e);
				ApplyTextBodyProperties(a, c);
			}

			d.AppendChild(c);
			return d;
		}

		private Wps.TextBoxInfo2 CreateTextBoxInfo(Cyledex.Documents.ObjectModel.Shapes.Shape a)
		{
			Wps.TextBoxInfo2 c = new Wps.TextBoxInfo2();
			TextBoxContent b;
			if (a.TryGetValue(Cyledex.Documents.ObjectModel.Shapes.Shape.ContentProperty, out b) && b != null)
			{
				c.TextBoxContent = new W.TextBoxContent();
				// The nested factory shares the converter, so ids and the image lookup carry over into the
				// text box.
				BodyWriter d = new BodyWriter(converter, a.Content, part, c.TextBoxContent);
				d.Write();
			}

			return c;
		}

		/// <summary>
		/// This expects a.Content to be non-null, which CreateShape checks before calling it.
		/// </summary>
		private void ApplyTextBodyProperties(Cyledex.Documents.ObjectModel.Shapes.Shape a, Wps.TextBodyProperties b)
		{
			Padding c;
			if (a.Content.TryGetValue(Cyledex.Documents.ObjectModel.Shapes.TextBoxContent.PaddingKey, out c))
			{
				b.LeftInset = c.Left.ToWholeEmus();
				b.TopInset = c.Top.ToWholeEmus();
				b.RightInset = c.Right.ToWholeEmus();
				b.BottomInset = c.Bottom.ToWholeEmus();
			}

			TextBoxContentVerticalAlignment d;
			if (a.Content.TryGetValue(Cyledex.Documents.ObjectModel.Shapes.TextBoxContent.VerticalAlignmentKey, out d))
			{
				// Top alignment sets no anchor and falls back to the default.
				switch (d)
				{
					case TextBoxContentVerticalAlignment.Center:
						{
							b.Anchor = D.TextAnchoringTypeValues.Center;
							break;
						}

					case TextBoxContentVerticalAlignment.Bottom:
						{
							b.Anchor = D.TextAnchoringTypeValues.Bottom;
							break;
						}
				}
			}

			if (a.ResizeToFitContent)
			{
				b.AppendChild(new D.ShapeAutoFit());
			}
		}

		private void AppendOuterShadow(OuterShadowEffect a, D.EffectList b)
		{
			D.OuterShadow c = new D.OuterShadow();
			b.AppendChild(c);
			Length g;
			// Zero or absent values are left out, so the defaults apply.
			if (a.TryGetValue(Cyledex.Documents.ObjectModel.Shapes.OuterShadowEffect.BlurRadiusKey, out g) && g != Cyledex.Documents.ObjectModel.Length.Zero)
			{
				c.BlurRadius = g.ToWholeEmus();
			}

			double d;
			if (a.TryGetValue(Cyledex.Documents.ObjectModel.Shapes.OuterShadowEffect.AngleKey, out d) && d > 0)
			{
				// Direction is in 60000ths of a degree, so 45 becomes 2700000. Zero is skipped
				// because it equals the default.
				c.Direction = (int)(d * 60000);
			}

			Length e;
			if (a.TryGetValue(Cyledex.Documents.ObjectModel.Shapes.OuterShadowEffect.DistanceKey, out e) && e != Cyledex.Documents.ObjectModel.Length.Zero)
			{
				c.Distance = e.ToWholeEmus();
			}

			if (a.TryGetValue(Cyledex.Documents.ObjectModel.Shapes.OuterShadowEffect.ColorKey, out Color f) && f != Cyledex.Documents.ObjectModel.Color.Empty)
			{
				c.RgbColorModelHex = new D.RgbColorModelHex { Val = f.ToHexString() };
			}
		}

		private void AppendGlow(Cyledex.Documents.ObjectModel.Shapes.GlowEffect a, D.EffectList b)
		{
			D.Glow c = new D.Glow();
			b.AppendChild(c);
			// The glow's own colour (slip mended: the outer shadow's colour key was read here).
			if (a.TryGetValue(Cyledex.Documents.ObjectModel.Shapes.GlowEffect.ColorKey, out Color d) && d != Cyledex.Documents.ObjectModel.Color.Empty)
			{
				c.RgbColorModelHex = new D.RgbColorModelHex { Val = d.ToHexString() };
			}

			Length e;
			if (a.TryGetValue(Cyledex.Documents.ObjectModel.Shapes.GlowEffect.SizeKey, out e) && e != Cyledex.Documents.ObjectModel.Length.Zero)
			{
				c.Radius = e.ToWholeEmus();
			}
		}

		private Wpg.WordprocessingGroup CreateGroup(ShapeGroup a)
		{
			Wpg.WordprocessingGroup c = new Wpg.WordprocessingGroup();
			c.NonVisualGroupDrawingShapeProperties = new Wpg.NonVisualGroupDrawingShapeProperties();
			c.GroupShapeProperties = new Wpg.GroupShapeProperties();
			long d = 0;
			long e = 0;
			// Only a group nested in another composite takes its own offset. A top-level group
			// stays at the origin and is placed by its anchor.
			if (a.FindAncestor<CompositeShapeBase>() != null)
			{
				d = a.OffsetX.ToWholeEmus();
				e = a.OffsetY.ToWholeEmus();
			}

			c.GroupShapeProperties.Append(new D.Transform2D(new D.Offset
			{
				X = d,
				Y = e
			}, new D.Extents
			{
				Cx = a.Width.ToWholeEmus(),
				Cy = a.Height.ToWholeEmus()
			}));
			foreach (ShapeBase b in a.Shapes)
			{
				OpenXmlElement f = CreateShapeElement(b);
				// Children with no mapping return null and are skipped.
				if (f != null)
				{
					c.AppendChild(f);
				}
			}

			return c;
		}

		private Wpc.WordprocessingCanvas CreateCanvas(Cyledex.Documents.ObjectModel.Shapes.DrawingCanvas a)
		{
			Wpc.WordprocessingCanvas d = new Wpc.WordprocessingCanvas();
			OpenXmlElement c;
			Brush e;
			if (a.TryGetValue(Cyledex.Documents.ObjectModel.Shapes.ShapeBase.FillProperty, out e) && e != null)
			{
				c = CreateFill(e);
				if (c != null)
				{
					d.BackgroundFormatting = new Wpc.BackgroundFormatting(c);
				}
			}

			// Whole formatting is set before the shapes, so it comes ahead of them in child order.
			d.WholeFormatting = new Wpc.WholeFormatting();
			foreach (ShapeBase b in a.Shapes)
			{
				OpenXmlElement f = CreateShapeElement(b);
				if (f != null)
				{
					d.AppendChild(f);
				}
			}

			return d;
		}

		private OpenXmlElement CreateShapeElement(ShapeBase a)
		{
			if (a is Cyledex.Documents.ObjectModel.Shapes.Picture)
			{
				return CreatePicture(a as Cyledex.Documents.ObjectModel.Shapes.Picture);
			}

			if (a is Cyledex.Documents.ObjectModel.Shapes.Shape)
			{
				return CreateShape((a as Cyledex.Documents.ObjectModel.Shapes.Shape));
			}

			if (a is ShapeGroup)
			{
				return CreateGroup(a as ShapeGroup);
			}

			// Other shape kinds yield null, and every caller skips null.
			return null;
		}

		private OpenXmlElement CreateFill(Brush a)
		{
			if (a is SolidColorBrush)
			{
				SolidColorBrush k = a as SolidColorBrush;
				return new D.SolidFill {
					RgbColorModelHex = new D.RgbColorModelHex {
						Val = k.Color.ToHexString()
					}
				};
			}

			if (a is LinearGradientBrush)
			{
				LinearGradientBrush l = a as LinearGradientBrush;
				D.GradientFill b = new D.GradientFill();
				for (int c = 0; c < l.GradientStops.Count; c++)
				{
					GradientStop d = l.GradientStops[c];
					D.GradientStop e = new D.GradientStop();
					e.RgbColorModelHex = new D.RgbColorModelHex {
						Val = d.Color.ToHexString()
					};
					e.Position = (int)(d.Offset * 100000);
					if (b.GradientStopList == null)
						b.GradientStopList = new D.GradientStopList();
					b.GradientStopList.Append(e);
				}

				return b;
			}

			// Other brush kinds yield null, which leaves the canvas without a background.
			return null;
		}
	}
}
