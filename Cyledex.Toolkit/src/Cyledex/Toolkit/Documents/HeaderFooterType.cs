using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// Specifies what page header or footer is represented by <see cref="CyledexSection"/>
	/// </summary>
	[ComVisible(true)]
	public enum HeaderFooterType
	{
		/// <summary>
		/// Representes default header which is displayed on all section pages except for first or even ones.
		/// </summary>
		HeaderDefault,

		/// <summary>
		/// Representes first page header which is displayed on the section first page.
		/// </summary>
		HeaderFirstPage,

		/// <summary>
		/// Representes even page header which is displayed on all section even pages except for first one. 
		/// </summary>
		HeaderEvenPages,

		/// <summary>
		/// Representes default footer which is displayed on all section pages except for first or even ones.
		/// </summary>
		FooterDefault,

		/// <summary>
		/// Representes first page footer which is displayed on the section first page.
		/// </summary>
		FooterFirstPage,

		/// <summary>
		/// Representes even page footer which is displayed on all section even pages except for first one. 
		/// </summary>
		FooterEvenPages
	}
}
