using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// Specifies the fill character for the leader of the tab stop.
	/// </summary>
	[ComVisible(true)]
	public enum TabStopLeader
	{
		/// <summary>
		/// No Leader.
		/// </summary>
		None,

		/// <summary>
		/// A line of dot characters.
		/// </summary>
		Dot,

		/// <summary>
		/// A line of hyphen characters.
		/// </summary>
		Hyphen,

		/// <summary>
		/// A continuous underline under the tab-stop.
		/// </summary>
		Underscore
	}
}
