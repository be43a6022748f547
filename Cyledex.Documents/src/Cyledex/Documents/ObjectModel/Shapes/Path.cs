using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Cyledex.Documents.ObjectModel.Shapes.Expressions;
#region Imported types

using Cyledex.Documents.ObjectModel;

#endregion

namespace Cyledex.Documents.ObjectModel.Shapes
{
    /// <summary>
    /// Represents a path in a single shape.
    /// </summary>
    [ComVisible(true)]
    public class Path : DocumentObject
    {
         #region Constructors

        #endregion

        #region Public properties

        /// <summary>
        /// Gets a value specifying the custom geometry path width.
        /// </summary>
        public double Width
        {
            internal set { SetValue(WidthProperty, value); }
        }
        /// <summary>
        /// Gets a value specifying the custom geometry path height.
        /// </summary>
        public double Height
        {
            internal set { SetValue(HeightProperty, value); }
        }
        /// <summary>
        /// Gets a value specifying the starting x point for this path.
        /// </summary>
        public Argument StartingPointX
        {
            internal set { SetValue(StartingPointXProperty, value); }
        }
        /// <summary>
        /// Gets a value specifying the starting y point for this path.
        /// </summary>
        public Argument StartingPointY
        {
            internal set { SetValue(StartingPointYProperty, value); }
        }
        /// <summary>
        /// Gets a value specifying whether this path shall be automatically closed.
        /// </summary>
        public bool IsClosed
        {
            internal set { SetValue(IsClosedProperty, value); }
        }
        /// <summary>
        /// Gets a value specifying whether this path has a stroke.
        /// </summary>
        public bool HasStroke
        {
            internal set { SetValue(HasStrokeProperty, value); }
        }
        /// <summary>
        /// Gets a value specifying the fill for this custom geometry path.
        /// </summary>
        public PathFillMode FillMode
        {
            internal set { SetValue(FillModeProperty, value); }
        }
        /// <summary>
        /// Represents a collection of MoveTo, LineTo, ArcTo, QuadraticBezierTo, CubicBezierTo, and Close segments.
        /// </summary>
        public PathSegmentCollection Segments
        {
            private set { SetValue(SegmentsProperty, value); }
        }
        #endregion
        #region Internal methods

        /// <summary>
        /// Combines several paths into one path. Width and height come from the first path only,
        /// and the result is empty when the sequence is empty.
        /// </summary>
        internal static Path Merge(IEnumerable<Path> paths)
        {
            Path result = new Path();

            bool isFirst = true;
            foreach (var path in paths)
            {
                if (isFirst)
                {
                    result.Width = path.Width;
                    result.Height = path.Height;
                }

                // Each source path's starting point becomes an explicit MoveTo, so the merged path
                // jumps to the next subpath instead of drawing a line to it.
                result.Segments.Add(new MoveToSegment(path.StartingPointX, path.StartingPointY));
                // Segments are cloned because a segment belongs to one owning collection, and
                // adding the originals would share them between paths.
                result.Segments.AddRange(path.Segments.Select(s => (PathSegment)s.Clone()));

                // Later paths keep their own segments, but their Width and Height are ignored.
                isFirst = false;
            }

            return result;
        }
        
        #endregion

        #region Nested type: PropertyDescriptors

        #endregion
        internal static readonly PropertyKey<double> WidthProperty = RegisterProperty<Path, double>(a => a.Width, StringLookup.GetString(1626259911));
        internal static readonly PropertyKey<double> HeightProperty = RegisterProperty<Path, double>(a => a.Height, StringLookup.GetString(1626225053));
        internal static readonly PropertyKey<Argument> StartingPointXProperty = RegisterProperty<Path, Argument>(a => a.StartingPointX, StringLookup.GetString(1626259921));
        internal static readonly PropertyKey<Argument> StartingPointYProperty = RegisterProperty<Path, Argument>(a => a.StartingPointY, StringLookup.GetString(1626259944));
        internal static readonly PropertyKey<bool> IsClosedProperty = RegisterProperty<Path, bool>(a => a.IsClosed, StringLookup.GetString(1626260002));
        internal static readonly PropertyKey<bool> HasStrokeProperty = RegisterProperty<Path, bool>(a => a.HasStroke, StringLookup.GetString(1626291255));
        internal static readonly PropertyKey<PathFillMode> FillModeProperty = RegisterProperty<Path, PathFillMode>(a => a.FillMode, StringLookup.GetString(1626291248));
        /// <summary>
        /// The factory gives every Path its own segment collection owned by that path, so Segments
        /// can be used right after construction without being assigned.
        /// </summary>
        internal static readonly PropertyKey<PathSegmentCollection> SegmentsProperty = RegisterProperty<Path, PathSegmentCollection>(a => a.Segments, a => new PathSegmentCollection(a), StringLookup.GetString(1626265071));
    }
}
