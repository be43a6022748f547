using System.Runtime.InteropServices;


namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// Specifies the restart behavior of line numbering.
	/// </summary>
	[ComVisible(true)]
	public enum LineNumbersRestartType
	{
		/// <summary>
		/// Line numbering does not restart.
		/// </summary>
		None,

		/// <summary>
		/// The line numbering will not restart on a new page.
		/// </summary>
		Continuous,

		/// <summary>
		/// The line numbering will be restarted on a new page.
		/// </summary>
		NewPage,

		/// <summary>
		/// The line numbering will be restarted on a new section.
		/// </summary>
		NewSection,
	}
}
