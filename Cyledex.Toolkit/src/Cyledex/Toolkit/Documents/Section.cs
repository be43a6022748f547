using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// A part of the body laid out with its own page setup and headers and footers. The body holds a
    /// <see cref="SectionBreak"/> at the end of each section but the last.
    /// </summary>
    [ComVisible(true)]
    public class Section : DocumentObject
    {
        private static readonly PropertyKey<SectionStart> StartProperty = new PropertyKey<SectionStart>("Start", SectionStart.NewPage);
        internal static readonly PropertyKey<HeaderFooterSet> HeadersFootersProperty = new PropertyKey<HeaderFooterSet>("HeadersFooters");
        internal static readonly PropertyKey<bool> TitlePageProperty = new PropertyKey<bool>("TitlePage");
        internal static readonly PropertyKey<PaperSourceSettings> PaperSourceProperty = new PropertyKey<PaperSourceSettings>("PaperSource");
        internal static readonly PropertyKey<PageSetup> PageSetupProperty = new PropertyKey<PageSetup>("PageSetup");

        public Section()
        {
        }

        public SectionStart Start
        {
            get { return GetValue(StartProperty); }
            set { SetValue(StartProperty, value); }
        }

        public HeaderFooterSet HeadersFooters
        {
            get { return GetOrCreate(HeadersFootersProperty); }
            set { SetValue(HeadersFootersProperty, value); }
        }

        public PageSetup PageSetup
        {
            get { return GetOrCreate(PageSetupProperty); }
            set { SetValue(PageSetupProperty, value); }
        }

        /// <summary>
        /// Whether the first page has its own header and footer.
        /// </summary>
        public bool FirstPageHeaderFooterDiffers
        {
            get { return GetValue(TitlePageProperty); }
            set { SetValue(TitlePageProperty, value); }
        }

        public PaperSourceSettings PaperSource
        {
            get { return GetValue(PaperSourceProperty); }
            set { SetValue(PaperSourceProperty, value); }
        }
    }

    /// <summary>
    /// Ends a section in the body; the section it ends is the one it holds.
    /// </summary>
    [ComVisible(true)]
    public class SectionBreak : Element
    {
        internal static readonly PropertyKey<Section> SectionProperty = new PropertyKey<Section>("Section");

        public SectionBreak()
            : this(new Section())
        {
        }

        public SectionBreak(Section section)
        {
            Section = section;
        }

        public Section Section
        {
            get { return GetValue(SectionProperty); }
            set { SetValue(SectionProperty, value); }
        }
    }

    /// <summary>
    /// The main story of a document.
    /// </summary>
    [ComVisible(true)]
    public class Body : Story
    {
        public Body()
            : base(ElementQueries.BlockTypes)
        {
        }
    }

    /// <summary>
    /// A header or footer story of a section.
    /// </summary>
    [ComVisible(true)]
    public class HeaderFooter : Story
    {
        public HeaderFooter()
            : base(ElementQueries.ContainerTypes)
        {
        }
    }

    /// <summary>
    /// The headers and footers of a section, by kind.
    /// </summary>
    [ComVisible(true)]
    public class HeaderFooterSet : DocumentObject, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<HeaderFooterType, HeaderFooter>>
    {
        internal static readonly PropertyKey<HeaderFooter> HeaderDefaultKey = new PropertyKey<HeaderFooter>("HeaderDefault");
        private static readonly PropertyKey<HeaderFooter> HeaderFirstPageKey = new PropertyKey<HeaderFooter>("HeaderFirstPage");
        private static readonly PropertyKey<HeaderFooter> HeaderEvenPagesKey = new PropertyKey<HeaderFooter>("HeaderEvenPages");
        private static readonly PropertyKey<HeaderFooter> FooterDefaultKey = new PropertyKey<HeaderFooter>("FooterDefault");
        private static readonly PropertyKey<HeaderFooter> FooterFirstPageKey = new PropertyKey<HeaderFooter>("FooterFirstPage");
        private static readonly PropertyKey<HeaderFooter> FooterEvenPagesKey = new PropertyKey<HeaderFooter>("FooterEvenPages");

        public HeaderFooter this[HeaderFooterType type]
        {
            get { return GetValue(KeyOf(type)); }
            set { SetValue(KeyOf(type), value); }
        }

        /// <summary>
        /// The headers and footers that are set, by type.
        /// </summary>
        public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<HeaderFooterType, HeaderFooter>> GetEnumerator()
        {
            foreach (HeaderFooterType type in System.Enum.GetValues(typeof(HeaderFooterType)))
            {
                if (TryGetValue3(KeyOf(type), out HeaderFooter headerFooter) && headerFooter != null)
                    yield return new System.Collections.Generic.KeyValuePair<HeaderFooterType, HeaderFooter>(type, headerFooter);
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        private static PropertyKey<HeaderFooter> KeyOf(HeaderFooterType type)
        {
            switch (type)
            {
                case HeaderFooterType.HeaderFirstPage: return HeaderFirstPageKey;
                case HeaderFooterType.HeaderEvenPages: return HeaderEvenPagesKey;
                case HeaderFooterType.FooterDefault: return FooterDefaultKey;
                case HeaderFooterType.FooterFirstPage: return FooterFirstPageKey;
                case HeaderFooterType.FooterEvenPages: return FooterEvenPagesKey;
                default: return HeaderDefaultKey;
            }
        }
    }
}
