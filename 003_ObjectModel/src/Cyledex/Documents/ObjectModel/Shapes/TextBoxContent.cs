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
    }
}
