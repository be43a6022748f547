/*
 * Resolves theme references in a WordprocessingML document into concrete typeface names and
 * colours, reading the font and colour schemes from the theme part held in the converter's
 * themePart field. A font reference picks a typeface from the major or minor font set according to
 * script. A colour reference picks a scheme slot and converts it through ToColor, which prefers an
 * RGB hex value, then a system colour, then black. The colour is then darkened by an optional hex
 * shade through ApplyLuminanceModulation and lightened by an optional hex tint through ApplyTint,
 * in that order.
 */
using System;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Drawing;
using Cyledex.Documents.ObjectModel;
using SWM = System.Windows.Media;

internal sealed partial class DocumentConverter
{
    /// <summary>
    /// Returns the typeface name the theme gives a theme font reference. It returns null when the
    /// theme has no font scheme or the chosen slot has no typeface value.
    /// </summary>
    private string ResolveThemeFont(ThemeFontValues themeFont)
    {
        // The guard covers the chain down to the font scheme only. MajorFont, MinorFont and their
        // script fonts are dereferenced directly below, so they must be present in any scheme that
        // reaches the switch.
        if (themePart == null || themePart.Theme == null || themePart.Theme.ThemeElements == null || themePart.Theme.ThemeElements.FontScheme == null)
        {
            return null;
        }

        DocumentFormat.OpenXml.Drawing.FontScheme fontScheme = themePart.Theme.ThemeElements.FontScheme;
        ThemeFontValues value = themeFont;
        switch (value)
        {
            // Ascii and HighAnsi share the Latin typeface. In both the major and the minor set,
            // Bidi maps to the complex-script font and EastAsia to the East Asian font.
            case DocumentFormat.OpenXml.Wordprocessing.ThemeFontValues.MajorAscii:
            case DocumentFormat.OpenXml.Wordprocessing.ThemeFontValues.MajorHighAnsi:
                // A Latin font element without a typeface value yields null, the same result as a
                // document with no theme, so callers cannot tell the two cases apart.
                if (fontScheme.MajorFont.LatinFont.Typeface.HasValue == false)
                {
                    return null;
                }

                return fontScheme.MajorFont.LatinFont.Typeface.Value;
            case DocumentFormat.OpenXml.Wordprocessing.ThemeFontValues.MajorBidi:
                if (fontScheme.MajorFont.ComplexScriptFont.Typeface.HasValue == false)
                {
                    return null;
                }

                return fontScheme.MajorFont.ComplexScriptFont.Typeface.Value;
            case DocumentFormat.OpenXml.Wordprocessing.ThemeFontValues.MajorEastAsia:
                if (fontScheme.MajorFont.EastAsianFont.Typeface.HasValue == false)
                {
                    return null;
                }

                return fontScheme.MajorFont.EastAsianFont.Typeface.Value;
            case DocumentFormat.OpenXml.Wordprocessing.ThemeFontValues.MinorAscii:
            case DocumentFormat.OpenXml.Wordprocessing.ThemeFontValues.MinorHighAnsi:
                if (fontScheme.MinorFont.LatinFont.Typeface.HasValue == false)
                {
                    return null;
                }

                return fontScheme.MinorFont.LatinFont.Typeface.Value;
            case DocumentFormat.OpenXml.Wordprocessing.ThemeFontValues.MinorBidi:
                if (fontScheme.MinorFont.ComplexScriptFont.Typeface.HasValue == false)
                {
                    return null;
                }

                return fontScheme.MinorFont.ComplexScriptFont.Typeface.Value;
            case DocumentFormat.OpenXml.Wordprocessing.ThemeFontValues.MinorEastAsia:
                if (fontScheme.MinorFont.EastAsianFont.Typeface.HasValue == false)
                {
                    return null;
                }

                return fontScheme.MinorFont.EastAsianFont.Typeface.Value;
            // Any other enum value throws, with a message formatted from the enum type and the
            // value that was passed.
            default:
                throw new Exception(string.Format(StringTable.azt(-527942372), typeof(DocumentFormat.OpenXml.Wordprocessing.ThemeFontValues), themeFont));
        }
    }

    /// <summary>
    /// Turns a theme colour reference, with optional shade and tint strings, into a concrete
    /// colour, or null when the reference has no slot in the scheme. It reads the colour scheme
    /// without null checks, so the theme part, theme, theme elements and colour scheme must all
    /// exist before it is called.
    /// </summary>
    private Cyledex.Documents.ObjectModel.Color? ResolveThemeColor(ThemeColorValues themeColor, DocumentFormat.OpenXml.StringValue themeShade, DocumentFormat.OpenXml.StringValue themeTint)
    {
        ColorScheme colorScheme = themePart.Theme.ThemeElements.ColorScheme;

        Cyledex.Documents.ObjectModel.Color? color;
        switch (themeColor)
        {
            case ThemeColorValues.Accent1:
                color = (ToColor(colorScheme.Accent1Color));
                break;
            case DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Accent2:
                color = (ToColor(colorScheme.Accent2Color));
                break;
            case DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Accent3:
                color = (ToColor(colorScheme.Accent3Color));
                break;
            case DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Accent4:
                color = (ToColor(colorScheme.Accent4Color));
                break;
            case DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Accent5:
                color = (ToColor(colorScheme.Accent5Color));
                break;
            case DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Accent6:
                color = (ToColor(colorScheme.Accent6Color));
                break;
            case DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Dark1:
                color = (ToColor(colorScheme.Dark1Color));
                break;
            case DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Dark2:
                color = (ToColor(colorScheme.Dark2Color));
                break;
            case DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.FollowedHyperlink:
                color = (ToColor(colorScheme.FollowedHyperlinkColor));
                break;
            case DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Hyperlink:
                color = (ToColor(colorScheme.Hyperlink));
                break;
            case DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Light1:
                color = (ToColor(colorScheme.Light1Color));
                break;
            case DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Light2:
                color = (ToColor(colorScheme.Light2Color));
                break;
            // The text aliases take the dark slots and the background aliases the light ones.
            case DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Text1:
                color = (ToColor(colorScheme.Dark1Color));
                break;
            case DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Text2:
                color = (ToColor(colorScheme.Dark2Color));
                break;
            case DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Background1:
                color = (ToColor(colorScheme.Light1Color));
                break;
            case DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Background2:
                color = (ToColor(colorScheme.Light2Color));
                break;
            // Theme colour values with no matching slot in the colour scheme, such as None, return
            // null. The caller then sees no colour, which is different from black.
            default:
                {
                    return null;
                }
        }

        // Shade runs before tint, so when both are given the colour is first darkened and then
        // blended toward white. Both are hexadecimal bytes; for example "BF" parses to 191.
        if (color.HasValue == true && themeShade != null && themeShade.HasValue == true)
        {
            byte shadeValue;
            // A shade that does not parse as a hexadecimal byte (0 to FF), such as "1FF" or empty
            // text, returns the unshaded colour at once. Any tint is skipped as well.
            if (byte.TryParse(themeShade.Value, System.Globalization.NumberStyles.HexNumber, null, out shadeValue) == false)
            {
                return color.Value;
            }

            color = (ApplyLuminanceModulation(color.Value, shadeValue));
        }

        if (color.HasValue == true && themeTint != null && themeTint.HasValue == true)
        {
            byte tintValue;
            // A tint that fails to parse returns the colour with only the shade, if any, applied.
            if (byte.TryParse(themeTint.Value, System.Globalization.NumberStyles.HexNumber, null, out tintValue) == false)
            {
                return color.Value;
            }

            color = (ApplyTint(color.Value, tintValue));
        }

        return color.Value;
    }

    /// <summary>
    /// Reads a scheme colour element, preferring its RGB hex value over a system colour; the hex
    /// string goes unchanged to Color.brl. An element with neither value gives black, so an empty
    /// slot cannot be told apart from an explicit black.
    /// </summary>
    private Cyledex.Documents.ObjectModel.Color ToColor(DocumentFormat.OpenXml.Drawing.Color2Type colorType)
    {
        if (colorType.RgbColorModelHex != null && colorType.RgbColorModelHex.Val != null && colorType.RgbColorModelHex.Val.HasValue == true)
        {
            return Cyledex.Documents.ObjectModel.Color.brl(colorType.RgbColorModelHex.Val.Value);
        }

        if (colorType.SystemColor != null && colorType.SystemColor.Val != null && colorType.SystemColor.Val.HasValue == true)
        {
            return SystemColorToColor(colorType.SystemColor.Val.Value);
        }

        return Cyledex.Documents.ObjectModel.Colors.Black;
    }

    private Cyledex.Documents.ObjectModel.Color SystemColorToColor(SystemColorValues systemColor)
    {
        // Each listed system colour resolves to its counterpart in the WPF SystemColors class on
        // the machine that runs the conversion. The output therefore depends on that machine's
        // settings.
        switch (systemColor)
        {
            case SystemColorValues.ActiveBorder:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.ActiveBorderColor);
            case SystemColorValues.ActiveCaption:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.ActiveCaptionColor);
            case SystemColorValues.ApplicationWorkspace:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.AppWorkspaceColor);
            // Several names differ from their WPF counterparts: Background maps to DesktopColor,
            // ButtonFace to ControlColor, ButtonHighlight to ControlLightLightColor and
            // ButtonShadow to ControlDarkColor.
            case SystemColorValues.Background:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.DesktopColor);
            case SystemColorValues.ButtonFace:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.ControlColor);
            case SystemColorValues.ButtonHighlight:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.ControlLightLightColor);
            case SystemColorValues.ButtonShadow:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.ControlDarkColor);
            case SystemColorValues.ButtonText:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.ControlTextColor);
            case SystemColorValues.CaptionText:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.ActiveCaptionTextColor);
            case SystemColorValues.GradientActiveCaption:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.GradientActiveCaptionColor);
            case SystemColorValues.GradientInactiveCaption:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.GradientInactiveCaptionColor);
            case SystemColorValues.GrayText:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.GrayTextColor);
            case SystemColorValues.Highlight:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.HighlightColor);
            case SystemColorValues.HighlightText:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.HighlightTextColor);
            case SystemColorValues.HotLight:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.HotTrackColor);
            case SystemColorValues.InactiveBorder:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.InactiveBorderColor);
            case SystemColorValues.InactiveCaption:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.InactiveCaptionColor);
            case SystemColorValues.InactiveCaptionText:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.InactiveCaptionTextColor);
            case SystemColorValues.InfoBack:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.InfoColor);
            case SystemColorValues.InfoText:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.InfoTextColor);
            case SystemColorValues.Menu:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.MenuColor);
            case SystemColorValues.MenuBar:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.MenuBarColor);
            case SystemColorValues.MenuHighlight:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.MenuHighlightColor);
            case SystemColorValues.MenuText:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.MenuTextColor);
            case SystemColorValues.ScrollBar:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.ScrollBarColor);
            // The 3D shadow and light values reuse the control palette, as ControlDarkDarkColor
            // and ControlLightColor.
            case SystemColorValues.ThreeDDarkShadow:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.ControlDarkDarkColor);
            case SystemColorValues.ThreeDLight:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.ControlLightColor);
            case SystemColorValues.Window:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.WindowColor);
            case SystemColorValues.WindowFrame:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.WindowFrameColor);
            case SystemColorValues.WindowText:
                return Cyledex.Documents.ObjectModel.Color.brm(System.Windows.SystemColors.WindowTextColor);
            // A system colour missing from this list throws. An unmapped slot in ResolveThemeColor
            // returns null instead.
            default:
                throw new Exception(string.Format(StringTable.azt(-527942148), typeof(SystemColorValues), systemColor));
        }
    }

    /// <summary>
    /// Darkens a colour by scaling the luminance value that brr produces by modulation/255, keeping
    /// the other two components, and rebuilds the colour with brn. For example, modulation 191
    /// gives a factor of about 0.749, so luminance L becomes 0.749·L. A modulation of 255 leaves
    /// the luminance unchanged, and 0 drives it to zero.
    /// </summary>
    private Cyledex.Documents.ObjectModel.Color ApplyLuminanceModulation(Cyledex.Documents.ObjectModel.Color color, byte modulation)
    {
        float hue,saturation,luminance;
        color.brr(out hue, out saturation, out luminance);
        // The float divisor gives a fractional factor from 0 to 1. Integer division would truncate
        // every modulation below 255 to zero.
        float factor = modulation / 255f;
        luminance = luminance * factor;
        color = Cyledex.Documents.ObjectModel.Color.brn(hue, saturation, luminance);
        return color;
    }

    /// <summary>
    /// Moves each RGB channel toward 255 by (255 - tint)/255 of its remaining distance and keeps
    /// alpha unchanged. A tint of 255 leaves the colour as it is, and a tint of 0 gives white.
    /// </summary>
    private Cyledex.Documents.ObjectModel.Color ApplyTint(Cyledex.Documents.ObjectModel.Color color, byte tint)
    {
        double factor = (255 - tint) / (double)255;
        // Example: tint 153 gives a factor of 102/255 = 0.4, so a red channel of 100 becomes (255
        // - 100) * 0.4 + 100 = 162. The byte cast truncates fractions, and the result never
        // exceeds 255 because the sum is at most (255 - c) + c.
        return Cyledex.Documents.ObjectModel.Color.FromArgb(color.A, (byte)((255 - color.R) * factor + color.R), (byte)((255 - color.G) * factor + color.G), (byte)((255 - color.B) * factor + color.B));
    }
}
