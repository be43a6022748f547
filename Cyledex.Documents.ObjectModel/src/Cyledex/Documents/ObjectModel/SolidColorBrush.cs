/*
 * Wraps one colour as a brush that can be lightened or darkened into new brushes, and compares
 * brushes by colour alone. Lighten and Darken go through HslColor and leave this instance
 * unchanged; Equals, GetHashCode and the == operator all come down to comparing Color values.
 */
using System;

namespace Cyledex.Documents.ObjectModel
{
    public class SolidColorBrush : Brush
    {
        private Color color;

        internal SolidColorBrush(Color color)
        {
            this.Color = color;
        }

        public Color Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }

        /// <summary>
        /// Blends the colour towards white; lightningFactor is the share of the colour kept
        /// (1 keeps it, 0 gives white). Alpha stays as it is.
        /// </summary>
        internal override Brush Lighten(float lightningFactor)
        {
            // An empty colour skips the HSL conversion and is copied into a fresh brush, so the
            // caller still gets a new instance.
            if (color.IsEmpty)
                return new SolidColorBrush(color);
            return new SolidColorBrush(Color.FromArgb(color.A, new HslColor(color).Whiten(lightningFactor).ToColor()));
        }

        /// <summary>
        /// Scales the colour's lightness by darkeningFactor (1 keeps it, 0 gives black).
        /// Alpha stays as it is.
        /// </summary>
        internal override Brush Darken(float darkeningFactor)
        {
            if (color.IsEmpty)
                return new SolidColorBrush(color);
            return new SolidColorBrush(Color.FromArgb(color.A, new HslColor(color).ScaleLightness(darkeningFactor).ToColor()));
        }

        public override bool Equals(object obj)
        {
            if (obj is SolidColorBrush)
            {
                SolidColorBrush ob = (SolidColorBrush)obj;
                // Only the colour is compared, so two distinct brushes of the same colour are
                // equal, which matches GetHashCode below.
                return Color == ob.Color;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return Color.GetHashCode();
        }

        /// <summary>
        /// Each conversion creates a new brush, so a Color can be used wherever a SolidColorBrush
        /// is expected.
        /// </summary>
        public static implicit operator SolidColorBrush(Color color)
        {
            return new SolidColorBrush(color);
        }

        public static bool operator ==(SolidColorBrush brush1, SolidColorBrush brush2)
        {
            // Null checks come first so comparing with null never dereferences a brush; two nulls
            // are equal, and exactly one null is unequal.
            if (Object.ReferenceEquals(brush1, null) && Object.ReferenceEquals(brush2, null))
                return true;

            if (Object.ReferenceEquals(brush1, null) || Object.ReferenceEquals(brush2, null))
                return false;

            return brush1.Color == brush2.Color;
        }

        public static bool operator !=(SolidColorBrush brush1, SolidColorBrush brush2)
        {
            return !(brush1 == brush2);
        }
    }
}
