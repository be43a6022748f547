using System;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Fonts
{
    /// <summary>
    /// A typeface of a family at a size in points, with character spacing (points), horizontal
    /// scaling and kerning as a run of text uses them.
    /// </summary>
    [ComVisible(true)]
    public sealed class Font
    {
        public Font(string familyName, double size)
            : this(new FontFamily(familyName), size, FontStyle.Regular, 0, 1, false)
        {
        }

        public Font(FontFamily fontFamily, double size, FontStyle style, double spacing, double scaling, bool kerning)
        {
            FontFamily = fontFamily;
            Size = size;
            Style = style;
            Spacing = spacing;
            Scaling = scaling;
            Kerning = kerning;
        }

        public FontFamily FontFamily { get; }

        public double Size { get; }

        public FontStyle Style { get; }

        public double Spacing { get; }

        public double Scaling { get; }

        public bool Kerning { get; }

        public Typeface Typeface => FontFamily.GetTypeface(Style);

        public bool IsBold => (Style & FontStyle.Bold) != 0;

        public bool IsItalic => (Style & FontStyle.Italic) != 0;

        public bool IsUnderline => (Style & FontStyle.Underline) != 0;

        public bool IsStrikeout => (Style & FontStyle.Strikeout) != 0;

        /// <summary>
        /// The height of a line cell (ascent plus descent) in design units.
        /// </summary>
        public double CellSpace => Typeface.Metrics.Ascent + Typeface.Metrics.Descent;

        /// <summary>
        /// The line cell height in points.
        /// </summary>
        public double GetHeight()
        {
            return Size * CellSpace / Typeface.Metrics.UnitsPerEm;
        }

        /// <summary>
        /// The ascent in points: how far the top of the cell lies above the baseline.
        /// </summary>
        public double GetVerticalOffset()
        {
            return Size * Typeface.Metrics.Ascent / Typeface.Metrics.UnitsPerEm;
        }

        /// <summary>
        /// The advance of the text in points, spacing added after each character and scaling
        /// applied.
        /// </summary>
        public double MeasureStringWidth(string text)
        {
            RecordSource face = Typeface.GetFace();
            double width = 0;
            foreach (int codePoint in UnicodeChar.ConvertStringToUtf32CodePoints(text))
            {
                int glyph = face.GetCharCodeToGlyphIndexMaps().TryGetGid(codePoint, out bool found);
                width += face.GetAdvanceWidth(glyph) * Size / face.GetMetrics().UnitsPerEm + Spacing;
            }

            return width * Scaling;
        }

        /// <summary>
        /// The kerning between two characters in points, unscaled.
        /// </summary>
        public double GetKerningDistance(int leftCodePoint, int rightCodePoint)
        {
            RecordSource face = Typeface.GetFace();
            RecordTableParser map = face.GetCharCodeToGlyphIndexMaps();
            int kerning = face.GetKerning(map.TryGetGid(leftCodePoint, out bool leftFound), map.TryGetGid(rightCodePoint, out bool rightFound));
            return kerning * Size / face.GetMetrics().UnitsPerEm;
        }
    }
}
