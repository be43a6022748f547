using System;
using Cyledex.Documents.ObjectModel;
using PdfSharp.Drawing;

/// <summary>
/// Text measuring for layout, with PDFsharp's fonts: the font of a character format, text widths
/// and the vertical metrics in points.
/// </summary>
internal static class FontMetrics
{
    private static readonly object SyncRoot = new object();
    private static XGraphics measureContext;

    /// <summary>Measures and draws with the manager's fonts from now on.</summary>
    internal static void UseFonts(Cyledex.Drawing.FontManager manager)
    {
        Cyledex.Drawing.FontManager.Use(manager);
    }

    public static XFont ToXFont(CharacterFormat format)
    {
        XFontStyleEx style = XFontStyleEx.Regular;
        if (format.Bold)
            style |= XFontStyleEx.Bold;
        if (format.Italic)
            style |= XFontStyleEx.Italic;
        if (format.UnderlineType != UnderlineType.None)
            style |= XFontStyleEx.Underline;
        if (format.Strikethrough || format.DoubleStrikethrough)
            style |= XFontStyleEx.Strikeout;
        return new XFont(format.FontName, format.FontSize, style);
    }

    public static double MeasureText(string text, XFont font)
    {
        lock (SyncRoot)
        {
            if (measureContext == null)
                measureContext = XGraphics.CreateMeasureContext(new XSize(2000, 2000), XGraphicsUnit.Point, XPageDirection.Downwards);
            return measureContext.MeasureString(text, font, XStringFormats.Default).Width;
        }
    }

    public static double GetAscent(XFont font)
    {
        return font.Metrics.Ascent * font.Size / font.Metrics.UnitsPerEm;
    }

    public static double GetDescent(XFont font)
    {
        return Math.Abs(font.Metrics.Descent) * font.Size / font.Metrics.UnitsPerEm;
    }

    /// <summary>The font's line spacing beyond ascent and descent.</summary>
    public static double GetLineGap(XFont font)
    {
        double gap = font.Metrics.LineSpacing * font.Size / font.Metrics.UnitsPerEm - GetAscent(font) - GetDescent(font);
        return gap > 0 ? gap : 0;
    }

    /// <summary>Sub- and superscript text is set at two thirds of the size.</summary>
    public static double GetSubSuperscriptScaleFactor(XFont font)
    {
        return 2.0 / 3.0;
    }
}
