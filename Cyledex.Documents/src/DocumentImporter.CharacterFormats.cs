/*
 * Reads Open XML character (run) properties from a composite element and turns them into a new
 * CharacterFormat. ReadCharacterFormat looks up each known child element by type and copies its
 * value into the format only when that element, and usually its value attribute, is present. Any
 * property the element does not carry keeps whatever the new CharacterFormat starts with.
 * ToUnderlineType and ToHighlightBrush are lookup helpers it calls to map library enumeration
 * values onto object-model types.
 */
using ObjectModel = Cyledex.Documents.ObjectModel;
using Wp = DocumentFormat.OpenXml.Wordprocessing;

internal sealed partial class DocumentImporter {
    /// <summary>
    /// Builds one format from the first child of each handled type, so duplicate children past the
    /// first are ignored. An unparsable position or font size throws and aborts the whole read,
    /// while an unknown language is silently skipped.
    /// </summary>
    private ObjectModel.CharacterFormat ReadCharacterFormat(DocumentFormat.OpenXml.OpenXmlCompositeElement properties) {
        ObjectModel.CharacterFormat format = new ObjectModel.CharacterFormat();

        // Shading, text color and underline all go through ResolveColor with the plain value,
        // theme color, shade and tint; the two trailing arguments differ per call: transparent
        // here, black for text color, Empty for underline color.
        Wp.Shading shading = properties.GetFirstChild<Wp.Shading>();
        if (shading != null) {
            format.Background = (ObjectModel.Brush)ResolveColor(shading.Fill, shading.ThemeFill, shading.ThemeFillShade, shading.ThemeFillTint, ObjectModel.Colors.Transparent, ObjectModel.Colors.Transparent);
        }

        // ReadFlag yields null when the flag is absent, and the HasValue check then leaves the
        // format's existing value untouched; the same pattern repeats for every on/off flag below.
        bool? bold = OnOffFlagReader.ReadFlag<Wp.Bold>(properties.GetFirstChild<Wp.Bold>());
        if (bold.HasValue) {
            format.Bold = bold.Value;
        }
        bool? allCaps = OnOffFlagReader.ReadFlag<Wp.Caps>(properties.GetFirstChild<Wp.Caps>());
        if (allCaps.HasValue) {
            format.AllCaps = allCaps.Value;
        }
        bool? doubleStrike = OnOffFlagReader.ReadFlag<Wp.DoubleStrike>(properties.GetFirstChild<Wp.DoubleStrike>());
        if (doubleStrike.HasValue) {
            format.DoubleStrikethrough = doubleStrike.Value;
        }

        Wp.Color color = properties.GetFirstChild<Wp.Color>();
        if (color != null) {
            format.Foreground = (ObjectModel.Brush)ResolveColor(color.Val, color.ThemeColor, color.ThemeShade, color.ThemeTint, ObjectModel.Colors.Black, ObjectModel.Colors.Black);
        }

        Wp.RunFonts fonts = properties.GetFirstChild<Wp.RunFonts>();
        if (fonts != null) {
            // Each script slot is set only if its explicit font name or its theme font attribute
            // exists, and ResolveThemeFont receives both so it can pick between them.
            if (fonts.Ascii?.Value != null || fonts.AsciiTheme?.Value != null) {
                format.Font.FontNameAscii = ResolveThemeFont(fonts.Ascii, fonts.AsciiTheme);
            }
            if (fonts.ComplexScript?.Value != null || fonts.ComplexScriptTheme?.Value != null) {
                format.Font.FontNameBidi = ResolveThemeFont(fonts.ComplexScript, fonts.ComplexScriptTheme);
            }
            if (fonts.EastAsia?.Value != null || fonts.EastAsiaTheme?.Value != null) {
                format.Font.FontNameEastAsia = ResolveThemeFont(fonts.EastAsia, fonts.EastAsiaTheme);
            }
            if (fonts.HighAnsi?.Value != null || fonts.HighAnsiTheme?.Value != null) {
                format.Font.FontNameOther = ResolveThemeFont(fonts.HighAnsi, fonts.HighAnsiTheme);
            }
        }

        bool? hidden = OnOffFlagReader.ReadFlag<Wp.Vanish>(properties.GetFirstChild<Wp.Vanish>());
        if (hidden.HasValue) {
            format.Hidden = hidden.Value;
        }

        Wp.Highlight highlight = properties.GetFirstChild<Wp.Highlight>();
        // Val is checked for both presence and a parsed value before conversion, so an empty
        // highlight attribute leaves Highlight unchanged.
        if (highlight != null && highlight.Val != null && highlight.Val.HasValue) {
            format.Highlight = ToHighlightBrush(highlight.Val.Value);
        }

        bool? italic = OnOffFlagReader.ReadFlag<Wp.Italic>(properties.GetFirstChild<Wp.Italic>());
        if (italic.HasValue) {
            format.Italic = italic.Value;
        }

        Wp.Kern kern = properties.GetFirstChild<Wp.Kern>();
        // Kerning becomes a simple on/off: a value of 0 gives false and any positive value gives
        // true, regardless of its size.
        if (kern != null && kern.Val?.Value != null) {
            format.Kerning = ObjectModel.Length.FromHalfPoints(kern.Val.Value).Points > 0;
        }

        Wp.Languages languages = properties.GetFirstChild<Wp.Languages>();
        // A language equal to the resource string is skipped before any culture lookup is tried.
        if (languages != null && languages.Val != null && languages.Val.HasValue && !languages.Val.Value.Equals(ResourceStrings.GetString(1626270555))) {
            try {
                // GetCultureInfo throws for names it does not recognize; the empty catch then
                // leaves Language at its prior value instead of failing the import.
                format.Language = System.Globalization.CultureInfo.GetCultureInfo(languages.Val.Value);
            } catch {
            }
        }

        Wp.Position position = properties.GetFirstChild<Wp.Position>();
        if (position != null && position.Val != null && position.Val.HasValue) {
            double offset;
            // The position value is parsed as a double; failure throws with the raw text formatted
            // into the message, so the caller sees the offending value.
            if (!TryParseDouble(position.Val.Value, out offset)) {
                throw new System.Exception(string.Format(ResourceStrings.GetString(1626270510), position.Val.Value));
            }
            format.Position = ObjectModel.Length.FromHalfPoints(offset);
        }

        Wp.CharacterScale scale = properties.GetFirstChild<Wp.CharacterScale>();
        if (scale != null && scale.Val != null && scale.Val.HasValue) {
            // The scale value is narrowed to int by a plain cast.
            format.Scaling = (int)scale.Val.Value;
        }

        Wp.FontSize fontSize = properties.GetFirstChild<Wp.FontSize>();
        if (fontSize != null && fontSize.Val != null && fontSize.Val.HasValue) {
            double size;
            if (!TryParseDouble(fontSize.Val.Value, out size)) {
                throw new System.Exception(string.Format(ResourceStrings.GetString(1626270474), fontSize.Val.Value));
            }
            // The fraction is truncated before conversion, so a parsed 21.7 becomes 21 half-points
            // and 21.2 does too.
            size = (int)size;
            format.FontSize = ObjectModel.Length.FromHalfPoints(size).Points;
        }

        bool? smallCaps = OnOffFlagReader.ReadFlag<Wp.SmallCaps>(properties.GetFirstChild<Wp.SmallCaps>());
        if (smallCaps.HasValue) {
            format.SmallCaps = smallCaps.Value;
        }

        Wp.Spacing spacing = properties.GetFirstChild<Wp.Spacing>();
        if (spacing != null && spacing.Val != null && spacing.Val.HasValue) {
            // The spacing value is passed straight to FromTwips, so negative values come through
            // as negative lengths.
            format.Spacing = ObjectModel.Length.FromTwips(spacing.Val.Value);
        }

        bool? strike = OnOffFlagReader.ReadFlag<Wp.Strike>(properties.GetFirstChild<Wp.Strike>());
        if (strike.HasValue) {
            format.Strikethrough = strike.Value;
        }

        Wp.VerticalTextAlignment alignment = properties.GetFirstChild<Wp.VerticalTextAlignment>();
        if (alignment != null && alignment.Val != null && alignment.Val.HasValue) {
            Wp.VerticalPositionValues verticalPosition = alignment.Val.Value;
            // Only superscript and subscript set a flag, and only to true; any other vertical
            // position, such as baseline, leaves both flags as they were.
            if (verticalPosition == Wp.VerticalPositionValues.Superscript) {
                format.Superscript = true;
            } else if (verticalPosition == Wp.VerticalPositionValues.Subscript) {
                format.Subscript = true;
            }
        }

        Wp.Underline underline = properties.GetFirstChild<Wp.Underline>();
        if (underline != null) {
            // The underline color is taken whenever an underline element exists, even if it has no
            // style attribute, with Empty as its fallback.
            ObjectModel.Color underlineColor = ResolveColor(underline.Color, underline.ThemeColor, underline.ThemeShade, underline.ThemeTint, ObjectModel.Color.Empty, ObjectModel.Color.Empty);
            format.UnderlineColor = underlineColor;
            // The style is set only when the attribute is present, so an underline element with
            // color alone changes color but not type.
            if (underline.Val != null && underline.Val.HasValue) {
                format.UnderlineType = ToUnderlineType(underline.Val.Value);
            }
        }
        return format;
    }

    /// <summary>
    /// Maps a Word underline style to the object-model type by direct equality checks; the guards
    /// use == so the cases need not be compile-time constants.
    /// </summary>
    private ObjectModel.UnderlineType ToUnderlineType(Wp.UnderlineValues value) {
        switch (value) {
        case var _ when value == Wp.UnderlineValues.None:
            return ObjectModel.UnderlineType.None;
        case var _ when value == Wp.UnderlineValues.Dash:
            return ObjectModel.UnderlineType.Dashed;
        case var _ when value == Wp.UnderlineValues.DotDash:
            return ObjectModel.UnderlineType.DotDash;
        case var _ when value == Wp.UnderlineValues.DotDotDash:
            return ObjectModel.UnderlineType.DotDotDash;
        case var _ when value == Wp.UnderlineValues.Dotted:
            return ObjectModel.UnderlineType.Dotted;
        case var _ when value == Wp.UnderlineValues.Double:
            return ObjectModel.UnderlineType.Double;
        case var _ when value == Wp.UnderlineValues.WavyDouble:
            return ObjectModel.UnderlineType.DoubleWave;
        case var _ when value == Wp.UnderlineValues.Single:
            return ObjectModel.UnderlineType.Single;
        case var _ when value == Wp.UnderlineValues.Wave:
            return ObjectModel.UnderlineType.Wave;
        // Any style without its own case, such as Thick, falls back to Single rather than None.
        default:
            return ObjectModel.UnderlineType.Single;
        }
    }

    /// <summary>
    /// Returns a solid brush built from a fixed ARGB constant for each named highlight color; Black
    /// and White reuse the shared Colors entries instead.
    /// </summary>
    private ObjectModel.Brush ToHighlightBrush(Wp.HighlightColorValues value) {
        ObjectModel.SolidColorBrush brush;
        switch (value) {
        case var _ when value == Wp.HighlightColorValues.Black:
            brush = (ObjectModel.SolidColorBrush)ObjectModel.Colors.Black;
            break;
        case var _ when value == Wp.HighlightColorValues.Blue:
            brush = (ObjectModel.SolidColorBrush)new ObjectModel.Color(0xFF0000FFu);
            break;
        case var _ when value == Wp.HighlightColorValues.Cyan:
            brush = (ObjectModel.SolidColorBrush)new ObjectModel.Color(0xFF00FFFFu);
            break;
        case var _ when value == Wp.HighlightColorValues.DarkBlue:
            brush = (ObjectModel.SolidColorBrush)new ObjectModel.Color(0xFF00008Bu);
            break;
        case var _ when value == Wp.HighlightColorValues.DarkCyan:
            brush = (ObjectModel.SolidColorBrush)new ObjectModel.Color(0xFF008B8Bu);
            break;
        case var _ when value == Wp.HighlightColorValues.DarkGray:
            brush = (ObjectModel.SolidColorBrush)new ObjectModel.Color(0xFFA9A9A9u);
            break;
        case var _ when value == Wp.HighlightColorValues.DarkGreen:
            brush = (ObjectModel.SolidColorBrush)new ObjectModel.Color(0xFF006400u);
            break;
        case var _ when value == Wp.HighlightColorValues.DarkMagenta:
            brush = (ObjectModel.SolidColorBrush)new ObjectModel.Color(0xFF800080u);
            break;
        case var _ when value == Wp.HighlightColorValues.DarkRed:
            brush = (ObjectModel.SolidColorBrush)new ObjectModel.Color(0xFF8B0000u);
            break;
        case var _ when value == Wp.HighlightColorValues.DarkYellow:
            brush = (ObjectModel.SolidColorBrush)new ObjectModel.Color(0xFF808000u);
            break;
        case var _ when value == Wp.HighlightColorValues.Green:
            brush = (ObjectModel.SolidColorBrush)new ObjectModel.Color(0xFF00FF00u);
            break;
        case var _ when value == Wp.HighlightColorValues.LightGray:
            brush = (ObjectModel.SolidColorBrush)new ObjectModel.Color(0xFFD3D3D3u);
            break;
        case var _ when value == Wp.HighlightColorValues.Magenta:
            brush = (ObjectModel.SolidColorBrush)new ObjectModel.Color(0xFFFF00FFu);
            break;
        case var _ when value == Wp.HighlightColorValues.Red:
            brush = (ObjectModel.SolidColorBrush)new ObjectModel.Color(0xFFFF0000u);
            break;
        case var _ when value == Wp.HighlightColorValues.White:
            brush = (ObjectModel.SolidColorBrush)ObjectModel.Colors.White;
            break;
        case var _ when value == Wp.HighlightColorValues.Yellow:
            brush = (ObjectModel.SolidColorBrush)new ObjectModel.Color(0xFFFFFF00u);
            break;
        // Unlisted values, including an explicit none, yield the shared transparent brush, so
        // callers always get a non-null brush.
        default:
            brush = ObjectModel.Brushes.Transparent;
            break;
        }
        return brush;
    }
}
