using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Cyledex.Toolkit.Documents.Shapes
{
	/// <summary>
	/// Represents an object's horizontal position, relative to the <see cref="HorizontalPositionPositioningBase">base</see>.
	/// </summary>
	[ComVisible(true)]
	public struct HorizontalPosition
	{
		/// <summary>
		/// These fields are assigned only in the constructor, which keeps instances unchanged after
		/// creation.
		/// </summary>
		private HorizontalPositionType _type;
		private HorizontalPositionPositioningBase _base;
		private HorizontalPositionAlignment _align;
		private double _offset;

		/// <summary>
		/// This is internal, so outside the assembly values come only from the three factories,
		/// which keep unused fields at fixed values.
		/// </summary>
		internal HorizontalPosition(
			HorizontalPositionType type,
			HorizontalPositionPositioningBase positioningBase,
			HorizontalPositionAlignment alignment,
			double offset)
		{
			_type = type;
			_base = positioningBase;
			_align = alignment;
			_offset = offset;
		}

		/// <summary>
		/// Gets the horizontal position type.
		/// </summary>
		/// <remarks>
		/// Object's horizontal position can be specified in three ways:
		/// <see cref="HorizontalPositionType.Alignment"/>, <see cref="HorizontalPositionType.AbsoluteOffset"/>, or <see cref="HorizontalPositionType.PercentageOffset"/>.
		/// </remarks>
		public HorizontalPositionType Type 
		{ 
			get { return _type; }
		}

		/// <summary>
		/// The base that defines the relative position.
		/// </summary>
		/// <remarks>
		/// An object's horizontal position can be defined relative to the container's left margin, page margin,
		/// page, column, character, or left indent.
		/// </remarks>
		public HorizontalPositionPositioningBase PositioningBase 
		{ 
			get { return _base; }
		}

		/// <summary>
		/// Returns the alignment relative to the <see cref="PositioningBase"/>.
		/// </summary>
		/// <remarks>
		/// Valid only if horizontal position <see cref="Type">type</see> is <seealso cref="HorizontalPositionType.Alignment"/>.
		/// </remarks>
		/// <exception cref="System.Exception">
		/// <see cref="Type"/> is not equal to <see cref="HorizontalPositionType.Alignment"/>.
		/// </exception>
		public HorizontalPositionAlignment Alignment 
		{
			get 
			{
				// Alignment is only meaningful for the Alignment type. Reading it for either
				// offset type throws instead of returning the Left placeholder.
				if (_type != HorizontalPositionType.Alignment)
				{
					throw new Exception(
						string.Format(StringTable.GetString(1197437108),
							_type));
				}
				return _align;
			}
		}

		/// <summary>
		/// Returns offset relative to the <see cref="PositioningBase"/>.
		/// </summary>
		/// <exception cref="System.Exception">
		/// <see cref="Type"/> is equal to <see cref="HorizontalPositionType.Alignment"/>.
		/// </exception>
		public double Offset
		{
			get
			{
				// This is the reverse guard of Alignment. Offset is readable for both offset
				// types, but not for Alignment, whose stored offset is only 0.
				if (_type == HorizontalPositionType.Alignment)
				{
					throw new Exception(
						string.Format(StringTable.GetString(1197437108),
							_type));
				}
				return _offset;
			}
		}

		/// <summary>
		/// Creates a new instance of the <see cref="HorizontalPosition"/> structure with the
		/// specified alignment and positioning base.
		/// </summary>
		/// <param name="alignment">The alignment relative to the positioning base.</param>
		/// <param name="positioningBase">The base used to define the horizontal position.</param>
		/// <returns>A new <see cref="HorizontalPosition"/> instance.</returns>
		public static HorizontalPosition Aligned(
			HorizontalPositionAlignment alignment,
			HorizontalPositionPositioningBase positioningBase)
		{
			return new HorizontalPosition(
													HorizontalPositionType.Alignment,
													positioningBase,
													alignment,
													0);
		}

		/// <summary>
		/// Creates a new instance of the <see cref="HorizontalPosition"/> structure with the
		/// specified offset.
		/// </summary>
		/// <param name="offset">The positive or negative offset relative to the <see cref="PositioningBase"/>.</param>
		/// <param name="positioningBase">The base used to define the horizontal position.</param>
		/// <returns>A new <see cref="HorizontalPosition"/> instance.</returns>
		/// <seealso cref="Length"/>
		public static HorizontalPosition AbsoluteOffset(Length offset,
			HorizontalPositionPositioningBase positioningBase)
		{
			return new HorizontalPosition(
													HorizontalPositionType.AbsoluteOffset,
													positioningBase,
													HorizontalPositionAlignment.Left,
													offset.Points);
		}

		/// <summary>
		/// Creates a new instance of the <see cref="HorizontalPosition"/> structure with the
		/// specified offset.
		/// </summary>
		/// <param name="offset">The positive or negative offset relative to the <see cref="PositioningBase"/>.</param>
		/// <param name="positioningBase">The base used to define the horizontal position.</param>
		/// <returns>A new <see cref="HorizontalPosition"/> instance.</returns>
		public static HorizontalPosition PercentageOffset(
			double offset,
			HorizontalPositionPositioningBase positioningBase)
		{
			return new HorizontalPosition(
													HorizontalPositionType.PercentageOffset,
													positioningBase,
													HorizontalPositionAlignment.Left,
													offset);
		}


		/// <summary>
		/// Returns whether two <see cref="HorizontalPosition"/> objects are equal.
		/// </summary>
		/// <param name="hp1">A <see cref="HorizontalPosition"/> object to compare.</param>
		/// <param name="hp2">A <see cref="HorizontalPosition"/> object to compare.</param>
		/// <returns><b>true</b> if the two HorizontalPosition objects are equal; otherwise, <b>false</b>.</returns>
		public static bool operator == (HorizontalPosition hp1, HorizontalPosition hp2)
		{
			// Equality compares all four fields, including the ones a type does not expose. The
			// factories fix the unused ones (Left, 0), so equal inputs still give equal values.
			// Offsets use double ==, so NaN never equals itself, while 0.0 equals -0.0.
			return hp1._type == hp2._type &&
					hp1._base == hp2._base &&
					hp1._align == hp2._align &&
					hp1._offset == hp2._offset;
		}
		
		/// <summary>
		///Returns whether two <see cref="HorizontalPosition"/> objects are different.
		/// </summary>
		/// <param name="hp1">A <see cref="HorizontalPosition"/> object to compare.</param>
		/// <param name="hp2">A <see cref="HorizontalPosition"/> object to compare.</param>
		/// <returns><b>true</b> if the HorizontalPosition objects are different; otherwise, <b>false</b>.</returns>
		public static bool operator !=(HorizontalPosition hp1, HorizontalPosition hp2)
		{
			return !(hp1 == hp2);
		}

		/// <summary>
		/// Returns a value indicating whether this instance is equal to the specified object.
		/// </summary>
		/// <param name="obj">An object to compare to this instance.</param>
		/// <returns><b>true</b> if obj is a <see cref="HorizontalPosition"/> object and its value is equal to this instance; otherwise, <b>false</b>.</returns>
		public override bool Equals(object obj)
		{
			// Testing the type before the cast makes null or any other type return false rather
			// than throw on unboxing.
			if ((obj is HorizontalPosition) == false)
			{
				return false;
			}

			return this == ((HorizontalPosition)obj);
		}

		/// <summary>Returns the hash code for this instance.</summary>
		/// <returns>A 32-bit signed integer hash code.</returns>
		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}

	}
}
