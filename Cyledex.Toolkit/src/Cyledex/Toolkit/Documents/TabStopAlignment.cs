using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// Specifies the alignment of the text relative to the tab stop.
	/// </summary>
	[ComVisible(true)]
	public enum TabStopAlignment
	{
		/// <summary>
		/// The left edge of text is aligned with the tab stop.
		/// </summary>
		Left,

		/// <summary>
		/// The text is centered relative to the tab stop.
		/// </summary>
		Center,

		/// <summary>
		/// The right edge of the text is aligned with the tab stop.
		/// </summary>
		Right,

		/// <summary>
		/// The text is decimal-aligned relative to the tab stop.
		/// </summary>
		Decimal,

		/// <summary>
		/// The text is set in bar tab style with the tab stop and printed
		/// as a vertical bar between paragraph text.
		/// </summary>
		Bar,

		/// <summary>
		/// The text is list-tab text that appears after numbered REVISED text when turned on
		/// and is visible only when tab characters following numbered REVISED text are formatted 	
		/// behave the same way as when included in numbered text.
		/// </summary>
		List
	}
}
