/*
 * Turns the toolkit's shape model into WordprocessingML drawing elements inside a nested builder
 * of the document converter. BuildShapeElement sends pictures, shapes and groups to their
 * builders, and groups and canvases go back through it for their children. Those builders pass
 * size, geometry, fill, outline and effects through ApplyShapeProperties, which uses BuildFill,
 * ApplyGlow and ApplyOuterShadow. Text boxes start a nested AnchorBuilder that shares the owning
 * converter and the container part, so the owner's id counter and image-id map are common to both,
 * and image bytes become new image parts of that container part.
 */
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Shapes;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Office2010.Word.DrawingCanvas;
using DocumentFormat.OpenXml.Office2010.Word.DrawingGroup;
using DocumentFormat.OpenXml.Office2010.Word.DrawingShape;
using DocumentFormat.OpenXml.Packaging;
using System;
using System.IO;
using System.Linq;
using DColor = Cyledex.Toolkit.Documents.Color;

internal sealed partial class DocumentElementConverter
{
	private sealed partial class AnchorBuilder
	{
		/// <summary>
		/// Builds a pic:pic element in schema order: non-visual properties, then the blip fill
		/// (blip, optional source crop, stretch), then the shape properties.
		/// </summary>
		private DocumentFormat.OpenXml.Drawing.Pictures.Picture BuildPicture(Cyledex.Toolkit.Documents.Shapes.Picture picture)
		{
			DocumentFormat.OpenXml.Drawing.Pictures.Picture result = new DocumentFormat.OpenXml.Drawing.Pictures.Picture(new OpenXmlElement[]
			{
				new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualPictureProperties(new OpenXmlElement[]
				{
					new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualDrawingProperties()
					{
						// The id is taken from the owner's shared counter, and the increment after
						// the element is built keeps the next drawing object from getting the same
						// id.
						Id = (UInt32Value)(this.owner.nextBookmarkId),
						Name = (StringValue)string.Empty
					},
					new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualPictureDrawingProperties()
				})
			});
			this.owner.nextBookmarkId += 1u;
			DocumentFormat.OpenXml.Drawing.Pictures.BlipFill blipFill = new DocumentFormat.OpenXml.Drawing.Pictures.BlipFill();
			result.BlipFill = blipFill;
			Blip blip = new Blip();
			blipFill.Blip = blip;
			double num;
			// Transparency becomes an alpha modulation in thousandths of a percent of opacity:
			// 0.25 gives (1 - 0.25) * 100000 = 75000, that is 75% opaque. A zero or missing value
			// adds nothing, leaving the image fully opaque.
			if (picture.TryGetValue3(Cyledex.Toolkit.Documents.Shapes.Picture.TransparencyKey, out num) && num > 0.0)
			{
				AlphaModulationFixed alphaModulationFixed = new AlphaModulationFixed();
				alphaModulationFixed.Amount = (Int32Value)((int)((1.0 - num) * 100000.0));
				blip.AppendChild<AlphaModulationFixed>(alphaModulationFixed);
			}
			if (picture.ImageData != null)
			{
				string id;
				// An id already recorded for the same image data is used directly. Otherwise a new
				// image part is added to the container part, and AddNewPart must be called on the
				// concrete part type, so each supported container has its own branch and any other
				// container type throws.
				if (!this.owner.imageIds.TryGetValue(picture.ImageData, out id))
				{
					ImagePart imagePart;
					if (this.containerPart is MainDocumentPart)
					{
						imagePart = ((MainDocumentPart)this.containerPart).AddNewPart<ImagePart>(ImagePartType.Jpeg.ContentType, null);
					}
					else if (this.containerPart is HeaderPart)
					{
						imagePart = ((HeaderPart)this.containerPart).AddNewPart<ImagePart>(ImagePartType.Jpeg.ContentType, null);
					}
					else if (this.containerPart is FooterPart)
					{
						imagePart = ((FooterPart)this.containerPart).AddNewPart<ImagePart>(ImagePartType.Jpeg.ContentType, null);
					}
					else if (this.containerPart is EndnotesPart)
					{
						imagePart = ((EndnotesPart)this.containerPart).AddNewPart<ImagePart>(ImagePartType.Jpeg.ContentType, null);
					}
					else
					{
						if (!(this.containerPart is FootnotesPart))
						{
							throw new Exception(string.Format("Unsupported container part type '{0}'.", this.containerPart.GetType()));
						}
						imagePart = ((FootnotesPart)this.containerPart).AddNewPart<ImagePart>(ImagePartType.Jpeg.ContentType, null);
					}
					id = this.containerPart.GetIdOfPart(imagePart);
					// The part is declared with the JPEG content type whatever format the bytes
					// are in.
					imagePart.FeedData(new MemoryStream(picture.ImageData.GetBytes()));
				}
				blip.Embed = id;
			}
			if (picture.ImageData != null)
			{
				// Each crop edge is written only when it is positive, scaled to thousandths of a
				// percent, so a CropLeft of 12.5 becomes 12500. A zero edge stays unset, which
				// DrawingML reads as no crop on that side.
				if (picture.ImageData.CropLeft > 0.0 || picture.ImageData.CropTop > 0.0 || picture.ImageData.CropRight > 0.0 || picture.ImageData.CropBottom > 0.0)
				{
					SourceRectangle sourceRectangle = new SourceRectangle();
					if (picture.ImageData.CropLeft > 0.0)
					{
						sourceRectangle.Left = (Int32Value)((int)(picture.ImageData.CropLeft * 1000.0));
					}
					if (picture.ImageData.CropTop > 0.0)
					{
						sourceRectangle.Top = (Int32Value)((int)(picture.ImageData.CropTop * 1000.0));
					}
					if (picture.ImageData.CropRight > 0.0)
					{
						sourceRectangle.Right = (Int32Value)((int)(picture.ImageData.CropRight * 1000.0));
					}
					if (picture.ImageData.CropBottom > 0.0)
					{
						sourceRectangle.Bottom = (Int32Value)((int)(picture.ImageData.CropBottom * 1000.0));
					}
					blipFill.AppendChild<SourceRectangle>(sourceRectangle);
				}
			}
			// Stretch with an empty fill rectangle scales the image to the shape's extents, and it
			// must follow the source rectangle inside the blip fill.
			Stretch stretch = new Stretch
			{
				FillRectangle = new FillRectangle()
			};
			blipFill.AppendChild<Stretch>(stretch);
			DocumentFormat.OpenXml.Drawing.Pictures.ShapeProperties shapeProperties = new DocumentFormat.OpenXml.Drawing.Pictures.ShapeProperties();
			this.ApplyShapeProperties(picture, shapeProperties);
			result.AppendChild<DocumentFormat.OpenXml.Drawing.Pictures.ShapeProperties>(shapeProperties);
			return result;
		}
		/// <summary>
		/// Builds a wps:wsp whose children keep the required order: non-visual properties, shape
		/// properties, an optional text box, then body properties, which are always appended even
		/// when they are empty.
		/// </summary>
		private WordprocessingShape BuildWordprocessingShape(Cyledex.Toolkit.Documents.Shapes.Shape shape)
		{
			WordprocessingShape wordprocessingShape = new WordprocessingShape();
			wordprocessingShape.Append(new OpenXmlElement[]
			{
				new NonVisualDrawingShapeProperties()
			});
			DocumentFormat.OpenXml.Office2010.Word.DrawingShape.ShapeProperties shapeProperties = new DocumentFormat.OpenXml.Office2010.Word.DrawingShape.ShapeProperties();
			this.ApplyShapeProperties(shape, shapeProperties);
			wordprocessingShape.AppendChild<DocumentFormat.OpenXml.Office2010.Word.DrawingShape.ShapeProperties>(shapeProperties);
			TextBodyProperties textBodyProperties = new TextBodyProperties();
			// Insets, anchoring and autofit are applied only when the shape has content elements;
			// a shape without content gets bare body properties.
			if (shape.Content != null && shape.Content.Elements.Count > 0)
			{
				TextBoxInfo2 textBoxInfo = this.BuildTextBoxInfo(shape);
				wordprocessingShape.Append(new OpenXmlElement[]
				{
					textBoxInfo
				});
				this.ApplyTextBodyProperties(shape, textBodyProperties);
			}
			wordprocessingShape.AppendChild<TextBodyProperties>(textBodyProperties);
			return wordprocessingShape;
		}
		/// <summary>
		/// Writes the shape's content through a fresh AnchorBuilder bound to a new w:txbxContent,
		/// passing the same owner and container part so ids continue from the shared counter and
		/// images are added to the same part. When the content property is unset or null, the text
		/// box info comes back empty.
		/// </summary>
		private TextBoxInfo2 BuildTextBoxInfo(Cyledex.Toolkit.Documents.Shapes.Shape shape)
		{
			TextBoxInfo2 textBoxInfo = new TextBoxInfo2();
			TextBoxContent textBoxContent;
			if (shape.TryGetValue3(Cyledex.Toolkit.Documents.Shapes.Shape.ContentProperty, out textBoxContent) && textBoxContent != null)
			{
				textBoxInfo.TextBoxContent = new DocumentFormat.OpenXml.Wordprocessing.TextBoxContent();
				DocumentElementConverter.AnchorBuilder builder = new DocumentElementConverter.AnchorBuilder(this.owner, shape.Content, this.containerPart, textBoxInfo.TextBoxContent);
				builder.WriteContent();
			}
			return textBoxInfo;
		}
		/// <summary>
		/// Padding edges become insets in EMU. Only Center and Bottom set an anchor, so any other
		/// alignment leaves it unset, which DrawingML reads as top.
		/// </summary>
		private void ApplyTextBodyProperties(Cyledex.Toolkit.Documents.Shapes.Shape shape, TextBodyProperties bodyProperties)
		{
			Padding padding;
			if (shape.Content.TryGetValue3(TextBoxContent.PaddingProperty, out padding))
			{
				bodyProperties.LeftInset = (Int32Value)padding.Left.ToEmu();
				bodyProperties.TopInset = (Int32Value)padding.Top.ToEmu();
				bodyProperties.RightInset = (Int32Value)padding.Right.ToEmu();
				bodyProperties.BottomInset = (Int32Value)padding.Bottom.ToEmu();
			}
			Cyledex.Toolkit.Documents.Shapes.TextBoxContentVerticalAlignment verticalAlignment;
			if (shape.Content.TryGetValue3(TextBoxContent.VerticalAlignmentProperty, out verticalAlignment))
			{
				switch (verticalAlignment)
				{
				case Cyledex.Toolkit.Documents.Shapes.TextBoxContentVerticalAlignment.Center:
					bodyProperties.Anchor = new EnumValue<TextAnchoringTypeValues>(TextAnchoringTypeValues.Center);
					break;
				case Cyledex.Toolkit.Documents.Shapes.TextBoxContentVerticalAlignment.Bottom:
					bodyProperties.Anchor = new EnumValue<TextAnchoringTypeValues>(TextAnchoringTypeValues.Bottom);
					break;
				}
			}
			// ShapeAutoFit goes inside the body properties so the shape grows with its text.
			if (shape.ResizeToFitContent)
			{
				bodyProperties.AppendChild<ShapeAutoFit>(new ShapeAutoFit());
			}
		}
		/// <summary>
		/// The shadow is appended to the effect list first and then given only the attributes with
		/// meaningful values; a zero length, a non-positive angle or an empty color is skipped and
		/// keeps its DrawingML default.
		/// </summary>
		private void ApplyOuterShadow(OuterShadowEffect effect, EffectList effectList)
		{
			OuterShadow outerShadow = new DocumentFormat.OpenXml.Drawing.OuterShadow();
			effectList.AppendChild<OuterShadow>(outerShadow);
			double num;
			DColor color;
			Cyledex.Toolkit.Documents.Length length;
			if (effect.TryGetValue3(OuterShadowEffect.BlurRadiusKey, out length) && length != Cyledex.Toolkit.Documents.Length.Zero)
			{
				outerShadow.BlurRadius = length.ToEmu();
			}
			if (effect.TryGetValue3(OuterShadowEffect.AngleKey, out num) && num > 0.0)
			{
				// Degrees become 60000ths of a degree: 45 gives 2700000.
				outerShadow.Direction = (Int32Value)((int)(num * 60000.0));
			}
			Cyledex.Toolkit.Documents.Length length2;
			if (effect.TryGetValue3(OuterShadowEffect.DistanceKey, out length2) && length2 != Cyledex.Toolkit.Documents.Length.Zero)
			{
				outerShadow.Distance = length2.ToEmu();
			}
			if (effect.TryGetValue3(OuterShadowEffect.ColorKey, out color) && color != DColor.Empty)
			{
				outerShadow.RgbColorModelHex = new DocumentFormat.OpenXml.Drawing.RgbColorModelHex { Val = color.ToHexNoAlpha() };
			}
		}
		/// <summary>
		/// As with the shadow, the glow is appended before its attributes are set, and an empty
		/// color or a zero size is left out.
		/// </summary>
		private void ApplyGlow(GlowEffect effect, EffectList effectList)
		{
			DocumentFormat.OpenXml.Drawing.Glow glow = new DocumentFormat.OpenXml.Drawing.Glow();
			effectList.AppendChild<DocumentFormat.OpenXml.Drawing.Glow>(glow);
			DColor color;
			if (effect.TryGetValue3(GlowEffect.ColorKey, out color) && color != DColor.Empty)
			{
				glow.RgbColorModelHex = new DocumentFormat.OpenXml.Drawing.RgbColorModelHex { Val = color.ToHexNoAlpha() };
			}
			Cyledex.Toolkit.Documents.Length length;
			if (effect.TryGetValue3(GlowEffect.SizeKey, out length) && length != Cyledex.Toolkit.Documents.Length.Zero)
			{
				glow.Radius = length.ToEmu();
			}
		}
		/// <summary>
		/// Builds a wpg:wgp with its own transform, followed by each child built through
		/// BuildShapeElement; a child that yields null is skipped.
		/// </summary>
		private WordprocessingGroup BuildGroup(ShapeGroup group)
		{
			WordprocessingGroup wordprocessingGroup = new WordprocessingGroup();
			wordprocessingGroup.NonVisualGroupDrawingShapeProperties = new NonVisualGroupDrawingShapeProperties();
			wordprocessingGroup.GroupShapeProperties = new DocumentFormat.OpenXml.Office2010.Word.DrawingGroup.GroupShapeProperties();
			long num = 0L;
			long num2 = 0L;
			// Only a group nested inside another composite shape gets its own offset; a top-level
			// group keeps 0,0.
			if (group.GetAncestor<CompositeShapeBase>() != null)
			{
				num = group.OffsetX.ToEmu();
				num2 = group.OffsetY.ToEmu();
			}
			DocumentFormat.OpenXml.Office2010.Word.DrawingGroup.GroupShapeProperties groupShapeProperties = wordprocessingGroup.GroupShapeProperties;
			groupShapeProperties.Append(new OpenXmlElement[]
			{
				new DocumentFormat.OpenXml.Drawing.Transform2D(new OpenXmlElement[]
				{
					new DocumentFormat.OpenXml.Drawing.Offset
					{
						X = num,
						Y = num2
					},
					new DocumentFormat.OpenXml.Drawing.Extents
					{
						Cx = (Int64Value)group.Width.ToEmu(),
						Cy = (Int64Value)group.Height.ToEmu()
					}
				})
			});
			foreach (ShapeBase current in group.Shapes)
			{
				OpenXmlElement openXmlElement = this.BuildShapeElement(current);
				if (openXmlElement != null)
				{
					wordprocessingGroup.AppendChild<OpenXmlElement>(openXmlElement);
				}
			}
			return wordprocessingGroup;
		}
		/// <summary>
		/// The canvas fill becomes a background only when BuildFill supports its brush.
		/// WholeFormatting is always added empty, and children are built the same way as group
		/// members.
		/// </summary>
		private WordprocessingCanvas BuildCanvas(DrawingCanvas canvas)
		{
			WordprocessingCanvas wordprocessingCanvas = new WordprocessingCanvas();
			Brush brush;
			if (canvas.TryGetValue3(ShapeBase.FillProperty, out brush) && brush != null)
			{
				OpenXmlElement openXmlElement = this.BuildFill(brush);
				if (openXmlElement != null)
				{
					wordprocessingCanvas.BackgroundFormatting = new BackgroundFormatting(new OpenXmlElement[]
					{
						openXmlElement
					});
				}
			}
			wordprocessingCanvas.WholeFormatting = new WholeFormatting();
			foreach (ShapeBase current in canvas.Shapes)
			{
				OpenXmlElement openXmlElement2 = this.BuildShapeElement(current);
				if (openXmlElement2 != null)
				{
					wordprocessingCanvas.AppendChild<OpenXmlElement>(openXmlElement2);
				}
			}
			return wordprocessingCanvas;
		}
		/// <summary>
		/// Chooses a builder by runtime type; any other ShapeBase yields null, which the group and
		/// canvas builders skip.
		/// </summary>
		private OpenXmlElement BuildShapeElement(ShapeBase shapeBase)
		{
			if (shapeBase is Cyledex.Toolkit.Documents.Shapes.Picture)
			{
				return this.BuildPicture((Cyledex.Toolkit.Documents.Shapes.Picture)shapeBase);
			}
			if (shapeBase is Cyledex.Toolkit.Documents.Shapes.Shape)
			{
				return this.BuildWordprocessingShape((Cyledex.Toolkit.Documents.Shapes.Shape)shapeBase);
			}
			if (shapeBase is ShapeGroup)
			{
				return this.BuildGroup((ShapeGroup)shapeBase);
			}
			return null;
		}
		/// <summary>
		/// Only solid and linear gradient brushes are converted. Other brush types return null.
		/// </summary>
		/// <summary>
		/// Writes the shape properties in schema order: the transform (size, rotation, flips), the
		/// preset geometry (a rectangle when the shape has none), the fill, the outline and the
		/// effects.
		/// </summary>
		private void ApplyShapeProperties(ShapeBase shape, OpenXmlCompositeElement shapeProperties)
		{
			// Every shape is written with a zero offset, and its extents are its width and height
			// in EMU.
			DocumentFormat.OpenXml.Drawing.Transform2D transform = new DocumentFormat.OpenXml.Drawing.Transform2D(new Offset { X = 0, Y = 0 }, new Extents { Cx = shape.Width.ToEmu(), Cy = shape.Height.ToEmu() });
			// Rotation in degrees becomes 60000ths of a degree, so 30 gives 1800000; zero leaves
			// the attribute unset.
			if (shape.Rotation != 0)
				transform.Rotation = (int)(shape.Rotation * 60000);
			// Both sets both flips.
			if (shape.FlipOrientation == FlipOrientation.Horizontal || shape.FlipOrientation == FlipOrientation.Both)
				transform.HorizontalFlip = true;
			if (shape.FlipOrientation == FlipOrientation.Vertical || shape.FlipOrientation == FlipOrientation.Both)
				transform.VerticalFlip = true;
			shapeProperties.AppendChild(transform);
			// The preset name comes from the GeometryNameAttribute on the GeometryType enum field
			// with the same name. A ShapeBase that is not a Shape, or a field without the
			// attribute, gives null and falls back to "rect".
			string preset = shape is Cyledex.Toolkit.Documents.Shapes.Shape geometryShape
				? typeof(GeometryType).GetField(geometryShape.GeometryType.ToString()).GetCustomAttributes(false).OfType<GeometryNameAttribute>().FirstOrDefault()?.DefinitionFileName
				: null;
			shapeProperties.AppendChild(new PresetGeometry(new AdjustValueList()) { Preset = new ShapeTypeValues(preset ?? "rect") });
			// A fill element is added only when BuildFill returns one, so a brush it does not
			// support leaves the shape without a fill element.
			if (shape.TryGetValue3(ShapeBase.FillProperty, out Brush fill) && fill != null && this.BuildFill(fill) is OpenXmlElement fillElement)
				shapeProperties.AppendChild(fillElement);
			if (shape.TryGetValue3(ShapeBase.OutlineProperty, out ShapeOutline outline) && outline != null)
			{
				// The outline always gets an explicit fill child: its brush's fill when BuildFill
				// supports the brush, and NoFill otherwise.
				DocumentFormat.OpenXml.Drawing.Outline line = new DocumentFormat.OpenXml.Drawing.Outline { Width = outline.Width.ToEmu() };
				line.AppendChild(outline.Brush != null && this.BuildFill(outline.Brush) is OpenXmlElement lineFill ? lineFill : new NoFill());
				shapeProperties.AppendChild(line);
			}
			// The effect list is created only when at least one effect exists, and glow is
			// appended before the outer shadow because the effect list schema requires that order.
			if (shape.TryGetValue3(ShapeBase.EffectsProperty, out ShapeEffects effects) && effects != null && (effects.OuterShadow != null || effects.Glow != null))
			{
				EffectList effectList = new EffectList();
				if (effects.Glow != null)
					this.ApplyGlow(effects.Glow, effectList);
				if (effects.OuterShadow != null)
					this.ApplyOuterShadow(effects.OuterShadow, effectList);
				shapeProperties.AppendChild(effectList);
			}
		}

		private OpenXmlElement BuildFill(Brush brush)
		{
			if (brush is SolidColorBrush)
			{
				SolidColorBrush solidColorBrush = (SolidColorBrush)brush;
				return new SolidFill
				{
					RgbColorModelHex = new RgbColorModelHex
					{
						Val = (HexBinaryValue)solidColorBrush.Color.ToHexNoAlpha()
					}
				};
			}
			if (brush is LinearGradientBrush)
			{
				LinearGradientBrush linearGradientBrush = (LinearGradientBrush)brush;
				GradientFill gradientFill = new GradientFill();
				GradientStopList gradientStopList = new GradientStopList();
				// Stops keep the brush's order, and each offset in 0..1 is scaled to 100000ths, so
				// 0.5 gives position 50000. No angle element is written, and a brush with no stops
				// yields an empty stop list.
				for (int i = 0; i < linearGradientBrush.GradientStops.Count; i++)
				{
					Cyledex.Toolkit.Documents.GradientStop gradientStop = linearGradientBrush.GradientStops[i];
					DocumentFormat.OpenXml.Drawing.GradientStop stop = new DocumentFormat.OpenXml.Drawing.GradientStop();
					stop.RgbColorModelHex = new RgbColorModelHex
					{
						Val = (HexBinaryValue)gradientStop.Color.ToHexNoAlpha()
					};
					stop.Position = (Int32Value)((int)(gradientStop.Offset * 100000.0));
					gradientStopList.AppendChild<DocumentFormat.OpenXml.Drawing.GradientStop>(stop);
				}
				gradientFill.GradientStopList = gradientStopList;
				return gradientFill;
			}
			return null;
		}

		internal sealed class RowContext
		{
			public DocumentFormat.OpenXml.Wordprocessing.TableRow Row;
			public Func<OpenXmlElement, bool> Filter;

			/// <summary>
			/// Compares the parent by reference, so only direct children of Row match: a cell
			/// matches, but a paragraph inside that cell does not.
			/// </summary>
			internal bool IsInRow(OpenXmlElement element)
			{
				return element.Parent == this.Row;
			}
		}
	}

	private sealed class StyleIdBuilder
	{
		public string Value;

		/// <summary>
		/// Uses string.Equals on the given id, so the comparison is ordinal and case-sensitive. A
		/// null styleId throws NullReferenceException, while a null Value simply gives false.
		/// </summary>
		internal bool Matches(string styleId)
		{
			return styleId.Equals(this.Value);
		}
	}
}
