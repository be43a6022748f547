/*
 * An element that carries a special character type, fixed at construction through a private
 * setter, and that refuses to sit in the wrong kind of story.
 */
using System;
using System.Runtime.InteropServices;

namespace Cyledex.Documents.ObjectModel
{
	[ComVisible(true)]
	public class SpecialCharacter : Element
	{
		/// <summary>
		/// The parameterless constructor leaves Type unset, unlike the public one.
		/// </summary>
		internal SpecialCharacter()
		{
		}

		public SpecialCharacter(SpecialCharacterType type)
		{
			Type = type;
		}

		public SpecialCharacterType Type
		{
			private set
			{
				acjl(SpecialCharacter.TypeKey, value);
			}
		}

		protected override void OnAncestorChanged(DocumentObject changedAncestor)
		{
			// Column and page breaks may only live in a Body story, and placing one under any
			// other story throws. An element with no Story ancestor is not checked.
			Story story = GetAncestor<Story>();
			if (story != null && !(story is Body) && (Type == SpecialCharacterType.ColumnBreak || Type == SpecialCharacterType.PageBreak))
			{
				throw new Exception(string.Format(StringLookup.hwa(1626291621), Type, story.GetType().Name));
			}
		}

		public override string ToString()
		{
			return StringLookup.hwa(1626291797) + Type.ToString() + StringLookup.hwa(1626226579);
		}

		private static readonly PropertyKey<SpecialCharacterType> TypeKey;
	}
}
