/*
 * Enumerations for the position, border, fill and text wrapping settings of shapes, all visible to
 * COM. The three border enums start at 1, so a field of those types left at its default of 0
 * matches none of their members. Every other enum here has a member at 0.
 */
using System;
using System.Runtime.InteropServices;

namespace Cyledex.Documents.ObjectModel.Shapes
{
	/// <summary>
	/// Members without explicit values are numbered from 0 in declaration order, so inserting or
	/// reordering one changes the numbers that COM clients see.
	/// </summary>
	[ComVisible(true)]
	public enum HorizontalPositionAlignment
	{
		Center,
		Inside,
		Left,
		Outside,
		Right,
	}

	[ComVisible(true)]
	public enum HorizontalPositionPositioningBase
	{
		Character,
		Column,
		InsideMargin,
		LeftMargin,
		Margin,
		OutsideMargin,
		Page,
		RightMargin,
	}

	[ComVisible(true)]
	public enum HorizontalPositionType
	{
		AbsoluteOffset,
		Alignment,
		PercentageOffset,
	}

	[ComVisible(true)]
	public enum PathFillMode
	{
		None,
		Normal,
		Lighten,
		LightenLess,
		Darken,
		DarkenLess,
	}

	[ComVisible(true)]
	public enum ShapeBorderCompoundType
	{
		/// <summary>
		/// The default value 0 is not a member, so Enum.IsDefined returns false for an
		/// uninitialized value.
		/// </summary>
		Single = 1,
		Double = 2,
		ThickThin = 3,
		ThinThick = 4,
		Triple = 5,
	}

	[ComVisible(true)]
	public enum ShapeBorderDashType
	{
		Solid = 1,
		RoundDot = 2,
		SquareDot = 3,
		Dash = 4,
		DashDot = 5,
		LongDash = 6,
		LongDashDot = 7,
		LongDashDotDot = 8,
	}

	[ComVisible(true)]
	public enum ShapeBorderJointType
	{
		Round = 1,
		Bevel = 2,
		Miter = 3,
	}

	[ComVisible(true)]
	public enum TextBoxContentVerticalAlignment
	{
		/// <summary>
		/// Explicit values keep each number fixed even if the members are reordered.
		/// </summary>
		Top = 0,
		Center = 1,
		Bottom = 2,
	}

	[ComVisible(true)]
	public enum TextWrappingSides
	{
		Both = 0,
		Left = 1,
		Right = 2,
		Largest = 3,
	}

	[ComVisible(true)]
	public enum TextWrappingStyle
	{
		InLineWithText = 0,
		Square = 1,
		Tight = 2,
		Through = 3,
		TopAndBottom = 4,
		BehindText = 5,
		InFrontOfText = 6,
	}

	[ComVisible(true)]
	public enum VerticalPositionAlignment
	{
		Bottom,
		Center,
		Inside,
		Outside,
		Top,
	}

	[ComVisible(true)]
	public enum VerticalPositionPositioningBase
	{
		BottomMargin,
		InsideMargin,
		Line,
		Margin,
		OutsideMargin,
		Page,
		Paragraph,
		TopMargin,
	}

	[ComVisible(true)]
	public enum VerticalPositionType
	{
		AbsoluteOffset,
		Alignment,
		PercentageOffset,
	}
}
