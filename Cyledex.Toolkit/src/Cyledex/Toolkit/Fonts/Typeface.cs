using System;
using System.Runtime.InteropServices;
using System.Globalization;

namespace Cyledex.Toolkit.Fonts
{
    [ComVisible(true)]
    public sealed class Typeface
    {
        private RecordSource _face;
        private FontFamily _fontFamily;
        private FontStyle _style;
        private FontStyleSimulation _styleSimulation;

        internal Typeface(RecordSource face, FontFamily fontFamily, FontStyle style, FontStyleSimulation styleSimulation)
        {
            SetFace(face);
            SetFontFamily(fontFamily);
            SetStyle(style);
            SetStyleSimulation(styleSimulation);
        }

        internal RecordSource GetFace()
        {
            return _face;
        }

        private void SetFace(RecordSource face)
        {
            _face = face;
        }

        /// <summary>
        /// Gets font metrics associated with this typeface.
        /// </summary>
        public TypefaceMetrics Metrics
        {
            get => GetFace().GetMetrics();
        }

        /// <summary>
        /// Gets font file associated with this typeface.
        /// </summary>
        public FontFile FontFile
        {
            get => GetFace().GetFontFile();
        }

        /// <summary>
        /// Gets the font family associated with this typeface.
        /// </summary>
        public FontFamily FontFamily
        {
            get => _fontFamily;
        }

        private void SetFontFamily(FontFamily fontFamily)
        {
            _fontFamily = fontFamily;
        }

        /// <summary>
        /// Gets the face name associated with this typeface.
        /// </summary>
        /// <remarks>
        /// The face name in most cases equals to the FontFamily.Name property.
        /// In some cases however, the typeface can indicate multiple faces, in which
        /// case this property can actually differ from the FontFamily.Name.
        /// </remarks>
        public string Name
        {
            get => GetFace().NameStrings.FontFamilyName;
        }

        /// <summary>
        /// Gets the style associated with this typeface.
        /// </summary>
        public FontStyle Style
        {
            get => _style;
        }

        private void SetStyle(FontStyle style)
        {
            _style = style;
        }

        /// <summary>
        /// Gets the style simulations that are applied on this typeface.        
        /// </summary>
        public FontStyleSimulation StyleSimulation
        {
            get => _styleSimulation;
        }

        private void SetStyleSimulation(FontStyleSimulation styleSimulation)
        {
            _styleSimulation = styleSimulation;
        }

        /// <summary>
        /// Returns true if the typeface has a glyph index for the specified character, false otherwise.
        /// </summary>
        /// <param name="character">Unicode chaaracter.</param>
        /// <returns>True if the typeface has a glyph index for the specified character, false otherwise</returns>
        internal bool HasGlyph(int character)
        {
            // Only the found flag is used; the glyph index itself is discarded.
            GetFace()
                .GetCharCodeToGlyphIndexMaps()
                .TryGetGid(character, out bool hasGlyph);

            return hasGlyph;
        }

        /// <summary>
        /// Returns a string representation of this instance of the <see cref="Typeface" /> class.
        /// </summary>
        /// <returns>A string representation of this <see cref="Typeface" />.</returns>
        public override string ToString()
        {
            // Simulated styles are marked, for example "Family, Style=[Bold (simulated), Italic]".
            // With neither flag set the style reads "Regular".
            string style =  (Style & FontStyle.Bold) == FontStyle.Bold ? "Bold" : null;
            if (style != null && (StyleSimulation & FontStyleSimulation.BoldSimulation) == FontStyleSimulation.BoldSimulation)
            {
                style += " (simulated)";
            }

            string italic = (Style & FontStyle.Italic) == FontStyle.Italic ? "Italic" : null;
            if (italic != null && (StyleSimulation & FontStyleSimulation.ItalicSimulation) == FontStyleSimulation.ItalicSimulation)
            {
                italic += " (simulated)";
            }

            string fullStyle = string.Empty;
            if (style != null)
            {
                fullStyle = style;
            }

            if (italic != null)
            {
                if (style != null)
                {
                    fullStyle += ", ";
                }

                fullStyle += italic;
            }

            if (string.IsNullOrEmpty(fullStyle))
            {
                fullStyle = "Regular";
            }

            return string.Format(CultureInfo.InvariantCulture, "{0}, Style=[{1}]", FontFamily.Name, fullStyle);
        }

        /// <summary>
        /// Prefers the full font name and falls back to the family name when the full name is
        /// empty.
        /// </summary>
        internal string GetFullName()
        {
            string name = GetFace().NameStrings.FullFontName;
            if (string.IsNullOrEmpty(name))
            {
                name = GetFace().NameStrings.FontFamilyName;
                if (string.IsNullOrEmpty(GetFace().NameStrings.FontFamilyName))
                {
                    name = name + @" (" + GetFace().NameStrings.FontFamilyName + @") ";
                }
            }

            return name;
        }

        internal string GetStrippedName()
        {
            string name = GetFullName();
            int pos = name.IndexOf(@" Small caps", StringComparison.OrdinalIgnoreCase);
            if (pos > 0)
            {
                name = name.Substring(0, pos) + name.Substring(pos + 11, name.Length - pos - 11);
            }

            pos = name.IndexOf(@" Smallcaps", StringComparison.OrdinalIgnoreCase);
            if (pos > 0)
            {
                name = name.Substring(0, pos) + name.Substring(pos + 10, name.Length - pos - 10);
            }

            name = name.Trim();

            // The suffix comes from the OS/2 table flags, not from Style, so simulated bold or
            // italic adds nothing.
            name += GetNonClassifiedName();

            return name;
        }

        /// <summary>
        /// Italic takes precedence when choosing the suffix: "-BoldItalic", "-Italic", "-Bold", or
        /// empty for a regular face.
        /// </summary>
        private string GetNonClassifiedName()
        {
            if (GetFace().OS2Table.IsItalic())
            {
                if (GetFace().OS2Table.IsBold())
                {
                    return @"-BoldItalic";
                }
                else
                {
                    return @"-Italic";
                }
            }
            else
            {
                if (GetFace().OS2Table.IsBold())
                {
                    return @"-Bold";
                }
            }
            
            return string.Empty;
        }
    }
}
