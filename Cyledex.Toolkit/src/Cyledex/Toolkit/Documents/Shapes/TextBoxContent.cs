/*
 * A story for a text box's content that stores padding, an internally visible outer margin and the
 * vertical alignment of its text as keyed properties.
 */
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Shapes
{
	[ComVisible(true)]
	public class TextBoxContent : Story
	{
		static internal readonly PropertyKey<Padding> PaddingProperty = new PropertyKey<Padding>();
		static internal readonly PropertyKey<Margin> MarginProperty = new PropertyKey<Margin>();
		static internal readonly PropertyKey<TextBoxContentVerticalAlignment> VerticalAlignmentProperty = new PropertyKey<TextBoxContentVerticalAlignment>();

		/// <summary>
		/// Story builds its element collection from this set, so the content accepts only the
		/// element types in ElementQueries.ContainerTypes.
		/// </summary>
		public TextBoxContent() : base(ElementQueries.ContainerTypes) 
		{
		}

		public Padding Padding
		{
			get { return GetValue(PaddingProperty); }
			set { base.SetValue(PaddingProperty, value); }
		}
		
		internal Margin OuterMargin
		{
			get { return GetValue(MarginProperty); }
			set { base.SetValue(MarginProperty, value); }
		}

		public TextBoxContentVerticalAlignment VerticalAlignment
		{
			get { return GetValue(VerticalAlignmentProperty); }
			set { base.SetValue(VerticalAlignmentProperty, value); }
		}
}
}
