using System.Runtime.InteropServices;


namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// Specifies how the <see cref="ParagraphFormat.LineSpacing"/> value is interpreted.
	/// </summary>
	[ComVisible(true)]
	public enum LineSpacingRule
	{
		/// <summary>
		/// See <see cref="ParagraphFormat.LineSpacing"/>.
		/// </summary>
		AtLeast,

		/// <summary>
		/// See <see cref="ParagraphFormat.LineSpacing"/>.
		/// </summary>
		Exactly,

		/// <summary>
		/// See <see cref="ParagraphFormat.LineSpacing"/>.
		/// </summary>
		Multiple,
	}
}
