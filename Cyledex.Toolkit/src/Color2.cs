/*
 * Represents a color as one packed value in a long: alpha in bits 24–31, red 16–23, green 8–15,
 * blue 0–7. Values come from byte components, from HSL through HueToRgb, from hex text via Parse
 * or TryParse, or by name via TryParseNamed. TryParseNamed fills a shared case-insensitive map
 * once from the public static fields of the Colors type. The getters, ToHsl, ToArgb, the hex
 * formatters, equality and hashing all read that same packed value.
 */
using global::System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// A color value.
/// </summary>
internal struct Color2
{
    private static Dictionary<String, Color2> ColorMap;
    private static object ColorMapLock = new object();

    /// <summary>
    /// The color whose components are all zero.
    /// </summary>
    public static readonly Color2 Empty = new Color2(0L);

    /// <summary>
    /// ToColorValue keeps only the low 32 bits, but Parse and TryParse store whatever the hex text
    /// gives, so more than eight digits leave higher bits set; the byte getters ignore those bits,
    /// while Equals, == and IsEmpty compare the whole long.
    /// </summary>
    private long _value;

    /// <summary>
    /// Initializes a new instance of the <see cref="Color2"/> struct.
    /// </summary>
    /// <param name="value">The value.</param>
    internal Color2(long value)
    {
        _value = value;
    }

    public byte GetAlpha()
    {
        // The byte cast keeps the low eight bits after the shift: 0xFF336699 >> 24 gives alpha
        // 0xFF, and the same pattern below yields red 0x33, green 0x66 and blue 0x99.
        return (byte)(_value >> 24);
    }

    public byte GetRed()
    {
        return (byte)(_value >> 16);
    }

    public byte GetGreen()
    {
        return (byte)(_value >> 8);
    }

    public byte GetBlue()
    {
        return (byte)(_value >> 0);
    }

    public bool IsEmpty()
    {
        return (_value == 0);
    }

    internal bool IsTransparent()
    {
        return (GetAlpha() == 0);
    }

    #region internal API

    /// <summary>
    /// Converts the given string to a color.
    /// </summary>
    /// <param name="value">The color value.</param>
    /// <returns>The parsed color.</returns>
    /// <exception cref="Exception">Invalid string</exception>
    /// <remarks>
    /// Supported color values are #RRGGBB or #AARRGGBB, and transparent.
    /// </remarks>
    public static Color2 Parse(string value)
    {
        // The keyword is matched regardless of case, and a null argument throws
        // NullReferenceException here before any hex parsing.
        if (value.ToUpper().Equals("TRANSPARENT"))
        {
            return Cyledex.Toolkit.Documents.Colors.Transparent.ToPackedColor();
        }

        if ((value.Length > 0) && (value[0] == '#'))
        {
            // Remove # if present
            value = value.Substring(1);
        }

        try
        {
            // Six digits get an opaque alpha: "#336699" becomes "FF336699", i.e. 0xFF336699. Other
            // lengths pass through unchanged, so "#369" parses as 0x369 with alpha zero.
            if (value.Length == 6)
            {
                value = "FF" + value;
            }
            // An empty string throws FormatException, which becomes the Exception below, while
            // text too long for a long throws OverflowException, which this catch does not handle.
            return new Color2(Int64.Parse(value, System.Globalization.NumberStyles.HexNumber));
        }
        catch (FormatException)
        {
            throw new Exception(string.Format("Not a valid color: {0}", value));
        }
    }

    /// <summary>
    /// Same normalization as Parse, but parsed with the invariant culture; any failure, overflow
    /// included, returns false with result set to Empty instead of throwing.
    /// </summary>
    internal static bool TryParse(string value, out Color2 result)
    {
        if (value.ToUpper().Equals("TRANSPARENT"))
        {
            result = Cyledex.Toolkit.Documents.Colors.Transparent.ToPackedColor();
            return true;
        }

        if ((value.Length > 0) && (value[0] == '#'))
        {
            // Remove # if present
            value = value.Substring(1);
        }

        if (value.Length == 6)
        {
            value = "FF" + value;
        }

        long strayant;
        if (Int64.TryParse(value, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out strayant))
        {
            result = new Color2(strayant);
            return true;
        }
        else
        {
            result = Empty;
            return false;
        }
    }
    #endregion

    public static Color2 FromArgb(byte red, byte green, byte blue)
    {
        return FromArgb(255, red, green, blue);
    }

    public static Color2 FromArgb(byte alpha, byte red, byte green, byte blue)
    {
        return new Color2(ToColorValue(alpha, red, green, blue));
    }

    public static Color2 FromArgb(byte alpha, Color2 color)
    {
        return new Color2(ToColorValue(alpha, color.GetRed(), color.GetGreen(), color.GetBlue()));
    }

    /// <summary>
    /// Creates an opaque color from hue (in sixths of the circle), saturation and lightness.
    /// </summary>
    internal static Color2 FromHsl(float hue, float saturation, float lightness)
    {
        // Gray needs no hue; this branch truncates, so lightness 0.5 gives 127, while the
        // chromatic path below rounds.
        if (saturation == 0f)
        {
            byte gray = (byte)(lightness * 255f);
            return new Color2(ToColorValue(255, gray, gray, gray));
        }

        float h = hue / 6f;
        float q;
        if (lightness < 0.5f)
        {
            q = lightness * (1f + saturation);
        }
        else
        {
            q = lightness + saturation - lightness * saturation;
        }
        float p = 2f * lightness - q;

        // Red samples a third of a turn ahead and blue a third behind. With hue 0, saturation 1,
        // lightness 0.5: q = 1, p = 0; red gets t = 1/3 → q, green t = 0 → p, blue t = -1/3 wraps
        // to 2/3 → p, giving 255, 0, 0.
        float r = HueToRgb(h + 1f / 3f, p, q);
        float g = HueToRgb(h, p, q);
        float b = HueToRgb(h - 1f / 3f, p, q);

        byte red = (byte)Math.Round(r * 255f);
        byte green = (byte)Math.Round(g * 255f);
        byte blue = (byte)Math.Round(b * 255f);
        return FromArgb(red, green, blue);
    }

    private static float HueToRgb(float t, float p, float q)
    {
        if (t < 0f)
            t++;
        if (t > 1f)
            t--;
        // Piecewise ramp: rises from p to q over the first sixth of a turn, stays at q until half,
        // falls back to p by two thirds, then stays at p.
        if (6f * t < 1f)
            return p + (q - p) * 6f * t;
        if (2f * t < 1f)
            return q;
        if (3f * t < 2f)
            return p + (q - p) * (2f / 3f - t) * 6f;
        return p;
    }

    public static bool TryParseNamed(string name, out Color2 color)
    {
        // The unlocked check skips the lock once the map exists; the second check inside stops a
        // thread that waited on the lock from building the map again.
        if (ColorMap == null)
        {
            lock (ColorMapLock)
            {
                if (ColorMap == null)
                {
                    // Every public static field of Colors is a named color. Names are matched
                    // ignoring case, so two fields differing only in case would make Add throw.
                    FieldInfo[] fields = typeof(Cyledex.Toolkit.Documents.Colors).GetFields(BindingFlags.Static | BindingFlags.Public);
                    var map = new Dictionary<string, Color2>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < fields.Length; i++)
                        map.Add(fields[i].Name, ((Cyledex.Toolkit.Documents.Color)fields[i].GetValue(null)).ToPackedColor());
                    ColorMap = map;
                }
            }
        }
        // An unknown name returns false with color left at its default, which equals Empty; a null
        // name makes the dictionary throw ArgumentNullException.
        return ColorMap.TryGetValue(name, out color);
    }

    public int ToArgb()
    {
        // Keeps the low 32 bits, so opaque colors come out negative: 0xFF336699 gives -13408615.
        return (int)(_value);
    }

    internal System.Drawing.Color ToDrawingColor()
    {
        return System.Drawing.Color.FromArgb((int)_value);
    }

    private static long ToColorValue(byte alpha, byte red, byte green, byte blue)
    {
        unchecked
        {
            // Packs as AARRGGBB, and the mask clears anything above bit 31; alpha 255, red 0x33,
            // green 0x66, blue 0x99 give 0xFF336699.
            return (
                ((long)red << 16) |
                ((long)green << 8) |
                ((long)blue << 0) |
                ((long)alpha << 24)
                ) & 0xffffffff;
        }
    }

    /// <summary>
    /// Converts the color to hue (in sixths of the circle), saturation and lightness.
    /// </summary>
    internal void ToHsl(out float hue, out float saturation, out float lightness)
    {
        float r = GetRed() / 255f;
        float g = GetGreen() / 255f;
        float b = GetBlue() / 255f;
        float min = Math.Min(Math.Min(r, g), b);
        float max = Math.Max(Math.Max(r, g), b);
        float delta = max - min;

        hue = 0f;
        saturation = 0f;
        lightness = (max + min) / 2f;

        if (delta != 0f)
        {
            if (lightness < 0.5f)
            {
                saturation = delta / (max + min);
            }
            else
            {
                saturation = delta / (2f - max - min);
            }

            // Hue is the sextant offset of the largest channel plus a term in [-1, 1], so results
            // run from -1 to 5; magentas come out negative, e.g. 255, 0, 128 gives about -0.5.
            if (r == max)
            {
                hue = (g - b) / delta;
            }
            else if (g == max)
            {
                hue = 2f + (b - r) / delta;
            }
            else if (b == max)
            {
                hue = 4f + (r - g) / delta;
            }
        }
    }

    public override bool Equals(object o)
    {
        if (o is Color2)
        {
            Color2 color = (Color2)o;
            return (_value == color._value);
        }
        return false;
    }

    public override int GetHashCode()
    {
        return (int)(_value);
    }

    public static bool operator ==(Color2 a, Color2 b)
    {
        return a._value == b._value;
    }

    public static bool operator !=(Color2 a, Color2 b)
    {
        return !(a == b);
    }

    internal string ToRgbHex()
    {
        return _value.ToString(ResourceStrings2.GetString(1197387925)).Substring(2);
    }

    internal string ToArgbHex()
    {
        return _value.ToString(ResourceStrings2.GetString(1197388002));
    }

    internal string ToPrefixedHex()
    {
        // Same formatting as ToArgbHex with a resource prefix in front; ToString below differs
        // only in the prefix it uses.
        return ResourceStrings2.GetString(1197406276) + _value.ToString(ResourceStrings2.GetString(1197388002));
    }

    public override string ToString()
    {
        return ResourceStrings2.GetString(1197388027) + _value.ToString(ResourceStrings2.GetString(1197388002));
    }
}
