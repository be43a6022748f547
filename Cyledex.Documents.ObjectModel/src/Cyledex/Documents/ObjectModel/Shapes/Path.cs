using System.Linq;
using Cyledex.Documents.ObjectModel.Shapes.Expressions;

namespace Cyledex.Documents.ObjectModel.Shapes
{
    /// <summary>
    /// Represents the shape outline description of the path.
    /// </summary>
    public class Path : DocumentObject
    {
        private Argument startingPointX;
        private Argument startingPointY;
        private double width;
        private double height;
        private bool closed;
        private PathSegmentCollection segments;

        /// <summary>
        /// Initializes a new instance of the <see cref="Path"/> class.
        /// </summary>
        public Path()
        {
            // Width and height default to 1 and the segment list starts empty. The starting point
            // stays default(Argument) until it is set.
            segments = new PathSegmentCollection();
            width = 1;
            height = 1;
        }

        /// <summary>
        /// Represents the path width.
        /// </summary>
        public double Width => width;

        /// <summary>
        /// The setters are internal, so outside this assembly a path is read-only. None of them
        /// validates its input.
        /// </summary>
        internal void SetWidth(double width)
        {
            this.width = width;
        }

        /// <summary>
        /// Represents the path height.
        /// </summary>
        public double Height => height;

        internal void SetHeight(double height)
        {
            this.height = height;
        }

        /// <summary>
        /// The starting point of the path: the x-coordinate.
        /// </summary>
        public Argument StartingPointX => startingPointX;

        internal void SetStartingPointX(Argument value)
        {
            this.startingPointX = value;
        }

        /// <summary>
        /// The starting point of the path: the y-coordinate.
        /// </summary>
        public Argument StartingPointY => startingPointY;

        internal void SetStartingPointY(Argument value)
        {
            this.startingPointY = value;
        }

        /// <summary>
        /// Specifies if the path is closed.
        /// </summary>
        public bool IsClosed => closed;

        internal void SetIsClosed(bool value)
        {
            closed = value;
        }

        /// <summary>
        /// Represents the collection of PathSegments.
        /// </summary>
        public PathSegmentCollection Segments => segments;

        /// <summary>
        /// This replaces the list reference. A Segments list read earlier keeps pointing at the old
        /// collection.
        /// </summary>
        internal void SetSegments(PathSegmentCollection segments)
        {
            this.segments = segments;
        }

        /// <summary>
        /// Gets a value specifying whether this path has a stroke.
        /// </summary>
        public bool HasStroke => true;

        /// <summary>
        /// Gets a value specifying the fill for this path.
        /// </summary>
        public PathFillMode FillMode => PathFillMode.Normal;

        internal override void OnCreateCopy(DocumentObject dest, CloneContext context)
        {
            base.OnCreateCopy(dest, context);
            var target = (Path)dest;
            target.startingPointX = startingPointX;
            target.startingPointY = startingPointY;
            target.width = width;
            target.height = height;
            target.closed = closed;
            target.segments = new PathSegmentCollection();
            target.segments.AddRange(segments.Select(s => (PathSegment)s.Clone()));
        }
    }
}
