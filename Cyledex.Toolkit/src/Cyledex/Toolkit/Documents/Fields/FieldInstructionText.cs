namespace Cyledex.Toolkit.Documents.Fields
{
	/// <summary>
	/// Represents a field instruction text.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class FieldInstructionText : TextBase
	{
		/// <summary>
		/// Creates a new <see cref="FieldInstructionText"/> instance.
		/// </summary>
		public FieldInstructionText() : base(string.Empty)
		{
		}

		/// <summary>
		/// Creates a new <see cref="FieldInstructionText"/> instance.
		/// </summary>
		/// <param name="value">A string that contains the value of the field instruction text.</param>
		public FieldInstructionText(string value) : base(value)
		{
		}
	}
}
