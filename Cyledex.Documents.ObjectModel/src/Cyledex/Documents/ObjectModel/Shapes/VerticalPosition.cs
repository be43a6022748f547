using Cyledex.Documents.ObjectModel.Properties;
using System;

namespace Cyledex.Documents.ObjectModel.Shapes
{
    /// <summary>
    /// Immutable vertical position of a shape, created only through the static factories. Type
    /// decides which of Alignment or Offset can be read.
    /// </summary>
    public struct VerticalPosition
    {
        private VerticalPositionType type;
        private VerticalPositionPositioningBase positioningBase;
        private VerticalPositionAlignment alignment;
        private double offset;

        internal VerticalPosition(VerticalPositionType type, VerticalPositionPositioningBase positioningBase, VerticalPositionAlignment alignment, double offset)
        {
            this.type = type;
            this.positioningBase = positioningBase;
            this.alignment = alignment;
            this.offset = offset;
        }

		/// <summary>
		/// Specifies how the shape is positioned vertically.
		/// </summary>
		public VerticalPositionType Type { get { return type; } }

		/// <summary>
		/// Specifies the base for positioning the shape vertically, in case <see cref="ObjectModel.Shapes.Shape.VerticalPosition"/> is set to <see cref="ObjectModel.Shapes.VerticalPositionType.Alignment"/> or <see cref="ObjectModel.Shapes.VerticalPositionType.AbsoluteOffset"/>.
		/// </summary>
		public VerticalPositionPositioningBase PositioningBase { get { return positioningBase; } }

		/// <summary>
		/// Specifies the alignment of the shape when <see cref="Type"/> is set to <see cref="ObjectModel.Shapes.VerticalPositionType.Alignment"/>.
		/// </summary>
		public VerticalPositionAlignment Alignment
        {
            get
            {
                // Alignment is readable only for the Alignment type; any other type throws.
                if (type != VerticalPositionType.Alignment)
                    throw new Exception(string.Format(Resources.Exception_UseAlignmentOnlyIfPositionedAligned, type));

                return alignment;
            }
        }

		/// <summary>
		/// Specifies the absolute offset in points of the shape when <see cref="Type"/> is set to <see cref="ObjectModel.Shapes.VerticalPositionType.AbsoluteOffset"/> or the offset in percents if <see cref="Type"/> is set to  <see cref="ObjectModel.Shapes.VerticalPositionType.PercentageOffset"/>.
		/// </summary>
		public double Offset
        {
            get
            {
                // Offset throws for the Alignment type. It holds points for AbsoluteOffset and a
                // whole percentage for PercentageOffset.
                if (type == VerticalPositionType.Alignment)
                    throw new Exception(string.Format(Resources.Exception_UseAlignmentOnlyIfPositionedAligned, type));

                return offset;
            }
        }

		/// <summary>
		/// Initializes a new instance of the VerticalPosition struct with vertical positioning aligned to a specified alignment.
		/// </summary>
		/// <param name="alignment">The alignment of the shape.</param>
		/// <param name="positioningBase">Specifies what the offset of the shape is relative to.</param>
		/// <returns></returns>
		public static VerticalPosition Aligned(VerticalPositionAlignment alignment, VerticalPositionPositioningBase positioningBase)
        {
            // The offset is stored as 0, so two aligned positions compare equal whenever their
            // alignment and base match.
            return new VerticalPosition(VerticalPositionType.Alignment, positioningBase, alignment, 0);
        }

		/// <summary>
		/// Initializes a new instance of the VerticalPosition struct with vertical positioning at a specified absolute offset.
		/// </summary>
		/// <param name="offset">The offset of the shape.</param>
		/// <param name="positioningBase">Specifies what the offset of the shape is relative to.</param>
		/// <returns></returns>
		public static VerticalPosition AbsoluteOffset(Length offset, VerticalPositionPositioningBase positioningBase)
        {
            // The length is converted to points here. Alignment is fixed to Top; it cannot be read
            // for this type, but it keeps equality consistent.
            return new VerticalPosition(VerticalPositionType.AbsoluteOffset, positioningBase, VerticalPositionAlignment.Top, offset.Points);
        }

		/// <summary>
		/// Initializes a new instance of the VerticalPosition struct with vertical positioning at the specified percentage offset relative to a base.
		/// </summary>
		/// <param name="offset">The offset of the shape.</param>
		/// <param name="positioningBase">Specifies what the offset of the shape is relative to.</param>
		/// <returns></returns>
		public static VerticalPosition PercentageOffset(int offset, VerticalPositionPositioningBase positioningBase)
        {
            // The integer percentage is stored as a double, so 25 becomes 25.0. Alignment is fixed
            // to Top for the same reason as in AbsoluteOffset.
            return new VerticalPosition(VerticalPositionType.PercentageOffset, positioningBase, VerticalPositionAlignment.Top, offset);
        }

        public static bool operator ==(VerticalPosition vp1, VerticalPosition vp2)
        {
            // All four fields are compared, including the one Type makes unreadable. The factories
            // fix that field, so equal inputs compare equal. Offsets are compared exactly.
            return vp1.type == vp2.type && vp1.positioningBase == vp2.positioningBase && vp1.alignment == vp2.alignment && vp1.offset == vp2.offset;
        }

        public static bool operator !=(VerticalPosition vp1, VerticalPosition vp2)
        {
            return !(vp1 == vp2);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is VerticalPosition))
                return false;

            return this == (VerticalPosition)obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
	}
}
