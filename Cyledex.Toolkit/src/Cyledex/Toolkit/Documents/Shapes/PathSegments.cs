using System.Runtime.InteropServices;
using Cyledex.Toolkit.Documents.Shapes.Expressions;

namespace Cyledex.Toolkit.Documents.Shapes
{
    /// <summary>
    /// Closes the current figure of a path with a line back to its start.
    /// </summary>
    [ComVisible(true)]
    public class CloseSegment : PathSegment
    {
    }

    /// <summary>
    /// An elliptical arc from the current point: radii, start angle and swing angle in DrawingML
    /// units (angles in 60000ths of a degree).
    /// </summary>
    [ComVisible(true)]
    public class ArcToSegment : PathSegment
    {
        internal static readonly PropertyKey<Argument> WidthRadiusKey = new PropertyKey<Argument>();
        internal static readonly PropertyKey<Argument> HeightRadiusKey = new PropertyKey<Argument>();
        internal static readonly PropertyKey<Argument> StartAngleKey = new PropertyKey<Argument>();
        internal static readonly PropertyKey<Argument> SwingAngleKey = new PropertyKey<Argument>();

        internal ArcToSegment()
        {
        }

        public ArcToSegment(Argument widthRadius, Argument heightRadius, Argument startAngle, Argument swingAngle)
        {
            WidthRadius = widthRadius;
            HeightRadius = heightRadius;
            StartAngle = startAngle;
            SwingAngle = swingAngle;
        }

        public Argument WidthRadius { get => GetValue(WidthRadiusKey); private set => SetValue(WidthRadiusKey, value); }

        public Argument HeightRadius { get => GetValue(HeightRadiusKey); private set => SetValue(HeightRadiusKey, value); }

        public Argument StartAngle { get => GetValue(StartAngleKey); private set => SetValue(StartAngleKey, value); }

        public Argument SwingAngle { get => GetValue(SwingAngleKey); private set => SetValue(SwingAngleKey, value); }
    }

    /// <summary>
    /// A cubic Bezier curve from the current point through two control points to (X3, Y3).
    /// </summary>
    [ComVisible(true)]
    public class CubicBezierToSegment : PathSegment
    {
        internal static readonly PropertyKey<Argument> X1Key = new PropertyKey<Argument>();
        internal static readonly PropertyKey<Argument> Y1Key = new PropertyKey<Argument>();
        internal static readonly PropertyKey<Argument> X2Key = new PropertyKey<Argument>();
        internal static readonly PropertyKey<Argument> Y2Key = new PropertyKey<Argument>();
        internal static readonly PropertyKey<Argument> X3Key = new PropertyKey<Argument>();
        internal static readonly PropertyKey<Argument> Y3Key = new PropertyKey<Argument>();

        internal CubicBezierToSegment()
        {
        }

        public CubicBezierToSegment(Argument x1, Argument y1, Argument x2, Argument y2, Argument x3, Argument y3)
        {
            X1 = x1;
            Y1 = y1;
            X2 = x2;
            Y2 = y2;
            X3 = x3;
            Y3 = y3;
        }

        public Argument X1 { get => GetValue(X1Key); private set => SetValue(X1Key, value); }

        public Argument Y1 { get => GetValue(Y1Key); private set => SetValue(Y1Key, value); }

        public Argument X2 { get => GetValue(X2Key); private set => SetValue(X2Key, value); }

        public Argument Y2 { get => GetValue(Y2Key); private set => SetValue(Y2Key, value); }

        public Argument X3 { get => GetValue(X3Key); private set => SetValue(X3Key, value); }

        public Argument Y3 { get => GetValue(Y3Key); private set => SetValue(Y3Key, value); }
    }
}
