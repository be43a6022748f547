using System;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Tables
{
	/// <summary>
	/// Defines the vertical position of a table.
	/// </summary>
#pragma warning disable CS0660, CS0661
	[ComVisible(true)]
	public struct TableVerticalPosition
#pragma warning restore CS0660, CS0661
	{
		/// <summary>
		/// Only one of _alignment and _offset is meaningful, chosen by _type. The unused one keeps
		/// the placeholder set by the factories and still takes part in equality.
		/// </summary>
		TableVerticalPositionType _type;
		TableVerticalPositionPositioningBase _positioningBase;
		TableVerticalPositionAlignment _alignment;
		Length _offset;

		/// <summary>
		/// Only the factories below build public values, and they always fill the unused field with
		/// a fixed placeholder. Code inside the assembly using this constructor must keep that
		/// rule, or equal-meaning positions will compare unequal.
		/// </summary>
		internal TableVerticalPosition(TableVerticalPositionType type,
			TableVerticalPositionPositioningBase positioningBase, TableVerticalPositionAlignment alignment, Length offset)
		{
			_type = type;
			_positioningBase = positioningBase;
			_alignment = alignment;
			_offset = offset;
		}

		/// <summary>
		/// Gets the type of the table vertical position. 
		/// </summary>
		/// <returns>The type of the <see cref="TableVerticalPosition"/>.</returns>
		public TableVerticalPositionType Type => this._type;

		/// <summary>
		/// Gets the positioning base of the table vertical position. 
		/// </summary>
		/// <returns>The positioning base of the <see cref="TableVerticalPosition"/>.</returns>
		public TableVerticalPositionPositioningBase PositioningBase => this._positioningBase;

		/// <summary>
		/// Gets the alignment of the table vertical position if its type is <see cref="TableVerticalPositionType.Alignment"/>. Throws otherwise.
		/// </summary>
		/// <returns>
		/// The alignment of the <see cref="TableVerticalPosition"/> if its type is <see cref="TableVerticalPositionType.Alignment"/>, otherwise throws.
		/// </returns>
		public TableVerticalPositionAlignment Alignment
		{
			get
			{
				// Throws a plain Exception, so callers should check Type before reading Alignment
				// instead of catching.
				if (this._type != TableVerticalPositionType.Alignment)
					throw new Exception(string.Format("Accessing Alignment of an {0} TableVerticalPosition is not allowed!", this._type));

				return this._alignment;
			}
		}

		/// <summary>
		/// Gets the offset of the table vertical position if its type is not <see cref="TableVerticalPositionType.Alignment"/>. Throws otherwise.
		/// </summary>
		/// <returns>
		/// The offset of the <see cref="TableVerticalPosition"/> if its type is not <see cref="TableVerticalPositionType.Alignment"/>, otherwise throws.
		/// </returns>
		public Length Offset
		{
			get
			{
				// Reverse of the Alignment check: any type other than Alignment may read the
				// offset, not only AbsoluteOffset.
				if (this._type == TableVerticalPositionType.Alignment)
					throw new Exception(string.Format("Accessing Offset of an {0} TableVerticalPosition is not allowed!", this._type));

				return this._offset;
			}
		}

		/// <summary>
		/// Returns a new instance of <see cref="TableVerticalPosition"/> with type <see cref="TableVerticalPositionType.Alignment"/>, and
		/// the specified alignment and positioning base.
		/// </summary>
		/// <param name="alignment">The desired alignment.</param>
		/// <param name="positioningBase">The desired positioning base.</param>
		/// <returns>A new instance of <see cref="TableVerticalPosition"/> with type <see cref="TableVerticalPositionType.Alignment"/>,
		/// and the specified alignment and positioning base.</returns>
		public static TableVerticalPosition Aligned(TableVerticalPositionAlignment alignment,
			TableVerticalPositionPositioningBase positioningBase)
		{
			// Offset is fixed at 0 so that aligned positions with the same alignment and base
			// compare equal.
			return new TableVerticalPosition(TableVerticalPositionType.Alignment, positioningBase, alignment, 0);
		}

		/// <summary>
		/// Returns a new instance of <see cref="TableVerticalPosition"/> with type <see cref="TableVerticalPositionType.AbsoluteOffset"/>, and
		/// the specified offset and positioning base.
		/// </summary>
		/// <param name="offset">The desired offset.</param>
		/// <param name="positioningBase">The desired positioning base.</param>
		public static TableVerticalPosition AbsoluteOffset(Length offset, TableVerticalPositionPositioningBase positioningBase)
		{
			// Top is a placeholder that Alignment never returns for this type. A fixed value keeps
			// equality consistent.
			return new TableVerticalPosition(TableVerticalPositionType.AbsoluteOffset, positioningBase, TableVerticalPositionAlignment.Top, offset);
		}

		/// <summary>
		/// Determines whether two specified instances of <see cref="TableVerticalPosition"/> are equal.
		/// </summary>
		/// <param name="vp1">The first values to compare.</param>
		/// <param name="vp2">The second values to compare.</param>
		/// <returns><strong>true</strong> if the values are equal; otherwise, <strong>false</strong>.</returns>
		public static bool operator ==(TableVerticalPosition vp1, TableVerticalPosition vp2)
		{
			// All four fields are compared, including the unused one, so the factory placeholders
			// must stay fixed for equality to follow meaning.
			return vp1._type == vp2._type &&
				vp1._positioningBase == vp2._positioningBase &&
				vp1._alignment == vp2._alignment &&
				vp1._offset == vp2._offset;
		}

		/// <summary>
		/// Determines whether two specified instances of <see cref="TableVerticalPosition"/> are unequal.
		/// </summary>
		/// <param name="vp1">The first values to compare.</param>
		/// <param name="vp2">The second values to compare.</param>
		/// <returns><strong>true</strong> if the values are unequal; otherwise, <strong>false</strong>.</returns>
		public static bool operator !=(TableVerticalPosition vp1, TableVerticalPosition vp2)
		{
			return !(vp1 == vp2);
		}

		/// <summary>
		/// Determines whether a <see cref="TableVerticalPosition"/> object is equal to the specified value.
		/// </summary>
		/// <param name="obj">The value to test against.</param>
		/// <returns><strong>true</strong> if the two objects are equal; otherwise <strong>false</strong>.</returns>
		public override bool Equals(object obj)
		{
			// Null, or a boxed value of any other type, yields false.
			if (!(obj is TableVerticalPosition))
				return false;

			return this == (TableVerticalPosition)obj;
		}

		/// <summary>
		/// Returns a hash code for this <see cref="TableVerticalPosition"/>.
		/// </summary>
		/// <returns>A hash code for this <see cref="TableVerticalPosition"/>.</returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
