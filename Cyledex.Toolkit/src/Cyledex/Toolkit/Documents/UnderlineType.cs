using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// Specifies the type of the text underlining.
	/// </summary>
	[ComVisible(true)]
	public enum UnderlineType
	{
		/// <summary>
		/// The text is not underlined.
		/// </summary>
		None,

		/// <summary>
		/// The text is underlined with a single solid line.
		/// </summary>
		Single,

		/// <summary>
		/// The text is underlined with double solid lines.
		/// </summary>
		Double,

		/// <summary>
		/// The text is underlined with a dotted line.
		/// </summary>
		Dotted,

		/// <summary>
		/// The text is underlined with a dashed line.
		/// </summary>
		Dashed,

		/// <summary>
		/// The text is underlined with an alternating dot and dash line.
		/// </summary>
		DotDash,

		/// <summary>
		/// The text is underlined with an alternating dot dot dash line.
		/// </summary>
		DotDotDash,

		/// <summary>
		/// The text is underlined with a wavy line.
		/// </summary>
		Wave,

		/// <summary>
		/// The text is underlined with double wavy lines.
		/// </summary>
		DoubleWave
	}
}
