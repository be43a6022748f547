using System.Runtime.InteropServices;
using Cyledex.Toolkit.Documents.Shapes.Expressions;

namespace Cyledex.Toolkit.Documents.Shapes
{
    /// <summary>
    /// Represents the quadratic bezier curve to segment.
    /// </summary>
    [ComVisible(true)]
    public class QuadraticBezierToSegment : PathSegment
    {
        /// <summary>
        /// Static keys for the control point and end point coordinates.
        /// </summary>
        internal static readonly PropertyKey<Argument> X1Key = new PropertyKey<Argument>();
        internal static readonly PropertyKey<Argument> Y1Key = new PropertyKey<Argument>();
        internal static readonly PropertyKey<Argument> X2Key = new PropertyKey<Argument>();
        internal static readonly PropertyKey<Argument> Y2Key = new PropertyKey<Argument>();

        internal QuadraticBezierToSegment()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QuadraticBezierToSegment"/> class.
        /// </summary>
        /// <param name="x1">The x-coordinate for the Initial control point of the Quadratic Bezier curve.</param>
        /// <param name="y1">The y-coordinate for the Initial control point of the Quadratic Bezier curve.</param>
        /// <param name="x2">The x-coordinate for the final control point of the Quadratic Bezier curve.</param>
        /// <param name="y2">The y-coordinate for the final control point of the Quadratic Bezier curve.</param>
        public QuadraticBezierToSegment(Argument x1, Argument y1, Argument x2, Argument y2)
        {
            X1 = x1;
            Y1 = y1;
            X2 = x2;
            Y2 = y2;
        }

        /// <summary>
        /// The x-coordinate for the initial control point of the Quadratic Bezier curve.
        /// </summary>
        public Argument X1 { get => GetValue(X1Key); private set => SetValue(X1Key, value); }

        /// <summary>
        /// The y-coordinate for the initial control point of the Quadratic Bezier curve.
        /// </summary>
        public Argument Y1 { get => GetValue(Y1Key); private set => SetValue(Y1Key, value); }

        /// <summary>
        /// The x-coordinate for the final control point of the Quadratic Bezier curve.
        /// </summary>
        public Argument X2 { get => GetValue(X2Key); private set => SetValue(X2Key, value); }

        /// <summary>
        /// The y-coordinate for the final control point of the Quadratic Bezier curve.
        /// </summary>
        public Argument Y2 { get => GetValue(Y2Key); private set => SetValue(Y2Key, value); }
    }
}
