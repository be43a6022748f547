/*
 * Imports parts of a WordprocessingML package into the document object model. Drawings, whether
 * inline or anchored, are sent by their first recognised graphic child to the picture, shape,
 * group, canvas or chart converter, then get inline or anchor layout, a hyperlink relationship id
 * and a lock flag. Font-table entries become font-info records holding PANOSE bytes and embedded
 * font data. Theme font and colour references are looked up in the theme part's schemes, and
 * colours can be darkened or lightened. Page borders are mapped, and a final pass resolves
 * deferred list levels and normalises tables using state gathered during the import.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Linq;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Shapes;
using Cyledex.Documents.ObjectModel.Tables;
using DocumentFormat.OpenXml;
using Drawing = DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using w10 = DocumentFormat.OpenXml.Office2010.Word;
using Color = Cyledex.Documents.ObjectModel.Color;
using Table = Cyledex.Documents.ObjectModel.Tables.Table;
using Font = DocumentFormat.OpenXml.Wordprocessing.Font;
using PageBorders = Cyledex.Documents.ObjectModel.PageBorders;

/// <summary>
/// WordProcessingMLPackage deserializer
/// </summary>
internal sealed partial class DocumentImporter
{
	/// <summary>
	/// Class performing deserialization into the <see cref="Cyledex.Documents.ObjectModel"/>.
	/// </summary>
	private sealed partial class ShapeConverter
	{
		/// <summary>
		/// Importer that created this converter; it is set only by the constructor.
		/// </summary>
		private DocumentImporter owner;
		private Stack<double> extentStack;
		private Stack<double> offsetStack;
		private Stack<double> offsetXStack;
		private Stack<double> marginStack;
		private static Dictionary<string, GeometryType> GeometryByShapeType;

		public ShapeConverter(DocumentImporter owner)
		{
			this.owner = owner;
		}

		private static readonly object SyncRoot = new object();

		/// <summary>
		/// Expects exactly one of inline or wpAnchor: when inline is null the anchor is read
		/// directly, so it must not be null too. Returns null when the graphic, its graphic data or
		/// a convertible child is missing. relId is null unless the hyperlink lookup sets it.
		/// </summary>
		public ShapeBase ConvertDrawing(Drawing.Wordprocessing.Inline inline, Drawing.Wordprocessing.Anchor wpAnchor, OpenXmlPart containerPart, out string relId)
		{
			relId = null;
			Drawing.Graphic graphic = inline != null ? inline.Graphic : wpAnchor.GetFirstChild<Drawing.Graphic>();
			if (graphic == null)
				return null;

			Drawing.GraphicData graphicData = graphic.GraphicData;
			if (graphicData == null)
				return null;

			// Only the first child of one of these kinds is used and later siblings are ignored;
			// if none matches, the null passed on makes ConvertShapeElement return null.
			OpenXmlElement relevantChildElement = graphicData.ChildElements.FirstOrDefault(elt => elt is Drawing.Pictures.Picture ||
				elt is w10.DrawingShape.WordprocessingShape || elt is w10.DrawingGroup.WordprocessingGroup || elt is w10.DrawingGroup.GroupShape ||
				elt is Drawing.Charts.ChartReference || elt is w10.DrawingCanvas.WordprocessingCanvas);

			ShapeBase result = ConvertShapeElement(relevantChildElement, containerPart);
			if (result == null)
				return null;

			// When both are supplied, inline properties win and the anchor layout is skipped.
			if (inline != null)
				ApplyInlineProperties(inline, result);
			else if (wpAnchor != null)
				ApplyAnchorLayout(wpAnchor, result);
			else
				throw new Exception(ResourceStrings.GetString("Err_UnreachedCode"));

			var docProps = inline != null ? inline.DocProperties : wpAnchor.GetFirstChild<Drawing.Wordprocessing.DocProperties>();

			if (docProps != null)
			{
				TryGetHyperlinkUri(docProps, containerPart, out relId);
			}

			// Locks the shape only when the description is exactly this text, compared
			// case-sensitively; any other description leaves IsLocked unchanged.
			if (docProps != null && docProps.Description != null && docProps.Description.Equals("Drawing.AllowOverlap"))
				result.IsLocked = true;

			return result;
		}

		/// <summary>
		/// Dispatches on the runtime element type; a null or unrecognised element matches no test
		/// and yields null. A bare BlipFill is accepted as a picture as well as a full Picture.
		/// </summary>
		private ShapeBase ConvertShapeElement(OpenXmlElement content, OpenXmlPart containerPart)
		{
			if (content is Drawing.Pictures.BlipFill || content is Drawing.Pictures.Picture)
				return CreatePicture(content, containerPart);

			if (content is w10.DrawingShape.WordprocessingShape wordprocessingShape)
				return CreateShape(wordprocessingShape, containerPart);

			if (content is w10.DrawingGroup.WordprocessingGroup)
				return CreateShapeGroup((w10.DrawingGroup.WordprocessingGroup)content, containerPart);

			if (content is w10.DrawingGroup.GroupShape)
				return CreateShapeGroup((w10.DrawingGroup.GroupShape)content, containerPart);

			if (content is w10.DrawingCanvas.WordprocessingCanvas)
				return ConvertCanvas((w10.DrawingCanvas.WordprocessingCanvas)content, containerPart);

			if (content is Drawing.Charts.ChartReference)
				return ConvertChart((Drawing.Charts.ChartReference)content, containerPart);

			return null;
		}
	}

	#region Fonts

	/// <summary>
	/// Adds one font-info record per font element, in font-table order; does nothing when the main
	/// part, font table or its fonts element is absent.
	/// </summary>
	private void ImportEmbeddedFonts()
	{
		if (MainPart?.FontTablePart?.Fonts == null)
			return;

		foreach (Font font in MainPart.FontTablePart.Fonts.Elements<Font>())
		{
			string fontName = font.Name;

			string panoseString = font.Panose1Number?.Val?.Value;
			// PANOSE stays ten zero bytes unless the attribute is exactly 20 characters; each pair
			// of hex digits becomes one byte, so a string starting "020B" gives 0x02 and 0x0B. A
			// 20-character string with a non-hex pair makes byte.Parse throw.
			byte[] panose = new byte[10];
			if (panoseString != null && panoseString.Length == 20)
			{
				for (int i = 0; i < 10; i++)
				{
					panose[i] = byte.Parse(panoseString.Substring(i * 2, 2), NumberStyles.HexNumber);
				}
			}

			byte[] regularFont = null;
			byte[] boldFont = null;
			byte[] italicFont = null;
			byte[] boldItalicFont = null;

			// The four style variants are read separately, so a font may carry embedded data for
			// some styles and not others.
			regularFont = DeserializeEmbeddedFontBytes(font.EmbedRegularFont);
			boldFont = DeserializeEmbeddedFontBytes(font.EmbedBoldFont);
			italicFont = DeserializeEmbeddedFontBytes(font.EmbedItalicFont);
			boldItalicFont = DeserializeEmbeddedFontBytes(font.EmbedBoldItalicFont);

			DocumentFontInfo fontInfo = new DocumentFontInfo(fontName, panose, regularFont, boldFont, italicFont, boldItalicFont);

			document.FontInfos.Add(fontInfo);
		}
	}

	/// <summary>
	/// An explicit font name takes priority over the theme reference and is returned through
	/// StringValue's conversion to string; null when neither is given.
	/// </summary>
	private string ResolveThemeFont(StringValue fontName, EnumValue<ThemeFontValues> themeFont)
	{
		if (fontName != null && fontName.Value != null)
			return fontName;

		if (themeFont != null)
		{
			var v = themeFont.Value;
			return GetThemeTypeface(v);
		}
		return null;
	}

	/// <summary>
	/// Maps a theme font slot to a typeface in the theme's font scheme. Major slots read the major
	/// font and minor slots the minor font; HighAnsi and Ascii share the Latin typeface, Bidi uses
	/// the complex-script font and EastAsia the east-Asian font. Returns null when the theme chain
	/// or the typeface is missing.
	/// </summary>
	private string GetThemeTypeface(ThemeFontValues themeFont)
	{
		if (themePart == null || themePart.Theme == null ||
			themePart.Theme.ThemeElements == null || themePart.Theme.ThemeElements.FontScheme == null)
		{
			return null;
		}

		Drawing.FontScheme fontScheme = themePart.Theme.ThemeElements.FontScheme;
		switch (themeFont)
		{
			case var _ when themeFont == ThemeFontValues.MajorHighAnsi:
			case var _ when themeFont == ThemeFontValues.MajorAscii:
				// Only the Typeface attribute is checked; MajorFont, MinorFont and their child
				// font elements are dereferenced without a null test.
				if (fontScheme.MajorFont.LatinFont.Typeface.HasValue == false)
					return null;
				return fontScheme.MajorFont.LatinFont.Typeface.Value;

			case var _ when themeFont == ThemeFontValues.MajorBidi:
				if (fontScheme.MajorFont.ComplexScriptFont.Typeface.HasValue == false)
					return null;
				return fontScheme.MajorFont.ComplexScriptFont.Typeface.Value;

			case var _ when themeFont == ThemeFontValues.MajorEastAsia:
				if (fontScheme.MajorFont.EastAsianFont.Typeface.HasValue == false)
					return null;
				return fontScheme.MajorFont.EastAsianFont.Typeface.Value;

			case var _ when themeFont == ThemeFontValues.MinorHighAnsi:
			case var _ when themeFont == ThemeFontValues.MinorAscii:
				if (fontScheme.MinorFont.LatinFont.Typeface.HasValue == false)
					return null;
				return fontScheme.MinorFont.LatinFont.Typeface.Value;

			case var _ when themeFont == ThemeFontValues.MinorBidi:
				if (fontScheme.MinorFont.ComplexScriptFont.Typeface.HasValue == false)
					return null;
				return fontScheme.MinorFont.ComplexScriptFont.Typeface.Value;

			case var _ when themeFont == ThemeFontValues.MinorEastAsia:
				if (fontScheme.MinorFont.EastAsianFont.Typeface.HasValue == false)
					return null;
				return fontScheme.MinorFont.EastAsianFont.Typeface.Value;

			// Any other value throws, with the type and the value in the message.
			default:
				throw new Exception(string.Format(
					"Unexpected value of theme font name. ThemeFontValues: {0}, themeFont: ({1}).", typeof(ThemeFontValues), themeFont));
		}
	}

	#endregion

	#region Colors

	/// <summary>
	/// Returns null when the theme has no colour scheme or the colour name is not a scheme slot.
	/// The text aliases take the dark slots and the background aliases the light ones.
	/// lumMod and lumOff are hex bytes scaled to 0..1.
	/// </summary>
	private Color? ResolveThemeColor(ThemeColorValues colorName, StringValue lumMod, StringValue lumOff)
	{
		// No theme part, theme, theme elements or colour scheme means no colour can be resolved.
		if (themePart?.Theme?.ThemeElements?.ColorScheme == null)
			return null;

		Drawing.ColorScheme colorScheme = themePart.Theme.ThemeElements.ColorScheme;

		Color? color;
		switch (colorName)
		{
			case var _ when colorName == ThemeColorValues.Accent1:
				color = ReadColor2(colorScheme.Accent1Color);
				break;
			case var _ when colorName == ThemeColorValues.Accent2:
				color = ReadColor2(colorScheme.Accent2Color);
				break;
			case var _ when colorName == ThemeColorValues.Accent3:
				color = ReadColor2(colorScheme.Accent3Color);
				break;
			case var _ when colorName == ThemeColorValues.Accent4:
				color = ReadColor2(colorScheme.Accent4Color);
				break;
			case var _ when colorName == ThemeColorValues.Accent5:
				color = ReadColor2(colorScheme.Accent5Color);
				break;
			case var _ when colorName == ThemeColorValues.Accent6:
				color = ReadColor2(colorScheme.Accent6Color);
				break;
			case var _ when colorName == ThemeColorValues.Dark1:
				color = ReadColor2(colorScheme.Dark1Color);
				break;
			case var _ when colorName == ThemeColorValues.Dark2:
				color = ReadColor2(colorScheme.Dark2Color);
				break;
			case var _ when colorName == ThemeColorValues.FollowedHyperlink:
				color = ReadColor2(colorScheme.FollowedHyperlinkColor);
				break;
			case var _ when colorName == ThemeColorValues.Hyperlink:
				color = ReadColor2(colorScheme.Hyperlink);
				break;
			case var _ when colorName == ThemeColorValues.Light1:
				color = ReadColor2(colorScheme.Light1Color);
				break;
			case var _ when colorName == ThemeColorValues.Light2:
				color = ReadColor2(colorScheme.Light2Color);
				break;
			case var _ when colorName == ThemeColorValues.Text1:
				color = ReadColor2(colorScheme.Dark1Color);
				break;
			case var _ when colorName == ThemeColorValues.Text2:
				color = ReadColor2(colorScheme.Dark2Color);
				break;
			case var _ when colorName == ThemeColorValues.Background1:
				color = ReadColor2(colorScheme.Light1Color);
				break;
			case var _ when colorName == ThemeColorValues.Background2:
				color = ReadColor2(colorScheme.Light2Color);
				break;
			default:
				return null;
		}

		// Modulation runs before offset. Example: lumMod "BF" gives 191/255 ≈ 0.749, so a
		// lightness of 0.8 becomes about 0.60; lumOff "33" then gives 0.2, and 0.60 × 0.2 + 0.8 =
		// 0.92.
		if (color.HasValue)
		{
			HslColor rgb = color.Value.ToHslColor();
			byte lumModByte = 0;
			byte lumOffByte = 0;
			if (lumMod != null && lumMod.HasValue)
			{
				// Accepts one to two hex digits; a value that is not hex or is above FF fails, and
				// the unmodified scheme colour is returned, discarding any modulation already
				// applied.
				bool isByte = byte.TryParse(lumMod.Value, NumberStyles.HexNumber, null, out lumModByte);
				if (!isByte)
				{
					return color.Value;
				}
				float lumModFloat = (float)lumModByte / 255.0F;
				rgb = ApplyLuminanceModulation(rgb, lumModFloat);
			}
			if (lumOff != null && lumOff.HasValue)
			{
				bool isByte = byte.TryParse(lumOff.Value, NumberStyles.HexNumber, null, out lumOffByte);
				if (!isByte)
				{
					return color.Value;
				}
				float lumOffFloat = (float)lumOffByte / 255.0F;
				rgb = ApplyLuminanceOffset(rgb, lumOffFloat);
			}
			return rgb.ToColor();
		}

		return color.Value;
	}

	/// <summary>
	/// Tries an explicit RGB hex value first, then the system colour's last known value, then the
	/// live system colour for its name. A slot with neither child gives black. The slot itself is
	/// not null-checked, so the scheme must contain it.
	/// </summary>
	private Color ReadColor2(Drawing.Color2Type color)
	{
		if (color.RgbColorModelHex != null && color.RgbColorModelHex.Val != null &&
			color.RgbColorModelHex.Val.HasValue)
			return Color.FromHex(color.RgbColorModelHex.Val.Value);
		else if (color.SystemColor != null)
		{
			// A system colour with neither a last colour nor a name throws.
			if (color.SystemColor.LastColor != null && color.SystemColor.LastColor.HasValue)
				return Color.FromHex(color.SystemColor.LastColor.Value);
			else if (color.SystemColor.Val != null && color.SystemColor.Val.HasValue)
				return ConvertSystemColor(color.SystemColor.Val.Value);
			else
				throw new Exception(ResourceStrings.GetString("Err_UnreachedCode"));
		}
		return Colors.Black;
	}

	/// <summary>
	/// Maps DrawingML system colour names to the WPF SystemColors values current at import time, so
	/// the result depends on the machine's colour settings. Several names map to differently named
	/// WPF entries, e.g. Background to DesktopColor, ButtonFace to ControlColor and ThreeDLight to
	/// ControlLightColor. Unlisted names throw.
	/// </summary>
	private Color ConvertSystemColor(Drawing.SystemColorValues sysColor)
	{
		switch (sysColor)
		{
			case var _ when sysColor == Drawing.SystemColorValues.ActiveBorder:
				{
					return Color.Create(SystemColors.ActiveBorderColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.ActiveCaption:
				{
					return Color.Create(SystemColors.ActiveCaptionColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.ApplicationWorkspace:
				{
					return Color.Create(SystemColors.AppWorkspaceColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.Background:
				{
					return Color.Create(SystemColors.DesktopColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.ButtonFace:
				{
					return Color.Create(SystemColors.ControlColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.ButtonHighlight:
				{
					return Color.Create(SystemColors.ControlLightLightColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.ButtonShadow:
				{
					return Color.Create(SystemColors.ControlDarkColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.ButtonText:
				{
					return Color.Create(SystemColors.ControlTextColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.CaptionText:
				{
					return Color.Create(SystemColors.ActiveCaptionTextColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.GradientActiveCaption:
				{
					return Color.Create(SystemColors.GradientActiveCaptionColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.GradientInactiveCaption:
				{
					return Color.Create(SystemColors.GradientInactiveCaptionColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.GrayText:
				{
					return Color.Create(SystemColors.GrayTextColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.Highlight:
				{
					return Color.Create(SystemColors.HighlightColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.HighlightText:
				{
					return Color.Create(SystemColors.HighlightTextColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.HotLight:
				{
					return Color.Create(SystemColors.HotTrackColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.InactiveBorder:
				{
					return Color.Create(SystemColors.InactiveBorderColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.InactiveCaption:
				{
					return Color.Create(SystemColors.InactiveCaptionColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.InactiveCaptionText:
				{
					return Color.Create(SystemColors.InactiveCaptionTextColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.InfoBack:
				{
					return Color.Create(SystemColors.InfoColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.InfoText:
				{
					return Color.Create(SystemColors.InfoTextColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.Menu:
				{
					return Color.Create(SystemColors.MenuColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.MenuBar:
				{
					return Color.Create(SystemColors.MenuBarColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.MenuHighlight:
				{
					return Color.Create(SystemColors.MenuHighlightColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.MenuText:
				{
					return Color.Create(SystemColors.MenuTextColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.ScrollBar:
				{
					return Color.Create(SystemColors.ScrollBarColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.ThreeDDarkShadow:
				{
					return Color.Create(SystemColors.ControlDarkDarkColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.ThreeDLight:
				{
					return Color.Create(SystemColors.ControlLightColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.Window:
				{
					return Color.Create(SystemColors.WindowColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.WindowFrame:
				{
					return Color.Create(SystemColors.WindowFrameColor);
				}
			case var _ when sysColor == Drawing.SystemColorValues.WindowText:
				{
					return Color.Create(SystemColors.WindowTextColor);
				}
			default:
				throw new Exception(string.Format(
					"Unknown system color. SystemColorValues: {0}, SysColor: ({1})", typeof(Drawing.SystemColorValues), sysColor));
		}
	}

	/// <summary>
	/// Scales lightness by amount and keeps hue, saturation and alpha; an amount of 0.5 turns
	/// lightness 0.6 into 0.3.
	/// </summary>
	private HslColor ApplyLuminanceModulation(HslColor color, float amount)
	{
		float h, l, s;
		color.ToHsl(out h, out s, out l);
		l *= amount;
		color = HslColor.FromHsl(color.GetAlpha(), h, s, l);
		return color;
	}

	private HslColor ApplyLuminanceOffset(HslColor color, float amount)
	{
		float h, l, s;
		color.ToHsl(out h, out s, out l);
		// Blends lightness toward 1: an amount of 1 leaves it unchanged, 0 makes it 1, and 0.25
		// turns 0.4 into 0.1 + 0.75 = 0.85.
		l = (l * amount) + (1 - amount);
		color = HslColor.FromHsl(color.GetAlpha(), h, s, l);
		return color;
	}

	#endregion

	#region Others

	/// <summary>
	/// A null input gives null. ApplyTo and RelativePositioning keep their defaults when the
	/// attribute is absent or has a value other than the two handled. Each side's border and
	/// distance are set only when that side element exists, and the distance comes from
	/// ReadBorder's out parameter.
	/// </summary>
	private PageBorders ConvertPageBorders(DocumentFormat.OpenXml.Wordprocessing.PageBorders pageBorders)
	{
		PageBorders resPageBorders = null;
		if (pageBorders == null)
			return null;

		resPageBorders = new PageBorders();

		if (pageBorders != null)
		{
			switch (pageBorders.Display?.Value)
			{
				case var _ when pageBorders.Display?.Value == PageBorderDisplayValues.FirstPage:
					resPageBorders.ApplyTo = PageBordersApplyTo.FirstPageOnly;
					break;
				case var _ when pageBorders.Display?.Value == PageBorderDisplayValues.NotFirstPage:
					resPageBorders.ApplyTo = PageBordersApplyTo.AllPagesExteptFirstPage;
					break;
			}
		}

		if (pageBorders != null)
		{
			switch (pageBorders.OffsetFrom?.Value)
			{
				case var _ when pageBorders.OffsetFrom?.Value == PageBorderOffsetValues.Page:
					resPageBorders.RelativePositioning = PageBordersRelativePositioning.Page;
					break;
				case var _ when pageBorders.OffsetFrom?.Value == PageBorderOffsetValues.Text:
					resPageBorders.RelativePositioning = PageBordersRelativePositioning.Text;
					break;
			}
		}

		if (pageBorders.LeftBorder != null)
		{
			Length offset;
			resPageBorders.Left = ReadBorder(pageBorders.LeftBorder, out offset, false);
			resPageBorders.LeftDistance = offset;
		}

		if (pageBorders.TopBorder != null)
		{
			Length offset;
			resPageBorders.Top = ReadBorder(pageBorders.TopBorder, out offset, false);
			resPageBorders.TopDistance = offset;
		}

		if (pageBorders.RightBorder != null)
		{
			Length offset;
			resPageBorders.Right = ReadBorder(pageBorders.RightBorder, out offset, false);
			resPageBorders.RightDistance = offset;
		}

		if (pageBorders.BottomBorder != null)
		{
			Length offset;
			resPageBorders.Bottom = ReadBorder(pageBorders.BottomBorder, out offset, false);
			resPageBorders.BottomDistance = offset;
		}

		return resPageBorders;
	}

	#endregion

	#region Postprocess
	/// <summary>
	/// Runs after content has been read: each paragraph format collected for numbering gets its
	/// list level, then every collected table is normalised.
	/// </summary>
	private void ProcessDeferredFormatting()
	{
		for (int i = 0; i < _paraFormatsWithNumbering.Count; i++)
		{
			ResolveListLevel(_paraFormatsWithNumbering[i]);
		}

		foreach (var table in tables)
		{
			FinalizeTable(table);
		}
	}

	/// <summary>
	/// Acts only when the list or the depth was set on this format. Depths 0 to 8 pick an entry
	/// from the list's levels, e.g. depth 2 gives Levels[2]; an out-of-range depth or a missing
	/// list gives a null ListLevel. Both temporary properties are then reset, so only ListLevel
	/// remains on the format.
	/// </summary>
	private void ResolveListLevel(ParagraphFormat abstractParaFormat)
	{
		if (abstractParaFormat.HasValue(ParagraphFormat.ListProperty) ||
			abstractParaFormat.HasValue(ParagraphFormat.ListDepthProperty))
		{
			var list = abstractParaFormat.ListDefinition;
			// The depth is cast to int, so any fractional part is dropped before the range check.
			int levelNumber = (int)abstractParaFormat.ListDepthValue;
			if (list != null && levelNumber >= 0 && levelNumber <= 8)
			{
				var level = list.Levels[levelNumber];
				abstractParaFormat.ListLevel = level;
			}
			else
			{
				abstractParaFormat.ListLevel = null;
			}
			abstractParaFormat.ResetValue(ParagraphFormat.ListProperty);
			abstractParaFormat.ResetValue(ParagraphFormat.ListDepthProperty);
		}
	}

	private void FinalizeTable(Table table)
	{
		table.Normalize();
	}

	/// <summary>
	/// Only for documents whose compatibility mode is below 15; then every table in every collected
	/// story's range goes through numbered-field postprocessing.
	/// </summary>
	private void ProcessStoryTables()
	{
		if (compatibilityMode < 15)
		{
			foreach (Story story in document.CollectStories())
			{
				foreach (var t in story.Range.Tables)
				{
					PostprocessTableCellsNumberedFields(t);
				}
			}
		}
	}
	
	internal static bool TryParseDouble(string strVal, out double dblVal)
	{
		// Uses the invariant culture and NumberStyles.Number, so "1,234.5" gives 1234.5 on any
		// machine; exponent forms such as "1e3" are rejected because that style does not allow an
		// exponent.
		return double.TryParse(strVal, NumberStyles.Number, CultureInfo.InvariantCulture, out dblVal);
	}

	#endregion

	/// <summary>
	/// Climbs past AlternateContent, Choice and Fallback wrappers so the caller gets the structural
	/// parent. Returns null when the element has no parent or the wrapper chain ends without one,
	/// since null matches none of the type tests.
	/// </summary>
	internal OpenXmlElement GetParentSkippingAlternateContent(OpenXmlElement controlRunOrPara)
	{
		OpenXmlElement realParent = controlRunOrPara.Parent;
		while (realParent is AlternateContent || realParent is AlternateContentChoice ||
			realParent is AlternateContentFallback)
		{
			realParent = realParent.Parent;
		}
		return realParent;
	}
}
