using System.Linq;
using System.Runtime.InteropServices;
#region Imported types

using Cyledex.Documents.ObjectModel;

#endregion

using Cyledex.Documents.ObjectModel.Shapes.Expressions;

namespace Cyledex.Documents.ObjectModel.Shapes
{
    /// <summary>
    /// Specifies, that a Bezier curve be drawn from the last point in the specified path to the
    /// specified end point (<see cref="X2"/>, <see cref="Y2"/>), by using the specified control point
    /// (<see cref="X1"/>, <see cref="Y1"/>).
    /// </summary>
    [ComVisible(true)]
    public class QuadraticBezierToSegment : PathSegment
    {
        #region Constructors

        /// <summary>
        /// The parameterless constructor leaves all coordinates unset. It is internal, for use
        /// inside the library.
        /// </summary>
        internal QuadraticBezierToSegment()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QuadraticBezierToSegment" /> class.
        /// </summary>
        /// <param name="x1">The x-coordinate of the control point.</param>
        /// <param name="y1">The y-coordinate of the control point.</param>
        /// <param name="x2">The x-coordinate of the end point.</param>
        /// <param name="y2">The y-coordinate of the end point.</param>
        public QuadraticBezierToSegment(Argument x1, Argument y1, Argument x2, Argument y2)
        {
            // Control point first, then end point. This matches the order of the point elements
            // that the loader reads.
            X1 = x1;
            Y1 = y1;
            X2 = x2;
            Y2 = y2;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the x-coordinate of the control point for this Bezier curve.
        /// </summary>
        public Argument X1
        {
            get { return GetValue(X1Property); }
            private set { SetValue(X1Property, value); }
        }

        /// <summary>
        /// Gets the y-coordinate of the control point for this Bezier curve.
        /// </summary>
        public Argument Y1
        {
            get { return GetValue(Y1Property); }
            private set { SetValue(Y1Property, value); }
        }

        /// <summary>
        /// Gets the x-coordinate of the end point for this Bezier curve.
        /// </summary>
        public Argument X2
        {
            get { return GetValue(X2Property); }
            private set { SetValue(X2Property, value); }
        }

        /// <summary>
        /// Gets the y-coordinate of the end point for this Bezier curve.
        /// </summary>
        public Argument Y2
        {
            get { return GetValue(Y2Property); }
            private set { SetValue(Y2Property, value); }
        }

        #endregion

        #region Nested type: PropertyDescriptors

        /// <summary>
        /// These slots are registered without a name string, unlike the Path and Picture slots.
        /// </summary>
        internal static readonly PropertyKey<Argument> X1Property =
            CreateProperty<QuadraticBezierToSegment, Argument>(a => a.X1);

        internal static readonly PropertyKey<Argument> Y1Property =
            CreateProperty<QuadraticBezierToSegment, Argument>(a => a.Y1);

        internal static readonly PropertyKey<Argument> X2Property =
            CreateProperty<QuadraticBezierToSegment, Argument>(a => a.X2);

        internal static readonly PropertyKey<Argument> Y2Property =
            CreateProperty<QuadraticBezierToSegment, Argument>(a => a.Y2);

        #endregion
    }
}
