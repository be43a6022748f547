using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Shapes.Expressions
{
	[ComVisible(true)]
	public enum ArgumentKind
	{
		Literal,
		Formula,
	}

	/// <summary>
	/// The DrawingML guide operators, in the order Shape.ParseFormula maps them.
	/// </summary>
	[ComVisible(true)]
	public enum FormulaType
	{
		MultiplyDivide,
		AddSubtract,
		AddDivide,
		IfElse,
		Abs,
		ArcTan,
		CosATang,
		Cos,
		Max,
		Min,
		Mod,
		Pin,
		SinATang,
		Sin,
		Sqrt,
		Tan,
		Value,
	}
}
