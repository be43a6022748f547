using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Shapes
{
	/// <summary>
	/// Holds the elements of a text box; padding, margin and vertical alignment are kept as
	/// properties beside them.
	/// </summary>
	[ComVisible(true)]
	public class TextBoxContent : Story
	{
		static internal readonly PropertyKey<Padding> PaddingProperty;
		static internal readonly PropertyKey<Margin> MarginProperty;
		static internal readonly PropertyKey<TextBoxContentVerticalAlignment> VerticalAlignmentProperty;

		/// <summary>
		/// The element types this story accepts come from ElementQueries.ContainerTypes.
		/// </summary>
		public TextBoxContent() : base(ElementQueries.ContainerTypes) 
		{
		}

		public Padding Padding
		{
			set { base.SetValue(PaddingProperty, value); }
		}
		
		internal Margin OuterMargin
		{
			set { base.SetValue(MarginProperty, value); }
		}

		public TextBoxContentVerticalAlignment VerticalAlignment
		{
			set { base.SetValue(VerticalAlignmentProperty, value); }
		}
}
}
