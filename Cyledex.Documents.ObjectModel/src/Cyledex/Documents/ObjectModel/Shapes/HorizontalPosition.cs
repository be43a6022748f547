using Cyledex.Documents.ObjectModel.Properties;
using System;

namespace Cyledex.Documents.ObjectModel.Shapes
{
    // Inside the namespace so these win over same-named internal types that Cyledex.Toolkit (referenced,
    // with InternalsVisibleTo) declares in the global namespace.
    using Cyledex.Documents.ObjectModel.Properties;

    /// <summary>
    /// Specifies the horizontal position of the shape.
    /// </summary>
    public struct HorizontalPosition
    {
        /// <summary>
        /// All four fields are always stored, but Type decides which of alignment and offset is
        /// meaningful. The accessors throw for the other one.
        /// </summary>
        private HorizontalPositionType type;
        private HorizontalPositionPositioningBase positioningBase;
        private HorizontalPositionAlignment alignment;
        private double offset;

        internal HorizontalPosition(HorizontalPositionType type, HorizontalPositionPositioningBase positioningBase, HorizontalPositionAlignment alignment, double offset)
        {
            this.type = type;
            this.positioningBase = positioningBase;
            this.alignment = alignment;
            this.offset = offset;
        }

        /// <summary>
        /// Gets the type of the horizontal position.
        /// </summary>
        public HorizontalPositionType Type => type;
        /// <summary>
        /// Gets the base positioning area.
        /// </summary>
        public HorizontalPositionPositioningBase PositioningBase => positioningBase;
        /// <summary>
        /// The specified alignment. Applies to <see cref="HorizontalPositionType.Alignment"/> only.
        /// </summary>
        public HorizontalPositionAlignment Alignment {
            get
            {
                // Reading Alignment on an offset-based position throws, rather than returning the
                // stored placeholder Left.
                if (type != HorizontalPositionType.Alignment)
                    throw new Exception(string.Format(Strings.NotApplicableTo_, type));
                return alignment;
            }
        }

        /// <summary>
        /// The specified offset from the base positioning area. Applies to <see cref="HorizontalPositionType.AbsoluteOffset"/> and <see cref="HorizontalPositionType.PercentageOffset"/>.
        /// </summary>
        public double Offset {
            get
            {
                // Reading Offset on an aligned position throws, rather than returning the stored
                // 0.
                if (type == HorizontalPositionType.Alignment)
                    throw new Exception(string.Format(Strings.NotApplicableTo_, type));
                return offset;
            }
        }

        /// <summary>
        /// Factory method for an Aligned position type.
        /// </summary>
        /// <param name="alignment">The alignment towards the base positioning area.</param>
        /// <param name="positioningBase">The base positioning area.</param>
        /// <returns>The aligned horizontal position.</returns>
        public static HorizontalPosition Aligned(HorizontalPositionAlignment alignment, HorizontalPositionPositioningBase positioningBase)
        {
            // The offset placeholder is 0. Equality compares it, so every aligned position with
            // the same alignment and base is equal.
            return new HorizontalPosition(HorizontalPositionType.Alignment, positioningBase, alignment, 0);
        }

        /// <summary>
        /// Factory method for an absolute offset position type.
        /// </summary>
        /// <param name="offset">The offset from the left edge of the base positioning area.</param>
        /// <param name="positioningBase">The base positioning area.</param>
        /// <returns>The horizontal position with an absolute offset.</returns>
        public static HorizontalPosition AbsoluteOffset(Length offset, HorizontalPositionPositioningBase positioningBase)
        {
            // The Length is converted to points here. Offset therefore returns points for this
            // type, and Left is only a placeholder.
            return new HorizontalPosition(HorizontalPositionType.AbsoluteOffset, positioningBase, HorizontalPositionAlignment.Left, offset.Points);
        }

        /// <summary>
        /// Factory method for a percentage offset position type.
        /// </summary>
        /// <param name="offset">The offset from the left edge of the base positioning area.</param>
        /// <param name="positioningBase">The base positioning area.</param>
        /// <returns>The horizontal position with a percentage offset.</returns>
        public static HorizontalPosition PercentageOffset(int offset, HorizontalPositionPositioningBase positioningBase)
        {
            // The percentage is stored as a raw number in the same field used for points; 50 stays
            // 50. How Offset is read depends on Type.
            return new HorizontalPosition(HorizontalPositionType.PercentageOffset, positioningBase, HorizontalPositionAlignment.Left, offset);
        }

        /// <summary>Determines whether two horizontal positions are equal.</summary>
        public static bool operator ==(HorizontalPosition hp1, HorizontalPosition hp2)
        {
            // The unused fields take part in the comparison too. The factories set them to fixed
            // placeholders, so equal inputs compare equal. An absolute offset of 50 and a
            // percentage of 50 differ only through type.
            return hp1.type == hp2.type &&
                hp1.positioningBase == hp2.positioningBase &&
                hp1.alignment == hp2.alignment &&
                hp1.offset == hp2.offset;
        }

        /// <summary>Determines whether two horizontal positions are different.</summary>
        public static bool operator !=(HorizontalPosition hp1, HorizontalPosition hp2)
        {
            return !(hp1 == hp2);
        }

        ///<summary>Determines whether the specified object is an equal horizontal position.</summary>
        public override bool Equals(object obj)
        {
            if (!(obj is HorizontalPosition))
                return false;
            return this == (HorizontalPosition)obj;
        }

        ///<summary>Returns the hash code for this instance.</summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
