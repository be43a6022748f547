using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// Specifies the type of the Word styles that are supported by the document model.
	/// </summary>
	[ComVisible(true)]
	public enum StyleType
	{
		/// <summary>
		/// The character style.
		/// </summary>
		Character,

		/// <summary>
		/// The paragraph style.
		/// </summary>
		Paragraph,

		/// <summary>
		/// The list style
		/// </summary>
		List,

		/// <summary>
		/// The table style.
		/// </summary>
		Table
	}
}
