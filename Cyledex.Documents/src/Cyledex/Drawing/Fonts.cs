using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PdfSharp.Drawing;
using PdfSharp.Fonts;

namespace Cyledex.Drawing
{
    [Flags]
    internal enum FontStyle
    {
        Regular = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        Strikeout = 8,
    }

    [Flags]
    internal enum FontStyleSimulation
    {
        None = 0,
        BoldSimulation = 1,
        ItalicSimulation = 2,
    }

    /// <summary>
    /// A font as the page builders draw it: a PDFsharp font plus the character format's spacing,
    /// horizontal scaling and kerning.
    /// </summary>
    internal sealed class Font
    {
        private readonly XFont font;

        public Font(string familyName, double size)
            : this(new XFont(familyName, size))
        {
        }

        public Font(XFont font)
        {
            this.font = font;
            Scaling = 1;
            XFontStyleEx style = font.Style;
            Style = ((style & XFontStyleEx.Bold) != 0 ? FontStyle.Bold : 0) | ((style & XFontStyleEx.Italic) != 0 ? FontStyle.Italic : 0)
                | ((style & XFontStyleEx.Underline) != 0 ? FontStyle.Underline : 0) | ((style & XFontStyleEx.Strikeout) != 0 ? FontStyle.Strikeout : 0);
        }

        /// <summary>The font of laid-out text, with its character format's spacing, scaling and kerning.</summary>
        public Font(XFont font, Cyledex.Documents.ObjectModel.CharacterFormat format)
            : this(font)
        {
            Kerning = format.Kerning;
            Scaling = format.Scaling / 100.0;
            Spacing = format.Spacing.Points;
        }

        public static implicit operator Font(XFont font)
        {
            return font == null ? null : new Font(font);
        }

        public XFont GetXFont() { return font; }
        public double Size { get { return font.Size; } }
        public FontStyle Style { get; private set; }
        public bool IsBold { get { return (Style & FontStyle.Bold) != 0; } }
        public bool IsItalic { get { return (Style & FontStyle.Italic) != 0; } }
        public bool IsUnderline { get { return (Style & FontStyle.Underline) != 0; } }
        public bool IsStrikeout { get { return (Style & FontStyle.Strikeout) != 0; } }
        public bool Kerning { get; set; }

        /// <summary>Horizontal scaling, 1 for none.</summary>
        public double Scaling { get; set; }

        /// <summary>Extra space after each character, in points.</summary>
        public double Spacing { get; set; }

        public XFontFamily FontFamily { get { return font.FontFamily; } }
        public Typeface Typeface { get { return new Typeface(font); } }

        /// <summary>Ascent plus descent, in font design units.</summary>
        public int CellSpace { get { return font.Metrics.Ascent + font.Metrics.Descent; } }

        public double Height { get { return GetHeight(); } }

        public double GetAscent() { return FontMetrics.GetAscent(font); }
        public double GetDescent() { return FontMetrics.GetDescent(font); }

        /// <summary>Ascent plus descent, in points.</summary>
        public double GetHeight() { return GetAscent() + GetDescent(); }

        /// <summary>From the top of the text cell down to the baseline.</summary>
        public double GetTopIndentation() { return GetAscent(); }

        /// <summary>The advance of the text with this font's scaling and character spacing.</summary>
        public double MeasureStringWidth(string text)
        {
            return FontMetrics.MeasureText(text, font) * Scaling + Spacing * text.Length;
        }

        /// <summary>The kerning between two code points: the pair measured less the two alone.</summary>
        public double GetKerningDistance(int first, int second)
        {
            string a = char.ConvertFromUtf32(first);
            string b = char.ConvertFromUtf32(second);
            return FontMetrics.MeasureText(a + b, font) - FontMetrics.MeasureText(a, font) - FontMetrics.MeasureText(b, font);
        }
    }

    /// <summary>
    /// The face a font resolves to: its metrics, style simulation and glyph outlines.
    /// </summary>
    internal sealed class Typeface
    {
        private readonly XFont font;

        public Typeface(XFont font)
        {
            this.font = font;
        }

        public XFontMetrics Metrics { get { return font.Metrics; } }

        public FontStyleSimulation StyleSimulation
        {
            get { return FontManager.GetSimulation(font); }
        }

        public GlyphIndex GetGlyphIndex(int codePoint)
        {
            return new GlyphIndex(this, codePoint);
        }

        /// <summary>
        /// The glyph's outline, in design units with y down from the top of the em box; ascent is
        /// the baseline's distance from that top.
        /// </summary>
        internal System.Drawing.Drawing2D.GraphicsPath GetOutline(int codePoint, out double ascent)
        {
            byte[] data = FontManager.GetFaceData(font);
            int unitsPerEm = font.Metrics.UnitsPerEm;
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            using (System.Drawing.Text.PrivateFontCollection collection = new System.Drawing.Text.PrivateFontCollection())
            {
                System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(data, System.Runtime.InteropServices.GCHandleType.Pinned);
                try
                {
                    collection.AddMemoryFont(handle.AddrOfPinnedObject(), data.Length);
                    System.Drawing.FontFamily family = collection.Families[0];
                    System.Drawing.FontStyle style = family.IsStyleAvailable(System.Drawing.FontStyle.Regular) ? System.Drawing.FontStyle.Regular
                        : family.IsStyleAvailable(System.Drawing.FontStyle.Bold) ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Italic;
                    path.AddString(char.ConvertFromUtf32(codePoint), family, (int)style, unitsPerEm, new System.Drawing.PointF(0, 0), System.Drawing.StringFormat.GenericTypographic);
                    ascent = family.GetCellAscent(style) * unitsPerEm / (double)family.GetEmHeight(style);
                }
                finally
                {
                    handle.Free();
                }
            }
            return path;
        }
    }

    /// <summary>A character's glyph in a typeface.</summary>
    internal struct GlyphIndex
    {
        public GlyphIndex(Typeface typeface, int codePoint)
        {
            Typeface = typeface;
            CodePoint = codePoint;
        }

        public Typeface Typeface { get; private set; }
        public int CodePoint { get; private set; }
    }

    /// <summary>A face read from a font file: its family name, style and the file's bytes.</summary>
    internal sealed class FontFace
    {
        public FontFace(string familyName, FontStyle style, byte[] data, string path)
        {
            FamilyName = familyName;
            Style = style;
            Data = data;
            Path = path;
        }

        public string FamilyName { get; set; }
        public FontStyle Style { get; private set; }
        public string Path { get; private set; }

        public byte[] Data
        {
            get { return data ?? (data = File.ReadAllBytes(Path)); }
            private set { data = value; }
        }

        private byte[] data;
    }

    /// <summary>
    /// Reads the faces of a TrueType/OpenType file from its naming table (family name and style).
    /// </summary>
    internal static class FontFile
    {
        /// <summary>Adds the file's face to the list; returns how many were added.</summary>
        internal static int AddFonts(List<FontFace> faces, byte[] data, MemoryFontSource source)
        {
            FontFace face = ReadFace(data, null);
            if (face == null)
                return 0;
            faces.Add(face);
            return 1;
        }

        internal static FontFace ReadFace(byte[] data, string path)
        {
            if (data.Length < 12)
                return null;
            int tables = ReadUInt16(data, 4);
            string family = null;
            string subfamily = null;
            for (int i = 0; i < tables; i++)
            {
                int entry = 12 + i * 16;
                if (entry + 16 > data.Length)
                    return null;
                if (Encoding.ASCII.GetString(data, entry, 4) != "name")
                    continue;
                int offset = (int)ReadUInt32(data, entry + 8);
                int count = ReadUInt16(data, offset + 2);
                int strings = offset + ReadUInt16(data, offset + 4);
                for (int r = 0; r < count; r++)
                {
                    int record = offset + 6 + r * 12;
                    int platform = ReadUInt16(data, record);
                    int nameId = ReadUInt16(data, record + 6);
                    int length = ReadUInt16(data, record + 8);
                    int start = strings + ReadUInt16(data, record + 10);
                    if (nameId != 1 && nameId != 2)
                        continue;
                    string value = platform == 3 || platform == 0 ? Encoding.BigEndianUnicode.GetString(data, start, length) : Encoding.ASCII.GetString(data, start, length);
                    if (nameId == 1 && (family == null || platform == 3))
                        family = value;
                    if (nameId == 2 && (subfamily == null || platform == 3))
                        subfamily = value;
                }
            }
            if (family == null)
                return null;
            FontStyle style = FontStyle.Regular;
            if (subfamily != null && subfamily.IndexOf("Bold", StringComparison.OrdinalIgnoreCase) >= 0)
                style |= FontStyle.Bold;
            if (subfamily != null && (subfamily.IndexOf("Italic", StringComparison.OrdinalIgnoreCase) >= 0 || subfamily.IndexOf("Oblique", StringComparison.OrdinalIgnoreCase) >= 0))
                style |= FontStyle.Italic;
            return new FontFace(family, style, path == null ? data : null, path);
        }

        private static int ReadUInt16(byte[] data, int offset)
        {
            return (data[offset] << 8) | data[offset + 1];
        }

        private static uint ReadUInt32(byte[] data, int offset)
        {
            return ((uint)data[offset] << 24) | ((uint)data[offset + 1] << 16) | ((uint)data[offset + 2] << 8) | data[offset + 3];
        }
    }

    /// <summary>
    /// Font data held in memory (a font embedded in a document).
    /// </summary>
    internal class MemoryFontSource
    {
        public MemoryFontSource(byte[] bytes)
        {
            Bytes = bytes;
        }

        public byte[] Bytes { get; private set; }

        /// <summary>Adds the source's faces to the list.</summary>
        internal virtual void ApplyFontNames(List<FontFace> fonts)
        {
            FontFile.AddFonts(fonts, Bytes, this);
        }
    }

    internal sealed class FontSubstitutionEventArgs : EventArgs
    {
        public FontSubstitutionEventArgs(string fontName)
        {
            FontName = fontName;
        }

        public string FontName { get; private set; }

        /// <summary>The PANOSE classification of the missing font, when the document gives one.</summary>
        public byte[] PanoseBuffer { get; set; }
    }

    /// <summary>
    /// The fonts text is measured and drawn with: the machine's fonts, and on top of them the fonts a
    /// document embeds. It serves PDFsharp's font resolving; a family that is not found is replaced
    /// by a default family, after the substitution is announced.
    /// </summary>
    internal sealed class FontManager
    {
        private static readonly object SyncRoot = new object();
        private static FontManager systemFonts;
        private static FontManager current;
        private static readonly string[] DefaultFamilies = { "Arial", "Liberation Sans", "DejaVu Sans" };

        private readonly FontManager parent;
        private readonly List<FontFace> faces = new List<FontFace>();

        public event EventHandler<FontSubstitutionEventArgs> OnLoadingCustomFont;

        public FontManager(FontManager parent, FontSource[] fonts)
        {
            this.parent = parent;
            foreach (FontSource font in fonts)
                font.ApplyFontNames(faces);
        }

        private FontManager(IEnumerable<FontFace> faces)
        {
            this.faces.AddRange(faces);
        }

        /// <summary>The manager of the machine's installed fonts.</summary>
        public static FontManager GetEmbedableFontManager()
        {
            lock (SyncRoot)
            {
                if (systemFonts == null)
                    systemFonts = new FontManager(ScanSystemFonts());
                return systemFonts;
            }
        }

        /// <summary>Makes the manager the one fonts are resolved from.</summary>
        internal static void Use(FontManager manager)
        {
            lock (SyncRoot)
            {
                current = manager;
                if (GlobalFontSettings.FontResolver == null)
                    GlobalFontSettings.FontResolver = new Resolver();
            }
        }

        internal static byte[] GetFaceData(XFont font)
        {
            FontFace face = (current ?? GetEmbedableFontManager()).Find(font.FontFamily.Name, font.Style);
            return face.Data;
        }

        internal static FontStyleSimulation GetSimulation(XFont font)
        {
            FontFace face = (current ?? GetEmbedableFontManager()).Find(font.FontFamily.Name, font.Style);
            FontStyleSimulation simulation = FontStyleSimulation.None;
            if ((font.Style & XFontStyleEx.Bold) != 0 && (face.Style & FontStyle.Bold) == 0)
                simulation |= FontStyleSimulation.BoldSimulation;
            if ((font.Style & XFontStyleEx.Italic) != 0 && (face.Style & FontStyle.Italic) == 0)
                simulation |= FontStyleSimulation.ItalicSimulation;
            return simulation;
        }

        private FontFace Find(string family, XFontStyleEx style)
        {
            bool bold = (style & XFontStyleEx.Bold) != 0;
            bool italic = (style & XFontStyleEx.Italic) != 0;
            FontFace face = FindFace(family, bold, italic);
            if (face != null)
                return face;
            EventHandler<FontSubstitutionEventArgs> handler = OnLoadingCustomFont;
            if (handler != null)
                handler(this, new FontSubstitutionEventArgs(family));
            foreach (string defaultFamily in DefaultFamilies)
            {
                face = FindFace(defaultFamily, bold, italic);
                if (face != null)
                    return face;
            }
            face = AllFaces().FirstOrDefault();
            if (face == null)
                throw new InvalidOperationException("No font is available to draw text with family '" + family + "'.");
            return face;
        }

        /// <summary>The face of the family with the style, else its regular face.</summary>
        private FontFace FindFace(string family, bool bold, bool italic)
        {
            FontStyle wanted = (bold ? FontStyle.Bold : 0) | (italic ? FontStyle.Italic : 0);
            List<FontFace> familyFaces = AllFaces().Where(f => string.Equals(f.FamilyName, family, StringComparison.OrdinalIgnoreCase)).ToList();
            return familyFaces.FirstOrDefault(f => f.Style == wanted) ?? familyFaces.FirstOrDefault(f => f.Style == FontStyle.Regular) ?? familyFaces.FirstOrDefault();
        }

        private IEnumerable<FontFace> AllFaces()
        {
            IEnumerable<FontFace> all = faces;
            return parent != null ? all.Concat(parent.AllFaces()) : all;
        }

        private static IEnumerable<FontFace> ScanSystemFonts()
        {
            List<string> folders = new List<string> { Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "/usr/share/fonts", "/usr/local/share/fonts",
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fonts") };
            List<FontFace> found = new List<FontFace>();
            foreach (string folder in folders.Where(f => !string.IsNullOrEmpty(f) && Directory.Exists(f)))
            {
                foreach (string file in Directory.GetFiles(folder, "*.*", SearchOption.AllDirectories))
                {
                    string extension = Path.GetExtension(file).ToLowerInvariant();
                    if (extension != ".ttf" && extension != ".otf")
                        continue;
                    FontFace face = FontFile.ReadFace(ReadHeader(file), file);
                    if (face != null)
                        found.Add(face);
                }
            }
            return found;
        }

        /// <summary>The start of a font file, enough for its table directory and naming table.</summary>
        private static byte[] ReadHeader(string file)
        {
            try
            {
                return File.ReadAllBytes(file);
            }
            catch (IOException)
            {
                return new byte[0];
            }
            catch (UnauthorizedAccessException)
            {
                return new byte[0];
            }
        }

        /// <summary>PDFsharp's font resolving, served from the current manager.</summary>
        private sealed class Resolver : IFontResolver
        {
            private readonly Dictionary<string, FontFace> resolved = new Dictionary<string, FontFace>();

            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
            {
                FontManager manager = current ?? GetEmbedableFontManager();
                FontFace face = manager.Find(familyName, (isBold ? XFontStyleEx.Bold : 0) | (isItalic ? XFontStyleEx.Italic : 0));
                string key = face.FamilyName + "#" + face.Style + "#" + (face.Path ?? face.GetHashCode().ToString());
                lock (resolved)
                    resolved[key] = face;
                return new FontResolverInfo(key, isBold && (face.Style & FontStyle.Bold) == 0, isItalic && (face.Style & FontStyle.Italic) == 0);
            }

            public byte[] GetFont(string faceName)
            {
                lock (resolved)
                    return resolved[faceName].Data;
            }
        }
    }

    namespace Fonts
    {
        internal static class UnicodeChar
        {
            /// <summary>The text's code points, a surrogate pair giving one.</summary>
            public static int[] ConvertStringToUtf32CodePoints(string text)
            {
                List<int> codePoints = new List<int>(text.Length);
                for (int i = 0; i < text.Length; i++)
                {
                    bool surrogatePair;
                    codePoints.Add(Get(text, i, out surrogatePair));
                    if (surrogatePair)
                        i++;
                }
                return codePoints.ToArray();
            }

            /// <summary>The code point at the index; surrogatePair tells that it took two chars.</summary>
            public static int Get(string text, int index, out bool surrogatePair)
            {
                surrogatePair = char.IsHighSurrogate(text[index]) && index + 1 < text.Length && char.IsLowSurrogate(text[index + 1]);
                return surrogatePair ? char.ConvertToUtf32(text[index], text[index + 1]) : text[index];
            }
        }
    }
}

/// <summary>
/// Receives a glyph's outline: one figure after the other between BeginGlyph and EndGlyph.
/// </summary>
internal abstract class GlyphOutlineSink
{
    protected abstract void BeginGlyph();
    protected abstract void EndGlyph();
    protected abstract void MoveTo(double x, double y);
    protected abstract void LineTo(double x, double y);
    protected abstract void QuadraticCurveTo(double x1, double y1, double x, double y);
    protected abstract void CubicCurveTo(double x1, double y1, double x2, double y2, double x, double y);
    protected abstract void CloseGlyphFigure();

    /// <summary>Writes the glyph's outline, in design units with y up from the baseline, into this sink.</summary>
    protected void RenderGlyph(Cyledex.Drawing.GlyphIndex glyph)
    {
        double ascent;
        using (System.Drawing.Drawing2D.GraphicsPath path = glyph.Typeface.GetOutline(glyph.CodePoint, out ascent))
        {
            if (path.PointCount == 0)
                return;
            System.Drawing.PointF[] points = path.PathPoints;
            byte[] types = path.PathTypes;
            BeginGlyph();
            for (int i = 0; i < points.Length; i++)
            {
                int type = types[i] & 0x07;
                if (type == 0)
                    MoveTo(points[i].X, ascent - points[i].Y);
                else if (type == 1)
                    LineTo(points[i].X, ascent - points[i].Y);
                else
                {
                    CubicCurveTo(points[i].X, ascent - points[i].Y, points[i + 1].X, ascent - points[i + 1].Y, points[i + 2].X, ascent - points[i + 2].Y);
                    i += 2;
                }
                if ((types[i] & 0x80) != 0)
                    CloseGlyphFigure();
            }
            EndGlyph();
        }
    }
}

