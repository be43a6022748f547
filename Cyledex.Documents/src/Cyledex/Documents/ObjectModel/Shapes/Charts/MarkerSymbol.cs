/*
 * Lists the chart marker shapes, including Default, None and Picture, for COM callers.
 */
using System.Runtime.InteropServices;

namespace Cyledex.Documents.ObjectModel.Shapes.Charts
{
	[ComVisible(true)]
	public enum MarkerSymbol
	{
		Default,
		Circle,
		Dash,
		Diamond,
		Dot,
		None,
		Picture,
		Plus,
		Square,
		Star,
		Triangle,
		X,
	}
}
