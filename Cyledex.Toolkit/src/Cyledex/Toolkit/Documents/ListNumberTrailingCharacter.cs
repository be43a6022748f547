using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// Ends positions for list numbers.
	/// </summary>
	[ComVisible(true)]
	public enum ListNumberTrailingCharacter
	{
		/// <summary>
		/// Character is space.
		/// </summary>
		Space,

		/// <summary>
		/// Character is tab stop.
		/// </summary>
		Tab,

		/// <summary>
		/// No trailing character.
		/// </summary>
		Nothing
	}
}
