using System.Runtime.InteropServices;
using Cyledex.Toolkit.Documents.Shapes.Expressions;

namespace Cyledex.Toolkit.Documents.Shapes
{
    /// <summary>
    /// Represents move to segment in a geometry path.
    /// </summary>
    [ComVisible(true)]
    public class MoveToSegment : PathSegment
    {
        /// <summary>
        /// Static keys under which the target point coordinates are stored.
        /// </summary>
        internal static readonly PropertyKey<Argument> XKey = new PropertyKey<Argument>();
        internal static readonly PropertyKey<Argument> YKey = new PropertyKey<Argument>();

        internal MoveToSegment()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MoveToSegment"/> class.
        /// </summary>
        /// <param name="x">The X coordinate for the end point of this move to segment.</param>
        /// <param name="y">The Y coordinate for the end point of this move to segment.</param>
        public MoveToSegment(Argument x, Argument y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// The X coordinate for the end point of this move to segment.
        /// </summary>
        public Argument X { get => GetValue(XKey); private set => SetValue(XKey, value); }

        /// <summary>
        /// The Y coordinate for the end point of this move segment.
        /// </summary>
        public Argument Y { get => GetValue(YKey); private set => SetValue(YKey, value); }
    }
}
