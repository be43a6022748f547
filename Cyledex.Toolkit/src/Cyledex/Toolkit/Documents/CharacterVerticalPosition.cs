using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// Specifies how the characters of the <see cref="TextSpan"/> are aligned.
	/// </summary>
	[ComVisible(true)]
	public enum CharacterVerticalPosition
	{
		/// <summary>
		/// The <see cref="TextSpan"/> characters are aligned to the baseline.
		/// </summary>
		Baseline,

		/// <summary>
		/// The <see cref="TextSpan"/> characters are aligned to the subscript part of the baseline.
		/// </summary>
		Subscript,

		/// <summary>
		/// The <see cref="TextSpan"/> characters are aligned above the baseline.
		/// </summary>
		Superscript,
	}
}
