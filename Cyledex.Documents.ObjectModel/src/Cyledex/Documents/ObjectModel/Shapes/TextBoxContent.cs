namespace Cyledex.Documents.ObjectModel.Shapes
{
    /// <summary>
    /// Story holding the content of a text box. Only nested block types are accepted as its
    /// elements.
    /// </summary>
    public class TextBoxContent : Story
    {
        /// <summary>
        /// Padding is declared without a default value.
        /// </summary>
        internal static readonly PropertyKey<Padding> PaddingKey = CreateProperty<TextBoxContent, Padding>(p => p.Padding);

        // Members Cyledex.Documents' pipeline calls, merged from Cyledex.Documents' TextBoxContent.
        internal static readonly PropertyKey<Margin> TextMarginKey = CreateProperty<TextBoxContent, Margin>(p => p.TextMargin);
        internal static readonly PropertyKey<TextBoxContentVerticalAlignment> VerticalAlignmentKey = CreateProperty<TextBoxContent, TextBoxContentVerticalAlignment>(p => p.VerticalAlignment);


        /// <summary>
        /// Initializes the content of a text box with default property values
        /// </summary>
        public TextBoxContent()
            : base(ElementFilters.NestedBlockTypes)
        {
        }

        /// <summary>
        /// Gets or sets the padding of the content entirely within the text box body.
        /// </summary>
        public Padding Padding { get { return GetValue(PaddingKey); } set { SetValue(PaddingKey, value); } }

        /// <summary>
        /// Gets or sets the margin around the text inside the text box.
        /// </summary>
        internal Margin TextMargin { get { return GetValue(TextMarginKey); } set { SetValue(TextMarginKey, value); } }

        /// <summary>
        /// Gets or sets how the content is aligned vertically in the text box.
        /// </summary>
        public TextBoxContentVerticalAlignment VerticalAlignment { get { return GetValue(VerticalAlignmentKey); } set { SetValue(VerticalAlignmentKey, value); } }
    }
}
