using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// Represents the Document Settings.
	/// </summary>
	[ComVisible(true)]
    public class DocumentSettings : DocumentObject
    {
        /// <summary>
        /// Keys under which the settings values are stored through SetValue.
        /// </summary>
        internal static readonly PropertyKey<Length> DefaultTabWidthKey = new PropertyKey<Length>("DefaultTabWidth", Length.FromCentimeters(1.27));
        internal static readonly PropertyKey<bool> EvenAndOddHeadersFootersKey = new PropertyKey<bool>();
        internal static readonly PropertyKey<LayoutOptions> LayoutOptionsKey = new PropertyKey<LayoutOptions>("LayoutOptions", o => new LayoutOptions());

        /// <summary>
        /// Creates a new <see cref="DocumentSettings"/> instance.
        /// </summary>
        public DocumentSettings()
        {
        }

        /// <summary>
        /// Gets or sets a value indicating the tab width in the document.
        /// </summary>
        public Length DefaultTabWidth
        {
            // The tab width is stored as a Length and not as a raw number.
            get { return GetValue(DefaultTabWidthKey); }
            set { SetValue(DefaultTabWidthKey, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether odd and even pages have different headers and footers.
        /// </summary>
        public bool EvenAndOddPageHeadersFootersDiffer
        {
            // The property name differs from its key name, but both refer to the same stored
            // value.
            get { return GetValue(EvenAndOddHeadersFootersKey); }
            set { SetValue(EvenAndOddHeadersFootersKey, value); }
        }

        /// <summary>
        /// Gets the layout options.
        /// </summary>
        public LayoutOptions LayoutOptions
        {
            // The setter is private, so the layout options object cannot be replaced from outside.
            get { return GetValue(LayoutOptionsKey); }
            private set { SetValue(LayoutOptionsKey, value); }
        }
    }
}
