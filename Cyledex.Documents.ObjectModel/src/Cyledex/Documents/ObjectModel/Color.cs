using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// A colour as alpha, red, green and blue packed in 32 bits (same shape as the toolkit's Color).
    /// </summary>
    public struct Color
    {
        public static readonly Color Empty = new Color(0);

        private static readonly object _syncRoot = new object();
        private static Dictionary<string, Color> s_nameToColor;
        private uint _color;

        internal Color(uint color)
        {
            _color = color;
        }

        public byte A { get { return (byte)(_color >> 24); } }
        public byte R { get { return (byte)(_color >> 16); } }
        public byte G { get { return (byte)(_color >> 8); } }
        public byte B { get { return (byte)_color; } }
        public bool IsEmpty { get { return _color == 0; } }

        internal static Color Create(System.Windows.Media.Color color)
        {
            return FromArgb(color.A, color.R, color.G, color.B);
        }

        internal static Color FromHex(string hexString)
        {
            // "automatic", in any case, is treated as black.
            if (hexString.ToUpper().Equals("AUTOMATIC"))
                return Colors.Black;
            if (hexString.Length > 0 && hexString[0] == '#')
                hexString = hexString.Substring(1);
            // A six-digit RRGGBB string gets full opacity.
            if (hexString.Length == 6)
                hexString = "ff" + hexString;
            uint value;
            if (!UInt32.TryParse(hexString, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                throw new Exception(string.Format("Invalid hex string \"{0}\"", hexString));
            return new Color(value);
        }

        public static Color FromRgb(byte red, byte green, byte blue)
        {
            return FromArgb(255, red, green, blue);
        }

        public static Color FromArgb(byte alpha, byte red, byte green, byte blue)
        {
            return new Color(((uint)alpha << 24) | ((uint)red << 16) | ((uint)green << 8) | blue);
        }

        public static Color FromArgb(uint argbValue)
        {
            return new Color(argbValue);
        }

        public static Color FromArgb(byte alpha, Color color)
        {
            return FromArgb(alpha, color.R, color.G, color.B);
        }

        /// <summary>
        /// H is in sixths of the hue circle (0 red, 2 green, 4 blue); S and L are 0..1.
        /// </summary>
        internal static Color FromHsl(float H, float S, float L)
        {
            if (S == 0f)
            {
                byte b = (byte)(L * 255f);
                return FromArgb(255, b, b, b);
            }
            float h = H / 6f;
            float two = L < 0.5f ? L * (1.0f + S) : L + S - L * S;
            float one = 2f * L - two;
            return FromRgb((byte)Math.Round(GetRgb(h + 1f / 3f, one, two) * 255f),
                (byte)Math.Round(GetRgb(h, one, two) * 255f),
                (byte)Math.Round(GetRgb(h - 1f / 3f, one, two) * 255f));
        }

        private static float GetRgb(float c, float one, float two)
        {
            if (c < 0f) ++c;
            if (c > 1f) --c;
            if (6f * c < 1f) return one + (two - one) * 6f * c;
            if (2f * c < 1f) return two;
            if (3f * c < 2f) return one + (two - one) * (2f / 3f - c) * 6f;
            return one;
        }

        /// <summary>
        /// Looks a colour up by the name of a field of <see cref="Colors"/>, ignoring case.
        /// </summary>
        public static bool TryGetFromName(string name, out Color color)
        {
            if (s_nameToColor == null)
            {
                lock (_syncRoot)
                {
                    if (s_nameToColor == null)
                    {
                        var nameToColor = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase);
                        foreach (FieldInfo field in typeof(Colors).GetFields(BindingFlags.Public | BindingFlags.Static))
                            nameToColor.Add(field.Name, (Color)field.GetValue(null));
                        s_nameToColor = nameToColor;
                    }
                }
            }
            return s_nameToColor.TryGetValue(name, out color);
        }

        /// <summary>
        /// True when the colour lets everything behind it show through (alpha 0).
        /// </summary>
        internal bool IsTransparent()
        {
            return A == 0;
        }

        /// <summary>
        /// The colour as the six hex digits OOXML writes (RRGGBB, alpha dropped).
        /// </summary>
        internal string ToHexString()
        {
            return (_color & 0xFFFFFF).ToString("X6", CultureInfo.InvariantCulture);
        }

        internal HslColor ToHslColor()
        {
            return new HslColor(this);
        }

        /// <summary>
        /// Hue in sixths of a turn, saturation and lightness in 0..1 (see <see cref="FromHsl"/>).
        /// </summary>
        internal void ToHsl(out float hue, out float saturation, out float lightness)
        {
            new HslColor(this).ToHsl(out hue, out saturation, out lightness);
        }

        internal System.Drawing.Color ToDrawingColor()
        {
            return System.Drawing.Color.FromArgb(A, R, G, B);
        }

        internal ArgbColor ToArgbColor()
        {
            return new ArgbColor(_color);
        }

        public int ToArgb()
        {
            return (int)_color;
        }

        public static bool operator ==(Color color1, Color color2) { return color1._color == color2._color; }
        public static bool operator !=(Color color1, Color color2) { return color1._color != color2._color; }
        public override bool Equals(object obj) { return obj is Color && ((Color)obj)._color == _color; }
        public override int GetHashCode() { return _color.GetHashCode(); }
        public override string ToString() { return _color.ToString("X8", CultureInfo.InvariantCulture); }
    }

    /// <summary>
    /// Known colours.
    /// </summary>
    public static class Colors
    {
        public static readonly Color Transparent = new Color(0x00FFFFFF);
        public static readonly Color Black = new Color(0xFF000000);
        public static readonly Color White = new Color(0xFFFFFFFF);
        public static readonly Color DarkBlue = new Color(0xFF00008B);
    }
}
