namespace Cyledex.Toolkit.Documents.Fields
{
	/// <summary>
	/// Represents an end field character.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class FieldEnd : FieldCharacter
	{
		/// <summary>
		/// Back-reference to the owning field; set only through SetOwnerField.
		/// </summary>
		internal Field mField;

		/// <summary>
		/// Creates a new <see cref="FieldEnd"/> instance.
		/// </summary>
		public FieldEnd()
		{
		}

		internal Field GetOwnerField()
		{
			return this.mField;
		}

		internal void SetOwnerField(Field field)
		{
			this.mField = field;
		}
	}
}
