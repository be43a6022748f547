using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// Specifies how the distance from page edge of bordered object is calculated.
	/// </summary>
	[ComVisible(true)]
	public enum PageBordersRelativePositioning
	{
		/// <summary>
		/// Page border is measured from the page edge.
		/// </summary>
		Page,

		/// <summary>
		/// Page border is measured from the text bounds.
		/// </summary>
		Text
	}
}
