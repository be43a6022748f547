/*
 * Resolves colors, fonts, fills and line styles for a Word package from its theme part, its
 * settings' color mapping and DrawingML color elements. The helper wraps the package's main
 * document part and hands out two lazily created resolvers that share it: ThemeResolver reads the
 * theme's font, color and format schemes, and DrawingMLResolver turns fill and color elements into
 * brushes and colors. The two call each other: a scheme color inside a DrawingML element is
 * resolved through the theme, and a theme fill style or placeholder color is read back through
 * DrawingML. Color modifiers such as shade, tint, alpha, saturation and luminance are applied on
 * FloatColor values, mostly in HSL form, before converting back to Color.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Toolkit.Documents.Shapes;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using ColorSchemeIndexValues = DocumentFormat.OpenXml.Wordprocessing.ColorSchemeIndexValues;

namespace Cyledex.Toolkit.Documents.Loading.Word
{
	/// <summary>
	/// The <see cref="WordprocessingDocumentHelper"/> class is a helper class used in the Word library.<para></para>
	/// <i>Note: This API isn't covered by the Backward Compatibility Policy.</i>
	/// </summary>
	/// <exclude/>
	internal class WordprocessingDocumentHelper
	{
		private readonly WordprocessingDocument _wordprocessingDocumentOX;
		/// <summary>
		/// Main document part shared by both resolvers; ThemeResolver reads its theme part and
		/// settings part from here.
		/// </summary>
		private readonly MainDocumentPart _mainDocumentPartOX;

		/// <summary>
		/// Created on first use of Theme or DrawingML and then reused for the life of this helper,
		/// so each resolver's cached state (style lists, color map) is built at most once per
		/// helper.
		/// </summary>
		private ThemeResolver _theme;
		private DrawingMLResolver _drawingML;

		public WordprocessingDocumentHelper(WordprocessingDocument wordprocessingDocumentOX)
		{
			_wordprocessingDocumentOX = wordprocessingDocumentOX;
			_mainDocumentPartOX = wordprocessingDocumentOX.MainDocumentPart;
		}

		public ThemeResolver Theme
		{
			get { return _theme ?? (_theme = new ThemeResolver(this)); }
		}

		public DrawingMLResolver DrawingML
		{
			get { return _drawingML ?? (_drawingML = new DrawingMLResolver(this)); }
		}

		/// <summary>
		/// Reads the theme part's font scheme, color scheme and format scheme, and maps logical
		/// color names to theme color slots, taking the settings' color mapping into account for
		/// scheme colors.
		/// </summary>
		public sealed class ThemeResolver
		{
			private readonly WordprocessingDocumentHelper _parent;

			private readonly ThemePart _themePart;
			private readonly DocumentFormat.OpenXml.Drawing.Theme _themeOX;

			/// <summary>
			/// Left null when the theme, its elements or its format scheme are absent; GetFillStyle
			/// and GetLineStyle then return null.
			/// </summary>
			private FillStyleList _fillStyleListOX;
			private LineStyleList _lineStyleListOX;

			/// <summary>
			/// Built by CreateColorSchemaMap on the first GetSchemeColor call that gets past the
			/// color scheme check; stays null until then.
			/// </summary>
			private Dictionary<SchemeColorValues, Color2Type> _colorSchemaMap;

			/// <summary>
			/// Walks theme part, theme, theme elements and format scheme, stopping at the first
			/// missing level so absent pieces leave fields null instead of throwing.
			/// </summary>
			public ThemeResolver(WordprocessingDocumentHelper packageRendererParent)
			{
				_parent = packageRendererParent;

				_themePart = _parent._mainDocumentPartOX.ThemePart;
				if (_themePart != null && _themePart.Theme != null)
				{
					_themeOX = _themePart.Theme;
					if (_themeOX.ThemeElements != null)
					{
						FormatScheme formatScheme = _themeOX.ThemeElements.FormatScheme;
						if (formatScheme != null)
						{
							_fillStyleListOX = formatScheme.FillStyleList;
							_lineStyleListOX = formatScheme.LineStyleList;
						}
					}
				}
			}

			/// <summary>
			/// Returns the typeface for a theme font slot, or null when the theme has no font
			/// scheme or the chosen typeface has no value. Major slots read the major font and
			/// minor slots the minor font; Ascii and HighAnsi both map to the Latin font, Bidi to
			/// the complex-script font and EastAsia to the East Asian font.
			/// </summary>
			public string GetThemeFont(ThemeFontValues themeFontValue)
			{
				if (_themePart == null || _themePart.Theme == null || _themePart.Theme.ThemeElements == null
					|| _themePart.Theme.ThemeElements.FontScheme == null)
					return null;

				FontScheme font = _themePart.Theme.ThemeElements.FontScheme;

				if (themeFontValue == ThemeFontValues.MajorAscii || themeFontValue == ThemeFontValues.MajorHighAnsi)
				{
					return font.MajorFont.LatinFont.Typeface.HasValue == false
							   ? null
							   : font.MajorFont.LatinFont.Typeface.Value;
				}
				if (themeFontValue == ThemeFontValues.MajorBidi)
				{
					return font.MajorFont.ComplexScriptFont.Typeface.HasValue == false
							   ? null
							   : font.MajorFont.ComplexScriptFont.Typeface.Value;
				}
				if (themeFontValue == ThemeFontValues.MajorEastAsia)
				{
					return font.MajorFont.EastAsianFont.Typeface.HasValue == false
							   ? null
							   : font.MajorFont.EastAsianFont.Typeface.Value;
				}
				if (themeFontValue == ThemeFontValues.MinorAscii || themeFontValue == ThemeFontValues.MinorHighAnsi)
				{
					return font.MinorFont.LatinFont.Typeface.HasValue == false
							   ? null
							   : font.MinorFont.LatinFont.Typeface.Value;
				}
				if (themeFontValue == ThemeFontValues.MinorBidi)
				{
					return font.MinorFont.ComplexScriptFont.Typeface.HasValue == false
							   ? null
							   : font.MinorFont.ComplexScriptFont.Typeface.Value;
				}
				if (themeFontValue == ThemeFontValues.MinorEastAsia)
				{
					return font.MinorFont.EastAsianFont.Typeface.HasValue == false
							   ? null
							   : font.MinorFont.EastAsianFont.Typeface.Value;
				}
				// Any value not matched above ends here with an exception rather than a null
				// result.
				throw new Exception(string.Format("Unexpected value of {0}: {1}", typeof(ThemeFontValues), themeFontValue));
			}

			/// <summary>
			/// http://msdn.microsoft.com/en-us/library/documentformat.openxml.wordprocessing.colorschememapping(v=office.14).aspx
			/// </summary>
			private void CreateColorSchemaMap()
			{
				// Fills defaults first: Background1/2 take the light slots and Text1/2 the dark
				// slots, and every other key maps to its same-named slot. The settings' color
				// mapping, when present, then overrides these entries.
				_colorSchemaMap = new Dictionary<SchemeColorValues, Color2Type>();
				ColorScheme theme = _themePart.Theme.ThemeElements.ColorScheme;
				_colorSchemaMap.Add(SchemeColorValues.Accent1, theme.Accent1Color);
				_colorSchemaMap.Add(SchemeColorValues.Accent2, theme.Accent2Color);
				_colorSchemaMap.Add(SchemeColorValues.Accent3, theme.Accent3Color);
				_colorSchemaMap.Add(SchemeColorValues.Accent4, theme.Accent4Color);
				_colorSchemaMap.Add(SchemeColorValues.Accent5, theme.Accent5Color);
				_colorSchemaMap.Add(SchemeColorValues.Accent6, theme.Accent6Color);
				_colorSchemaMap.Add(SchemeColorValues.Background1, theme.Light1Color);
				_colorSchemaMap.Add(SchemeColorValues.Background2, theme.Light2Color);
				_colorSchemaMap.Add(SchemeColorValues.Dark1, theme.Dark1Color);
				_colorSchemaMap.Add(SchemeColorValues.Dark2, theme.Dark2Color);
				_colorSchemaMap.Add(SchemeColorValues.FollowedHyperlink, theme.FollowedHyperlinkColor);
				_colorSchemaMap.Add(SchemeColorValues.Hyperlink, theme.Hyperlink);
				_colorSchemaMap.Add(SchemeColorValues.Light1, theme.Light1Color);
				_colorSchemaMap.Add(SchemeColorValues.Light2, theme.Light2Color);
				_colorSchemaMap.Add(SchemeColorValues.Text1, theme.Dark1Color);
				_colorSchemaMap.Add(SchemeColorValues.Text2, theme.Dark2Color);

				// Without a settings part, a settings element or a color mapping element, the
				// defaults above stay in force.
				if (_parent._mainDocumentPartOX.DocumentSettingsPart == null)
					return;

				Settings settingsDocument = _parent._mainDocumentPartOX.DocumentSettingsPart.Settings;
				if (settingsDocument == null)
					return;

				ColorSchemeMapping colorMap = settingsDocument.GetFirstChild<ColorSchemeMapping>();
				if (colorMap == null)
					return;

				// Translates each index value a color mapping attribute can name into the theme
				// slot it refers to.
				var mapping = new Dictionary<ColorSchemeIndexValues, Color2Type>
							  {
								  {ColorSchemeIndexValues.Accent1, theme.Accent1Color},
								  {ColorSchemeIndexValues.Accent2, theme.Accent2Color},
								  {ColorSchemeIndexValues.Accent3, theme.Accent3Color},
								  {ColorSchemeIndexValues.Accent4, theme.Accent4Color},
								  {ColorSchemeIndexValues.Accent5, theme.Accent5Color},
								  {ColorSchemeIndexValues.Accent6, theme.Accent6Color},
								  {ColorSchemeIndexValues.Dark1, theme.Dark1Color},
								  {ColorSchemeIndexValues.Dark2, theme.Dark2Color},
								  {ColorSchemeIndexValues.FollowedHyperlink, theme.FollowedHyperlinkColor},
								  {ColorSchemeIndexValues.Hyperlink, theme.Hyperlink},
								  {ColorSchemeIndexValues.Light1, theme.Light1Color},
								  {ColorSchemeIndexValues.Light2, theme.Light2Color}
							  };

				// Each attribute present in the mapping redirects one logical color; for example
				// Text1 set to Light1 makes SchemeColorValues.Text1 resolve to the theme's
				// Light1Color. Attributes that are absent keep the default entry.
				if (colorMap.Accent1 != null && colorMap.Accent1.HasValue) _colorSchemaMap[SchemeColorValues.Accent1] = mapping[colorMap.Accent1.Value];
				if (colorMap.Accent2 != null && colorMap.Accent2.HasValue) _colorSchemaMap[SchemeColorValues.Accent2] = mapping[colorMap.Accent2.Value];
				if (colorMap.Accent3 != null && colorMap.Accent3.HasValue) _colorSchemaMap[SchemeColorValues.Accent3] = mapping[colorMap.Accent3.Value];
				if (colorMap.Accent4 != null && colorMap.Accent4.HasValue) _colorSchemaMap[SchemeColorValues.Accent4] = mapping[colorMap.Accent4.Value];
				if (colorMap.Accent5 != null && colorMap.Accent5.HasValue) _colorSchemaMap[SchemeColorValues.Accent5] = mapping[colorMap.Accent5.Value];
				if (colorMap.Accent6 != null && colorMap.Accent6.HasValue) _colorSchemaMap[SchemeColorValues.Accent6] = mapping[colorMap.Accent6.Value];
				if (colorMap.Background1 != null && colorMap.Background1.HasValue) _colorSchemaMap[SchemeColorValues.Background1] = mapping[colorMap.Background1.Value];
				if (colorMap.Background2 != null && colorMap.Background2.HasValue) _colorSchemaMap[SchemeColorValues.Background2] = mapping[colorMap.Background2.Value];
				if (colorMap.FollowedHyperlink != null && colorMap.FollowedHyperlink.HasValue) _colorSchemaMap[SchemeColorValues.FollowedHyperlink] = mapping[colorMap.FollowedHyperlink.Value];
				if (colorMap.Hyperlink != null && colorMap.Hyperlink.HasValue) _colorSchemaMap[SchemeColorValues.Hyperlink] = mapping[colorMap.Hyperlink.Value];
				if (colorMap.Text1 != null && colorMap.Text1.HasValue) _colorSchemaMap[SchemeColorValues.Text1] = mapping[colorMap.Text1.Value];
				if (colorMap.Text2 != null && colorMap.Text2.HasValue) _colorSchemaMap[SchemeColorValues.Text2] = mapping[colorMap.Text2.Value];
			}

			/// <summary>
			/// Resolves a Wordprocessing theme color name to a concrete color, then applies
			/// optional luminance modifiers given as hex byte strings. Returns null when the theme
			/// has no color scheme or the name is not one handled below; unlike GetSchemeColor it
			/// reads the color scheme directly and does not consult the settings' color mapping.
			/// </summary>
			public Color? GetThemeColor(ThemeColorValues themeColorValue, StringValue lumModValue,
				StringValue lumOffValue)
			{
				if (_themePart?.Theme?.ThemeElements?.ColorScheme == null)
					return null;

				ColorScheme colorScheme = _themePart.Theme.ThemeElements.ColorScheme;

				Color? color;

				if (themeColorValue == ThemeColorValues.Accent1)
					color = LookupColor(colorScheme.Accent1Color);
				else if (themeColorValue == ThemeColorValues.Accent2)
					color = LookupColor(colorScheme.Accent2Color);
				else if (themeColorValue == ThemeColorValues.Accent3)
					color = LookupColor(colorScheme.Accent3Color);
				else if (themeColorValue == ThemeColorValues.Accent4)
					color = LookupColor(colorScheme.Accent4Color);
				else if (themeColorValue == ThemeColorValues.Accent5)
					color = LookupColor(colorScheme.Accent5Color);
				else if (themeColorValue == ThemeColorValues.Accent6)
					color = LookupColor(colorScheme.Accent6Color);
				else if (themeColorValue == ThemeColorValues.Dark1)
					color = LookupColor(colorScheme.Dark1Color);
				else if (themeColorValue == ThemeColorValues.Dark2)
					color = LookupColor(colorScheme.Dark2Color);
				else if (themeColorValue == ThemeColorValues.FollowedHyperlink)
					color = LookupColor(colorScheme.FollowedHyperlinkColor);
				else if (themeColorValue == ThemeColorValues.Hyperlink)
					color = LookupColor(colorScheme.Hyperlink);
				else if (themeColorValue == ThemeColorValues.Light1)
					color = LookupColor(colorScheme.Light1Color);
				else if (themeColorValue == ThemeColorValues.Light2)
					color = LookupColor(colorScheme.Light2Color);
				// The text aliases take the dark slots and the background aliases the light ones.
				else if (themeColorValue == ThemeColorValues.Text1)
					color = LookupColor(colorScheme.Dark1Color);
				else if (themeColorValue == ThemeColorValues.Text2)
					color = LookupColor(colorScheme.Dark2Color);
				else if (themeColorValue == ThemeColorValues.Background1)
					color = LookupColor(colorScheme.Light1Color);
				else if (themeColorValue == ThemeColorValues.Background2)
					color = LookupColor(colorScheme.Light2Color);
				else
					return null;

				if (color != null)
				{
					FloatColor hslColor = color.Value.ToFloatColor();
					// The modifier is a two-digit hex byte scaled to 0..1: "BF" is 191 and gives
					// 191 / 255 ≈ 0.749, so luminance 0.6 becomes about 0.449.
					if (lumModValue != null && lumModValue.HasValue)
					{
						byte lumModAsByte;
						// An unparsable value returns the unmodified base color, dropping any
						// modifier already applied above.
						if (!byte.TryParse(lumModValue.Value, System.Globalization.NumberStyles.HexNumber, null, out lumModAsByte))
							return color.Value;
						hslColor = ModLum(hslColor, lumModAsByte / 255f);
					}
					// The offset is applied after the modulation. ModLumOffset maps luminance L to
					// L * f + (1 - f): with "99" (153 / 255 = 0.6) and L = 0.5 the result is 0.3 +
					// 0.4 = 0.7.
					if (lumOffValue != null && lumOffValue.HasValue)
					{
						byte lumOffAsByte;
						if (!byte.TryParse(lumOffValue.Value, System.Globalization.NumberStyles.HexNumber, null, out lumOffAsByte))
							return color.Value;
						hslColor = ModLumOffset(hslColor, lumOffAsByte / 255f);
					}
					color = hslColor.ToColor();
				}
				return color.Value;
			}

			/// <summary>
			/// Picks the color of one theme slot: an explicit RGB hex value wins, then a system
			/// color's last-known color, then the system color value itself; a slot with neither
			/// RGB nor system color yields black.
			/// </summary>
			private Color LookupColor(Color2Type color2Type)
			{
				if (color2Type.RgbColorModelHex != null && color2Type.RgbColorModelHex.Val != null && color2Type.RgbColorModelHex.Val.HasValue)
					return Color.FromHex(color2Type.RgbColorModelHex.Val.Value);
				if (color2Type.SystemColor != null)
				{
					if (color2Type.SystemColor.LastColor != null && color2Type.SystemColor.LastColor.HasValue)
						return Color.FromHex(color2Type.SystemColor.LastColor.Value);

					if (color2Type.SystemColor.Val != null && color2Type.SystemColor.Val.HasValue)
						return LookupColor(color2Type.SystemColor.Val.Value);

					throw new Exception("this should have never happened");
				}
				return Colors.Black;
			}

			/// <summary>
			/// Returns black for any system color value.
			/// </summary>
			private Color LookupColor(SystemColorValues systemColorValues)
			{
				return Colors.Black;
			}

			/// <summary>
			/// Scales HSL luminance by factor while keeping alpha, hue and saturation; factor 0.5
			/// turns luminance 0.8 into 0.4.
			/// </summary>
			private FloatColor ModLum(FloatColor originalColor, float factor)
			{
				float hue, saturation, luminance;
				originalColor.ToHsl(out hue, out saturation, out luminance);
				luminance *= factor;
				originalColor = FloatColor.FromHsl(originalColor.GetAlpha(), hue, saturation, luminance);
				return originalColor;
			}

			/// <summary>
			/// Blends luminance toward 1 as the factor falls: factor 1 keeps it unchanged and
			/// factor 0 gives full luminance 1.
			/// </summary>
			private FloatColor ModLumOffset(FloatColor originalColor, float factor)
			{
				float hue, saturation, luminance;
				originalColor.ToHsl(out hue, out saturation, out luminance);
				luminance = luminance * factor + (1f - factor);
				originalColor = FloatColor.FromHsl(originalColor.GetAlpha(), hue, saturation, luminance);
				return originalColor;
			}

			/// <summary>
			/// https://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.schemecolor.aspx
			/// </summary>
			/// <param name="colorElement">we need this when color must be be derived from the first child of a line/fill element</param>
			public Color GetSchemeColor(SchemeColorValues schemeColorValues, OpenXmlElement colorElement)
			{
				// PhColor is handled before the theme check because it does not read the theme: it
				// resolves the caller-supplied element through DrawingML and passes null as the
				// placeholder, so a nested PhColor ends at Color.Empty instead of recursing again.
				ColorScheme t = _themePart?.Theme?.ThemeElements?.ColorScheme;

				if (schemeColorValues == SchemeColorValues.PhColor)
				{
					if (colorElement == null)
						return Color.Empty;

					return _parent.DrawingML.ReadElementColor(colorElement, null);
				}

				// Other values need a color scheme; without one the result is Color.Empty, which
				// CreateFillBrush turns into a null brush for solid fills.
				if (t == null)
					return Color.Empty;

				// The map is built once and kept, so the settings' color mapping is read only on
				// this first call.
				if (_colorSchemaMap == null)
					CreateColorSchemaMap();

				Color2Type color2Type = _colorSchemaMap[schemeColorValues];
				return LookupColor(color2Type);
			}

			/// <summary>
			/// idx is a zero-based position in the theme's fill style list; a missing list or an
			/// index outside 0..Count-1 yields null, so with three fill styles idx 2 is the last
			/// and idx 3 returns null. phElement is passed on so placeholder scheme colors inside
			/// the style take the caller's color.
			/// </summary>
			public Brush GetFillStyle(int idx, OpenXmlElement phElement)
			{
				if (_fillStyleListOX == null)
					return null;
				if (idx < 0 || idx > _fillStyleListOX.ChildElements.Count - 1)
					return null;

				OpenXmlElement child = _fillStyleListOX.ChildElements[idx];

				bool fill;
				// Only the brush is returned; the transparency flag is discarded, so a NoFill
				// style and an unreadable one both come back as null.
				return _parent.DrawingML.CreateFillBrush(child, phElement, out fill);
			}

			/// <summary>
			/// see http://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.formatscheme.aspx
			/// </summary>
			public DocumentFormat.OpenXml.Drawing.Outline GetLineStyle(int idx, OpenXmlElement phElement, ShapeOutline shapeLineFormat)
			{
				// Returns the raw outline element at zero-based idx with the same range rules as
				// GetFillStyle; the cast expects each child of the line style list to be an
				// outline.
				if (_lineStyleListOX == null)
					return null;
				if (idx < 0 || idx > _lineStyleListOX.ChildElements.Count - 1)
					return null;

				return (DocumentFormat.OpenXml.Drawing.Outline)_lineStyleListOX.ChildElements[idx];
			}
		}

		/// <summary>
		/// Converts DrawingML fill and color elements into brushes and colors; scheme colors are
		/// looked up through the parent's ThemeResolver.
		/// </summary>
		public sealed class DrawingMLResolver
		{
			private readonly WordprocessingDocumentHelper _parent;

			public DrawingMLResolver(WordprocessingDocumentHelper packageRendererParent)
			{
				_parent = packageRendererParent;
			}

			/// <summary>
			/// isTransparent is true only for NoFill; solid, gradient and unrecognized fills set it
			/// false. A null result means no usable brush, because the fill has no color child, its
			/// color is empty, its gradient has no stop list or shading, or its type isn't handled.
			/// </summary>
			public Brush CreateFillBrush(OpenXmlElement fillElement, OpenXmlElement colorElement, out bool isTransparent)
			{
				if (fillElement is SolidFill)
				{
					isTransparent = false;
					SolidFill solidFill = (SolidFill)fillElement;
					if (solidFill.FirstChild == null)
						return null;

					Color color = ReadElementColor(solidFill.FirstChild, colorElement);
					if (color.IsEmpty)
						return null;
					return new SolidColorBrush(color);
				}

				GradientFill gradientFill = fillElement as GradientFill;
				if (gradientFill != null)
				{
					isTransparent = false;
					if (gradientFill.GradientStopList == null)
						return null;
					List<GradientStop> gradientStops = new List<GradientStop>();
					foreach (DocumentFormat.OpenXml.Drawing.GradientStop gsOXItem in gradientFill.GradientStopList)
					{
						// Positions are in thousandths of a percent, so 50000 becomes offset 0.5;
						// a missing position defaults to 0.
						double offset = gsOXItem.Position != null && gsOXItem.Position.HasValue ? gsOXItem.Position.Value / 100000d : 0d;

						// Stops whose color can't be read are still added, carrying Color.Empty.
						Color color = ReadElementColor(gsOXItem.FirstChild, colorElement);
						gradientStops.Add(new GradientStop(offset, color));
					}

					// Only the first linear or path shading child decides the brush; a gradient
					// with neither yields null.
					OpenXmlElement filltype = fillElement.FirstOrDefault(p => p is LinearGradientFill || p is PathGradientFill);
					LinearGradientFill linearGradientFill = filltype as LinearGradientFill;
					if (linearGradientFill != null)
					{
						Int32Value angleOX = linearGradientFill.Angle;
						double angle = angleOX != null && angleOX.HasValue ? angleOX.Value / 60000d : 0d;

						// Angles are in 60000ths of a degree: 5400000 gives 90 degrees, and a
						// missing angle gives 0.
						return new LinearGradientBrush(angleOX == null || angleOX.HasValue == false ? 0 : angleOX.Value / 60000d, gradientStops.ToArray());
					}
					if (filltype is PathGradientFill)
					{
						// Path gradients are drawn as a linear gradient at a fixed 135 degrees.
						return new LinearGradientBrush(135, gradientStops.ToArray());
					}
					return null;
				}
				if (fillElement is NoFill)
				{
					isTransparent = true;
					return null;
				}
				isTransparent = false;
				return null;
			}

			/// <summary>
			/// https://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.schemecolor.aspx
			/// https://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.scrgbcolor.aspx
			/// https://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.hslcolor.aspx
			/// https://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.systemcolor.aspx
			/// https://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.presetcolor.aspx
			/// </summary>
			public Color ReadElementColor(OpenXmlElement fillElement, OpenXmlElement phElement)
			{
				// Finds a base color from a scheme, hex RGB or preset color element, then applies
				// any modifier children in a fixed order: shade, tint, alpha, saturation
				// modulation, then luminance modulation with offset. Other element types, or a
				// base element without a value, give Color.Empty. phElement is only used for
				// scheme colors, where it is handed to the theme as the placeholder source.
				Color baseColor;

				if (fillElement is SchemeColor)
				{
					SchemeColor schemeColor = (SchemeColor)fillElement;
					if (schemeColor.Val == null || schemeColor.Val.HasValue == false)
						return Color.Empty;
					baseColor = _parent.Theme.GetSchemeColor(schemeColor.Val.Value, phElement);
				}
				else if (fillElement is RgbColorModelHex)
				{
					RgbColorModelHex rgbColorModelHex = (RgbColorModelHex)fillElement;
					if (rgbColorModelHex.Val == null || rgbColorModelHex.Val.HasValue == false)
						return Color.Empty;
					baseColor = Color.FromHex(rgbColorModelHex.Val.Value);
				}
				else
				{
					PresetColor preseColor = fillElement as PresetColor;
					if (preseColor != null)
					{
						if (preseColor.Val == null || preseColor.Val.HasValue == false)
							return Color.Empty;
						// The preset enum value's name is looked up as a named color; an unknown
						// name gives Color.Empty.
						if (Color.TryGetFromName(preseColor.Val.Value.ToString(), out baseColor) == false)
							return Color.Empty;
					}
					else
					{
						return Color.Empty;
					}
				}

				FloatColor color = baseColor.ToFloatColor();

				// Only the first child of each modifier type is read; values are in thousandths of
				// a percent, so 50000 means a factor of 0.5.
				Shade shade = fillElement.GetFirstChild<Shade>();
				if (shade != null && shade.Val != null && shade.Val.HasValue)
				{
					float factor = shade.Val.Value / 100000f;
					color = ApplyShade(color, factor);
				}
				Tint tint = fillElement.GetFirstChild<Tint>();
				if (tint != null && tint.Val != null && tint.Val.HasValue)
				{
					float factor = tint.Val.Value / 100000f;
					color = ApplyTint(color, factor);
				}
				// Alpha replaces rather than multiplies the existing alpha: 60000 sets it to 0.6.
				Alpha alpha = fillElement.GetFirstChild<Alpha>();
				if (alpha != null && alpha.Val != null && alpha.Val.HasValue)
				{
					float alphaValue = alpha.Val.Value / 100000f;
					color = new FloatColor(alphaValue, color.GetRed(), color.GetGreen(), color.GetBlue());
				}
				SaturationModulation saturationModulation = fillElement.GetFirstChild<SaturationModulation>();
				if (saturationModulation != null && saturationModulation.Val != null && saturationModulation.Val.HasValue)
				{
					float sm = saturationModulation.Val.Value / 100000f;
					color = ModSaturation(color, sm);
				}

				LuminanceModulation luminanceModulation = fillElement.GetFirstChild<LuminanceModulation>();
				LuminanceOffset luminanceOffset = fillElement.GetFirstChild<LuminanceOffset>();
				// The offset is only applied together with a modulation; a LuminanceOffset without
				// a LuminanceModulation has no effect. For example lumMod 75000 and lumOff 25000
				// turn luminance 0.4 into 0.4 * 0.75 + 0.25 = 0.55.
				if (luminanceModulation != null && luminanceModulation.Val != null && luminanceModulation.Val.HasValue)
				{
					float lumOffset = luminanceOffset != null && luminanceOffset.Val != null && luminanceOffset.Val.HasValue
										  ? luminanceOffset.Val.Value / 100000f
										  : 0f;

					float lumMod = luminanceModulation.Val.Value / 100000f;
					color = ModLum(color, lumMod, lumOffset);
				}

				return color.ToColor();
			}

			/// <summary>
			/// Darkens by scaling HSL luminance in linear space: the color is converted to linear
			/// light, luminance is multiplied by factor, and the result is converted back to sRGB.
			/// Factor 1 keeps the color; smaller factors darken it.
			/// </summary>
			internal static FloatColor ApplyShade(FloatColor originalColor, float factor)
			{
				originalColor = originalColor.ToLinear();

				float hue, saturation, luminance;
				originalColor.ToHsl(out hue, out saturation, out luminance);

				luminance *= factor;
				originalColor = FloatColor.FromHsl(originalColor.GetAlpha(), hue, saturation, luminance);
				originalColor = originalColor.ToSrgb();
				return originalColor;
			}

			/// <summary>
			/// Lightens in linear space by moving each channel toward 1 by (1 - factor) of the
			/// remaining distance: with factor 0.4 a linear channel of 0.2 becomes 0.2 + 0.8 * 0.6
			/// = 0.68. Factor 1 keeps the color, and alpha is carried over.
			/// </summary>
			internal static FloatColor ApplyTint(FloatColor originalColor, float factor)
			{
				originalColor = originalColor.ToLinear();

				float factorInverse = 1f - factor;
				originalColor = new FloatColor(originalColor.GetAlpha(), (1f - originalColor.GetRed()) * factorInverse + originalColor.GetRed(), (1f - originalColor.GetGreen()) * factorInverse + originalColor.GetGreen(), (1f - originalColor.GetBlue()) * factorInverse + originalColor.GetBlue());
				originalColor = originalColor.ToSrgb();
				return originalColor;
			}

			/// <summary>
			/// Multiplies HSL saturation by factor and caps it at 1, so factor 1.5 on saturation
			/// 0.8 gives 1 rather than 1.2.
			/// </summary>
			private FloatColor ModSaturation(FloatColor originalColor, float factor)
			{
				float hue, saturation, luminance;
				originalColor.ToHsl(out hue, out saturation, out luminance);
				saturation *= factor;
				if (saturation > 1f)
					saturation = 1f;
				originalColor = FloatColor.FromHsl(originalColor.GetAlpha(), hue, saturation, luminance);
				return originalColor;
			}

			/// <summary>
			/// see http://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.luminancemodulation.aspx
			/// and
			/// http://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.luminanceoffset.aspx
			/// </summary>
			private FloatColor ModLum(FloatColor originalColor, float luminanceModulationFactor, float luminanceOffset)
			{
				// Computes L * modulation + offset in HSL while keeping hue, saturation and alpha,
				// and passes the result straight to FromHsl.
				float hue, saturation, luminance;
				originalColor.ToHsl(out hue, out saturation, out luminance);

				luminance = luminance * luminanceModulationFactor + luminanceOffset;
				originalColor = FloatColor.FromHsl(originalColor.GetAlpha(), hue, saturation, luminance);
				return originalColor;
			}
		}
	}
}
