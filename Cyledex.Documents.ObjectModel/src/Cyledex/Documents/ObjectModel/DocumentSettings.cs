namespace Cyledex.Documents.ObjectModel
{
    using System.Linq.Expressions;

    /// <summary>
    /// Encapsulates the document settings.
    /// </summary>
    public class DocumentSettings : DocumentObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentSettings"/> class.
        /// </summary>
        public DocumentSettings()
        {
        }

        /// <summary>
        /// Gets or sets the the default width of the one tab.
        /// </summary>
        /// <value>
        /// The default width of the one tab.
        /// The default value is <c>1.27cm</c>.
        /// </value>
        public Length DefaultTabWidth
        {
            // The default of 1.27 cm is returned when no value was set; it is not stored on read
            // because no default getter is given.
            get { return GetValue(defaultTabWidthProperty); }
            set { SetValue(defaultTabWidthProperty, value); }
        }
        internal static readonly PropertyKey<Length> defaultTabWidthProperty = CreateProperty(
            (DocumentSettings x) => x.DefaultTabWidth, Length.FromCentimeters(1.27));


        /// <summary>
        /// A value indicating whether different headers and footers should be considered for even and odd pages.
        /// </summary>
        /// <remarks>
        /// When set to <c>true</c>, the header and footers defined in the document sections are applied according to the page
        /// parity. That is, the document section's first header and footer are applied on odd page numbers and the document
        /// section's second header and footer are applied on even page numbers.
        /// Otherwise, the document section's header and footer are applied without considering the page number parity.
        /// </remarks>
        public bool EvenAndOddPageHeadersFootersDiffer
        {
            get { return GetValue(evenAndOddPageHeadersFootersDifferProperty); }
            set { SetValue(evenAndOddPageHeadersFootersDifferProperty, value); }
        }
        internal static readonly PropertyKey<bool> evenAndOddPageHeadersFootersDifferProperty = CreateProperty(
                (DocumentSettings x) => x.EvenAndOddPageHeadersFootersDiffer, false);

        /// <summary>
        /// Gets the layout options.
        /// </summary>
        /// <value>
        /// The layout options.
        /// </value>
        public LayoutOptions LayoutOptions
        {
            get { return GetValue(layoutOptionsProperty); }
            private set { SetValue(layoutOptionsProperty, value); }
        }
        internal static readonly PropertyKey<LayoutOptions> layoutOptionsProperty = CreateProperty(
            (DocumentSettings x) => x.LayoutOptions, dso => new LayoutOptions(), PropertyKind.TreeNode);       
    }
}
