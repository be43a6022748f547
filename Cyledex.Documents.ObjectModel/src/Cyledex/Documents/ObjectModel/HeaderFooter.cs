namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Represents a header or a footer within a document <see cref="Section"/>.
    /// </summary>
    /// <remarks>
    /// A <see cref="HeaderFooter"/> instance contains a sequence of <see cref="Paragraph"/> and/or <see cref="Table"/> instances that render header/footer content on the same document page.
    /// </remarks>
    public class HeaderFooter : Story
    {
        /// <summary>
        /// Initializes a new <see cref="HeaderFooter"/> instance.
        /// </summary>
        public HeaderFooter() : base(ElementFilters.NestedBlockTypes)
        {
        }
    }
}
