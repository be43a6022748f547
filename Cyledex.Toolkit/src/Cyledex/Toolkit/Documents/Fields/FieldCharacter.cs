namespace Cyledex.Toolkit.Documents.Fields
{
	/// <summary>
	/// Represents a field character.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public abstract class FieldCharacter : Element
	{
		/// <summary>
		/// Creates a new <see cref="FieldCharacter"/> instance.
		/// </summary>
		protected FieldCharacter()
		{
		}
	}
}
