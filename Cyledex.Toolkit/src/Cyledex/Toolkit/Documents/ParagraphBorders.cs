using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// The borders of a paragraph and their distances from the text.
	/// </summary>
	[ComVisible(true)]
	public class ParagraphBorders : CompositeFormatPropertyObject
	{
		internal static readonly PropertyKey<Border> LeftProperty = new PropertyKey<Border>();
		internal static readonly PropertyKey<Border> TopProperty = new PropertyKey<Border>();
		internal static readonly PropertyKey<Border> RightProperty = new PropertyKey<Border>();
		internal static readonly PropertyKey<Border> BottomProperty = new PropertyKey<Border>();
		internal static readonly PropertyKey<Border> InsideHorizontalProperty = new PropertyKey<Border>();
		internal static readonly PropertyKey<Border> BetweenProperty = new PropertyKey<Border>();
		internal static readonly PropertyKey<Length> LeftDistanceFromTextProperty = new PropertyKey<Length>();
		internal static readonly PropertyKey<Length> TopDistanceFromTextProperty = new PropertyKey<Length>();
		internal static readonly PropertyKey<Length> RightDistanceFromTextProperty = new PropertyKey<Length>();
		internal static readonly PropertyKey<Length> BottomDistanceFromTextProperty = new PropertyKey<Length>();

		internal override FormatOverride GetPropertyDefinitions()
		{
			return ParagraphFormat.ParagraphBordersProperty;
		}

		public Border Left { get => GetValue(LeftProperty); set => SetValue(LeftProperty, value); }

		public Border Top { get => GetValue(TopProperty); set => SetValue(TopProperty, value); }

		public Border Right { get => GetValue(RightProperty); set => SetValue(RightProperty, value); }

		public Border Bottom { get => GetValue(BottomProperty); set => SetValue(BottomProperty, value); }

		public Border InsideHorizontal { get => GetValue(InsideHorizontalProperty); set => SetValue(InsideHorizontalProperty, value); }

		public Border Between { get => GetValue(BetweenProperty); set => SetValue(BetweenProperty, value); }

		public Length LeftDistanceFromText { get => GetValue(LeftDistanceFromTextProperty); set => SetValue(LeftDistanceFromTextProperty, value); }

		public Length TopDistanceFromText { get => GetValue(TopDistanceFromTextProperty); set => SetValue(TopDistanceFromTextProperty, value); }

		public Length RightDistanceFromText { get => GetValue(RightDistanceFromTextProperty); set => SetValue(RightDistanceFromTextProperty, value); }

		public Length BottomDistanceFromText { get => GetValue(BottomDistanceFromTextProperty); set => SetValue(BottomDistanceFromTextProperty, value); }
	}

	/// <summary>
	/// The borders around the pages of a section, their distances, what they are measured from and
	/// which pages show them.
	/// </summary>
	[ComVisible(true)]
	public class PageBorders : DocumentObject
	{
		internal static readonly PropertyKey<PageBordersApplyTo> ApplyToProperty = new PropertyKey<PageBordersApplyTo>();
		internal static readonly PropertyKey<PageBordersRelativePositioning> RelativePositioningProperty = new PropertyKey<PageBordersRelativePositioning>();
		internal static readonly PropertyKey<Border> LeftProperty = new PropertyKey<Border>();
		internal static readonly PropertyKey<Border> TopProperty = new PropertyKey<Border>();
		internal static readonly PropertyKey<Border> RightProperty = new PropertyKey<Border>();
		internal static readonly PropertyKey<Border> BottomProperty = new PropertyKey<Border>();
		internal static readonly PropertyKey<Length> LeftDistanceProperty = new PropertyKey<Length>();
		internal static readonly PropertyKey<Length> TopDistanceProperty = new PropertyKey<Length>();
		internal static readonly PropertyKey<Length> RightDistanceProperty = new PropertyKey<Length>();
		internal static readonly PropertyKey<Length> BottomDistanceProperty = new PropertyKey<Length>();

		public PageBordersApplyTo ApplyTo { get => GetValue(ApplyToProperty); set => SetValue(ApplyToProperty, value); }

		public PageBordersRelativePositioning RelativePositioning { get => GetValue(RelativePositioningProperty); set => SetValue(RelativePositioningProperty, value); }

		public Border Left { get => GetValue(LeftProperty); set => SetValue(LeftProperty, value); }

		public Border Top { get => GetValue(TopProperty); set => SetValue(TopProperty, value); }

		public Border Right { get => GetValue(RightProperty); set => SetValue(RightProperty, value); }

		public Border Bottom { get => GetValue(BottomProperty); set => SetValue(BottomProperty, value); }

		public Length LeftDistance { get => GetValue(LeftDistanceProperty); set => SetValue(LeftDistanceProperty, value); }

		public Length TopDistance { get => GetValue(TopDistanceProperty); set => SetValue(TopDistanceProperty, value); }

		public Length RightDistance { get => GetValue(RightDistanceProperty); set => SetValue(RightDistanceProperty, value); }

		public Length BottomDistance { get => GetValue(BottomDistanceProperty); set => SetValue(BottomDistanceProperty, value); }
	}
}
