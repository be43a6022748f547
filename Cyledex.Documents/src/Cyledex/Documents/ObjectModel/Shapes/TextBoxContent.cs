/*
 * A story whose allowed element types come from StoryTypes.toe. It adds padding, an internal text
 * margin and a vertical alignment, each stored through acjl under its own key.
 */
using System.Runtime.InteropServices;

namespace Cyledex.Documents.ObjectModel.Shapes
{
	[ComVisible(true)]
	public class TextBoxContent : Story
	{
		public TextBoxContent()
			: base(StoryTypes.toe)
		{
		}

		public Padding Padding
		{
			set
			{
				acjl(TextBoxContent.PaddingKey, value);
			}
		}

		internal Margin TextMargin
		{
			set
			{
				acjl(TextBoxContent.TextMarginKey, value);
			}
		}

		public TextBoxContentVerticalAlignment VerticalAlignment
		{
			set
			{
				acjl(TextBoxContent.VerticalAlignmentKey, value);
			}
		}

		internal static readonly PropertyKey<Padding> PaddingKey;

		internal static readonly PropertyKey<Margin> TextMarginKey;

		internal static readonly PropertyKey<TextBoxContentVerticalAlignment> VerticalAlignmentKey;
	}
}
