using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

// Written for this build: the gradient brush the importer reads from DrawingML gradFill and the
// writers and builders draw.
namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// A colour at a position (0..1) along a gradient.
    /// </summary>
    [ComVisible(true)]
    public sealed class GradientStop
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GradientStop"/> class.
        /// </summary>
        public GradientStop(double offset, Color color)
        {
            Offset = offset;
            Color = color;
        }

        /// <summary>Gets the position of the stop, 0 at the start and 1 at the end.</summary>
        public double Offset { get; private set; }

        /// <summary>Gets the colour at the stop.</summary>
        public Color Color { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as GradientStop;
            return other != null && other.Offset == Offset && other.Color == Color;
        }

        public override int GetHashCode()
        {
            return Offset.GetHashCode() ^ Color.GetHashCode();
        }
    }

    /// <summary>
    /// Brush that blends its stops along a line at <see cref="Angle"/> degrees (clockwise from the
    /// x axis).
    /// </summary>
    [ComVisible(true)]
    public class LinearGradientBrush : Brush
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LinearGradientBrush"/> class.
        /// </summary>
        public LinearGradientBrush(double angle, params GradientStop[] gradientStops)
        {
            Angle = angle;
            GradientStops = new List<GradientStop>(gradientStops ?? new GradientStop[0]);
        }

        /// <summary>Gets the direction of the gradient in degrees.</summary>
        public double Angle { get; private set; }

        /// <summary>Gets the gradient stops.</summary>
        public IList<GradientStop> GradientStops { get; private set; }

        internal override Brush Lighten(float lightningFactor)
        {
            return new LinearGradientBrush(Angle, GradientStops.Select(s =>
                new GradientStop(s.Offset, ((SolidColorBrush)new SolidColorBrush(s.Color).Lighten(lightningFactor)).Color)).ToArray());
        }

        internal override Brush Darken(float darkeningFactor)
        {
            return new LinearGradientBrush(Angle, GradientStops.Select(s =>
                new GradientStop(s.Offset, ((SolidColorBrush)new SolidColorBrush(s.Color).Darken(darkeningFactor)).Color)).ToArray());
        }

        public override bool Equals(object obj)
        {
            var other = obj as LinearGradientBrush;
            return other != null && other.Angle == Angle && other.GradientStops.SequenceEqual(GradientStops);
        }

        public override int GetHashCode()
        {
            return Angle.GetHashCode() ^ GradientStops.Count;
        }
    }
}

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Solid brushes of common colours. Each read gives a new brush, since a SolidColorBrush's
    /// colour can be changed.
    /// </summary>
    [ComVisible(true)]
    public static class Brushes
    {
        public static SolidColorBrush Black { get { return new SolidColorBrush(Colors.Black); } }

        public static SolidColorBrush White { get { return new SolidColorBrush(Colors.White); } }

        public static SolidColorBrush Red { get { return new SolidColorBrush(Color.FromRgb(255, 0, 0)); } }

        public static SolidColorBrush Transparent { get { return new SolidColorBrush(Colors.Transparent); } }
    }
}
