namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// The borders drawn around the pages of a section, with their distances from the text or the
    /// page edge.
    /// </summary>
    public class PageBorders : DocumentObject
    {
        public PageBordersApplyTo ApplyTo { get { return GetValue(ApplyToProperty); } set { SetValue(ApplyToProperty, value); } }
        public PageBordersRelativePositioning RelativePositioning { get { return GetValue(OffsetsRelativeProperty); } set { SetValue(OffsetsRelativeProperty, value); } }
        public Border Left { get { return GetValue(LeftBorderStyleProperty); } set { SetValue(LeftBorderStyleProperty, value); } }
        public Border Top { get { return GetValue(TopBorderStyleProperty); } set { SetValue(TopBorderStyleProperty, value); } }
        public Border Right { get { return GetValue(RightBorderStyleProperty); } set { SetValue(RightBorderStyleProperty, value); } }
        public Border Bottom { get { return GetValue(BottomBorderStyleProperty); } set { SetValue(BottomBorderStyleProperty, value); } }
        public Length LeftDistance { get { return GetValue(LeftBorderSpaceFromTextProperty); } set { SetValue(LeftBorderSpaceFromTextProperty, value); } }
        public Length TopDistance { get { return GetValue(TopBorderSpaceFromTextProperty); } set { SetValue(TopBorderSpaceFromTextProperty, value); } }
        public Length RightDistance { get { return GetValue(RightBorderSpaceFromTextProperty); } set { SetValue(RightBorderSpaceFromTextProperty, value); } }
        public Length BottomDistance { get { return GetValue(BottomBorderSpaceFromTextProperty); } set { SetValue(BottomBorderSpaceFromTextProperty, value); } }

        internal static readonly PropertyKey<PageBordersApplyTo> ApplyToProperty = CreateProperty<PageBorders, PageBordersApplyTo>(b => b.ApplyTo);
        internal static readonly PropertyKey<PageBordersRelativePositioning> OffsetsRelativeProperty = CreateProperty<PageBorders, PageBordersRelativePositioning>(b => b.RelativePositioning);
        internal static readonly PropertyKey<Border> LeftBorderStyleProperty = CreateProperty<PageBorders, Border>(b => b.Left, Border.None);
        internal static readonly PropertyKey<Border> TopBorderStyleProperty = CreateProperty<PageBorders, Border>(b => b.Top, Border.None);
        internal static readonly PropertyKey<Border> RightBorderStyleProperty = CreateProperty<PageBorders, Border>(b => b.Right, Border.None);
        internal static readonly PropertyKey<Border> BottomBorderStyleProperty = CreateProperty<PageBorders, Border>(b => b.Bottom, Border.None);
        internal static readonly PropertyKey<Length> LeftBorderSpaceFromTextProperty = CreateProperty<PageBorders, Length>(b => b.LeftDistance);
        internal static readonly PropertyKey<Length> TopBorderSpaceFromTextProperty = CreateProperty<PageBorders, Length>(b => b.TopDistance);
        internal static readonly PropertyKey<Length> RightBorderSpaceFromTextProperty = CreateProperty<PageBorders, Length>(b => b.RightDistance);
        internal static readonly PropertyKey<Length> BottomBorderSpaceFromTextProperty = CreateProperty<PageBorders, Length>(b => b.BottomDistance);
    }
}
