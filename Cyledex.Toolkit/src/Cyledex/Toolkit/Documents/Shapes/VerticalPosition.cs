using System;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Shapes
{
	/// <summary>
	/// Represents an object's vertical position, relative to the <see cref="VerticalPositionPositioningBase">base</see>;
	/// the counterpart of <see cref="HorizontalPosition"/>.
	/// </summary>
	[ComVisible(true)]
	public struct VerticalPosition
	{
		private VerticalPositionType _type;
		private VerticalPositionPositioningBase _base;
		private VerticalPositionAlignment _align;
		private double _offset;

		internal VerticalPosition(VerticalPositionType type, VerticalPositionPositioningBase positioningBase, VerticalPositionAlignment alignment, double offset)
		{
			_type = type;
			_base = positioningBase;
			_align = alignment;
			_offset = offset;
		}

		public VerticalPositionType Type => _type;

		public VerticalPositionPositioningBase PositioningBase => _base;

		/// <summary>
		/// Valid only when <see cref="Type"/> is <see cref="VerticalPositionType.Alignment"/>.
		/// </summary>
		public VerticalPositionAlignment Alignment
		{
			get
			{
				if (_type != VerticalPositionType.Alignment)
					throw new Exception(string.Format(StringTable.GetString(1197437108), _type));
				return _align;
			}
		}

		/// <summary>
		/// Points for an absolute offset, a percentage for a percentage offset; invalid for an alignment.
		/// </summary>
		public double Offset
		{
			get
			{
				if (_type == VerticalPositionType.Alignment)
					throw new Exception(string.Format(StringTable.GetString(1197437108), _type));
				return _offset;
			}
		}

		public static VerticalPosition Aligned(VerticalPositionAlignment alignment, VerticalPositionPositioningBase positioningBase)
		{
			return new VerticalPosition(VerticalPositionType.Alignment, positioningBase, alignment, 0);
		}

		public static VerticalPosition AbsoluteOffset(Length offset, VerticalPositionPositioningBase positioningBase)
		{
			return new VerticalPosition(VerticalPositionType.AbsoluteOffset, positioningBase, VerticalPositionAlignment.Top, offset.Points);
		}

		public static VerticalPosition PercentageOffset(double offset, VerticalPositionPositioningBase positioningBase)
		{
			return new VerticalPosition(VerticalPositionType.PercentageOffset, positioningBase, VerticalPositionAlignment.Top, offset);
		}

		public static bool operator ==(VerticalPosition vp1, VerticalPosition vp2)
		{
			return vp1._type == vp2._type && vp1._base == vp2._base && vp1._align == vp2._align && vp1._offset == vp2._offset;
		}

		public static bool operator !=(VerticalPosition vp1, VerticalPosition vp2)
		{
			return !(vp1 == vp2);
		}

		public override bool Equals(object obj)
		{
			return obj is VerticalPosition && this == (VerticalPosition)obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	public enum VerticalPositionAlignment
	{
		Top,
		Center,
		Bottom,
		Inside,
		Outside,
	}

	public enum VerticalPositionPositioningBase
	{
		Page,
		Margin,
		Paragraph,
		Line,
		TopMargin,
		BottomMargin,
		InsideMargin,
		OutsideMargin,
	}

	public enum VerticalPositionType
	{
		AbsoluteOffset,
		Alignment,
		PercentageOffset,
	}
}
