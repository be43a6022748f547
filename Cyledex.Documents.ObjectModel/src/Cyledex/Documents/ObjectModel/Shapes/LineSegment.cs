using Cyledex.Documents.ObjectModel.Shapes.Expressions;

namespace Cyledex.Documents.ObjectModel.Shapes
{
    /// <summary>
    /// Represents the path segment of type Line that is drawn from the current point to the specified point.
    /// </summary>
    public class LineToSegment : PathSegment
    {
        /// <summary>
        /// These are the target point's coordinates. The segment starts from the current point left
        /// by the previous segment or by the path start.
        /// </summary>
        private Argument x;
        private Argument y;

        /// <summary>
        /// Used by cloning (DocumentObject.CloneWithContext needs a parameterless constructor);
        /// the arguments are copied in OnCreateCopy.
        /// </summary>
        internal LineToSegment()
        {
        }

        internal override void OnCreateCopy(DocumentObject dest, CloneContext context)
        {
            base.OnCreateCopy(dest, context);
            var target = (LineToSegment)dest;
            target.x = x;
            target.y = y;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LineToSegment"/> class with specified parameters.
        /// </summary>
        /// <param name="x">The x-coordinate of the target point.</param>
        /// <param name="y">The y-coordinate of the target point.</param>
        public LineToSegment(Argument x, Argument y)
        {
            // The coordinates are stored as given, with no check of Argument kind.
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// The x-coordinate of the target point.
        /// </summary>
        public Argument X { get { return x; } }

        /// <summary>
        /// The y-coordinate of the target point.
        /// </summary>
        public Argument Y { get { return y; } }
    }
}
