namespace Cyledex.Toolkit.Documents.Shapes
{
	public enum HorizontalPositionAlignment
	{
		Center,
		Inside,
		Left,
		Outside,
		Right,
	}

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

	public enum HorizontalPositionType
	{
		AbsoluteOffset,
		Alignment,
		PercentageOffset,
	}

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

	public enum TextWrappingSides
	{
		Both = 0,
		Left = 1,
		Right = 2,
		Largest = 3,
	}

	public enum ShapeBorderCompoundType
	{
		Single = 1,
		Double = 2,
		ThickThin = 3,
		ThinThick = 4,
		Triple = 5,
	}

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

	public enum ShapeBorderJointType
	{
		Round = 1,
		Bevel = 2,
		Miter = 3,
	}

	public enum TextBoxContentVerticalAlignment
	{
		Top = 0,
		Center = 1,
		Bottom = 2,
	}

	public enum PathFillMode
	{
		None,
		Normal,
		Lighten,
		LightenLess,
		Darken,
		DarkenLess,
	}
}
