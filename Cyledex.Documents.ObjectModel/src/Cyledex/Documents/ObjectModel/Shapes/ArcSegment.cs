using Cyledex.Documents.ObjectModel.Shapes.Expressions;

namespace Cyledex.Documents.ObjectModel.Shapes
{
    /// <summary>
    /// Represents the path segment of type Arc that is drawn from the current point to the next point specified by the angle and x/y radii arguments.
    /// </summary>
    public class ArcToSegment : PathSegment
    {
        /// <summary>
        /// Each value is an Argument, so it can be a literal, a variable or a formula reference.
        /// </summary>
        private Argument widthRadius;
        private Argument heightRadius;
        /// <summary>
        /// Angles are clockwise degrees with 0 pointing up. For example, start 90 with swing 180
        /// runs from the right, through the bottom, to the left.
        /// </summary>
        private Argument startAngle; //in degrees
        private Argument swingAngle; //in degrees

        /// <summary>
        /// Used by cloning (DocumentObject.CloneWithContext needs a parameterless constructor);
        /// the arguments are copied in OnCreateCopy.
        /// </summary>
        internal ArcToSegment()
        {
        }

        internal override void OnCreateCopy(DocumentObject dest, CloneContext context)
        {
            base.OnCreateCopy(dest, context);
            var target = (ArcToSegment)dest;
            target.widthRadius = widthRadius;
            target.heightRadius = heightRadius;
            target.startAngle = startAngle;
            target.swingAngle = swingAngle;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ArcToSegment"/> class with specified parameters.
        /// </summary>
        /// <param name="widthRadius">Horizontal radius.</param>
        /// <param name="heightRadius">Vertical radius.</param>
        /// <param name="startAngle">The start angle. Specified in clockwise degrees, with 0 representing up, 90 - right, 180 - down, 270 - left.</param>
        /// <param name="swingAngle">The arc angle adjusted clockwise.</param>
        public ArcToSegment(Argument widthRadius, Argument heightRadius, Argument startAngle, Argument swingAngle)
        {
            // The values are stored exactly as given, with no range or kind check. Assignment
            // order has no effect.
            this.widthRadius = widthRadius;
            this.heightRadius = heightRadius;
            this.swingAngle = swingAngle;
            this.startAngle = startAngle;
        }

        /// <summary>
        /// Horizontal radius.
        /// </summary>
        public Argument WidthRadius => widthRadius;

        /// <summary>
        /// Vertical radius.
        /// </summary>
        public Argument HeightRadius => heightRadius;

        /// <summary>
        /// The start angle. Specified in clockwise degrees, with 0 representing up, 90 - right, 180 - down, 270 - left.
        /// </summary>
        public Argument StartAngle => startAngle;

        /// <summary>
        /// The arc angle adjusted clockwise.
        /// </summary>
        public Argument SwingAngle => swingAngle;
    }
}
