/*
 * Converts the run-formatting children of a WordprocessingML element into a CharacterFormat.
 * CreateCharacterFormat looks up each supported child with GetFirstChild and copies a value only
 * when that child, and usually its value, is present. Colors go through ReadColor. Font names go
 * through ResolveFontName, which uses the explicit name if there is one and otherwise asks
 * documentHelper.Theme. Highlight and underline enum values are mapped by the two converter
 * methods. Unparseable position or font size values throw.
 */
using Cyledex.Toolkit;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Loading.Word;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using System;
using System.Globalization;
using Brush = Cyledex.Toolkit.Documents.Brush;
using Color = Cyledex.Toolkit.Documents.Color;

internal sealed partial class OpenXmlConverter
{
	#region Methods

	#region Character formatting

	/// <summary>
	/// Converts a Word character formatting into a character format.
	/// </summary>
	private CharacterFormat CreateCharacterFormat(OpenXmlCompositeElement run)
	{
		// Each property below is assigned only when its element is found, so anything the run does
		// not specify keeps whatever value the new format starts with.
		CharacterFormat format = new CharacterFormat();

		var shading = run.GetFirstChild<Shading>();
		if (shading != null)
			format.Background = this.ReadColor(shading.Fill, shading.ThemeFill, shading.ThemeFillShade, shading.ThemeFillTint, Colors.Transparent, Colors.Transparent);

		// A null result leaves Bold untouched, so only a definite on or off value is copied; the
		// same pattern is used for the other on/off elements.
		var bold = OnOffHelper.OnOffTypeToNullableBool(run.GetFirstChild<Bold>());
		if (bold != null)
			format.Bold = bold.Value;

		var allCaps = OnOffHelper.OnOffTypeToNullableBool(run.GetFirstChild<Caps>());
		if (allCaps != null)
			format.AllCaps = allCaps.Value;

		var doubleStrike = OnOffHelper.OnOffTypeToNullableBool(run.GetFirstChild<DoubleStrike>());
		if (doubleStrike != null)
			format.DoubleStrikethrough = doubleStrike.Value;

		var foreground = run.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.Color>();
		if (foreground != null)
			format.Foreground = this.ReadColor(foreground.Val, foreground.ThemeColor, foreground.ThemeShade, foreground.ThemeTint, Colors.Black, Colors.Black);

		var runFonts = run.GetFirstChild<RunFonts>();
		if (runFonts != null)
		{
			// A slot is written only when the explicit name or the theme reference has a value, so
			// ResolveFontName never overwrites an existing name with its null fallback here.
			if(runFonts.Ascii?.Value != null || runFonts.AsciiTheme?.Value != null)
				format.Font.FontNameAscii = this.ResolveFontName(runFonts.Ascii, runFonts.AsciiTheme);

			if (runFonts.ComplexScript?.Value != null || runFonts.ComplexScriptTheme?.Value != null)
				format.Font.FontNameBidi = this.ResolveFontName(runFonts.ComplexScript, runFonts.ComplexScriptTheme);

			if (runFonts.EastAsia?.Value != null || runFonts.EastAsiaTheme?.Value != null)
				format.Font.FontNameEastAsia = this.ResolveFontName(runFonts.EastAsia, runFonts.EastAsiaTheme);

			// The HighAnsi slot is stored as FontNameOther.
			if (runFonts.HighAnsi?.Value != null || runFonts.HighAnsiTheme?.Value != null)
				format.Font.FontNameOther = this.ResolveFontName(runFonts.HighAnsi, runFonts.HighAnsiTheme);
		}

		var hidden = OnOffHelper.OnOffTypeToNullableBool(run.GetFirstChild<Vanish>());
		if (hidden != null)
			format.Hidden = hidden.Value;

		var highlight = run.GetFirstChild<Highlight>();
		// The element may be present without a value, so all three checks are needed before
		// reading Val.Value.
		if (highlight != null && highlight.Val != null && highlight.Val.HasValue)
			format.Highlight = this.ConvertHighlightBrush(highlight.Val.Value);

		var italic = OnOffHelper.OnOffTypeToNullableBool(run.GetFirstChild<Italic>());
		if (italic != null)
			format.Italic = italic.Value;

		var kerning = run.GetFirstChild<Kern>();
		// Kern is in half-points, so a value of 24 becomes 12 points.
		if (kerning != null && kerning.Val?.Value != null)
			format.Kerning = Length.FromHalfPoints(kerning.Val.Value).Points;

		var language = run.GetFirstChild<Languages>();
		// The value "x-none" is skipped rather than parsed.
		if (language != null && language.Val != null && language.Val.HasValue && !language.Val.Value.Equals("x-none"))
			try { format.Language = CultureInfo.GetCultureInfo(language.Val.Value); }
			catch { /* Ignore if language is unknown */ }

		var verticalOffset = run.GetFirstChild<Position>();
		if (verticalOffset != null && verticalOffset.Val != null && verticalOffset.Val.HasValue)
		{
			double offset;
			// Position is a half-point count held as text, so "6" becomes a 3-point offset;
			// unparseable text aborts the conversion with an exception instead of being skipped.
			if (!TryParseNumber(verticalOffset.Val.Value, out offset))
				throw new Exception(string.Format(Strings.TextMessageCharacterHasInvalidVerticalPositionValue, verticalOffset.Val.Value));

			format.VerticalOffset = Length.FromHalfPoints(offset);
		}

		var scaling = run.GetFirstChild<CharacterScale>();
		if (scaling != null && scaling.Val != null && scaling.Val.HasValue)
			format.Scaling = scaling.Val.Value / 100.0;

		var fontSize = run.GetFirstChild<FontSize>();
		if (fontSize != null && fontSize.Val != null && fontSize.Val.HasValue)
		{
			double valueHps;
			if (!TryParseNumber(fontSize.Val.Value, out valueHps))
				throw new Exception(string.Format(Strings.TextMessageCharacterHasInvalidFontSizeValue, fontSize.Val.Value));

			// The parsed size is truncated to whole half-points before conversion, so "23.7"
			// becomes 23 half-points, which is 11.5 points.
			valueHps = (int)valueHps;
			format.FontSize = Length.FromHalfPoints(valueHps).Points;
		}

		var smallCaps = OnOffHelper.OnOffTypeToNullableBool(run.GetFirstChild<SmallCaps>());
		if (smallCaps != null)
			format.SmallCaps = smallCaps.Value;

		var spacing = run.GetFirstChild<Spacing>();
		if (spacing != null && spacing.Val != null && spacing.Val.HasValue)
			format.Spacing = Length.FromTwips(spacing.Val.Value);

		var strikeThrough = OnOffHelper.OnOffTypeToNullableBool(run.GetFirstChild<Strike>());
		if (strikeThrough != null)
			format.Strikethrough = strikeThrough.Value;

		var vertAlign = run.GetFirstChild<VerticalTextAlignment>();
		if (vertAlign != null && vertAlign.Val != null && vertAlign.Val.HasValue)
		{
			var type = vertAlign.Val.Value;
			// Only subscript and superscript are mapped; any other value leaves VerticalPosition
			// unchanged.
			if (type == VerticalPositionValues.Subscript)
				format.VerticalPosition = CharacterVerticalPosition.Subscript;
			else if (type == VerticalPositionValues.Superscript)
				format.VerticalPosition = CharacterVerticalPosition.Superscript;
		}

		var underline = run.GetFirstChild<Underline>();
		if (underline != null)
		{
			// Color.Empty is passed as both fallbacks so that an underline without a usable color
			// can be told apart and stored as a null brush.
			Color underlineColor = ReadColor(underline.Color, underline.ThemeColor, underline.ThemeShade, underline.ThemeTint, Color.Empty, Color.Empty);
			format.UnderlineBrush = underlineColor != Color.Empty ? underlineColor : (Brush)null;

			// The color is applied even when no underline type is given; the type is set only when
			// Val has a value.
			if (underline.Val != null && underline.Val.HasValue)
			{
				format.UnderlineType = this.ConvertUnderlineType(underline.Val.Value);
			}
		}

		return format;
	}

	/// <summary>
	/// Converts a Word formatting of the underline element to a server-known representation.
	/// </summary>
	private UnderlineType ConvertUnderlineType(UnderlineValues type)
	{
		// Each supported Word value is matched one by one.
		if (type == UnderlineValues.None)
			return UnderlineType.None;

		if (type == UnderlineValues.Dash)
			return UnderlineType.Dashed;

		if (type == UnderlineValues.DotDash)
			return UnderlineType.DotDash;

		if (type == UnderlineValues.DotDotDash)
			return UnderlineType.DotDotDash;

		if (type == UnderlineValues.Dotted)
			return UnderlineType.Dotted;

		if (type == UnderlineValues.Double)
			return UnderlineType.Double;

		if (type == UnderlineValues.WavyDouble)
			return UnderlineType.DoubleWave;

		if (type == UnderlineValues.Single)
			return UnderlineType.Single;

		if (type == UnderlineValues.Wave)
			return UnderlineType.Wave;

		// Any value not matched above falls back to a single underline.
		return UnderlineType.Single;
	}

	/// <summary>
	/// Converts a Word highlight value to a brush.
	/// </summary>
	private Brush ConvertHighlightBrush(HighlightColorValues type)
	{
		// Each named highlight value maps to one fixed color.
		if (type == HighlightColorValues.Black)
			return Colors.Black;

		if (type == HighlightColorValues.Blue)
			return new Color(0xFF0000FF);

		if (type == HighlightColorValues.Cyan)
			return new Color(0xFF00FFFF);

		if (type == HighlightColorValues.DarkBlue)
			return new Color(0xFF00008B);

		if (type == HighlightColorValues.DarkCyan)
			return new Color(0xFF008B8B);

		if (type == HighlightColorValues.DarkGray)
			return new Color(0xFFA9A9A9);

		if (type == HighlightColorValues.DarkGreen)
			return new Color(0xFF006400);

		if (type == HighlightColorValues.DarkMagenta)
			return new Color(0xFF800080);

		if (type == HighlightColorValues.DarkRed)
			return new Color(0xFF8B0000);

		if (type == HighlightColorValues.DarkYellow)
			return new Color(0xFF808000);

		if (type == HighlightColorValues.Green)
			return new Color(0xFF00FF00);

		if (type == HighlightColorValues.LightGray)
			return new Color(0xFFD3D3D3);

		if (type == HighlightColorValues.Magenta)
			return new Color(0xFFFF00FF);

		if (type == HighlightColorValues.Red)
			return new Color(0xFFFF0000);

		if (type == HighlightColorValues.White)
			return Colors.White;

		if (type == HighlightColorValues.Yellow)
			return new Color(0xFFFFFF00);

		// Any value not listed above, such as no highlight, yields a transparent brush.
		return Brushes.Transparent;
	}

	private string ResolveFontName(StringValue valueInternal, EnumValue<ThemeFontValues> valueExternal)
	{
        // An explicit font name wins over a theme font reference; the StringValue converts
        // implicitly to its string.
        if (valueInternal != null && valueInternal.Value != null)
            return valueInternal;

        if (valueExternal?.Value != null)
        {
            var themeFont = valueExternal.Value;
            // A theme reference is resolved to an actual font name through the document's theme.
            return documentHelper.Theme.GetThemeFont(themeFont);
        }

        // Null is returned when neither the name nor the theme reference is set.
        return null;
    }

	#endregion

	#endregion
}
