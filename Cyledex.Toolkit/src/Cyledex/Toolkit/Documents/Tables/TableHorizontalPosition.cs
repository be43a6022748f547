using System;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Tables
{
	/// <summary>
	/// Defines the horizontal position of a table.
	/// </summary>
#pragma warning disable CS0660, CS0661
	[ComVisible(true)]
	public struct TableHorizontalPosition
#pragma warning restore CS0660, CS0661
	{
		/// <summary>
		/// Only one of _alignment and _offset is meaningful, chosen by _type. The other still holds
		/// the placeholder written by the factories, and equality compares it too.
		/// </summary>
		TableHorizontalPositionType _type;
		TableHorizontalPositionPositioningBase _positioningBase;
		TableHorizontalPositionAlignment _alignment;
		Length _offset;

		/// <summary>
		/// Outside code builds positions only through Aligned and AbsoluteOffset, which always fill
		/// the unused field with a fixed placeholder. Callers inside the assembly must do the same,
		/// or two positions that mean the same thing will compare unequal.
		/// </summary>
		internal TableHorizontalPosition(TableHorizontalPositionType type, TableHorizontalPositionPositioningBase positioningBase,
			TableHorizontalPositionAlignment alignment, Length offset)
		{
			_type = type;
			_positioningBase = positioningBase;
			_alignment = alignment;
			_offset = offset;
		}

		/// <summary>
		/// Gets the type of the table horizontal position. 
		/// </summary>
		/// <returns>The type of the <see cref="TableHorizontalPosition"/>.</returns>
		public TableHorizontalPositionType Type => this._type;

		/// <summary>
		/// Gets the positioning base of the table horizontal position. 
		/// </summary>
		/// <returns>The positioning base of the <see cref="TableHorizontalPosition"/>.</returns>
		public TableHorizontalPositionPositioningBase PositioningBase => this._positioningBase;

		/// <summary>
		/// Gets the alignment of the table horizontal position if its type is <see cref="TableHorizontalPositionType.Alignment"/>. Throws otherwise.
		/// </summary>
		/// <returns>
		/// The alignment of the <see cref="TableHorizontalPosition"/> if its type is <see cref="TableHorizontalPositionType.Alignment"/>, otherwise throws.
		/// </returns>
		public TableHorizontalPositionAlignment Alignment
		{
			get
			{
				// Throws a plain Exception rather than a specific type, so callers should check
				// Type before reading Alignment instead of relying on a catch.
				if (this._type != TableHorizontalPositionType.Alignment)
					throw new Exception(string.Format("Accessing Alignment of an {0} TableHorizontalPosition is not allowed!", this._type));

				return this._alignment;
			}
		}

		/// <summary>
		/// Gets the offset of the table horizontal position if its type is not <see cref="TableHorizontalPositionType.Alignment"/>. Throws otherwise.
		/// </summary>
		/// <returns>
		/// The offset of the <see cref="TableHorizontalPosition"/> if its type is not <see cref="TableHorizontalPositionType.Alignment"/>, otherwise throws.
		/// </returns>
		public Length Offset
		{
			get
			{
				// This test is the reverse of the one in Alignment: every type other than
				// Alignment may read the offset, not only AbsoluteOffset.
				if (this._type == TableHorizontalPositionType.Alignment)
					throw new Exception(string.Format("Accessing Offset of an {0} TableHorizontalPosition is not allowed!", this._type));

				return this._offset;
			}
		}

		/// <summary>
		/// Returns a new instance of <see cref="TableHorizontalPosition"/> with type <see cref="TableHorizontalPositionType.Alignment"/>, and
		/// the specified alignment and positioning base.
		/// </summary>
		/// <param name="alignment">The desired alignment.</param>
		/// <param name="positioningBase">The desired positioning base.</param>
		/// <returns>A new instance of <see cref="TableHorizontalPosition"/> with type <see cref="TableHorizontalPositionType.Alignment"/>,
		/// and the specified alignment and positioning base.</returns>
		public static TableHorizontalPosition Aligned(TableHorizontalPositionAlignment alignment,
			TableHorizontalPositionPositioningBase positioningBase)
		{
			// Offset is stored as 0 so that two aligned positions with the same alignment and base
			// compare equal under the four-field comparison.
			return new TableHorizontalPosition(TableHorizontalPositionType.Alignment, positioningBase, alignment, 0);
		}

		/// <summary>
		/// Returns a new instance of <see cref="TableHorizontalPosition"/> with type <see cref="TableHorizontalPositionType.AbsoluteOffset"/>, and
		/// the specified offset and positioning base.
		/// </summary>
		/// <param name="offset">The desired offset.</param>
		/// <param name="positioningBase">The desired positioning base.</param>
		public static TableHorizontalPosition AbsoluteOffset(Length offset, TableHorizontalPositionPositioningBase positioningBase)
		{
			// Left is only a placeholder. It is never returned, because Alignment throws for this
			// type, but a fixed value keeps equality consistent.
			return new TableHorizontalPosition(TableHorizontalPositionType.AbsoluteOffset, positioningBase, TableHorizontalPositionAlignment.Left, offset);
		}

		/// <summary>
		/// Determines whether two specified instances of <see cref="TableHorizontalPosition"/> are equal.
		/// </summary>
		/// <param name="hp1">The first values to compare.</param>
		/// <param name="hp2">The second values to compare.</param>
		/// <returns><strong>true</strong> if the values are equal; otherwise, <strong>false</strong>.</returns>
		public static bool operator ==(TableHorizontalPosition hp1, TableHorizontalPosition hp2)
		{
			// All four fields take part, including the unused one, so equality matches meaning
			// only while the factory placeholders are kept.
			return hp1._type == hp2._type &&
				hp1._positioningBase == hp2._positioningBase &&
				hp1._alignment == hp2._alignment &&
				hp1._offset == hp2._offset;
		}

		/// <summary>
		/// Determines whether two specified instances of <see cref="TableHorizontalPosition"/> are unequal.
		/// </summary>
		/// <param name="hp1">The first values to compare.</param>
		/// <param name="hp2">The second values to compare.</param>
		/// <returns><strong>true</strong> if the values are unequal; otherwise, <strong>false</strong>.</returns>
		public static bool operator !=(TableHorizontalPosition hp1, TableHorizontalPosition hp2)
		{
			return !(hp1 == hp2);
		}

		/// <summary>
		/// Determines whether a <see cref="TableHorizontalPosition"/> object is equal to the specified value.
		/// </summary>
		/// <param name="obj">The value to test against.</param>
		/// <returns><strong>true</strong> if the two objects are equal; otherwise <strong>false</strong>.</returns>
		public override bool Equals(object obj)
		{
			// Null, or a boxed value of any other type, yields false.
			if (!(obj is TableHorizontalPosition))
				return false;

			return this == (TableHorizontalPosition)obj;
		}

		/// <summary>
		/// Returns a hash code for this <see cref="TableHorizontalPosition"/>.
		/// </summary>
		/// <returns>A hash code for this <see cref="TableHorizontalPosition"/>.</returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
