using System.Runtime.InteropServices;

namespace Cyledex.Documents.ObjectModel.Shapes.Expressions
{
	[ComVisible(true)]
	public enum ArgumentKind
	{
		Literal,
		Formula,
		/// <summary>A named value (a built-in measure or an adjust value), evaluated like a formula reference.</summary>
		Variable,
	}

	/// <summary>
	/// Declaration order sets the numeric values seen by COM callers. MultiplyDivide is 0.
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
