using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Paragraph formatting: alignment, indents, spacing, tab stops and list membership. A value not
    /// set here comes from the paragraph style, then from the document default paragraph format.
    /// </summary>
    [ComVisible(true)]
    public class ParagraphFormat : Format
    {
        internal static readonly PropertyKey<HorizontalAlignment> ParagraphAlignmentProperty = new PropertyKey<HorizontalAlignment>("Alignment");
        internal static readonly PropertyKey<Length> LeftIndentProperty = new PropertyKey<Length>("LeftIndent");
        internal static readonly PropertyKey<Length> RightIndentProperty = new PropertyKey<Length>("RightIndent");
        internal static readonly PropertyKey<Length> FirstLineIndentProperty = new PropertyKey<Length>("FirstLineIndent");
        internal static readonly PropertyKey<Length> SpaceBeforeProperty = new PropertyKey<Length>("SpaceBefore");
        internal static readonly PropertyKey<Length> SpaceAfterProperty = new PropertyKey<Length>("SpaceAfter");
        internal static readonly PropertyKey<LineSpacing> LineSpacingProperty = new PropertyKey<LineSpacing>("LineSpacing", LineSpacing.Single);
        internal static readonly PropertyKey<bool> KeepLinesTogetherProperty = new PropertyKey<bool>("KeepLinesTogether");
        internal static readonly PropertyKey<bool> KeepWithNextProperty = new PropertyKey<bool>("KeepWithNext");
        internal static readonly PropertyKey<bool> PageBreakBeforeProperty = new PropertyKey<bool>("PageBreakBefore");
        internal static readonly PropertyKey<bool> WidowControlProperty = new PropertyKey<bool>("WidowControl", true);
        internal static readonly PropertyKey<TabStopCollection> ParagraphTabStopsProperty = new PropertyKey<TabStopCollection>("TabStops", o => new TabStopCollection());
        internal static readonly PropertyKey<ListLevel> ParagraphListLevelProperty = new PropertyKey<ListLevel>("ListLevel");
        internal static readonly PropertyKey<OutlineLevel> ParagraphOutlineLevelProperty = new PropertyKey<OutlineLevel>("OutlineLevel");
        internal static readonly PropertyKey<Brush> ParagraphShadingProperty = new PropertyKey<Brush>("Background");
        internal static readonly PropertyKey<List> PendingListProperty = new PropertyKey<List>("PendingList");
        internal static readonly PropertyKey<ListDepth> PendingListDepthProperty = new PropertyKey<ListDepth>("PendingListDepth");
        internal static readonly PropertyKey<bool> MirrorIndentsProperty = new PropertyKey<bool>("MirrorIndents");
        internal static readonly PropertyKey<bool> NoSpaceBetweenParagraphsOfSameStyleProperty = new PropertyKey<bool>("NoSpaceBetweenParagraphsOfSameStyle");
        internal static readonly PropertyKey<bool> RightToLeftProperty = new PropertyKey<bool>("RightToLeft");
        internal static readonly PropertyKey<ParagraphBorders> ParagraphBordersProperty = new PropertyKey<ParagraphBorders>("Borders");

        public ParagraphFormat()
        {
        }

        public HorizontalAlignment Alignment
        {
            get { return (HorizontalAlignment)GetEffectiveValue(ParagraphAlignmentProperty, null, null); }
            set { SetValue(ParagraphAlignmentProperty, value); }
        }

        public Length LeftIndentation
        {
            get { return (Length)GetEffectiveValue(LeftIndentProperty, null, null); }
            set { SetValue(LeftIndentProperty, value); }
        }

        public Length RightIndentation
        {
            get { return (Length)GetEffectiveValue(RightIndentProperty, null, null); }
            set { SetValue(RightIndentProperty, value); }
        }

        public Length FirstLineIndentationOffset
        {
            get { return (Length)GetEffectiveValue(FirstLineIndentProperty, null, null); }
            set { SetValue(FirstLineIndentProperty, value); }
        }

        public Length SpaceBefore
        {
            get { return (Length)GetEffectiveValue(SpaceBeforeProperty, null, null); }
            set { SetValue(SpaceBeforeProperty, value); }
        }

        public Length SpaceAfter
        {
            get { return (Length)GetEffectiveValue(SpaceAfterProperty, null, null); }
            set { SetValue(SpaceAfterProperty, value); }
        }

        public LineSpacing LineSpacing
        {
            get { return (LineSpacing)GetEffectiveValue(LineSpacingProperty, null, null); }
            set { SetValue(LineSpacingProperty, value); }
        }

        public bool KeepLinesTogether
        {
            get { return (bool)GetEffectiveValue(KeepLinesTogetherProperty, null, null); }
            set { SetValue(KeepLinesTogetherProperty, value); }
        }

        public bool KeepWithNext
        {
            get { return (bool)GetEffectiveValue(KeepWithNextProperty, null, null); }
            set { SetValue(KeepWithNextProperty, value); }
        }

        public bool PageBreakBefore
        {
            get { return (bool)GetEffectiveValue(PageBreakBeforeProperty, null, null); }
            set { SetValue(PageBreakBeforeProperty, value); }
        }

        public bool WidowOrphanControl
        {
            get { return (bool)GetEffectiveValue(WidowControlProperty, null, null); }
            set { SetValue(WidowControlProperty, value); }
        }

        public TabStopCollection TabStops
        {
            get { return GetValue(ParagraphTabStopsProperty); }
            set { SetValue(ParagraphTabStopsProperty, value); }
        }

        public ListLevel ListLevel
        {
            get { return (ListLevel)GetEffectiveValue(ParagraphListLevelProperty, null, null); }
            set { SetValue(ParagraphListLevelProperty, value); }
        }

        public OutlineLevel OutlineLevel
        {
            get { return (OutlineLevel)GetEffectiveValue(ParagraphOutlineLevelProperty, null, null); }
            set { SetValue(ParagraphOutlineLevelProperty, value); }
        }

        public Brush Background
        {
            get { return (Brush)GetEffectiveValue(ParagraphShadingProperty, null, null); }
            set { SetValue(ParagraphShadingProperty, value); }
        }

        public bool MirrorIndents
        {
            get { return (bool)GetEffectiveValue(MirrorIndentsProperty, null, null); }
            set { SetValue(MirrorIndentsProperty, value); }
        }

        public bool NoSpaceBetweenParagraphsOfSameStyle
        {
            get { return (bool)GetEffectiveValue(NoSpaceBetweenParagraphsOfSameStyleProperty, null, null); }
            set { SetValue(NoSpaceBetweenParagraphsOfSameStyleProperty, value); }
        }

        public bool RightToLeft
        {
            get { return (bool)GetEffectiveValue(RightToLeftProperty, null, null); }
            set { SetValue(RightToLeftProperty, value); }
        }

        public ParagraphBorders Borders
        {
            get { return (ParagraphBorders)GetEffectiveValue(ParagraphBordersProperty, null, null); }
            set { SetValue(ParagraphBordersProperty, value); }
        }

        /// <summary>
        /// The list a loaded paragraph names by id; turned into <see cref="ListLevel"/> with
        /// <see cref="PendingListDepth"/> once all lists are read.
        /// </summary>
        internal List PendingList
        {
            get { return GetValue(PendingListProperty); }
            set { SetValue(PendingListProperty, value); }
        }

        internal ListDepth PendingListDepth
        {
            get { return GetValue(PendingListDepthProperty); }
            set { SetValue(PendingListDepthProperty, value); }
        }

        /// <summary>
        /// Resolves in this order: the paragraph's own format, the list level's paragraph format,
        /// the paragraph style chain (or the document default paragraph style), then the document
        /// default paragraph format and the built-in default.
        /// </summary>
        internal static object ResolveParagraphValue(Paragraph paragraph, FormatOverride property, FormatOverride alternativeProperty, ResolveContext? context)
        {
            object result = null;
            if (paragraph.IsValueSet(Paragraph.ParagraphFormatProperty) && TryGetFormatValue(paragraph.ParagraphFormat, property, alternativeProperty, ref result))
                return result;

            if (property != ParagraphListLevelProperty)
            {
                ListLevel listLevel = (ListLevel)ResolveParagraphValue(paragraph, ParagraphListLevelProperty, null, null);
                if (listLevel?.ParagraphFormat != null && TryGetFormatValue(listLevel.ParagraphFormat, property, alternativeProperty, ref result))
                    return result;
            }

            Document document = paragraph.OwnerDocument;
            ParagraphStyle style = paragraph.Style ?? document?.DefaultParagraphStyle;
            if (style != null && TryGetStyleFormatValue<ParagraphStyle, ParagraphFormat>(style, ParagraphStyle.ParagraphFormatProperty, property, alternativeProperty, ref result))
                return result;

            if (document != null && document.IsValueSet(Document.DefaultParagraphFormatProperty) && TryGetFormatValue(document.DefaultParagraphFormat, property, alternativeProperty, ref result))
                return result;

            return DocumentObject.GetDefaultValue(alternativeProperty ?? property);
        }

        internal override object ResolveEffectiveValue(FormatOverride property, FormatOverride alternativeProperty, ResolveContext? context)
        {
            if (GetParentObject() is Paragraph paragraph)
                return ResolveParagraphValue(paragraph, property, alternativeProperty, context);

            object result = null;
            if (TryGetFormatValue(this, property, alternativeProperty, ref result))
                return result;

            if (GetParentObject() is ParagraphStyle style && TryGetStyleFormatValue<ParagraphStyle, ParagraphFormat>((ParagraphStyle)style.BaseStyle, ParagraphStyle.ParagraphFormatProperty, property, alternativeProperty, ref result))
                return result;

            return DocumentObject.GetDefaultValue(alternativeProperty ?? property);
        }
    }
}
