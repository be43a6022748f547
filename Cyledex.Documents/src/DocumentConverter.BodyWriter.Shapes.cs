/*
 * Converts the object model's pictures, shapes, groups and canvases into Word 2010 drawing
 * elements for the BodyWriter. CreateShapeElement dispatches on runtime type, and groups and
 * canvases call it for each child, so nested groups recurse. A shape with text runs a nested
 * BodyWriter over the same converter and package part to fill its text box. State shared through
 * the converter includes idCounter, which hands out drawing ids, and imageIds, which maps image
 * data to relationship ids. CreateFill maps brushes to DrawingML fills, and AppendOuterShadow and
 * AppendGlow add effects to a given effect list.
 */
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
		private Np.Picture CreatePicture(Cyledex.Documents.ObjectModel.Shapes.Picture picture)
		{
			// The drawing id takes the current idCounter value and then advances it, so each
			// picture written gets a new id.
			Np.Picture o = new Np.Picture(new Np.NonVisualPictureProperties(new Np.NonVisualDrawingProperties { Id = converter.idCounter ++, Name = string.Empty }, new Np.NonVisualPictureDrawingProperties()));
			Np.BlipFill p = new Np.BlipFill();
			o.BlipFill = p;
			D.Blip q = new D.Blip();
			p.Blip = q;
			double b;
			// Only a positive transparency adds alphaModFix, and opacity is its complement: a
			// transparency of 0.25 gives Amount (1 - 0.25) * 100000 = 75000.
			if (picture.TryGetValue(Cyledex.Documents.ObjectModel.Shapes.Picture.TransparencyProperty, out b) && b > 0.0)
			{
				D.AlphaModulationFixed l = new D.AlphaModulationFixed { Amount = (int)((1.0 - b) * 100000.0) };
				q.AppendChild(l);
			}

			string e;
			if (picture.ImageData != null)
			{
				// When imageIds already has an id for this ImageData, that id is reused and no new
				// image part is added.
				if (!converter.imageIds.TryGetValue(picture.ImageData, out e))
				{
					ImagePart c;
					// The image part is added to the same package part that holds this drawing,
					// because the embed id is resolved against that part's relationships; any
					// other part type throws.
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

					// The relationship id is read before the bytes are fed, from the part that now
					// owns the new image part.
					e = part.GetIdOfPart(c);
					c.FeedData(new System.IO.MemoryStream(picture.ImageData.GetBytes()));
				}

				q.Embed = e;
			}

			if (picture.ImageData != null)
			{
				// The source rectangle is written only when some side has a positive crop, and
				// only positive sides get attributes, so zero or negative crops are left out.
				if (picture.ImageData.CropLeft > 0.0 || picture.ImageData.CropTop > 0.0 || picture.ImageData.CropRight > 0.0 || picture.ImageData.CropBottom > 0.0)
				{
					D.SourceRectangle g = new D.SourceRectangle();
					if (picture.ImageData.CropLeft > 0.0)
					{
						// Each crop is scaled by 1000 into thousandths of a percent, so a CropLeft
						// of 12.5 becomes 12500.
						g.Left = (int)(picture.ImageData.CropLeft * 1000.0);
					}

					if (picture.ImageData.CropTop > 0.0)
					{
						g.Top = (int)(picture.ImageData.CropTop * 1000.0);
					}

					if (picture.ImageData.CropRight > 0.0)
					{
						g.Right = (int)(picture.ImageData.CropRight * 1000.0);
					}

					if (picture.ImageData.CropBottom > 0.0)
					{
						g.Bottom = (int)(picture.ImageData.CropBottom * 1000.0);
					}

					p.AppendChild(g);
				}
			}

			// The stretch goes after the blip and any source rectangle, the order the blip fill
			// schema expects; its empty fill rectangle stretches the image over the whole shape.
			D.Stretch k = new D.Stretch { FillRectangle = new D.FillRectangle() };
			p.AppendChild(k);
			Np.ShapeProperties d = new Np.ShapeProperties();
			ApplyShapeProperties(picture, d);
			o.AppendChild(d);
			return o;
		}

		private Wps.WordprocessingShape CreateShape(Cyledex.Documents.ObjectModel.Shapes.Shape shape)
		{
			Wps.WordprocessingShape d = new Wps.WordprocessingShape();
			d.Append(new Wps.NonVisualDrawingShapeProperties());
			Wps.ShapeProperties b = new Wps.ShapeProperties();
			ApplyShapeProperties(shape, b);
			d.AppendChild(b);
			Wps.TextBodyProperties c = new Wps.TextBodyProperties();
			// A text box and body insets are written only when the content has elements; otherwise
			// bodyPr stays empty.
			if (shape.Content != null && shape.Content.Elements.Count > 0)
			{
				Wps.TextBoxInfo2 e = CreateTextBoxInfo(shape);
				d.Append(e);
				ApplyTextBodyProperties(shape, c);
			}

			// Body properties are appended after the text box, the order the shape schema expects.
			d.AppendChild(c);
			return d;
		}

		private Wps.TextBoxInfo2 CreateTextBoxInfo(Cyledex.Documents.ObjectModel.Shapes.Shape shape)
		{
			Wps.TextBoxInfo2 c = new Wps.TextBoxInfo2();
			TextBoxContent b;
			// If the content property is unset or null, the returned text box info has no content.
			if (shape.TryGetValue(Cyledex.Documents.ObjectModel.Shapes.Shape.ContentProperty, out b) && b != null)
			{
				c.TextBoxContent = new W.TextBoxContent();
				// The nested factory shares the converter, so ids and the image lookup carry over into the
				// text box.
				BodyWriter d = new BodyWriter(converter, shape.Content, part, c.TextBoxContent);
				d.Write();
			}

			return c;
		}

		/// <summary>
		/// This expects shape.Content to be non-null, which CreateShape checks before calling it.
		/// </summary>
		private void ApplyTextBodyProperties(Cyledex.Documents.ObjectModel.Shapes.Shape shape, Wps.TextBodyProperties bodyProperties)
		{
			Padding c;
			// Padding sides are converted to whole EMUs one by one.
			if (shape.Content.TryGetValue(Cyledex.Documents.ObjectModel.Shapes.TextBoxContent.PaddingKey, out c))
			{
				bodyProperties.LeftInset = c.Left.ToWholeEmus();
				bodyProperties.TopInset = c.Top.ToWholeEmus();
				bodyProperties.RightInset = c.Right.ToWholeEmus();
				bodyProperties.BottomInset = c.Bottom.ToWholeEmus();
			}

			TextBoxContentVerticalAlignment d;
			if (shape.Content.TryGetValue(Cyledex.Documents.ObjectModel.Shapes.TextBoxContent.VerticalAlignmentKey, out d))
			{
				// Any alignment other than Center or Bottom, including Top, leaves Anchor unset.
				switch (d)
				{
					case TextBoxContentVerticalAlignment.Center:
						{
							bodyProperties.Anchor = D.TextAnchoringTypeValues.Center;
							break;
						}

					case TextBoxContentVerticalAlignment.Bottom:
						{
							bodyProperties.Anchor = D.TextAnchoringTypeValues.Bottom;
							break;
						}
				}
			}

			if (shape.ResizeToFitContent)
			{
				// Resizing to fit adds spAutoFit as a child of bodyPr.
				bodyProperties.AppendChild(new D.ShapeAutoFit());
			}
		}

		private void AppendOuterShadow(OuterShadowEffect shadow, D.EffectList effectList)
		{
			D.OuterShadow c = new D.OuterShadow();
			// The shadow is attached first and filled in after; an absent or zero value leaves its
			// attribute out.
			effectList.AppendChild(c);
			Length g;
			if (shadow.TryGetValue(Cyledex.Documents.ObjectModel.Shapes.OuterShadowEffect.BlurRadiusKey, out g) && g != Cyledex.Documents.ObjectModel.Length.Zero)
			{
				c.BlurRadius = g.ToWholeEmus();
			}

			double d;
			if (shadow.TryGetValue(Cyledex.Documents.ObjectModel.Shapes.OuterShadowEffect.AngleKey, out d) && d > 0)
			{
				// Degrees are scaled by 60000, so 45 becomes 2700000; a zero or negative angle
				// leaves Direction unset.
				c.Direction = (int)(d * 60000);
			}

			Length e;
			if (shadow.TryGetValue(Cyledex.Documents.ObjectModel.Shapes.OuterShadowEffect.DistanceKey, out e) && e != Cyledex.Documents.ObjectModel.Length.Zero)
			{
				c.Distance = e.ToWholeEmus();
			}

			if (shadow.TryGetValue(Cyledex.Documents.ObjectModel.Shapes.OuterShadowEffect.ColorKey, out Color f) && f != Cyledex.Documents.ObjectModel.Color.Empty)
			{
				c.RgbColorModelHex = new D.RgbColorModelHex { Val = f.ToHexString() };
			}
		}

		private void AppendGlow(Cyledex.Documents.ObjectModel.Shapes.GlowEffect glow, D.EffectList effectList)
		{
			D.Glow c = new D.Glow();
			// As with the shadow, the glow is attached even when neither colour nor size is set.
			effectList.AppendChild(c);
			// The glow's own colour (slip mended: the outer shadow's colour key was read here).
			if (glow.TryGetValue(Cyledex.Documents.ObjectModel.Shapes.GlowEffect.ColorKey, out Color d) && d != Cyledex.Documents.ObjectModel.Color.Empty)
			{
				c.RgbColorModelHex = new D.RgbColorModelHex { Val = d.ToHexString() };
			}

			Length e;
			if (glow.TryGetValue(Cyledex.Documents.ObjectModel.Shapes.GlowEffect.SizeKey, out e) && e != Cyledex.Documents.ObjectModel.Length.Zero)
			{
				c.Radius = e.ToWholeEmus();
			}
		}

		private Wpg.WordprocessingGroup CreateGroup(ShapeGroup group)
		{
			Wpg.WordprocessingGroup c = new Wpg.WordprocessingGroup();
			c.NonVisualGroupDrawingShapeProperties = new Wpg.NonVisualGroupDrawingShapeProperties();
			c.GroupShapeProperties = new Wpg.GroupShapeProperties();
			long d = 0;
			long e = 0;
			// A group with no CompositeShapeBase ancestor is placed at offset 0,0; a nested one
			// carries its own OffsetX and OffsetY in EMUs.
			if (group.FindAncestor<CompositeShapeBase>() != null)
			{
				d = group.OffsetX.ToWholeEmus();
				e = group.OffsetY.ToWholeEmus();
			}

			c.GroupShapeProperties.Append(new D.Transform2D(new D.Offset
			{
				X = d,
				Y = e
			}, new D.Extents
			{
				Cx = group.Width.ToWholeEmus(),
				Cy = group.Height.ToWholeEmus()
			}));
			// Children that CreateShapeElement cannot convert come back null and are skipped.
			foreach (ShapeBase b in group.Shapes)
			{
				OpenXmlElement f = CreateShapeElement(b);
				if (f != null)
				{
					c.AppendChild(f);
				}
			}

			return c;
		}

		private Wpc.WordprocessingCanvas CreateCanvas(Cyledex.Documents.ObjectModel.Shapes.DrawingCanvas canvas)
		{
			Wpc.WordprocessingCanvas d = new Wpc.WordprocessingCanvas();
			OpenXmlElement c;
			Brush e;
			// The background is written only when a fill brush is set and CreateFill can map it.
			if (canvas.TryGetValue(Cyledex.Documents.ObjectModel.Shapes.ShapeBase.FillProperty, out e) && e != null)
			{
				c = CreateFill(e);
				if (c != null)
				{
					d.BackgroundFormatting = new Wpc.BackgroundFormatting(c);
				}
			}

			// Whole formatting is always added, even when it has no content.
			d.WholeFormatting = new Wpc.WholeFormatting();
			foreach (ShapeBase b in canvas.Shapes)
			{
				OpenXmlElement f = CreateShapeElement(b);
				if (f != null)
				{
					d.AppendChild(f);
				}
			}

			return d;
		}

		/// <summary>
		/// Only pictures, shapes and groups are handled; any other kind, a canvas included, gives
		/// null.
		/// </summary>
		private OpenXmlElement CreateShapeElement(ShapeBase shape)
		{
			if (shape is Cyledex.Documents.ObjectModel.Shapes.Picture)
			{
				return CreatePicture(shape as Cyledex.Documents.ObjectModel.Shapes.Picture);
			}

			if (shape is Cyledex.Documents.ObjectModel.Shapes.Shape)
			{
				return CreateShape((shape as Cyledex.Documents.ObjectModel.Shapes.Shape));
			}

			if (shape is ShapeGroup)
			{
				return CreateGroup(shape as ShapeGroup);
			}

			return null;
		}

		private OpenXmlElement CreateFill(Brush brush)
		{
			if (brush is SolidColorBrush)
			{
				SolidColorBrush k = brush as SolidColorBrush;
				return new D.SolidFill {
					RgbColorModelHex = new D.RgbColorModelHex {
						Val = k.Color.ToHexString()
					}
				};
			}

			if (brush is LinearGradientBrush)
			{
				LinearGradientBrush l = brush as LinearGradientBrush;
				D.GradientFill b = new D.GradientFill();
				// Each stop's offset is scaled by 100000, so 0.5 becomes 50000. The stop list is
				// made on the first stop, so a gradient with no stops has no gsLst.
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

			// Brushes other than solid and linear gradient give null.
			return null;
		}
	}
}
