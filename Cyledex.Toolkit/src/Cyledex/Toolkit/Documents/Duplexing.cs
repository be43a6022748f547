using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// Specifies the page duplexing mode one when printing a document.
	/// </summary>
	[ComVisible(true)]
	public enum Duplexing
	{
		/// <summary>
		/// The printer is using its current duplexing setting.
		/// </summary>
		Default,

		/// <summary>
		/// The document is printed on one side of the paper.
		/// </summary>
		OneSided,

		/// <summary>
		/// The document is printed on both sides of the paper. The sheet is
		/// bound along the horizontal edge.
		/// </summary>
		DoubleSidedHorizontal,

		/// <summary>
		/// The document is printed on both sides of the paper. The sheet is
		/// bound along the vertical edge.
		/// </summary>
		DoubleSidedVertical,
	}
}
