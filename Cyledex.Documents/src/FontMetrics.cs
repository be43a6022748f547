/*
 * Derives line, underline and per-character width metrics from a parsed OpenTypeFont once, at
 * construction, and keeps them in fields exposed through getters and setters. The constructor
 * stores the font and then runs InitializeMetrics, which reads the font's tables, picks one of
 * three vertical-metric formulas, and fills a 256-entry width table by mapping each byte to a
 * character and then a glyph. Afterwards, MapCharToGlyph and the glyph-width methods still query
 * the same font on demand, so the source must stay usable for the object's lifetime.
 */
using System;
using System.Text;

/// <summary>
/// helper class for measuring text
/// </summary>
internal sealed class FontMetrics
{
    OpenTypeFont m_source;
    /// <summary>
    /// Advance widths, scaled to 1000 units per em, of the glyphs for byte codes 0 through 255;
    /// filled only by InitializeMetrics.
    /// </summary>
    int[] m_widthTable;
    string m_fontName;
    string m_fontFile;
    double m_pointSize;
    int m_ascent;
    int m_descent;
    int m_lineGap;
    int m_capHeight;
    int m_xHeight;
    int m_boundsLeft;
    int m_boundsTop;
    int m_boundsBottom;
    int m_unitsPerEm;
    int m_underlinePosition;
    int m_underlineThickness;
    int m_leftBearing;
    int m_rightBearing;
    int m_spacing;
    int m_flags;
    int m_totalWidth;

    /// <summary>
    /// The source must not be null, since its name is read at once; it is stored before
    /// InitializeMetrics because every step there reads it through GetSource.
    /// </summary>
    public FontMetrics(OpenTypeFont source)
    {
        m_source = source;
        SetFontName(source.GetPostScriptName());
        InitializeMetrics();
    }

    void InitializeMetrics()
    {
        SetPointSize(GetSource().KernTable.PointSize);
        SetAscent(GetSource().PostTable.Ascent);
        SetDescent(GetSource().PostTable.Descent);
        SetLineGap(GetSource().PostTable.LineGap);
        SetCapHeight(GetSource().PostTable.CapHeight);
        SetXHeight(GetSource().KernTable.XHeight);
        SetBoundsLeft(GetSource().KernTable.BoundsLeft);
        SetBoundsTop(GetSource().HheaTable.BoundsTop);
        SetBoundsBottom(GetSource().HheaTable.BoundsBottom);
        SetFlags(0);
        SetUnitsPerEm(GetSource().PostTable.UnitsPerEm);

        // Typo values count as absent only when ascender, descender and line gap are all zero.
        bool noTypoMetrics = GetSource().HheaTable.TypoAscender == 0 && GetSource().HheaTable.TypoDescender == 0 && GetSource().HheaTable.TypoLineGap == 0;
        bool useTypoMetrics = (GetSource().HheaTable.Selection & 128) != 0;

        // With typo values present and bit 128 of Selection set, ascender plus line gap becomes
        // the left bearing and the negated descender the right bearing; e.g. ascender 800,
        // descender -200, gap 90 give 890, 200 and total 1090.
        if (!noTypoMetrics & useTypoMetrics)
        {
            int typoAscender = GetSource().HheaTable.TypoAscender;
            int typoDescender = GetSource().HheaTable.TypoDescender;
            int typoLineGap = GetSource().HheaTable.TypoLineGap;

            SetLeftBearing(typoAscender + typoLineGap);
            SetRightBearing(-typoDescender);
            SetTotalWidth(typoAscender + typoLineGap - typoDescender);
        }
        else
        {
            // The descender is made positive and a negative line gap counts as zero, so the sums
            // below only add height.
            int ascender = GetSource().CvtTable.Ascender;
            int descender = Math.Abs(GetSource().CvtTable.Descender);
            int lineGap = Math.Max((short)0, GetSource().CvtTable.LineGap);

            // Typo values that exist but are not selected switch the bearings to WinAscent and
            // WinDescent, with the total the larger of the two sums; e.g. 800, 200 and gap 100
            // against 900 and 250 give 1150.
            if (!noTypoMetrics)
            {
                int winAscent = GetSource().HheaTable.WinAscent;
                int winDescent = Math.Abs((int)GetSource().HheaTable.WinDescent);

                SetLeftBearing(winAscent);
                SetRightBearing(winDescent);
                SetTotalWidth(Math.Max(lineGap + ascender + descender, winAscent + winDescent));
            }
            else
            {
                SetLeftBearing(ascender);
                SetRightBearing(descender);
                SetTotalWidth(ascender + descender + lineGap);
            }
        }

        // Spacing is what the total exceeds the bearings by: zero in the typo branch, the line gap
        // in the last branch, and e.g. 1200 against 900 plus 250 gives 50 in the win branch.
        int bearings = GetLeftBearing() + GetRightBearing();
        SetSpacing(GetTotalWidth() - bearings);

        // Table values are used only for Version 2 or later and when nonzero; otherwise position
        // falls back to the left bearing and thickness to 0.66 of it, truncated, so 890 gives 587.
        if (GetSource().HheaTable.Version >= 2 && GetSource().HheaTable.UnderlinePosition != 0)
            SetUnderlinePosition(GetSource().HheaTable.UnderlinePosition);
        else
            SetUnderlinePosition(GetLeftBearing());

        if (GetSource().HheaTable.Version >= 2 && GetSource().HheaTable.UnderlineThickness != 0)
            SetUnderlineThickness(GetSource().HheaTable.UnderlineThickness);
        else
            SetUnderlineThickness((int)(0.66 * GetLeftBearing()));

        Encoding encoding = Encoding.Default;
        byte[] bytes = new byte[256];
        bool isSymbol = GetSource().GlyphTable.IsSymbol;
        m_widthTable = new int[256];

        // Each byte is decoded alone with Encoding.Default, and when that yields a different
        // character the decoded one is looked up instead of the raw byte value.
        for (int i = 0; i < 256; i++)
        {
            bytes[i] = (byte)i;
            char c = (char)i;
            string s = encoding.GetString(bytes, i, 1);

            if (s.Length != 0 && s[0] != c)
                c = s[0];

            // For symbol fonts the high byte of FirstCharIndex is ORed in, so with 0xF020 the byte
            // 0x41 is looked up as 0xF041.
            if (isSymbol)
                c = (char)(c | (GetSource().HheaTable.FirstCharIndex & 0xFF00));

            int glyphIndex = MapCharToGlyph(c);
            GetWidthTable()[i] = GetGlyphWidth(glyphIndex);
        }
    }

    internal OpenTypeFont GetSource()
    {
        return m_source;
    }

    internal int[] GetWidthTable()
    {
        return m_widthTable;
    }

    public bool IsBold()
    {
        return GetSource().HheaTable.IsBold();
    }

    public bool IsItalic()
    {
        return GetSource().HheaTable.IsItalic();
    }

    public string GetFontName()
    {
        return m_fontName;
    }

    public void SetFontName(string value)
    {
        m_fontName = value;
    }

    public string GetFontFile()
    {
        return m_fontFile;
    }

    public double GetPointSize()
    {
        return m_pointSize;
    }

    public void SetPointSize(double value)
    {
        m_pointSize = value;
    }

    public int GetAscent()
    {
        return m_ascent;
    }

    public void SetAscent(int value)
    {
        m_ascent = value;
    }

    public int GetDescent()
    {
        return m_descent;
    }

    public void SetDescent(int value)
    {
        m_descent = value;
    }

    public int GetLineGap()
    {
        return m_lineGap;
    }

    public void SetLineGap(int value)
    {
        m_lineGap = value;
    }

    public int GetCapHeight()
    {
        return m_capHeight;
    }

    public void SetCapHeight(int value)
    {
        m_capHeight = value;
    }

    public int GetXHeight()
    {
        return m_xHeight;
    }

    public void SetXHeight(int value)
    {
        m_xHeight = value;
    }

    public int GetBoundsLeft()
    {
        return m_boundsLeft;
    }

    public void SetBoundsLeft(int value)
    {
        m_boundsLeft = value;
    }

    public int GetBoundsTop()
    {
        return m_boundsTop;
    }

    public void SetBoundsTop(int value)
    {
        m_boundsTop = value;
    }

    public int GetBoundsBottom()
    {
        return m_boundsBottom;
    }

    public void SetBoundsBottom(int value)
    {
        m_boundsBottom = value;
    }

    public int GetUnitsPerEm()
    {
        return m_unitsPerEm;
    }

    public void SetUnitsPerEm(int value)
    {
        m_unitsPerEm = value;
    }

    public int GetUnderlinePosition()
    {
        return m_underlinePosition;
    }

    public void SetUnderlinePosition(int value)
    {
        m_underlinePosition = value;
    }

    public int GetUnderlineThickness()
    {
        return m_underlineThickness;
    }

    public void SetUnderlineThickness(int value)
    {
        m_underlineThickness = value;
    }

    public int GetLeftBearing()
    {
        return m_leftBearing;
    }

    public void SetLeftBearing(int value)
    {
        m_leftBearing = value;
    }

    public int GetRightBearing()
    {
        return m_rightBearing;
    }

    public void SetRightBearing(int value)
    {
        m_rightBearing = value;
    }

    public int GetSpacing()
    {
        return m_spacing;
    }

    public void SetSpacing(int value)
    {
        m_spacing = value;
    }

    public int GetFlags()
    {
        return m_flags;
    }

    public void SetFlags(int value)
    {
        m_flags = value;
    }

    public int GetTotalWidth()
    {
        return m_totalWidth;
    }

    public void SetTotalWidth(int value)
    {
        m_totalWidth = value;
    }

    public byte[] GetFontData()
    {
        return GetSource().HheaTable.FontData;
    }

    /// <summary>
    /// Rounds value times 1000 over UnitsPerEm, so 1024 with 2048 units per em gives 500.
    /// </summary>
    internal int ToFontUnits(double value)
    {
        return (int)Math.Round(value * 1000d / GetSource().PostTable.UnitsPerEm);
    }

    public int MapCharToGlyph(int c)
    {
        bool found;
        return this.MapCharToGlyph(c, out found);
    }

    /// <summary>
    /// Codes up to 65535 try CharMap first; larger codes, or a -1 from it, fall to ExtendedCharMap
    /// when one exists. A miss returns glyph 0 with found set to false.
    /// </summary>
    public int MapCharToGlyph(int c, out bool found)
    {
        try
        {
            int glyphIndex = -1;

            if (c <= 65535)
                glyphIndex = GetSource().GlyphTable.CharMap.GetGlyphIndex((char)c);

            if (glyphIndex == -1 && GetSource().GlyphTable.ExtendedCharMap != null)
                glyphIndex = GetSource().GlyphTable.ExtendedCharMap.GetGlyphIndex(c);

            if (glyphIndex == -1)
            {
                found = false;
                return 0;
            }

            found = true;

            return glyphIndex;
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Indices at or past MetricsCount are clamped to the last metric, then the advance is rescaled
    /// to 1000 units per em with integer division, so 1229 at 2048 becomes 600.
    /// </summary>
    public int GetGlyphWidth(int glyphIndex)
    {
        try
        {
            int count = GetSource().CvtTable.MetricsCount;
            int unitsPerEm = GetSource().PostTable.UnitsPerEm;

            if (glyphIndex >= count)
                glyphIndex = count - 1;

            int w = GetSource().FpgmTable.Metrics[glyphIndex].AdvanceWidth;

            if (unitsPerEm == 1000)
                return w;

            return w * 1000 / unitsPerEm;
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Unmapped characters measure as glyph 0, because MapCharToGlyph returns 0 on a miss.
    /// </summary>
    public int GetCharWidth(char c)
    {
        int glyphIndex = this.MapCharToGlyph(c);
        return this.GetGlyphWidth(glyphIndex);
    }

    /// <summary>
    /// Same clamping, but scaled to the given size without rounding: 1229 at 2048 units per em and
    /// size 12 gives about 7.2.
    /// </summary>
    public double GetScaledGlyphWidth(int index, double fontSize)
    {
        try
        {
            int count = GetSource().CvtTable.MetricsCount;
            int unitsPerEm = GetSource().PostTable.UnitsPerEm;

            if (index >= count)
                index = count - 1;

            return GetSource().FpgmTable.Metrics[index].AdvanceWidth * fontSize / unitsPerEm;
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Returns the clamped advance in the font's own units.
    /// </summary>
    public int GetRawGlyphWidth(int index)
    {
        try
        {
            int count = GetSource().CvtTable.MetricsCount;

            if (index >= count)
                index = count - 1;

            return GetSource().FpgmTable.Metrics[index].AdvanceWidth;
        }
        catch (Exception)
        {
            throw;
        }
    }
}
