namespace Cyledex.Toolkit.Documents.Fields
{
	/// <summary>
	/// Represents a separator field character.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class FieldSeparator : FieldCharacter
	{
		/// <summary>
		/// Back-reference to the owning field; SetCachedData sets it for separators it creates.
		/// </summary>
		internal Field mField;

		/// <summary>
		/// Creates a new <see cref="FieldSeparator"/> instance.
		/// </summary>
		public FieldSeparator()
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
