using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Paints an area with a gradient.
    /// </summary>
    [ComVisible(true)]
    [SuppressMessage("ReSharper", "RedundantCast")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class LinearGradientBrush : Brush
    {
        /// <summary>
        /// A brush holds an angle and its own collection of stops. LightenBrush and DarkenBrush
        /// build new brushes and leave this one unchanged.
        /// </summary>
        double angle;
        GradientStopCollection gradientStops;

        /// <summary>
        /// Initializes a new instance of the <see cref="LinearGradientBrush"/> class.
        /// </summary>
        /// <param name="angle">Specifies the angle of the gradient in degrees ranging from 0 to 359.</param>
        /// <param name="gradientStops">Specifies the gradient stop points. Where <see cref="GradientStop.Offset"/> 
        /// specifies the position of the gradient stop as a ratio of the total gradient distance.
        /// Ranging from 0.0 (no color) to 1.0 (full color).</param>
        public LinearGradientBrush(double angle, params GradientStop[] gradientStops)
        {
            Angle = angle;
            // The stops are copied into a new collection, so later changes to the caller's array
            // do not reach the brush.
            this.gradientStops = new GradientStopCollection();
            this.gradientStops.AddRange(gradientStops);
        }

        /// <summary>
        /// Gets or sets the angle of the gradient in degrees ranging from 0 to 359.
        /// </summary>
        /// <value>The angle of the gradient.</value>
        public double Angle
        {
            get { return angle; }
            set { angle = value; }
        }

        /// <summary>
        /// Gets the gradients stop points. Where <see cref="GradientStop.Offset"/> 
        /// specifies the position of the gradient stop as a ratio of the total gradient distance.
        /// Ranging from 0.0 (no color) to 1.0 (full color).
        /// </summary>
        /// <value>The <see cref="GradientStopCollection"/> that contains all gradients stops.</value>
        public GradientStopCollection GradientStops
        {
            get { return gradientStops; }
        }

        internal override Brush LightenBrush(float percentage)
        {
            // Each stop keeps its offset, and the angle carries over. Its colour goes through
            // ToFloatColor, BlendWithWhite(percentage) and back through ToColor.
            return new LinearGradientBrush(Angle, GradientStops
                .Select(b => new GradientStop(b.Offset, b.Color.ToFloatColor().BlendWithWhite(percentage).ToColor()))
                .ToArray());
        }

        internal override Brush DarkenBrush(float percentage)
        {
            // Same shape as LightenBrush, but each colour goes through ScaleLightness(percentage)
            // instead.
            return new LinearGradientBrush(Angle, GradientStops
                .Select(b => new GradientStop(b.Offset, b.Color.ToFloatColor().ScaleLightness(percentage).ToColor()))
                .ToArray());
        }

        /// <summary>
        /// Converts a <see cref="LinearGradientBrush"/> object to a <see cref="String"/> object.
        /// </summary>
        /// <returns>A <see cref="String"/> that represents the <see cref="LinearGradientBrush"/> object.</returns>
        public override string ToString()
        {
            string s = string.Empty;
            // Stops are joined by ';', each in parentheses. Two stops give "(a);(b)", and no stops
            // give an empty string.
            for (int i = 0; i < gradientStops.Count; i++)
            {
                if (i > 0)
                {
                    s += ";";
                }
                s += "(" + gradientStops[i].ToString() + ")";
            }

            return s;
        }

        /// <summary>
        /// Compares this brush is equal else.
        /// </summary>
        /// <param name="obj">The object to compare to.</param>
        /// <returns>true if <paramref name="obj"/> and this <see cref="LinearGradientBrush"/> are the same type and represent the same value; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // The as cast yields null for null or any other type, and both of those return false.
            LinearGradientBrush b = obj as LinearGradientBrush;
            if (b != null)
            {
                // Stops are compared pairwise by position, so the same stops in a different order
                // are unequal.
                if (angle != b.angle || gradientStops.Count != b.gradientStops.Count)
                {
                    return false;
                }

                for (int i = 0; i < gradientStops.Count; i++)
                {
                    if (!gradientStops[i].Equals(b.gradientStops[i]))
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the hash code for this object.
        /// </summary>
        /// <returns>The hash code for this object.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Compares two <see cref="LinearGradientBrush"/> objects. The result specifies whether the values
        /// is equal to or not .
        /// </summary>
        /// <param name="brush1">The first <see cref="LinearGradientBrush"/>.</param>
        /// <param name="brush2">The second <see cref="LinearGradientBrush"/>.</param>
        /// <returns>true if the values are equal; otherwise, false.</returns>        
        public static bool operator ==(LinearGradientBrush brush1, LinearGradientBrush brush2)
        {
            // The casts to object make these reference checks. Using == on the brush type here
            // would call this operator again and recurse without end.
            if ((object)brush1 == null && (object)brush2 == null)
            {
                return true;
            }

            if ((object)brush1 == null || (object)brush2 == null)
            {
                return false;
            }

            // Both brushes are non-null at this point, so calling Equals cannot dereference null.
            return brush1.Equals(brush2);
        }

        /// <summary>
        /// Compares two <see cref="LinearGradientBrush"/> objects. The result specifies whether the values
        /// is unequal or not.
        /// </summary>
        /// <param name="brush1">The first <see cref="LinearGradientBrush"/>.</param>
        /// <param name="brush2">The second <see cref="LinearGradientBrush"/>.</param>
        /// <returns>true if the <see cref="LinearGradientBrush"/> values are unequal; otherwise, false.</returns>
        public static bool operator !=(LinearGradientBrush brush1, LinearGradientBrush brush2)
        {
            return !(brush1 == brush2);
        }
    }
}
