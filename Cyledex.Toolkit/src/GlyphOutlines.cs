using System;
using System.Collections.Generic;
using System.Drawing.Text;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Cyledex.Toolkit.Fonts;

/// <summary>
/// Walks the outline of a TrueType glyph in font units (y up) and reports it as moves, lines and
/// quadratic curves, one closed path per contour, between BeginGlyph and FillGlyph.
/// </summary>
internal abstract class GlyphOutlineSink
{
    protected abstract void BeginGlyph();

    protected abstract void FillGlyph();

    protected abstract void MoveTo(double x, double y);

    protected abstract void LineTo(double x, double y);

    protected abstract void QuadraticTo(double x1, double y1, double x2, double y2);

    protected abstract void CubicTo(double x1, double y1, double x2, double y2, double x3, double y3);

    protected abstract void ClosePath();

    protected void ProcessGlyph(GlyphOutline glyph)
    {
        BeginGlyph();
        foreach (GlyphPoint[] contour in glyph.Contours)
        {
            if (contour.Length == 0)
                continue;
            // A contour may start off the curve; it then starts midway to the next point, or at
            // the next point when that one is on the curve.
            int first = Array.FindIndex(contour, p => p.OnCurve);
            GlyphPoint start = first >= 0 ? contour[first] : Mid(contour[0], contour[1 % contour.Length]);
            int offset = first >= 0 ? first : 0;
            MoveTo(start.X, start.Y);
            GlyphPoint? control = null;
            for (int i = 1; i <= contour.Length; i++)
            {
                GlyphPoint point = contour[(offset + i) % contour.Length];
                if (!point.OnCurve)
                {
                    if (control.HasValue)
                    {
                        GlyphPoint middle = Mid(control.Value, point);
                        QuadraticTo(control.Value.X, control.Value.Y, middle.X, middle.Y);
                    }
                    control = point;
                    continue;
                }
                if (control.HasValue)
                    QuadraticTo(control.Value.X, control.Value.Y, point.X, point.Y);
                else
                    LineTo(point.X, point.Y);
                control = null;
            }
            if (control.HasValue)
                QuadraticTo(control.Value.X, control.Value.Y, start.X, start.Y);
            ClosePath();
        }
        FillGlyph();
    }

    private static GlyphPoint Mid(GlyphPoint a, GlyphPoint b) => new GlyphPoint((a.X + b.X) / 2, (a.Y + b.Y) / 2, true);
}

internal struct GlyphPoint
{
    public readonly double X;
    public readonly double Y;
    public readonly bool OnCurve;

    public GlyphPoint(double x, double y, bool onCurve)
    {
        X = x;
        Y = y;
        OnCurve = onCurve;
    }
}

/// <summary>
/// The contours of one glyph.
/// </summary>
internal sealed class GlyphOutline
{
    public List<GlyphPoint[]> Contours { get; } = new List<GlyphPoint[]>();
}

/// <summary>
/// Reads glyph outlines from the 'glyf' table of a TrueType face.
/// </summary>
internal sealed class GlyphTable
{
    private static readonly ConditionalWeakTable<Typeface, GlyphTable> tables = new ConditionalWeakTable<Typeface, GlyphTable>();
    private readonly Typeface typeface;
    private readonly byte[] data;
    private readonly int glyf;
    private readonly int loca;
    private readonly bool longOffsets;

    private GlyphTable(Typeface typeface)
    {
        this.typeface = typeface;
        data = typeface.FontFile.Bytes;
        int font = ReadUInt32(0) == 0x74746366 ? (int)ReadUInt32(12) : 0;
        int tableCount = ReadUInt16(font + 4);
        int head = 0;
        for (int i = 0; i < tableCount; i++)
        {
            int record = font + 12 + 16 * i;
            string tag = System.Text.Encoding.ASCII.GetString(data, record, 4);
            int offset = (int)ReadUInt32(record + 8);
            if (tag == "glyf") glyf = offset;
            else if (tag == "loca") loca = offset;
            else if (tag == "head") head = offset;
        }
        longOffsets = ReadInt16(head + 50) != 0;
    }

    public static GlyphTable Of(Typeface typeface) => tables.GetValue(typeface, t => new GlyphTable(t));

    public GlyphOutline GetGlyph(int codePoint)
    {
        var outline = new GlyphOutline();
        AddGlyph(outline, typeface.GetFace().GetCharCodeToGlyphIndexMaps().TryGetGid(codePoint, out bool _), 0, 0, 1, 1);
        return outline;
    }

    private void AddGlyph(GlyphOutline outline, int glyph, double dx, double dy, double scaleX, double scaleY)
    {
        int start = longOffsets ? (int)ReadUInt32(loca + 4 * glyph) : ReadUInt16(loca + 2 * glyph) * 2;
        int end = longOffsets ? (int)ReadUInt32(loca + 4 * glyph + 4) : ReadUInt16(loca + 2 * glyph + 2) * 2;
        if (end <= start)
            return;
        int position = glyf + start;
        int contourCount = ReadInt16(position);
        position += 10;
        if (contourCount < 0)
        {
            AddComposite(outline, position, dx, dy, scaleX, scaleY);
            return;
        }
        var ends = new int[contourCount];
        for (int i = 0; i < contourCount; i++, position += 2)
            ends[i] = ReadUInt16(position);
        int pointCount = contourCount > 0 ? ends[contourCount - 1] + 1 : 0;
        position += 2 + ReadUInt16(position);
        var flags = new byte[pointCount];
        for (int i = 0; i < pointCount; i++)
        {
            byte flag = data[position++];
            flags[i] = flag;
            if ((flag & 8) != 0)
            {
                for (int repeat = data[position++]; repeat > 0; repeat--)
                    flags[++i] = flag;
            }
        }
        int[] xs = ReadCoordinates(flags, ref position, 2, 16);
        int[] ys = ReadCoordinates(flags, ref position, 4, 32);
        int first = 0;
        foreach (int last in ends)
        {
            var contour = new GlyphPoint[last - first + 1];
            for (int i = first; i <= last; i++)
                contour[i - first] = new GlyphPoint(dx + xs[i] * scaleX, dy + ys[i] * scaleY, (flags[i] & 1) != 0);
            outline.Contours.Add(contour);
            first = last + 1;
        }
    }

    /// <summary>
    /// A composite glyph places other glyphs moved by x/y offsets and, if given, scaled.
    /// </summary>
    private void AddComposite(GlyphOutline outline, int position, double dx, double dy, double scaleX, double scaleY)
    {
        int flags;
        do
        {
            flags = ReadUInt16(position);
            int component = ReadUInt16(position + 2);
            position += 4;
            double x, y;
            if ((flags & 1) != 0)
            {
                x = ReadInt16(position);
                y = ReadInt16(position + 2);
                position += 4;
            }
            else
            {
                x = (sbyte)data[position];
                y = (sbyte)data[position + 1];
                position += 2;
            }
            double sx = 1, sy = 1;
            if ((flags & 8) != 0)
            {
                sx = sy = ReadInt16(position) / 16384.0;
                position += 2;
            }
            else if ((flags & 0x40) != 0)
            {
                sx = ReadInt16(position) / 16384.0;
                sy = ReadInt16(position + 2) / 16384.0;
                position += 4;
            }
            else if ((flags & 0x80) != 0)
            {
                sx = ReadInt16(position) / 16384.0;
                sy = ReadInt16(position + 6) / 16384.0;
                position += 8;
            }
            AddGlyph(outline, component, dx + x * scaleX, dy + y * scaleY, scaleX * sx, scaleY * sy);
        }
        while ((flags & 0x20) != 0);
    }

    /// <summary>
    /// Coordinates are deltas: one byte whose sign a flag gives, the same value again, or two
    /// bytes.
    /// </summary>
    private int[] ReadCoordinates(byte[] flags, ref int position, int shortFlag, int sameFlag)
    {
        var values = new int[flags.Length];
        int value = 0;
        for (int i = 0; i < flags.Length; i++)
        {
            if ((flags[i] & shortFlag) != 0)
                value += (flags[i] & sameFlag) != 0 ? data[position++] : -data[position++];
            else if ((flags[i] & sameFlag) == 0)
            {
                value += ReadInt16(position);
                position += 2;
            }
            values[i] = value;
        }
        return values;
    }

    private int ReadUInt16(int position) => data[position] << 8 | data[position + 1];

    private short ReadInt16(int position) => (short)ReadUInt16(position);

    private uint ReadUInt32(int position) => (uint)ReadUInt16(position) << 16 | (uint)ReadUInt16(position + 2);
}

/// <summary>
/// The System.Drawing family made from the font files of a toolkit family, so GDI+ draws with the
/// faces the layout measured; null when GDI+ cannot load them.
/// </summary>
internal static class FontFamilyResolver
{
    private static readonly Dictionary<string, System.Drawing.FontFamily> families = new Dictionary<string, System.Drawing.FontFamily>();

    public static System.Drawing.FontFamily GetFontFamily(FontFamily family)
    {
        lock (families)
        {
            if (families.TryGetValue(family.Name, out System.Drawing.FontFamily result))
                return result;
            try
            {
                var collection = new PrivateFontCollection();
                foreach (byte[] file in family.GetFontFiles())
                {
                    // GDI+ reads the font from this memory for as long as the family lives.
                    IntPtr memory = Marshal.AllocCoTaskMem(file.Length);
                    Marshal.Copy(file, 0, memory, file.Length);
                    collection.AddMemoryFont(memory, file.Length);
                }
                result = collection.Families.Length > 0 ? collection.Families[0] : null;
            }
            catch (Exception)
            {
                result = null;
            }
            families.Add(family.Name, result);
            return result;
        }
    }
}

internal static class DrawingColorExtensions
{
    public static System.Drawing.Color ToSystemDrawingColor(this Cyledex.Toolkit.Documents.Color color)
    {
        return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
    }
}

namespace Cyledex.Utilities.NativeMethods
{
    /// <summary>
    /// Device capabilities of the Windows GDI.
    /// </summary>
    internal static class Gdi
    {
        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(IntPtr hdc, DeviceSize index);
    }

    internal enum DeviceSize
    {
        HORZRES = 8,
        VERTRES = 10,
        LOGPIXELSX = 88,
        LOGPIXELSY = 90,
        DESKTOPVERTRES = 117,
        DESKTOPHORZRES = 118,
    }
}
