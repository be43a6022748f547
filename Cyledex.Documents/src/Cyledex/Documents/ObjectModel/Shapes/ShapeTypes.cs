using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Cyledex.Documents.ObjectModel.Shapes
{
    /// <summary>A shadow cast outside the shape.</summary>
    [ComVisible(true)]
    public class OuterShadowEffect : DocumentObject, IEffect
    {
        public Color Color { get { return GetValue(ColorKey); } set { SetValue(ColorKey, value); } }

        /// <summary>Direction of the shadow, in degrees.</summary>
        public double Angle { get { return GetValue(AngleKey); } set { SetValue(AngleKey, value); } }

        public Length Distance { get { return GetValue(DistanceKey); } set { SetValue(DistanceKey, value); } }

        public Length BlurRadius { get { return GetValue(BlurRadiusKey); } set { SetValue(BlurRadiusKey, value); } }

        /// <summary>How far the shadow reaches beyond the shape on each side.</summary>
        void IEffect.GetEffectExtent(out double left, out double top, out double right, out double bottom)
        {
            double radians = Angle * System.Math.PI / 180;
            double dx = Distance.Points * System.Math.Cos(radians);
            double dy = Distance.Points * System.Math.Sin(radians);
            double blur = BlurRadius.Points;
            left = System.Math.Max(0, blur - dx);
            right = System.Math.Max(0, blur + dx);
            top = System.Math.Max(0, blur - dy);
            bottom = System.Math.Max(0, blur + dy);
        }

        internal static readonly PropertyKey<Color> ColorKey = CreateProperty<OuterShadowEffect, Color>(e => e.Color, Colors.Black);
        internal static readonly PropertyKey<double> AngleKey = CreateProperty<OuterShadowEffect, double>(e => e.Angle);
        internal static readonly PropertyKey<Length> DistanceKey = CreateProperty<OuterShadowEffect, Length>(e => e.Distance);
        internal static readonly PropertyKey<Length> BlurRadiusKey = CreateProperty<OuterShadowEffect, Length>(e => e.BlurRadius);
    }

    /// <summary>A coloured glow around the shape.</summary>
    [ComVisible(true)]
    public class GlowEffect : DocumentObject
    {
        public Color Color { get { return GetValue(ColorKey); } set { SetValue(ColorKey, value); } }

        public Length Size { get { return GetValue(SizeKey); } set { SetValue(SizeKey, value); } }

        internal static readonly PropertyKey<Color> ColorKey = CreateProperty<GlowEffect, Color>(e => e.Color);
        internal static readonly PropertyKey<Length> SizeKey = CreateProperty<GlowEffect, Length>(e => e.Size);
    }

    /// <summary>A shape made of other shapes.</summary>
    [ComVisible(true)]
    public abstract class CompositeShapeBase : ShapeBase
    {
        public ShapeCollection Shapes { get { return GetValue(ShapesProperty); } }

        internal static readonly PropertyKey<ShapeCollection> ShapesProperty =
            CreateProperty<CompositeShapeBase, ShapeCollection>(s => s.Shapes, s => new ShapeCollection(s), PropertyKind.Normal);
    }

    /// <summary>A drawing canvas: shapes placed on a common surface.</summary>
    [ComVisible(true)]
    public class DrawingCanvas : CompositeShapeBase
    {
    }

    /// <summary>A chart; its definition is kept as read from the document's chart part.</summary>
    [ComVisible(true)]
    public class ChartShape : ShapeBase
    {
        internal DocumentFormat.OpenXml.Drawing.Charts.ChartSpace ChartSpace { get; set; }
    }

    /// <summary>A text frame: paragraphs positioned like a floating shape.</summary>
    [ComVisible(true)]
    public class FrameShape : ShapeBase
    {
        private readonly List<Element> elements;

        internal FrameShape(IEnumerable<Element> elements)
        {
            this.elements = new List<Element>(elements);
        }

        internal List<Element> GetElements() { return elements; }
    }
}
