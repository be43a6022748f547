using System;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Brush that paints one colour; equality follows the colour.
    /// </summary>
    [ComVisible(true)]
    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; }

        internal override Brush LightenBrush(float percentage)
        {
            return new SolidColorBrush(Color.ToFloatColor().BlendWithWhite(percentage).ToColor());
        }

        internal override Brush DarkenBrush(float percentage)
        {
            return new SolidColorBrush(Color.ToFloatColor().ScaleLightness(percentage).ToColor());
        }

        public override bool Equals(object obj)
        {
            return obj is SolidColorBrush brush && Color == brush.Color;
        }

        public override int GetHashCode()
        {
            return Color.GetHashCode();
        }

        public override string ToString()
        {
            return Color.ToString();
        }

        public static implicit operator SolidColorBrush(Color color)
        {
            return new SolidColorBrush(color);
        }

        public static bool operator ==(SolidColorBrush brush1, SolidColorBrush brush2)
        {
            if (ReferenceEquals(brush1, null))
                return ReferenceEquals(brush2, null);
            return brush1.Equals(brush2);
        }

        public static bool operator !=(SolidColorBrush brush1, SolidColorBrush brush2)
        {
            return !(brush1 == brush2);
        }
    }
}
