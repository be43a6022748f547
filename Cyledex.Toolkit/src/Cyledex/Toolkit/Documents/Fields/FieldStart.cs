namespace Cyledex.Toolkit.Documents.Fields
{
	/// <summary>
	/// Represents a start field character.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class FieldStart : FieldCharacter
	{
		private bool mLocked;
		private Field mField;

		/// <summary>
		/// Creates a new <see cref="FieldStart"/> instance.
		/// </summary>
		public FieldStart()
		{
		}

		/// <summary>
		/// Gets or sets a boolean value indicating whether the field is locked.
		/// </summary>
		public bool IsLocked
		{
			get { return this.mLocked; }
			set
			{
				if (this.mLocked == value)
					return;
				this.mLocked = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="Fields.Field"/> of this field character.
		/// </summary>
		public Field Field
		{
			// The Field is created on first access and cached, so parsing runs at most once per
			// start character and all callers share one instance.
			get
			{
				if (this.mField == null)
					this.mField = new Field(this);
				return this.mField;
			}
		}
	}
}
