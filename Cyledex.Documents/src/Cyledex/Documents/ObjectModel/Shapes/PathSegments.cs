using System.Runtime.InteropServices;
using Cyledex.Documents.ObjectModel.Shapes.Expressions;

// Written for this build: the path segments the shape loader (Shape.cs in Cyledex.Documents.ObjectModel) and the builders
// create and draw besides LineToSegment, ArcToSegment (in Cyledex.Documents.ObjectModel) and
// QuadraticBezierToSegment (in Cyledex.Documents). Same form as QuadraticBezierToSegment.
namespace Cyledex.Documents.ObjectModel.Shapes
{
    /// <summary>
    /// Starts a new figure at the given point without drawing.
    /// </summary>
    [ComVisible(true)]
    public class MoveToSegment : PathSegment
    {
        internal MoveToSegment()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MoveToSegment" /> class.
        /// </summary>
        public MoveToSegment(Argument x, Argument y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Gets the x-coordinate of the point moved to.
        /// </summary>
        public Argument X
        {
            get { return GetValue(XProperty); }
            private set { SetValue(XProperty, value); }
        }

        /// <summary>
        /// Gets the y-coordinate of the point moved to.
        /// </summary>
        public Argument Y
        {
            get { return GetValue(YProperty); }
            private set { SetValue(YProperty, value); }
        }

        internal static readonly PropertyKey<Argument> XProperty =
            CreateProperty<MoveToSegment, Argument>(a => a.X);

        internal static readonly PropertyKey<Argument> YProperty =
            CreateProperty<MoveToSegment, Argument>(a => a.Y);
    }

    /// <summary>
    /// Closes the current figure with a straight line back to its start.
    /// </summary>
    [ComVisible(true)]
    public class CloseSegment : PathSegment
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CloseSegment" /> class.
        /// </summary>
        public CloseSegment()
        {
        }
    }

    /// <summary>
    /// A cubic Bezier curve from the current point to (<see cref="X3"/>, <see cref="Y3"/>) with the
    /// control points (<see cref="X1"/>, <see cref="Y1"/>) and (<see cref="X2"/>, <see cref="Y2"/>).
    /// </summary>
    [ComVisible(true)]
    public class CubicBezierToSegment : PathSegment
    {
        internal CubicBezierToSegment()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CubicBezierToSegment" /> class.
        /// </summary>
        public CubicBezierToSegment(Argument x1, Argument y1, Argument x2, Argument y2, Argument x3, Argument y3)
        {
            X1 = x1;
            Y1 = y1;
            X2 = x2;
            Y2 = y2;
            X3 = x3;
            Y3 = y3;
        }

        /// <summary>Gets the x-coordinate of the first control point.</summary>
        public Argument X1 { get { return GetValue(X1Property); } private set { SetValue(X1Property, value); } }

        /// <summary>Gets the y-coordinate of the first control point.</summary>
        public Argument Y1 { get { return GetValue(Y1Property); } private set { SetValue(Y1Property, value); } }

        /// <summary>Gets the x-coordinate of the second control point.</summary>
        public Argument X2 { get { return GetValue(X2Property); } private set { SetValue(X2Property, value); } }

        /// <summary>Gets the y-coordinate of the second control point.</summary>
        public Argument Y2 { get { return GetValue(Y2Property); } private set { SetValue(Y2Property, value); } }

        /// <summary>Gets the x-coordinate of the end point.</summary>
        public Argument X3 { get { return GetValue(X3Property); } private set { SetValue(X3Property, value); } }

        /// <summary>Gets the y-coordinate of the end point.</summary>
        public Argument Y3 { get { return GetValue(Y3Property); } private set { SetValue(Y3Property, value); } }

        internal static readonly PropertyKey<Argument> X1Property = CreateProperty<CubicBezierToSegment, Argument>(a => a.X1);
        internal static readonly PropertyKey<Argument> Y1Property = CreateProperty<CubicBezierToSegment, Argument>(a => a.Y1);
        internal static readonly PropertyKey<Argument> X2Property = CreateProperty<CubicBezierToSegment, Argument>(a => a.X2);
        internal static readonly PropertyKey<Argument> Y2Property = CreateProperty<CubicBezierToSegment, Argument>(a => a.Y2);
        internal static readonly PropertyKey<Argument> X3Property = CreateProperty<CubicBezierToSegment, Argument>(a => a.X3);
        internal static readonly PropertyKey<Argument> Y3Property = CreateProperty<CubicBezierToSegment, Argument>(a => a.Y3);
    }
}
