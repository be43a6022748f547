using System;
using System.IO;
using System.Runtime.InteropServices;
using Cyledex.Toolkit.Documents.Tables;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// A document: the body with its sections, styles, lists and settings.
    /// </summary>
    [ComVisible(true)]
    public class Document : DocumentObject
    {
        internal static readonly PropertyKey<Body> BodyProperty = new PropertyKey<Body>("Body");
        internal static readonly PropertyKey<Section> FirstSectionProperty = new PropertyKey<Section>("FirstSection");
        internal static readonly PropertyKey<DocumentSettings> SettingsProperty = new PropertyKey<DocumentSettings>("Settings");
        internal static readonly PropertyKey<DocumentProperties> PropertiesProperty = new PropertyKey<DocumentProperties>("Properties");
        internal static readonly PropertyKey<CharacterStyle> DefaultCharacterStyleProperty = new PropertyKey<CharacterStyle>("DefaultCharacterStyle");
        internal static readonly PropertyKey<ParagraphStyle> DefaultParagraphStyleProperty = new PropertyKey<ParagraphStyle>("DefaultParagraphStyle");
        internal static readonly PropertyKey<TableStyle> DefaultTableStyleProperty = new PropertyKey<TableStyle>("DefaultTableStyle");
        internal static readonly PropertyKey<CharacterFormat> DefaultCharacterFormatProperty = new PropertyKey<CharacterFormat>("DefaultCharacterFormat");
        internal static readonly PropertyKey<ParagraphFormat> DefaultParagraphFormatProperty = new PropertyKey<ParagraphFormat>("DefaultParagraphFormat");
        internal static readonly PropertyKey<Brush> BackgroundProperty = new PropertyKey<Brush>("Background");

        private readonly StyleList _styles;
        private readonly ListCollection _lists;
        private EventHandler<ElementEventArgs> _textNodeChanged;
        private EventHandler<ElementSplitEventArgs> _textRangeChanged;
        private EventHandler<ElementEventArgs2> _elementCollectionChanged;
        private bool _suppressCollectionEvents;
        private readonly DocumentFontInfoCollection _fontInfos;

        public Document()
        {
            SetOwnerDocument(this);
            _styles = new StyleList(this);
            _lists = new ListCollection(this);
            _fontInfos = new DocumentFontInfoCollection(this);
            Body = new Body();
        }

        public static Document Load(Stream stream)
        {
            var document = new Document();
            new OpenXmlConverter(document).LoadFromStream(stream);
            return document;
        }

        public static Document Load(string path)
        {
            using (FileStream stream = File.OpenRead(path))
                return Load(stream);
        }

        public void Save(Stream stream, SaveOptions options)
        {
            if (options is PdfSaveOptions pdfOptions)
            {
                new PdfPageRenderer(this, new ExportContext(), new PdfDocumentBuilder(this, pdfOptions, stream), new ExportOptions(pdfOptions), null, new FlatFormatProvider(), null, null).Render();
                return;
            }
            if (!(options is WordSaveOptions))
                throw new NotSupportedException(options.GetType().Name);
            new DocumentElementConverter(this, new ExportContext()).Export(stream);
        }

        /// <summary>
        /// Lays the document out into pages (as for fixed-page output) without rendering them.
        /// </summary>
        internal void Paginate(SaveOptions saveOptions, out LayoutingResult layoutingResult, out FlatFormatProvider flatFormatProvider, out System.Collections.Generic.Dictionary<Paragraph, string> paragraphToBulletTextMappings)
        {
            flatFormatProvider = new FlatFormatProvider();
            paragraphToBulletTextMappings = new System.Collections.Generic.Dictionary<Paragraph, string>();
            layoutingResult = new DocumentLayouter(this, new ExportContext(), LayoutMode.Pdf, null, flatFormatProvider, paragraphToBulletTextMappings).DoLayoutAndGet();
        }

        public Body Body
        {
            get { return GetValue(BodyProperty); }
            private set { SetValue(BodyProperty, value); }
        }

        /// <summary>
        /// The section of the body content before the first section break; a loaded document sets
        /// it from its first sectPr.
        /// </summary>
        internal Section FirstSection
        {
            get { return GetValue(FirstSectionProperty); }
            set { SetValue(FirstSectionProperty, value); }
        }

        /// <summary>
        /// The sections in body order: the first section, then the section of each section break.
        /// </summary>
        public System.Collections.Generic.IList<Section> Sections
        {
            get
            {
                if (FirstSection == null)
                    FirstSection = new Section();
                var sections = new System.Collections.Generic.List<Section> { FirstSection };
                foreach (Element element in Body.Elements)
                {
                    if (element is SectionBreak sectionBreak)
                        sections.Add(sectionBreak.Section);
                }
                return sections;
            }
        }

        /// <summary>
        /// The body and every header and footer of every section.
        /// </summary>
        internal System.Collections.Generic.IEnumerable<Story> GetAllStories()
        {
            yield return Body;
            foreach (Section section in Sections)
            {
                foreach (var headerFooter in section.HeadersFooters)
                    yield return headerFooter.Value;
            }
        }

        /// <summary>
        /// The fonts the document lists, with their embedded data.
        /// </summary>
        public DocumentFontInfoCollection FontInfos => _fontInfos;

        /// <summary>
        /// Whether the document is a building-block (document part) gallery.
        /// </summary>
        internal bool HasDocPartGallery { get; set; }

        /// <summary>
        /// Whether the page setups were left at their defaults when the document was made.
        /// </summary>
        internal bool PageSetupInitializedWithDefaultValues { get; set; }

        /// <summary>
        /// The copy in this document of an object referenced by imported content: the copy made
        /// earlier in this import, else a new clone, which a style or list joins this document's
        /// collection.
        /// </summary>
        internal DocumentObject CloneObject(DocumentObject obj, CloneContext context)
        {
            if (context.GetObjectMap().TryGetValue(obj, out DocumentObject clone))
                return clone;
            clone = obj.CloneInternal(context);
            if (clone is Style style)
                Styles.Add(style);
            else if (clone is List list)
                Lists.Add(list);
            return clone;
        }

        public StyleList Styles => _styles;

        public ListCollection Lists => _lists;

        public DocumentSettings Settings
        {
            get { return GetOrCreate(SettingsProperty); }
            set { SetValue(SettingsProperty, value); }
        }

        public DocumentProperties Properties
        {
            get { return GetOrCreate(PropertiesProperty); }
            set { SetValue(PropertiesProperty, value); }
        }

        public CharacterStyle DefaultCharacterStyle
        {
            get { return GetValue(DefaultCharacterStyleProperty); }
            set { SetValue(DefaultCharacterStyleProperty, value); }
        }

        public ParagraphStyle DefaultParagraphStyle
        {
            get { return GetValue(DefaultParagraphStyleProperty); }
            set { SetValue(DefaultParagraphStyleProperty, value); }
        }

        public TableStyle DefaultTableStyle
        {
            get { return GetValue(DefaultTableStyleProperty); }
            set { SetValue(DefaultTableStyleProperty, value); }
        }

        public CharacterFormat DefaultCharacterFormat
        {
            get { return GetOrCreate(DefaultCharacterFormatProperty); }
            set { SetValue(DefaultCharacterFormatProperty, value); }
        }

        public ParagraphFormat DefaultParagraphFormat
        {
            get { return GetOrCreate(DefaultParagraphFormatProperty); }
            set { SetValue(DefaultParagraphFormatProperty, value); }
        }

        public Brush Background
        {
            get { return GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

        internal void AddTextNodeChangedHandler(EventHandler<ElementEventArgs> handler) => _textNodeChanged += handler;

        internal void AddTextRangeChangedHandler(EventHandler<ElementSplitEventArgs> handler) => _textRangeChanged += handler;

        internal void AddElementCollectionChangedHandler(EventHandler<ElementEventArgs2> handler) => _elementCollectionChanged += handler;

        internal void RaiseTextRangeChanged(Text leftPart, Text element, Text rightPart)
        {
            _textRangeChanged?.Invoke(this, new ElementSplitEventArgs(leftPart, element, rightPart));
        }

        internal void RaiseElementCollectionChanged(ElementCollection collection, Element element, int index)
        {
            _elementCollectionChanged?.Invoke(this, new ElementEventArgs2(collection, element, index));
        }

        /// <summary>
        /// Whether element-removal events are held back; nothing sets it, so every removal raises one.
        /// </summary>
        internal bool GetFlag() => _suppressCollectionEvents;
    }
}
