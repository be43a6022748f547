/*
 * Models a special-character element whose type is stored as a keyed property and fixed at
 * construction. When its ancestors change, it rejects column and page breaks placed in any story
 * other than the body.
 */
using Cyledex.Documents.ObjectModel.Properties;
using System;

namespace Cyledex.Documents.ObjectModel
{
    public class SpecialCharacter : Element
	{
		private static readonly PropertyKey<SpecialCharacterType> SpecialCharacterTypePropData = CreateProperty<SpecialCharacter, SpecialCharacterType>(p => p.Type);

        internal SpecialCharacter()
            : base()
        { }

		/// <summary>
		/// Initializes the special character element with provided type.
		/// </summary>
		/// <param name="type">The character type.</param>
		public SpecialCharacter(SpecialCharacterType type)
            : base()
        {
            Type = type;
        }

		/// <summary>
		/// Gets the special character type;
		/// </summary>
		public SpecialCharacterType Type { get { return GetValue(SpecialCharacterTypePropData); } private set { SetValue(SpecialCharacterTypePropData, value); } }

		protected override void OnAncestorChanged(DocumentObject changedAncestor)
        {
            var story = FindAncestor<Story>();
            // Only a Story that is not a Body triggers the check: a page break moved into a
            // TextBoxContent, which is a Story, throws, while the same break in a Body or with no
            // Story ancestor passes.
            if (story != null && story as Body == null)
            {
	            if ((Type == SpecialCharacterType.ColumnBreak) || (Type == SpecialCharacterType.PageBreak))
                    throw new Exception(string.Format(Resources.Exception_SpecialCharacterTypeBreakElementsAreNotSupportedInStory,Type, story.GetType().Name));
            }
        }
    }
}
