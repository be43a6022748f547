using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// Specifies the flip orientation of the <see cref="Shape"/> geometry.
	/// </summary>
	[ComVisible(true)]
	public enum FlipOrientation
	{
		/// <summary>
		/// Shape is not flipped.
		/// </summary>
		None,

		/// <summary>
		/// Shape is horizontally flipped.
		/// </summary>
		Horizontal,

		/// <summary>
		/// Shape is vertically flipped.
		/// </summary>
		Vertical,

		/// <summary>
		/// Shape is both horizontally and vertically flipped.
		/// </summary>
		Both,
	}
}
