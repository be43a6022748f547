using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// Specifies what pages in a section the page border appears on.
	/// </summary>

	[ComVisible(true)]
	public enum PageBordersApplyTo
	{
		/// <summary>
		/// Page border is applied to all pages.
		/// </summary>
		AllPages,

		/// <summary>
		/// Page border is applied only on the first page.
		/// </summary>
		FirstPageOnly,

		/// <summary>
		/// Page border is applied to all pages except the first one.
		/// </summary>
		AllPagesExteptFirstPage
	}
}
