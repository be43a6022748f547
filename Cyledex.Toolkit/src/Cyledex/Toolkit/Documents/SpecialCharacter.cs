using System;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// Represents special character present within a <see cref="Story"/> object.
	/// </summary>
	[ComVisible(true)]
	public class SpecialCharacter : Element
	{
		private static readonly PropertyKey<SpecialCharacterType> TypeProperty = new PropertyKey<SpecialCharacterType>();

		/// <summary>
		/// Serves for internal purposes only and should not be used at all!
		/// </summary>
		internal SpecialCharacter()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SpecialCharacter"/> class.
		/// </summary>
		/// <param name="type">The type of the special character.</param>
		public SpecialCharacter(SpecialCharacterType type)
		{
			Type = type;
		}

		/// <summary>
		/// Gets the type of the <see cref="SpecialCharacter"/>.
		/// </summary>
		/// <value>The type.</value>
		public SpecialCharacterType Type
		{
			get { return GetValue(TypeProperty); }
			private set { base.SetValue(TypeProperty, value); }
		}

		/// <summary>
		/// Runs whenever an ancestor changes, so a column or page break is rejected as soon as it
		/// lands in any story other than Body.
		/// </summary>
		protected override void OnAncestorChanged(DocumentObject changedAncestor)
		{
			// With no enclosing story the check is skipped, so a detached break can still be
			// built.
			Story story = GetAncestor<Story>();

			if (story != null && !(story is Body) && (this.Type == SpecialCharacterType.ColumnBreak || this.Type == SpecialCharacterType.PageBreak))
			{
				throw new Exception(string.Format("Cannot add special character of type '{0}' within '{1}'", this.Type, story.GetType().Name));
			}
		}
		
		public override string ToString()
		{
			return "SpecialCharacter, Type: " + Type.ToString() + "";
		}
	}
}
