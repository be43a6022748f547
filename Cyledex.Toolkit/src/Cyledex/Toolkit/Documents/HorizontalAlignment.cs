using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// Specifies the horizontal alignment of the span.
	/// </summary>
	[ComVisible(true)]
	public enum HorizontalAlignment
	{
		/// <summary>
		/// The span is aligned to the left.
		/// </summary>
		Left,

		/// <summary>
		/// The span is centered.
		/// </summary>
		Center,

		/// <summary>
		/// The span is aligned to the right.
		/// </summary>
		Right,

		/// <summary>
		/// The span is justified to fill the space between margins.
		/// </summary>
		Justify,
	}
}
