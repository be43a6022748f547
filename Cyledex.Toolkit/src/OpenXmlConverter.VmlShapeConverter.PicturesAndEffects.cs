/*
 * Maps parts of a VML shape onto the toolkit's shape model. The image a relationship id points to
 * becomes a Picture, a text box's content, auto-fit flag and inset become the shape's content and
 * padding, and a shadow element becomes an outer shadow effect. Relationship ids resolve against
 * the part passed in. ParseStyleDeclarations builds the style lookup the text box code tests, and
 * AttributeLookup answers from a primary map before a fallback one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Shapes;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;

internal sealed partial class OpenXmlConverter
{
	private sealed partial class VmlShapeConverter
	{
		/// <summary>
		/// Extracts <see cref="T:Cyledex.Toolkit.Documents.Shapes.Picture" /> from the <see cref="T:DocumentFormat.OpenXml.Vml.ImageData" />.
		/// </summary>
		private Cyledex.Toolkit.Documents.Shapes.Picture CreatePicture(OpenXmlPart part, DocumentFormat.OpenXml.Vml.ImageData imageData)
		{
			Cyledex.Toolkit.Documents.Shapes.Picture picture = new Cyledex.Toolkit.Documents.Shapes.Picture();
			// With no image data or relationship id, null is returned rather than an empty
			// Picture.
			if (imageData == null || imageData.RelationshipId == null || !imageData.RelationshipId.HasValue)
			{
				return null;
			}
			string value = imageData.RelationshipId.Value;
			// A related part that is not an ImagePart casts to null and takes the exception path
			// below.
			OpenXmlPart openXmlPart = part.GetPartById(value) as ImagePart;
			if (openXmlPart == null)
			{
				throw new Exception(string.Format(ResourceStrings2.DecodeString(1197449598), value));
			}
			using BinaryReader binaryReader = new BinaryReader(openXmlPart.GetStream());
			// Reads the whole part stream in one call, sized by its length; disposing the reader
			// also closes that stream.
			picture.ImageData = Cyledex.Toolkit.Documents.Shapes.ImageData.FromBytes(binaryReader.ReadBytes((int)binaryReader.BaseStream.Length));
			return picture;
		}

		/// <summary>
		/// Extracts <see cref="P:Cyledex.Toolkit.Documents.TextBoxShape.Content" /> from the <see cref="T:DocumentFormat.OpenXml.Vml.TextBox" />.
		/// </summary>
		private void ApplyTextBoxPadding(OpenXmlPart part, DocumentFormat.OpenXml.Vml.TextBox textBox, Cyledex.Toolkit.Documents.Shapes.Shape shape)
		{
			DocumentFormat.OpenXml.Wordprocessing.TextBoxContent firstChild = textBox.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.TextBoxContent>();
			// Without a content element, the method returns before any padding or auto-fit setting
			// is written.
			if (firstChild == null)
			{
				return;
			}
			StoryContentImporter importer = new StoryContentImporter(converter, part, shape.Content.Elements);
			importer.Convert(firstChild);
			string value;
			// ParseStyleDeclarations lowercases style keys, but the value is compared as is. Only
			// true is ever set here, so a shape already marked to resize stays marked.
			if (textBox.Style != null && textBox.Style.HasValue && ParseStyleDeclarations(textBox.Style.Value).TryGetValue(ResourceStrings2.DecodeString(1197453282), out value) && (value.Equals(ResourceStrings2.DecodeString(1197365366)) || value.Equals(ResourceStrings2.DecodeString(1197407017))))
			{
				shape.ResizeToFitContent = true;
			}
			// These defaults apply to each inset value that is missing or fails to parse: 0.1 in
			// for the first and third, 0.05 in for the second and fourth.
			Cyledex.Toolkit.Documents.Length length = Cyledex.Toolkit.Documents.Length.FromInches(0.1);
			Cyledex.Toolkit.Documents.Length length2 = Cyledex.Toolkit.Documents.Length.FromInches(0.05);
			Cyledex.Toolkit.Documents.Length length3 = Cyledex.Toolkit.Documents.Length.FromInches(0.1);
			Cyledex.Toolkit.Documents.Length length4 = Cyledex.Toolkit.Documents.Length.FromInches(0.05);
			if (textBox.Inset != null && textBox.Inset.HasValue)
			{
				string[] array = textBox.Inset.Value.Split(new char[1] { ',' });
				// Only an inset with exactly four comma-separated values is read, so "5pt,5pt"
				// keeps all four defaults. Within four values, each one that fails to parse keeps
				// its own default.
				if (array.Length == 4)
				{
					if (OnOffHelper.TryParseLength(array[0], ResourceStrings2.DecodeString(1197460695), out var result))
					{
						length = result;
					}
					if (OnOffHelper.TryParseLength(array[1], ResourceStrings2.DecodeString(1197460695), out result))
					{
						length2 = result;
					}
					if (OnOffHelper.TryParseLength(array[2], ResourceStrings2.DecodeString(1197460695), out result))
					{
						length3 = result;
					}
					if (OnOffHelper.TryParseLength(array[3], ResourceStrings2.DecodeString(1197460695), out result))
					{
						length4 = result;
					}
				}
			}
			shape.Content.Padding = new Padding(length, length2, length3, length4);
		}

		private void ApplyShadowEffect(Cyledex.Toolkit.Documents.Shapes.ShapeBase shape, OpenXmlCompositeElement element)
		{
			ApplyOuterShadow(shape, element);
		}

		/// <summary>Interprets shadow result.</summary>
		private void ApplyOuterShadow(Cyledex.Toolkit.Documents.Shapes.ShapeBase shape, OpenXmlCompositeElement element)
		{
			DocumentFormat.OpenXml.Vml.Shadow firstChild = element.GetFirstChild<DocumentFormat.OpenXml.Vml.Shadow>();
			if (firstChild == null)
			{
				return;
			}
			OuterShadowEffect outerShadowEffect = new OuterShadowEffect();
			if (firstChild.Color != null && firstChild.Color.HasValue)
			{
				outerShadowEffect.Color = OnOffHelper.ParseColor(firstChild.Color.Value);
			}
			else
			{
				outerShadowEffect.Color = Cyledex.Toolkit.Documents.Color.FromRgb(128, 128, 128);
			}
			if (firstChild.Opacity != null && firstChild.Opacity.HasValue)
			{
				// Unparsable opacity counts as fully opaque; 0.5 gives an alpha of
				// Math.Round(127.5) = 128.
				if (!double.TryParse(firstChild.Opacity.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result))
				{
					result = 1.0;
				}
				outerShadowEffect.Color = Cyledex.Toolkit.Documents.Color.FromArgb((byte)Math.Round(result * 255.0), outerShadowEffect.Color);
			}
			if (firstChild.Offset != null && firstChild.Offset.HasValue)
			{
				string[] array = firstChild.Offset.Value.Split(new char[1] { ',' });
				// A malformed offset abandons the whole shadow: each early return skips the
				// assignment at the end, even though the colour was already parsed.
				if (array.Length != 2)
				{
					return;
				}
				if (!OnOffHelper.TryParseLength(array[0], ResourceStrings2.DecodeString(1197378304), out var result2))
				{
					return;
				}
				if (!OnOffHelper.TryParseLength(array[1], ResourceStrings2.DecodeString(1197378304), out var result3))
				{
					return;
				}
				// Converts the offset to polar form in points: offsets of 3 and 4 points give a
				// distance of 5 points and an angle of about 53.13 degrees.
				outerShadowEffect.Angle = Math.Atan2(result3.Points, result2.Points) * 180.0 / Math.PI;
				outerShadowEffect.Distance = Cyledex.Toolkit.Documents.Length.FromPoints(Math.Sqrt(result2.Points * result2.Points + result3.Points * result3.Points));
			}
			shape.Effects.OuterShadow = outerShadowEffect;
		}

		private double ParseOpacityPercent(string opacity, Cyledex.Toolkit.Documents.Length b)
		{
			// Returns a percentage; null or empty text, and text that no branch can parse, give 0.
			if (opacity == null || opacity.Length == 0)
			{
				return 0.0;
			}
			// A trailing f marks 65536ths, so "32768f" gives 50; this branch does not clamp.
			if (opacity[opacity.Length - 1] == 'f' && int.TryParse(opacity.Substring(0, opacity.Length - 1), out var result))
			{
				return (double)result * 100.0 / 65536.0;
			}
			// A trailing % is clamped to 0..100, so "150%" gives 100.
			if (opacity[opacity.Length - 1] == '%' && double.TryParse(opacity.Substring(0, opacity.Length - 1), out var result2))
			{
				if (result2 < 0.0)
				{
					result2 = 0.0;
				}
				if (result2 > 100.0)
				{
					result2 = 100.0;
				}
				return result2;
			}
			// A bare number is a fraction clamped to 0..1 and then scaled, so "0.25" gives 25.
			if (double.TryParse(opacity, NumberStyles.Any, CultureInfo.InvariantCulture, out result2))
			{
				if (result2 < 0.0)
				{
					result2 = 0.0;
				}
				if (result2 > 1.0)
				{
					result2 = 1.0;
				}
				return result2 * 100.0;
			}
			return 0.0;
		}

		private Dictionary<string, string> ParseStyleDeclarations(string style)
		{
			// Splits "a:b;c:d" into declarations. A declaration without exactly one colon, such as
			// one whose value holds a colon, is dropped.
			string[] array = style.Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			for (int i = 0; i < array.Length; i++)
			{
				string[] array2 = array[i].Split(new char[1] { ':' });
				if (array2.Length == 2)
				{
					string key = array2[0].Trim().ToLower();
					// Keys are trimmed and lowercased, values only trimmed, and the first
					// duplicate key wins: "Width:1pt;width:2pt" keeps 1pt.
					if (!dictionary.ContainsKey(key))
					{
						dictionary.Add(array2[0].Trim().ToLower(), array2[1].Trim());
					}
				}
			}
			return dictionary;
		}

		internal struct AttributeLookup
		{
			private Dictionary<string, OpenXmlAttribute> primaryAttributes;

			private Dictionary<string, OpenXmlAttribute> fallbackAttributes;

			public AttributeLookup(Dictionary<string, OpenXmlAttribute> shapeAttr1, Dictionary<string, OpenXmlAttribute> shapeAttr2)
			{
				primaryAttributes = shapeAttr1;
				fallbackAttributes = shapeAttr2;
			}

			/// <summary>
			/// Returns the attribute with the provided key.
			/// </summary>
			public bool TryGetAttribute(string attributeName, out OpenXmlAttribute attr)
			{
				// The primary map must be non-null. The fallback may be null and is consulted only
				// when the primary lacks the name.
				if (primaryAttributes.TryGetValue(attributeName, out attr))
				{
					return true;
				}
				if (fallbackAttributes != null && fallbackAttributes.TryGetValue(attributeName, out attr))
				{
					return true;
				}
				attr = default(OpenXmlAttribute);
				return false;
			}
		}
	}
}
