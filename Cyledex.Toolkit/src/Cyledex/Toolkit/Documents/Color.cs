using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// A structure that represent a color by the Alpha, Red, Green and Blue component
	/// </summary>
	[DebuggerDisplay("(A={A}, R={R}, G={G}, B={B})")]
    [ComVisible(true)]
    public struct Color
	{
		#region Public (static) fields

		/// <summary>
		/// An empty color (transparent black)
		/// </summary>
		public static readonly Color Empty = new Color(0);

		#endregion

		#region Public Properties

		/// <summary>
		/// Alpha (opacity) component of this color. Value between 0 and 255
		/// </summary>
		public byte A => (byte)(_color >> 24);

		/// <summary>
		/// Red component of this color. Value between 0 and 255
		/// </summary>
		public byte R => (byte)(_color >> 16);

		/// <summary>
		/// Green component of this color. Value between 0 and 255
		/// </summary>
		public byte G => (byte)(_color >> 8);

		/// <summary>
		/// Blue component of this color. Value between 0 and 255
		/// </summary>
		public byte B => (byte)_color;

		/// <summary>
		/// Indicates whether this <see cref="Color"/> structure is the <see cref="Empty"/> structure
		/// </summary>
		/// <value>
		/// <b>true</b> if this <see cref="Color"/> structure is the <see cref="Empty"/> structure; otherwise, <b>false</b>
		/// </value>
		public bool IsEmpty => _color == 0;

		#endregion

		#region Private fields -- begin

		private static object _syncRoot = new object();

		private uint _color;
		#endregion

		internal Color(uint color)
		{
			_color = color;
		}

		#region Internal and private Methods

		/// <summary>
		/// Only alpha is checked, so any RGB with alpha 0 counts as transparent.
		/// </summary>
		internal bool IsTransparent()
		{
			return A == 0;
		}

        internal static Color FromHex(string hexString)
        {
            // "automatic", in any case, is treated as black.
            if (hexString.ToUpper().Equals("AUTOMATIC"))
            {
                return Colors.Black;
            }

            if (hexString.Length > 0 && hexString[0] == '#')
                hexString = hexString.Substring(1);
            try
            {
                // A six-digit RRGGBB string gets full opacity, so "#00FF00" parses as 0xFF00FF00.
                // Other lengths parse as written, so "80FF0000" keeps alpha 0x80.
                if (hexString.Length == 6)
                {
                    hexString = "ff" + hexString;
                }

                return new Color(UInt32.Parse(hexString, NumberStyles.HexNumber));
            }
            catch (FormatException)
            {
                throw new Exception(string.Format("Invalid hex string \"{0}\"", hexString));
            }
        }

        internal static bool TryFromHex(string hexString, out Color color)
        {
            if (hexString.ToUpper().Equals("AUTOMATIC"))
            {
                color = Colors.Black;
                return true;
            }

            if (hexString.Length > 0 && hexString[0] == '#')
                hexString = hexString.Substring(1);
            
            if (hexString.Length == 6)
            {
                hexString = "ff" + hexString;
            }

            uint uintValue;
            // Parsing uses the invariant culture. More than eight hex digits overflows the uint
            // and returns false.
            if (UInt32.TryParse(hexString, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uintValue))
            {
                color = new Color(uintValue);
                return true;
            }

            // On failure the out value is Empty, as the out contract requires.
            color = Empty;
            return false;
        }
        #endregion

        #region Public methods and static functions

        /// <summary>
        /// Creates a <see cref="Color"/> structure from the specified 8-bit color values (red, green, and blue).
		/// The alpha value is implicitly 255 (fully opaque).
        /// </summary>
        /// <param name="red">The red component value for the new <see cref="Color"/> structure.</param>
        /// <param name="green">The green component value for the new <see cref="Color"/> structure.</param>
        /// <param name="blue">The blue component value for the new <see cref="Color"/> structure.</param>
        /// <returns>The <see cref="Color"/> structure that this method creates.</returns>
        public static Color FromRgb(byte red, byte green, byte blue)
		{
			return FromArgb(255, red, green, blue);
		}

        /// <summary>
        /// Creates a <see cref="Color"/> structure from the four ARGB component (alpha, red, green,
		/// and blue) values.
        /// </summary>
		/// <param name="alpha">The alpha color component value</param>
		/// <param name="red">The red color component value.</param>
        /// <param name="green">The green component value for the new <see cref="Color"/> structure.</param>
        /// <param name="blue">The blue component value for the new <see cref="Color"/> structure.</param>
        /// <returns>The <see cref="Color"/> structure that this method creates.</returns>
        public static Color FromArgb(byte alpha, byte red, byte green, byte blue)
		{
		    return new Color(CreateColorFromABRG(alpha, red, green, blue));
		}

        /// <summary>
        /// Creates a <see cref="Color"/> structure from a 32-bit ARGB value.
        /// </summary>
        /// <param name="argbValue">A value specifying the 32-bit ARGB value.</param>
        /// <returns>The <see cref="Color"/> structure that this method creates.</returns>
        public static Color FromArgb(uint argbValue)
        {
            return new Color(argbValue);
        }

        /// <summary>
        /// Creates a new <see cref="Color"/> structure that has the specified alpha value and the same 
        /// RGB values as the specified <see cref="Color"/> structure.
        /// </summary>
        /// <param name="alpha">The alpha component for the new <see cref="Color"/>.</param>
        /// <param name="color">The <see cref="Color"/> structure from which to get the RGB values.</param>
        /// <returns>The new <see cref="Color"/>  that this method creates.</returns>
        public static Color FromArgb(byte alpha, Color color)
		{
		    return new Color(CreateColorFromABRG(alpha, color.R, color.G, color.B));
		}

        /// <summary>
        /// H is in sixths of the hue circle (0 red, 2 green, 4 blue), as ToHsl returns it, so
        /// dividing by 6 maps it to 0..1. S and L are 0..1. Example: FromHsl(0, 1, 0.5) gives two =
        /// 1, one = 0, and R, G, B = 255, 0, 0.
        /// </summary>
        internal static Color FromHsl(float H, float S, float L)
        {
            // With no saturation, all three channels equal the lightness. The cast truncates, so L
            // = 0.5 gives 127, while the chromatic path below rounds.
            if (S == 0f)
            {
                byte b = (byte)(L * 255f);
                return new Color(CreateColorFromABRG(255, b, b, b));
            }

			float h = H / 6f;
			float two;
			if (L < 0.5f)
				two = L * (1.0f + S);
			else
				two = L + S - L * S;
            float one = 2f * L - two;
            float R = h + (1.0f / 3.0f);
			float G = h;
			float B = h - (1.0f / 3.0f);
            R = GetRgb(R, one, two);
            G = GetRgb(G, one, two);
            B = GetRgb(B, one, two);
            byte r = (byte)Math.Round(R * 255f);
            byte g = (byte)Math.Round(G * 255f);
            byte b2 = (byte)Math.Round(B * 255f);
            return FromRgb(r, g, b2);
		}

        /// <summary>
        /// C is this channel's hue offset in 0..1, wrapped once into range. The value climbs from
        /// one to two over the first sixth, stays at two until one half, falls back to one by two
        /// thirds, and is one after that.
        /// </summary>
        private static float GetRgb(float C, float one, float two)
        {
            if (C < 0f) ++C;
            if (C > 1f) --C;
            if (6f * C < 1f)
                return one + (two - one) * 6f * C;
            if (2f * C < 1f)
                return two;
            if (3f * C < 2f)
                return one + (two - one) * (2f / 3f - C) * 6f;
            return one;
        }

		private static Dictionary<string, Color> s_nameToColor;

        /// <summary>
        /// Attempts to get a color from a known color defined in <see cref="Colors"/> based on its name.
        /// </summary>
        /// <param name="name">Name of the color.</param>
        /// <param name="color">When successful, a Color structure from a known color in Colors, based on a given name; 
        /// otherwise <see cref="Color.Empty"/>.</param>
        /// <returns> True if successful; otherwise, false.</returns>
        public static bool TryGetFromName(string name, out Color color)
        {
            // The lock is double-checked. The map is filled in a local and published only when
            // complete, so a thread that skips the lock never sees it half built.
            if (s_nameToColor == null)
            {
                lock (_syncRoot)
                {
                    if (s_nameToColor == null)
                    {
                        int i;
						// Every public static field of Colors must hold a Color, or the cast below
						// throws.
						FieldInfo[] colorFields = typeof(Colors).GetFields(BindingFlags.Public | BindingFlags.Static);

						// Name lookup ignores case. Two fields of Colors whose names differ only
						// by case would make Add throw.
						var nameToColor = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase);
						for (i = 0; i < colorFields.Length; ++i)
                            nameToColor.Add(colorFields[i].Name, (Color)colorFields[i].GetValue(null));

						s_nameToColor = nameToColor;
                    }
                }
            }

            // A null name makes TryGetValue throw ArgumentNullException.
            return s_nameToColor.TryGetValue(name, out color);
        }

        /// <summary>
        /// Get a 32-bit representation of this color
        /// </summary>
        /// <returns>A 32-bit ARGB value of this <see cref="Color"/></returns>
        public int ToArgb()
        {
            // The cast is unchecked, so any alpha of 0x80 or above yields a negative int.
            return (int)_color;
        }

        internal FloatColor ToFloatColor()
        {
            return new FloatColor(A / 255f, R / 255f, G / 255f, B / 255f);
        }

        internal System.Drawing.Color ToDrawingColor()
        {
            return System.Drawing.Color.FromArgb((int)_color);
        }

		internal Color2 ToPackedColor()
		{
			return new Color2(_color);
		}

        private static void CheckByte(int value, string component)
        {
            if (value < 0 || value > 0xff)
            {
                throw new ArgumentException(string.Format("'{0}' is not a valid value for '{1}'; value must be in the range 0..255", value, component));
            }
        }

        private static uint CreateColorFromABRG(byte alpha, byte red, byte green, byte blue)
        {
            // The layout is AARRGGBB, which matches the A, R, G and B getters and the
            // System.Drawing int layout.
            return (((uint)red << 0x10) | ((uint)green << 8) | blue | ((uint)alpha << 24)) & 0xffffffff;
        }

        /// <summary>
        /// H comes out in sixths of the circle and can be negative for reds leaning to blue, down
        /// to -1. FromHsl accepts that range because GetRgb wraps. S and L are in 0..1.
        /// </summary>
        internal void ToHsl(out float H, out float S, out float L)
        {
            float    r = (float) R / 255.0f;
            float    g = (float) G / 255.0f;
            float    b = (float) B / 255.0f;

            float max, min;
            min = Math.Min(Math.Min(r, g), b);
            max = Math.Max(Math.Max(r, g), b);
            float range = max - min;

            H = S = 0f;
            L = (float) ((max + min) / 2.0f);

            // If the color is pure grey (since R = G = B) H and S will be 0
            if (range != 0f)
			{
                if (L < 0.5f)
					S = (float)(range / (max + min));
				else
					S = (float)(range / (2f - max - min));

                // On a tie for max the first branch wins. Yellow (r = g = 1, b = 0) takes the red
                // branch and gives H = 1.
                if (r == max)
                    H = (g - b) / range;
                else if (g == max)
                    H = 2f + (b - r) / range;
                else if (b == max)
                    H = 4f + (r - g) / range;
            }
        }

        #endregion

        #region Other implementation

        /// <summary>
        /// Determines whether the specified object is equal to this <see cref="Color"/>.
        /// </summary>
        /// <param name="obj">The object to compare with this <see cref="Color"/></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (!(obj is Color))
            {
                return false;
            }
            var color = (Color)obj;
            // Equality compares the packed value, so colors that differ only in alpha are not
            // equal. GetHashCode uses the same value to stay consistent.
            return _color == color._color;
        }

        /// <summary>
        /// Return the hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)_color;
        }

        /// <summary>
        /// Compares two <see cref="Color"/> structures.
        /// </summary>
        /// <param name="color1">The first <see cref="Color"/>.</param>
        /// <param name="color2">The second <see cref="Color"/>.</param>
        /// <returns>true if the two <see cref="Color"/> structures are equal; otherwise, false.</returns>
        public static bool operator ==(Color color1, Color color2)
        {
            return color1._color == color2._color;
        }

        /// <summary>
        /// Compares two <see cref="Color"/> structures.
        /// </summary>
        /// <param name="color1">The first <see cref="Color"/>.</param>
        /// <param name="color2">The second <see cref="Color"/>.</param>
        /// <returns>true if the two <see cref="Color"/> structures are different; otherwise, false.</returns>
        public static bool operator !=(Color color1, Color color2)
        {
	        return !(color1 == color2);
        }

		/// <summary>
		/// Returns a string containing the hexadecimal representation of a color without the alpha component and without '#'
		/// </summary>
		/// <returns>String containing the hexadecimal representation of a color, e.g. "FF0000"</returns>
		internal string ToHexNoAlpha()
		{
			// "X8" always gives eight digits, so dropping the first two removes exactly the alpha.
			// For example, 0xFF336699 becomes "336699".
			return _color.ToString("X8").Substring(2);
		}

        internal string ToRgbHexString()
        {
            return (_color & 0xFFFFFF).ToString("X6");
        }

        /// <summary>
        /// Returns a string containing the hexadecimal representation of a color with the alpha 
        /// component and with '#' as the first character.
        /// </summary>
        /// <returns>String containing the hexadecimal representation of a color, e.g. "#FFFF0000"</returns>
        internal string ToPrefixedHexString()
        {
            return "#" + _color.ToString("X8");
        }

        /// <summary>
        /// Returns a string containing the hexadecimal representation of a color including the alpha component
        /// </summary>
        /// <returns>String containing the hexadecimal representation of a color, e.g. "#FFFF0000"</returns>
        public override string ToString()
        {
            // "X8" pads to eight digits so the alpha is always present, e.g. "#00000000" for
            // Empty.
            return "#" + _color.ToString("X8");
        }
        #endregion
    }
}
