using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Shapes
{
    /// <summary>
    /// Represents a geometry path in a shape.
    /// </summary>
    [ComVisible(true)]
    public class Path : DocumentObject
    {
        internal static readonly PropertyKey<double> WidthKey = new PropertyKey<double>();
        internal static readonly PropertyKey<double> HeightKey = new PropertyKey<double>();
        internal static readonly PropertyKey<Expressions.Argument> StartingPointXKey = new PropertyKey<Expressions.Argument>();
        internal static readonly PropertyKey<Expressions.Argument> StartingPointYKey = new PropertyKey<Expressions.Argument>();
        internal static readonly PropertyKey<bool> IsClosedKey = new PropertyKey<bool>();
        internal static readonly PropertyKey<bool> HasStrokeKey = new PropertyKey<bool>();
        internal static readonly PropertyKey<PathFillMode> FillModeKey = new PropertyKey<PathFillMode>();
        internal static readonly PropertyKey<PathSegmentCollection> SegmentsKey = new PropertyKey<PathSegmentCollection>();

        /// <summary>
        /// Gets the width which the lineTo, arcTo, curveTo, and moveTo commands were rendered within.
        /// This value must be greater than 0.
        /// </summary>
        public double Width
        {
            get { return GetValue(WidthKey); }
            internal set => SetValue(WidthKey, value);
        }

        /// <summary>
        /// Gets the height which the lineTo, arcTo, curveTo, and moveTo commands were rendered within.
        /// This value must be greater than 0.
        /// </summary>
        public double Height
        {
            get { return GetValue(HeightKey); }
            internal set => SetValue(HeightKey, value);
        }

        /// <summary>
        /// The x-coordinate of the starting point of the path.
        /// </summary>
        public Expressions.Argument StartingPointX
        {
            get { return GetValue(StartingPointXKey); }
            internal set => SetValue(StartingPointXKey, value);
        }

        /// <summary>
        /// The y-coordinate of the starting point of the path.
        /// </summary>
        public Expressions.Argument StartingPointY
        {
            get { return GetValue(StartingPointYKey); }
            internal set => SetValue(StartingPointYKey, value);
        }
        
        /// <summary>
        /// Path is closed or not.
        /// See section 20.1.9.18 in ISO32000-1:2013
        /// </summary>
        public bool IsClosed
        {
            get { return GetValue(IsClosedKey); }
            internal set => SetValue(IsClosedKey, value);
        }

        /// <summary>
        /// Determines wether the path uses stroke.
        /// </summary>
        public bool HasStroke
        {
            get { return GetValue(HasStrokeKey); }
            internal set => SetValue(HasStrokeKey, value);
        }

        /// <summary>
        /// Determines fill mode of the path.
        /// </summary>
        public PathFillMode FillMode
        {
            get { return GetValue(FillModeKey); }
            internal set => SetValue(FillModeKey, value);
        }

        /// <summary>
        /// Gets the sequence of segments that compose the geometry path.
        /// </summary>
        public PathSegmentCollection Segments
        {
            get { return GetValue(SegmentsKey); }
            private set => SetValue(SegmentsKey, value);
        }

        /// <summary>
        /// Width and height come from the first path only, so later paths are assumed to share its
        /// coordinate space; an empty sequence yields a path with no segments.
        /// </summary>
        internal static Path Combine(IEnumerable<Path> paths)
        {
            var combinedPath = new Path();
            bool firstPath = true;
            foreach (Path path in paths)
            {
                if (firstPath)
                {
                    combinedPath.Width = path.Width;
                    combinedPath.Height = path.Height;
                }

                // A move to each path's starting point keeps the merged subpaths from being joined
                // by a line drawn from the previous path's end.
                combinedPath.Segments.Add(new MoveToSegment(path.StartingPointX, path.StartingPointY));
                // Segments are cloned so the combined path never shares segment objects with the
                // source paths.
                combinedPath.Segments.AddRange(path.Segments.Select(s => (PathSegment)s.Clone()));

                // Cleared after the first iteration so the size is taken once.
                firstPath = false;
            }

            return combinedPath;

        }
    }
}
