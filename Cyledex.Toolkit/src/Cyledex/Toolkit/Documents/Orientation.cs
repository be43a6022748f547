using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// Specifies the orientation of a page.
	/// </summary>
	[ComVisible(true)]
	public enum Orientation
	{
		/// <summary>
		/// Portrait orientation.
		/// </summary>
		Portrait,

		/// <summary>
		/// Landscape orientation.
		/// </summary>
		Landscape
	}
}
