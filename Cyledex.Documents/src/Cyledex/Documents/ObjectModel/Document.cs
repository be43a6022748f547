/*
 * Holds the root of a word-processing document model: settings, properties, lists, styles, fonts,
 * the body, sections and default formats, all stored through static property keys. Documents come
 * in from DOCX or HTML streams, or from an opened Open XML package, and are copied or merged with
 * clone contexts whose forward map keeps styles and lists from being imported twice. Every save
 * first stamps built-in properties, then lays the document out, which also merges field content in
 * two phases, and then hands the result to a DOCX writer or to a PDF, XPS or image builder driven
 * by a page renderer. Printing reuses the XPS or EMF image save paths. A nested calculator works
 * out the numbering text for list paragraphs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Printing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using Cyledex.Documents.ObjectModel.Fields;
using Cyledex.Documents.ObjectModel.Pagination;
using Cyledex.Documents.ObjectModel.Saving;
using Cyledex.Documents.ObjectModel.Saving.FixedDocument;
using Cyledex.Documents.ObjectModel.Saving.FixedDocument.Xps;
using Cyledex.Documents.ObjectModel.Shapes;
using Cyledex.Documents.ObjectModel.Tables;
using Cyledex.Drawing;
using Cyledex.Toolkit.Licensing.Toolkit;
using DocumentFormat.OpenXml.Packaging;

namespace Cyledex.Documents.ObjectModel
{
    // Inside the namespace so these win over same-named internal types that Cyledex.Toolkit (referenced,
    // with InternalsVisibleTo) declares in the global namespace.
    using Cyledex.Documents.ObjectModel.Pagination;

    /// <summary>
    /// Represents the main entity of the Word document parsed by the library.
    /// </summary>
    [ComVisible(true)]
    public partial class Document : DocumentObject
    {
        /// <summary>
        /// Backing delegate for SaveProgressChanged. It is read when each export context is
        /// created, to tell the context whether progress reports are wanted, and RaiseSaveProgress
        /// invokes it.
        /// </summary>
        private ProgressChangedEventHandler saveProgressChanged;

        #region Document Evnets
        /// <summary>
        /// Listeners wrapped in weak handlers by AddTextChangedListener; NotifyTextChanged raises
        /// it.
        /// </summary>
        internal EventHandler<TextEditedEventArgs> TextDeleting;
        /// <summary>
        /// Listeners wrapped in weak handlers by AddTextReplacedListener; NotifyTextReplaced raises
        /// it with the original text and the two parts it became.
        /// </summary>
        internal EventHandler<TextReplacedEventArgs> TextReplacing;

        /// <summary>
        /// Listeners wrapped in weak handlers by AddElementChangedListener; NotifyElementChanged
        /// raises it with the collection, the element and its index.
        /// </summary>
        internal EventHandler<ElementChangedEventArgs> ElementRemoving;

        /// <summary>
        /// Flag written by SetRendering and read back by IsRendering; nothing else in this class
        /// touches it.
        /// </summary>
        private bool _addingAction;
        /// <summary>
        /// Each key ties a property to its getter expression and a kind. The optional second lambda
        /// receives the document and returns a fresh value; the list, font-info and style
        /// collections are given the document itself.
        /// </summary>
        private static readonly PropertyKey<DocumentSettings> SettingsProperty = CreateProperty<Document, DocumentSettings>(d => d.Settings, d => new DocumentSettings(), PropertyKind.TreeNode);
        internal static readonly PropertyKey<DocumentProperties> PropertiesProperty = CreateProperty<Document, DocumentProperties>(d => d.Properties, d => new DocumentProperties(), PropertyKind.TreeNode);
        internal static readonly PropertyKey<EngineSettings> engineSettingsKey = CreateProperty<Document, EngineSettings>(d => d.EngineSettings, d => new EngineSettings(), PropertyKind.TreeNode);
        internal static readonly PropertyKey<ListCollection> ListsProperty = CreateProperty<Document, ListCollection>(d => d.Lists, d => new ListCollection(d), PropertyKind.Normal);
        internal static readonly PropertyKey<DocumentFontInfoCollection> FontsInfoProperty = CreateProperty<Document, DocumentFontInfoCollection>(d => d.FontInfos, d => new DocumentFontInfoCollection(d), PropertyKind.Normal);
        /// <summary>
        /// Base font manager, created lazily by GetFontManager and kept for the life of the
        /// document.
        /// </summary>
        private Cyledex.Drawing.FontManager _fontManager;
        /// <summary>
        /// Font manager that adds the document's embedded fonts on top of the base manager.
        /// BuildDocumentFontManager builds it on the first call and returns the same instance
        /// afterwards.
        /// </summary>
        private Cyledex.Drawing.FontManager _cachedFontManager;
        private static readonly PropertyKey<Body> BodyProperty = CreateProperty<Document, Body>(d => d.Body, d => new Body(), PropertyKind.TreeNode);
        /// <summary>
        /// Has no value factory, so the section is set from outside, as New does.
        /// </summary>
        internal static readonly PropertyKey<Section> FinalSectionProperty = CreateProperty<Document, Section>(d => d.InitialSection, PropertyKind.TreeNode);
        /// <summary>
        /// Lazily built section list. It is null until Sections is first read and is cleared again
        /// by ResetSections.
        /// </summary>
        private SectionCollection _sectionCollection;
        internal static readonly PropertyKey<StyleList> stylesKey = CreateProperty<Document, StyleList>(d => d.Styles, d => new StyleList(d), PropertyKind.Normal);
        internal static readonly PropertyKey<CharacterStyle> DefaultCharacterStyleProperty = CreateProperty<Document, CharacterStyle>(d => d.DefaultCharacterStyle, PropertyKind.Reference);
        internal static readonly PropertyKey<ParagraphStyle> DefaultParagraphStyleProperty = CreateProperty<Document, ParagraphStyle>(d => d.DefaultParagraphStyle, PropertyKind.Reference);
        internal static readonly PropertyKey<TableStyle> DefaultTableStyleProperty = CreateProperty<Document, TableStyle>(d => d.DefaultTableStyle, PropertyKind.Reference);
        internal static readonly PropertyKey<CharacterFormat> DefaultCharacterFormatProperty = CreateProperty<Document, CharacterFormat>(d => d.DefaultCharacterFormat, d => new CharacterFormat(), PropertyKind.TreeNode);
        internal static readonly PropertyKey<ParagraphFormat> DefaultParagraphFormatProperty = CreateProperty<Document, ParagraphFormat>(d => d.DefaultParagraphFormat, d => new ParagraphFormat(), PropertyKind.TreeNode);
        internal static readonly PropertyKey<Brush> backgroundKey = CreateProperty<Document, Brush>(d => d.Background);
        internal static readonly PropertyKey<bool> boolFlagKey = CreateProperty<Document, bool>(d => d.BoolFlag);

        /// <summary>
        /// Every document built here passes the license check before its property keys are
        /// initialised.
        /// </summary>
        internal Document()
        {
            EngineLicenseManager.CheckLicense();
            InitializeProperties(this);
            Init();
        }

        /// <summary>
        /// Creates new <see cref="Document"/> instance from the provided streams by concatenating them using specific comparison mode.
        /// </summary>
        /// <param name="documentStreams">Streams containing the documents to concatenate. This parameter can't be null.</param>
        /// <param name="importOption">Defines the mode that will be used to compare the documents during the concatenation.</param>
        public static Document Concatenate(Stream[] documentStreams, ImportOptions importOption)
        {
            // Validation order matters: the array is checked first, then its length, then the
            // first element. Later elements are checked one by one inside the loop.
            if (documentStreams == null)
            {
                throw new ArgumentNullException("documentStreams");
            }
            if (documentStreams.Length < 2)
            {
                throw new ArgumentException("At least 2 documents should be provided in order to perform merging.");
            }
            // The first stream is loaded outside the try block, so its load errors reach the
            // caller unwrapped.
            if (documentStreams[0] == null)
            {
                throw new Exception(string.Format("Stream {0} should not be null.", 0));
            }
            // The first stream's document becomes the result; each later stream is loaded and
            // appended to it in array order.
            Document dc = Document.Load(documentStreams[0]);
            for (int i = 1; i < documentStreams.Length; i++)
            {
                // A null stream is reported before any attempt to load it and, being outside the
                // try, is not wrapped. Documents already appended stay in dc, but dc is discarded.
                if (documentStreams[i] == null)
                {
                    throw new Exception(string.Format("Stream {0} should not be null.", i));
                }
                // Load and append failures are wrapped with the stream index. With three streams
                // where the third cannot be parsed, the message names source stream 2 and the
                // parse error is the inner exception.
                try
                {
                    Document dc2 = Document.Load(documentStreams[i]);
                    dc.Append(dc2, importOption);
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format("Failed to append document for source stream {0}", i), ex);
                }
            }
            return dc;
        }

        /// <summary>
        /// Creates new <see cref="Document"/> instance from the provided documents by concatenating them using specific comparison mode.
        /// </summary>
        /// <param name="documents">Array containing the documents to concatenate. This parameter can't be null.</param>
        /// <param name="importOption">Defines the mode that will be used to compare the documents during the concatenation.</param>
        public static Document Concatenate(Document[] documents, ImportOptions importOption)
        {
            if (documents == null)
            {
                throw new ArgumentNullException("documents");
            }
            if (documents.Length < 2)
            {
                throw new ArgumentException("At least 2 documents should be provided in order to perform merging.");
            }
            if (documents[0] == null)
            {
                throw new Exception(string.Format("Document at index {0} should not be null.", 0));
            }
            // The result starts as a clone of the first document, so documents[0] itself is not
            // changed by the appends that follow.
            Document dc = (Document)documents[0].Clone();
            for (int i = 1; i < documents.Length; i++)
            {
                if (documents[i] == null)
                {
                    throw new Exception(string.Format("Document at index {0} should not be null.", i));
                }
                try
                {
                    // Each later document is appended to the clone in array order. Failures are
                    // wrapped with the array index, even though the message says source stream.
                    dc.Append(documents[i], importOption);
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format("Failed to append document for source stream {0}", i), ex);
                }
            }
            return dc;
        }

        /// <summary>
        /// Concatenates given documents.
        /// </summary>
        /// <param name="document1">The first document.</param>
        /// <param name="document2">The second document.</param>
        /// <param name="importOption">Specifies the mode that should be used during appending.</param>
        public static Document Concatenate(Document document1, Document document2, ImportOptions importOption)
        {
            if (document1 == null)
            {
                throw new ArgumentNullException("document1");
            }
            if (document2 == null)
            {
                throw new ArgumentNullException("document2");
            }
            // document1 is cloned before appending, so it is not the object that receives
            // document2.
            Document document = (Document)document1.Clone();
            document.Append(document2, importOption);
            return document;
        }

        /// <summary>
        /// Clones each element with the shared context, so references between the clones resolve
        /// through the same forward map, and returns them in input order.
        /// </summary>
        private List<T> CloneArray<T>(IEnumerable<T> arr, CloneContext context) where T : DocumentObject
        {
            var cloneArr = new List<T>();
            foreach (T elem in arr)
            {
                var clone = (T)elem.CloneWithContext(context);
                cloneArr.Add(clone);
            }
            return cloneArr;
        }

        /// <summary>
        /// Appends a copy of <paramref name="sourceDocument"/> to the end of the target document.
        /// </summary>
        /// <param name="sourceDocument">The document to be appended.</param>
        public void Append(Document sourceDocument)
        {
            Append(sourceDocument, new ImportOptions());
        }

        /// <summary>
        /// Type tests run in the order Style, ListLevel, Section, List. Any other DocumentObject
        /// raises an exception naming its runtime type.
        /// </summary>
        internal DocumentObject CloneObject(DocumentObject doc, CloneContext context)
        {
            if (doc is Style)
            {
                return ImportStyle((Style)doc, context);
            }
            if (doc is ListLevel)
            {
                return ImportListLevel((ListLevel)doc, context);
            }
            if (doc is Section)
            {
                return ImportSection((Section)doc, context);
            }
            // Paragraph formats refer to their list as a whole too (ParagraphFormat.ListProperty,
            // with the depth beside it), so a list is imported like a list level's list.
            if (doc is List)
            {
                return ImportList((List)doc, context);
            }
            throw new Exception(string.Format("Unable to import an object of type {0}. Only Style, List, ListLevel or Section objects could be imported.", doc.GetType()));
        }

        /// <summary>
        /// Returns the style the target should use for a source style. Under
        /// UseTargetDocumentStyles, a target style with the same name and the exact same runtime
        /// type is reused. Otherwise the style is cloned once per context, given a name that is
        /// unique in this document, and added to Styles.
        /// </summary>
        private Style ImportStyle(Style style, CloneContext context)
        {
            Style foundStyle = Styles.FindByName(style.Name);
            // GetType equality is strict. A same-named style of a different or derived style class
            // does not count as a match and falls through to cloning.
            if (foundStyle != null && foundStyle.GetType() == style.GetType() && context.GetImportOptions().ImportStyleMode == ImportStyleMode.UseTargetDocumentStyles)
            {
                return foundStyle;
            }
            else
            {
                DocumentObject obj;
                // The forward map records objects already cloned in this context, so a style
                // referenced from many elements is added only once.
                if (!context.GetForwardMap().TryGetValue(style, out obj))
                {
                    Style destStyle = (Style)style.CloneWithContext(context);                
                    obj = destStyle;

                    // Renaming happens before Add, so the new style never takes a name already in
                    // this document's style list.
                    destStyle.Name = Styles.GenerateUniqueName(destStyle.Name);
                    Styles.Add(destStyle);
                }
                return (Style)obj;
            }
        }

        /// <summary>
        /// A level is never imported alone: its whole owning list is imported, and the level at the
        /// same depth is taken from the clone. For a depth-2 source level, the result is Levels[2]
        /// of the imported list.
        /// </summary>
        private ListLevel ImportListLevel(ListLevel listLevel, CloneContext context)
        {
            return ImportList(listLevel.FindAncestor<List>(), context).Levels[listLevel.Depth];
        }

        /// <summary>
        /// Clones a list at most once per context, using the forward map, and registers each new
        /// clone in this document's Lists.
        /// </summary>
        private List ImportList(List list, CloneContext context)
        {
            DocumentObject obj;
            if (!context.GetForwardMap().TryGetValue(list, out obj))
            {
                List clone = (List)list.CloneWithContext(context);
                obj = clone;
                Lists.Add(clone);
            }
            return (List)obj;
        }

        /// <summary>
        /// Sections are cloned with no deduplication, so each call yields a new copy.
        /// </summary>
        private Section ImportSection(Section section, CloneContext context)
        {
            return (Section)section.CloneWithContext(context);
        }

        /// <summary>
        /// Forwards to the overload taking elements and context with both trailing flags set to
        /// true; sourceDocument is not passed on.
        /// </summary>
        private void AppendToSectionFromDocument(Document sourceDocument, List<Element> elements, CloneContext context)
        {
            this.AppendToSectionFromDocument(elements, context, true, true);
        }

        /// <summary>
        /// Sets character or paragraph to true when the source document's defaults differ from this
        /// document's. Default formats are compared first. Then, when both documents have a default
        /// character style or default paragraph style, the formats inside those styles are
        /// compared, but only for a flag not yet set.
        /// </summary>
        private void IdentifyFormatsDifference(Document sourceDocument, out bool character, out bool paragraph)
        {
            character = false;
            paragraph = false;
            sourceDocument.TryGetValue<CharacterFormat>(DefaultCharacterFormatProperty, out CharacterFormat sourceValue1);
            this.TryGetValue<CharacterFormat>(DefaultCharacterFormatProperty, out CharacterFormat source2Value1);
            if (!CharacterFormat.Equals(sourceValue1, source2Value1))
            {
                character = true;
            }
            sourceDocument.TryGetValue<ParagraphFormat>(DefaultParagraphFormatProperty, out ParagraphFormat sourceValue2);
            this.TryGetValue<ParagraphFormat>(DefaultParagraphFormatProperty, out ParagraphFormat source2Value2);
            if (!ParagraphFormat.Equals(sourceValue2, source2Value2))
            {
                paragraph = true;
            }
            sourceDocument.TryGetValue<CharacterStyle>(DefaultCharacterStyleProperty, out CharacterStyle sourceStyle);
            this.TryGetValue<CharacterStyle>(DefaultCharacterStyleProperty, out CharacterStyle source2Style);
            // The style's character format is compared only when both defaults exist and no
            // difference has been found yet. A missing default style on either side adds nothing.
            if (sourceStyle != null && source2Style != null && !character)
            {
                sourceStyle.TryGetValue<CharacterFormat>(CharacterStyle.CharacterFormatKey, out CharacterFormat sourceSVal);
                source2Style.TryGetValue<CharacterFormat>(CharacterStyle.CharacterFormatKey, out CharacterFormat source2SVal);
                if (!CharacterFormat.Equals(sourceSVal, source2SVal))
                {
                    character = true;
                }
            }
            sourceDocument.TryGetValue<ParagraphStyle>(DefaultParagraphStyleProperty, out ParagraphStyle sourcePStyle);
            this.TryGetValue<ParagraphStyle>(DefaultParagraphStyleProperty, out ParagraphStyle source2PStyle);
            // The default paragraph style supplies both a character format and a paragraph format,
            // so it can set either flag.
            if (sourcePStyle != null && source2PStyle != null)
            {
                if (!character)
                {
                    sourcePStyle.TryGetValue<CharacterFormat>(ParagraphStyle.CharacterFormatProperty, out CharacterFormat sourcePSVal);
                    source2PStyle.TryGetValue<CharacterFormat>(ParagraphStyle.CharacterFormatProperty, out CharacterFormat source2PSVal);
                    if (!CharacterFormat.Equals(sourcePSVal, source2PSVal))
                    {
                        character = true;
                    }
                }
                if (!paragraph)
                {
                    sourcePStyle.TryGetValue<ParagraphFormat>(ParagraphStyle.ParagraphFormatProperty, out ParagraphFormat sourcePPVal);
                    source2PStyle.TryGetValue<ParagraphFormat>(ParagraphStyle.ParagraphFormatProperty, out ParagraphFormat source2PPVal);
                    if (!ParagraphFormat.Equals(sourcePPVal, source2PPVal))
                    {
                        paragraph = true;
                    }
                }
            }
        }
        #endregion Document Init

        private void Init()
        {
        }

        /// <summary>
        /// Creates new Document with one body section.
        /// </summary>
        public static Document New()
        {
            // The only public way to create an empty document here. It gets one new section as its
            // InitialSection.
            return new Document { InitialSection = new Section() };
        }

        #region Public Events
        /// <summary>
        /// Occurs when certain amount of pages has been saved.
        /// </summary>
        public event ProgressChangedEventHandler SaveProgressChanged
        {
            // Subscribes without a lock. The loop reads the current delegate, builds the combined
            // delegate, and swaps it in only if the field still holds what was read; if another
            // thread changed it meanwhile, the loop retries with the newer value.
            add
            {
                ProgressChangedEventHandler saveProgressChanged = this.saveProgressChanged;
                ProgressChangedEventHandler prevSaveProgressChanged;
                do
                {
                    prevSaveProgressChanged = saveProgressChanged;
                    ProgressChangedEventHandler newSaveProgressChanged = (ProgressChangedEventHandler)Delegate.Combine(prevSaveProgressChanged, value);
                    // CompareExchange returns the value the field held before the call. When that
                    // equals prev, the swap took effect and the loop ends.
                    saveProgressChanged = Interlocked.CompareExchange(ref this.saveProgressChanged, newSaveProgressChanged, prevSaveProgressChanged);
                }
                while (saveProgressChanged != prevSaveProgressChanged);
            }
            // Mirror of add, using Delegate.Remove in the same compare-and-swap retry loop.
            remove
            {
                ProgressChangedEventHandler saveProgressChanged = this.saveProgressChanged;
                ProgressChangedEventHandler prevSaveProgressChanged;
                do
                {
                    prevSaveProgressChanged = saveProgressChanged;
                    ProgressChangedEventHandler newSaveProgressChanged = (ProgressChangedEventHandler)Delegate.Remove(prevSaveProgressChanged, value);
                    saveProgressChanged = Interlocked.CompareExchange(ref this.saveProgressChanged, newSaveProgressChanged, prevSaveProgressChanged);
                }
                while (saveProgressChanged != prevSaveProgressChanged);
            }
        }
        #endregion Public Events

        #region Public Properties

        /// <summary>
        /// Gets document settings properties collection.
        /// </summary>
        public DocumentSettings Settings
        {
            get { return GetValue(SettingsProperty); }
            private set { SetValue(SettingsProperty, value); }
        }

        /// <summary>
        /// Gets document properties collection.
        /// </summary>
        public DocumentProperties Properties
        {
            get { return GetValue(PropertiesProperty); }
            private set { SetValue(PropertiesProperty, value); }
        }

        /// <summary>
        /// Gets engine settings collection.
        /// </summary>
        public EngineSettings EngineSettings
        {
            get { return GetValue(engineSettingsKey); }
            private set { SetValue(engineSettingsKey, value); }
        }

        /// <summary>
        /// Gets document list collection.
        /// </summary>
        public ListCollection Lists
        {
            get { return GetValue(ListsProperty); }
            set { SetValue(ListsProperty, value); }
        }

        internal DocumentFontInfoCollection FontInfos
        {
            get { return GetValue(FontsInfoProperty); }
            private set { SetValue(FontsInfoProperty, value); }
        }

        /// <summary>
        /// Creates the embeddable base font manager on first use and caches it. A null result from
        /// the factory raises an exception, and because the field then stays null, the next call
        /// tries again.
        /// </summary>
        internal Cyledex.Drawing.FontManager GetFontManager()
        {
            Cyledex.Drawing.FontManager origManager = _fontManager ?? (_fontManager = Cyledex.Drawing.FontManager.GetEmbedableFontManager());
            if (origManager == null)
            {
                throw new Exception("Failed to create font manager.");
            }
            return origManager;
        }
        
        /// <summary>
        /// Builds, once, a font manager that layers the document's embedded fonts over the base
        /// manager. Each raw data buffer of each font info becomes its own FontSource under that
        /// font's name, so a font holding two buffers yields two sources with the same name.
        /// FontInfos is read only on that first call.
        /// </summary>
        internal Cyledex.Drawing.FontManager BuildDocumentFontManager()
        {
            if (_cachedFontManager == null)
            {
                FontSource[] fonts = FontInfos
                    .SelectMany(a => a.GetRawData().Select(b => new { FontName = a.Name, Data = b }))
                    .Select(r => new FontSource(r.FontName, r.Data))
                    .ToArray();

                this._cachedFontManager = new Cyledex.Drawing.FontManager(GetFontManager(), fonts);
                // Lets the manager ask the document for PANOSE data when it loads a custom font;
                // see _documentFontInfos_OnFontSubstituted.
                _cachedFontManager.OnLoadingCustomFont += new EventHandler<FontSubstitutionEventArgs>(_documentFontInfos_OnFontSubstituted);
            }
            return _cachedFontManager;
        }

        /// <summary>
        /// Gets body section.
        /// </summary>
        public Body Body
        {
            get { return GetValue(BodyProperty); }
            private set { SetValue(BodyProperty, value); }
        }

        internal Section InitialSection
        {
            get { return GetValue(FinalSectionProperty); }
            set { SetValue(FinalSectionProperty, value); }
        }

        /// <summary>
        /// Gets the document sections.
        /// </summary>
        public SectionCollection Sections
        {
            // Built on first read by RefreshSections and reused until ResetSections clears it.
            get
            {
                if (_sectionCollection == null)
                {
                    RefreshSections();
                }
                return _sectionCollection;
            }
        }

        /// <summary>
        /// Gets document style collection.
        /// </summary>
        public StyleList Styles
        {
            get { return GetValue(stylesKey); }
            set { SetValue(stylesKey, value); }
        }

        /// <summary>
        /// Gets or sets the default <see cref="CharacterStyle"/> for the document.
        /// </summary>
        public CharacterStyle DefaultCharacterStyle
        {
            get { return GetValue(DefaultCharacterStyleProperty); }
            set { SetValue(DefaultCharacterStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the default <see cref="ParagraphStyle"/> for the document.
        /// </summary>
        public ParagraphStyle DefaultParagraphStyle
        {
            get { return GetValue(DefaultParagraphStyleProperty); }
            set { SetValue(DefaultParagraphStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the default <see cref="TableStyle"/> for the document.
        /// </summary>
        public TableStyle DefaultTableStyle
        {
            get { return GetValue(DefaultTableStyleProperty); }
            set { SetValue(DefaultTableStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the default <see cref="CharacterFormat"/> for the document.
        /// </summary>
        public CharacterFormat DefaultCharacterFormat
        {
            get { return GetValue(DefaultCharacterFormatProperty); }
            set { SetValue(DefaultCharacterFormatProperty, value); }
        }

        /// <summary>
        /// Gets or sets the default <see cref="ParagraphFormat"/> for the document.
        /// </summary>
        public ParagraphFormat DefaultParagraphFormat
        {
            get { return GetValue(DefaultParagraphFormatProperty); }
            set { SetValue(DefaultParagraphFormatProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background <see cref="Cyledex.Documents.ObjectModel.Brush"/> of the document.
        /// </summary>
        public Brush Background
        {
            get { return GetValue(backgroundKey); }
            set { SetValue(backgroundKey, value); }
        }

        internal bool BoolFlag
        {
            get { return GetValue(boolFlagKey); }
            set { SetValue(boolFlagKey, value); }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Loads document from file.
        /// </summary>
        public static Document Load(string filePath)
        {
            return LoadFromFile(filePath);
        }

        /// <summary>
        /// Loads document from stream containing Word binary on Open XML file.
        /// </summary>
        public static Document Load(Stream stream)
        {
            return LoadFromStream(stream, LoadOptions.Word);
        }

        /// <summary>
        /// Loads document from stream containing Word binary on Open XML file or HTML data.
        /// </summary>
        public static Document Load(Stream stream, LoadOptions loadOptions)
        {
            return LoadFromStream(stream, loadOptions);
        }

        /// <summary>
        /// Builds a document from an already opened Open XML package, without going through a
        /// stream.
        /// </summary>
        internal static Document FromOpenXml(WordprocessingDocument wordprocessingDocument)
        {
            Document document = new Document();
            DocumentImporter parser = new DocumentImporter(document);
            parser.ConvertDocument(wordprocessingDocument);
            return document;
        }

        /// <summary>
        /// Picks the parser by the runtime type of the options. For Word options, the importer
        /// fills a new Document. For HTML options, the loader builds and returns its own document.
        /// Any other options type raises an exception naming that type.
        /// </summary>
        private static Document LoadFromStream(Stream stream, LoadOptions loadOptions)
        {
            if (loadOptions is WordLoadOptions)
            {
                Document document = new Document();
                DocumentImporter parser = new DocumentImporter(document);
                parser.ConvertFromStream(stream);
                return document;
            }
            if (loadOptions is HtmlLoadOptions)
            {
                HtmlLoader parser = new HtmlLoader();
                return parser.Parse(stream);
            }
            throw new Exception("Unable to parse document while using load option: " + loadOptions.GetType().Name + ". Only instances of either 'WordLoadOptions' or 'HtmlLoadOptions' could be used at this moment.");
        }

        /// <summary>
        /// Chooses the loader from the file extension without regard to case: "Report.DOCX" gives
        /// ".DOCX", lowered to ".docx", which selects Word. Only .docx, .htm and .html are
        /// accepted; any other extension raises an exception before the file is opened.
        /// </summary>
        private static Document LoadFromFile(string filePath)
        {
            string ext = System.IO.Path.GetExtension(filePath);
            LoadOptions loadOptions;
            switch (ext.ToLower())
            {
                case ".docx":
                    {
                        loadOptions = LoadOptions.Word;
                        break;
                    }
                case ".htm":
                case ".html":
                    {
                        loadOptions = LoadOptions.Html;
                        break;
                    }
                default:
                    {
                        throw new Exception("Unable to read file with extension: " + ext.ToLower() + ". Only Word or Html input files are supported at this moment.");
                    }
            }

            // Opened read-only with FileShare.ReadWrite, so a file that another process holds open
            // for writing can still be read. The stream is disposed once loading returns or
            // throws.
            using (FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return LoadFromStream(fs, loadOptions);
            }
        }

        /// <summary>
        /// Saves the document to the provided <paramref name="stream"/>.
        /// </summary>
        /// <param name="stream">Stream to save the document to.</param>
        /// <param name="saveOptions">Specifies output format of the saved document and additional saving options (<see cref="SaveOptions"/>).</param>
        public void Save(Stream stream, SaveOptions saveOptions)
        {
            SaveCore(stream, saveOptions, null);
        }

        //saveOptions could be WordSaveOptions, PdfSaveOptions or XpsSaveOptions
        internal void SaveCore(Stream stream, SaveOptions saveOptions, PrintJobContext printContext)
        {
            // Stamping happens before layout, so the application and date properties are already
            // set when fields are merged and the document is written.
            SetReadOnlyProperties();
            ThrowIfAcrobatSearchIndexIsNotAllowed();
            // Whether any progress handler is subscribed is captured here, once per save; handlers
            // added later during the save do not change this flag.
            ExportContext context = new ExportContext(this, saveOptions, this.saveProgressChanged != null);

            FlatFormatProvider flatFormatProvider;
            Dictionary<Paragraph, string> paragraphToBulletTextMapping;
            // Layout runs for every output type, DOCX included, so field content merged during
            // layout is in the document before any writer reads it.
            LayoutingResult secondPassLayoutingResult = Layout(context, out flatFormatProvider, out paragraphToBulletTextMapping);
            if (saveOptions is WordSaveOptions)
            {
                SaveTo(stream, context);
            }
            else if (saveOptions is PdfSaveOptions)
            {
                SavePDF(stream, (PdfSaveOptions)saveOptions, context, secondPassLayoutingResult, flatFormatProvider, paragraphToBulletTextMapping);
            }
            else if (saveOptions is XpsSaveOptions)
            {
                SaveXPS(stream, (XpsSaveOptions)saveOptions, context, secondPassLayoutingResult, flatFormatProvider, paragraphToBulletTextMapping, printContext);
            }
            else
            {
                throw new Exception(string.Format("Unsupported options type '{0}'.", saveOptions.GetType()));
            }
            
            context.EnsureNoMemoryDeficit();
        }

        /// <summary>
        /// Saves the document to the given path.
        /// </summary>
        /// <param name="filePath">Full path to the document.</param>
        public void Save(string filePath)
        {
            SetReadOnlyProperties();
            ThrowIfAcrobatSearchIndexIsNotAllowed();
            
            // Same steps as SaveCore, with the output type chosen from the extension in any case:
            // .docx, .pdf or .xps. Anything else throws before layout or file creation.
            SaveOptions saveOptions;
            string ext = System.IO.Path.GetExtension(filePath);
            switch (ext.ToLower())
            {
                case ".docx":
                    {
                        saveOptions = SaveOptions.Word;
                        break;
                    }
                case ".pdf":
                    {
                        saveOptions = SaveOptions.Pdf;
                        break;
                    }
                case ".xps":
                    {
                        saveOptions = SaveOptions.Xps;
                        break;
                    }
                default:
                    {
                        throw new Exception("Unable to save with extension: " + ext.ToLower() + ". Only docx, pdf and xps extensions are supported now.");
                    }
            }
        
            // Layout runs before the file is created, so a layout failure leaves no file behind.
            ExportContext context = new ExportContext(this, saveOptions, this.saveProgressChanged != null);

            FlatFormatProvider flatFormatProvider;
            Dictionary<Paragraph, string> paragraphToBulletTextMapping;
            LayoutingResult secondPassLayoutingResult = Layout(context, out flatFormatProvider, out paragraphToBulletTextMapping);

            // FileMode.CreateNew makes File.Open throw an IOException when the file already
            // exists, so an existing file is never overwritten.
            using (FileStream fs = File.Open(filePath, FileMode.CreateNew))
            {
                if (saveOptions is WordSaveOptions)
                {
                    SaveTo(fs, context);
                }
                else if (saveOptions is PdfSaveOptions)
                {
                    SavePDF(fs, (PdfSaveOptions)saveOptions, context, secondPassLayoutingResult, flatFormatProvider, paragraphToBulletTextMapping);
                }
                else if (saveOptions is XpsSaveOptions)
                {
                    SaveXPS(fs, (XpsSaveOptions)saveOptions, context, secondPassLayoutingResult, flatFormatProvider, paragraphToBulletTextMapping, null);
                }
                else
                {
                    throw new Exception(string.Format("Unsupported options type '{0}'.", saveOptions.GetType()));
                }
            }
            
            context.EnsureNoMemoryDeficit();
        }

        private void SaveTo(Stream stream, ExportContext context)
        {
            DocumentConverter serializer = new DocumentConverter(this, context);
            serializer.WriteDocument(stream);
        }

        /// <summary>
        /// Builds a PDF builder over the stream and renders every laid-out page into it. No page
        /// selection is passed to the renderer.
        /// </summary>
        private void SavePDF(Stream stream, PdfSaveOptions pdfSaveOptions, ExportContext saveContext, LayoutingResult layoutingResult, FlatFormatProvider flatFormatProvider, Dictionary<Paragraph, string> paragraphToBulletTextMapping)
        {
            IBuilder builder = new PdfDocumentBuilder(this, pdfSaveOptions, stream);

            ExportOptions pdfBuilderOptions = new ExportOptions(pdfSaveOptions);
            // BookmarkCreation is a flag set, and each bit is tested on its own. With
            // FromDocumentBookmarks | FromParagraphOutlines, both options become true; with only
            // FromParagraphOutlines, only the second does.
            pdfBuilderOptions.BookmarksFromDocumentBookmarksEnabled = (pdfSaveOptions.BookmarkCreation & PdfBookmarkCreation.FromDocumentBookmarks) != 0;
            pdfBuilderOptions.BookmarksFromParagraphOutlinesEnabled = (pdfSaveOptions.BookmarkCreation & PdfBookmarkCreation.FromParagraphOutlines) != 0;

            var renderer = new PageRenderer(this, saveContext, builder, pdfBuilderOptions, layoutingResult, flatFormatProvider, paragraphToBulletTextMapping, null);
            renderer.Render();
        }

        /// <summary>
        /// Renders the laid-out pages into an XPS builder. When a print context is given, both the
        /// builder and the renderer receive it, and the renderer takes its page selection from it;
        /// otherwise the selection is null.
        /// </summary>
        private void SaveXPS(Stream stream, XpsSaveOptions xpsSaveOptions, ExportContext saveContext, LayoutingResult layoutingResult, FlatFormatProvider flatFormatProvider, Dictionary<Paragraph, string> paragraphToBulletTextMapping, PrintJobContext printContext)
        {
            IBuilder builder = new XpsBuilder(this, stream, printContext);

            ExportOptions pdfBuilderOptions = new ExportOptions(xpsSaveOptions);
            PrintPageSelection pageSelection = printContext?.GetPageSelection();
            var renderer = new PageRenderer(this, saveContext, builder, pdfBuilderOptions, layoutingResult, flatFormatProvider, paragraphToBulletTextMapping, pageSelection);
            // Rendering is wrapped in a ThreadStart and run through ExecuteSafe rather than called
            // directly.
            ThreadStart threadStart = () =>
            {
                renderer.Render();
            };

            WordOpenXmlDocumentParser.ExecuteSafe(threadStart);
        }

        /// <summary>
        /// Renders all or specified pages into an image.
        /// </summary>
        /// <param name="saveOptions">Specifies output image format (<see cref="ImageFormat"/>), quality, range of pages to be rendered (<see cref="PrintPageSelection"/>) and additional saving options.</param>
        /// <returns>Returns an <see cref="SaveAsImageResult"/> instance.</returns>
        public SaveAsImageResult SaveAsImage(ImageSaveOptions saveOptions)
        {
            // Stamps properties and lays out as the other save paths do, but does not run the
            // evaluation header step. The returned result is the object the chosen builder fills
            // while the renderer draws the selected pages.
            SetReadOnlyProperties();
            
            ExportContext context = new ExportContext(this, saveOptions, this.saveProgressChanged != null);

            FlatFormatProvider flatFormatProvider;
            Dictionary<Paragraph, string> paragraphToBulletTextMapping;
            LayoutingResult secondPassLayoutingResult = Layout(context, out flatFormatProvider, out paragraphToBulletTextMapping);

            SaveAsImageResult result = new SaveAsImageResult();

            IBuilder builder;
            // The Cyledex EMF generator is used only when EMF output is requested and the engine
            // settings select that generator. Every other format or generator goes through the
            // fixed-document builder.
            if (saveOptions.ImageFormat == ImageFormat.Emf && EngineSettings.EmfImageGenerator == EmfImageGenerator.CyledexGenerator)
            {
                builder = new PageImageBuilder(this, result, saveOptions);
            }
            else
            {
                builder = new FixedDocumentImageBuilder(this, result, saveOptions);
            }

            ExportOptions pdfBuilderOptions = new ExportOptions(saveOptions);
            var renderer = new PageRenderer(this, context, builder, pdfBuilderOptions, secondPassLayoutingResult, flatFormatProvider, paragraphToBulletTextMapping, saveOptions.PageSelection);
            ThreadStart threadStart = () =>
            {
                renderer.Render();
            };

            WordOpenXmlDocumentParser.ExecuteSafe(threadStart);
            
            context.EnsureNoMemoryDeficit();
            return result;
        }

        private void SetReadOnlyProperties()
        {
            Properties.BuiltIn.ApplicationName = "Cyledex Engine";
            // Version.ToString(3) keeps the major, minor and build parts of the executing
            // assembly's version and drops the revision.
            Properties.BuiltIn.ApplicationVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
            // The creation date is written only when the document did not already carry one. The
            // last-modified date is replaced on every save, using local time.
            if (!Properties.BuiltIn.GetIsSetInDocument(BuiltInDocumentProperties.DateCreatedProperty))
            {
                Properties.BuiltIn.DateCreated = System.DateTime.Now;
            }
            Properties.BuiltIn.DateLastModified = System.DateTime.Now;
        }

        /// <summary>
        /// Invokes the progress handlers synchronously on the calling thread; it does nothing when
        /// none are subscribed.
        /// </summary>
        internal void RaiseSaveProgress(ProgressChangedEventArgs e)
        {
            if (saveProgressChanged != null)
            {
                saveProgressChanged(this, e);
            }
        }

        /// <summary>
        /// Layout half of a save, split out so that a caller can paginate once and render later
        /// through Render. Progress reporting is off for this context.
        /// </summary>
        internal void Paginate(SaveOptions saveOptions, out LayoutingResult secondPassLayoutingResult, out FlatFormatProvider flatFormatProvider, out Dictionary<Paragraph, string> paragraphToBulletTextMappings)
        {
            SetReadOnlyProperties();

            ExportContext context = new ExportContext(this, saveOptions, false);
            secondPassLayoutingResult = Layout(context, out flatFormatProvider, out paragraphToBulletTextMappings);
        }

        /// <summary>
        /// Render half of the split save. It uses a fresh export context with progress reporting
        /// off and always renders all pages into the given builder.
        /// </summary>
        internal void Render(IBuilder documentRenderer, LayoutingResult layoutingResult, FlatFormatProvider flatFormatProvider,
            Dictionary<Paragraph, string> paragraphToBulletTextMappings, SaveOptions saveOptions)
        {
            ExportContext context = new ExportContext(this, saveOptions, false);
            ExportOptions pdfBuilderOptions = new ExportOptions(saveOptions);
            var renderer = new PageRenderer(this, context, documentRenderer, pdfBuilderOptions, layoutingResult, flatFormatProvider, paragraphToBulletTextMappings, PrintPageSelection.AllPages());
            renderer.Render();
        }

        /// <summary>
        /// Drops the cached section list, so the next read of Sections rebuilds it through
        /// RefreshSections.
        /// </summary>
        internal void ResetSections()
        {
            _sectionCollection = null;
        }

        /// <summary>
        /// Order matters. Bullet texts are computed first, because the content fields and layout
        /// need them. Then content-phase fields are merged and their plain text cached. Then the
        /// second-pass layout runs. Last, fields that depend on the page total are merged, because
        /// that total exists only once layout has produced its result.
        /// </summary>
        internal LayoutingResult Layout(ExportContext context, out FlatFormatProvider flatFormatProvider, out Dictionary<Paragraph, string> paragraphToBulletTextMappings)
        {
            flatFormatProvider = new FlatFormatProvider(this);
            
            paragraphToBulletTextMappings = GetBulletTexts();
            // No layout result exists yet, so this phase gets null for it.
            UpdatePageAndSectionPagesCountFieldsContent(FieldUpdatePhase.Content, null, flatFormatProvider);
            // Built without a layout result or section position. It only lets each body field
            // cache its plain text before layout measures it.
            var cacheFieldsContentUpdateVisitor = new DocumentContext(null, flatFormatProvider, paragraphToBulletTextMappings, this.Body.Range, null);
            IList<Field> fields = this.Body.Range.Fields;
            for (int i = 0; i < fields.Count; ++i)
            {
                fields[i].CachePlainTextValues(cacheFieldsContentUpdateVisitor);
            }

            var secondPassRenderer = new PageLayouter(this, context, LayoutMode.SecondPass, null, flatFormatProvider, paragraphToBulletTextMappings);
            LayoutingResult secondPassLayoutingResult = secondPassRenderer.Layout();
            // Second field phase. Only fields whose primary merge type is NumberOfPages are merged
            // here, now with the page counts from the finished layout.
            UpdatePageAndSectionPagesCountFieldsContent(FieldUpdatePhase.NumberOfPages, secondPassLayoutingResult, flatFormatProvider);
            return secondPassLayoutingResult;
        }

        /// <summary>
        /// Runs one merge phase over the body and then over every header and footer of every
        /// section, in section order.
        /// </summary>
        private void UpdatePageAndSectionPagesCountFieldsContent(FieldUpdatePhase mergeType, LayoutingResult layoutingResult, FlatFormatProvider flatFormatProvider)
        {
            this.LayoutStory(mergeType, this.Body.Range, layoutingResult, flatFormatProvider, null);
            
            for (int i = 0; i < Sections.Count; i++)
            {
                // Header and footer fields get a SectionPosition naming their section, so that
                // section-relative values can be resolved. The two integer parts are set to zero.
                var currentSection = new SectionPosition(0, Sections[i], 0);
                foreach (var hf in Sections[i].HeadersFooters)
                {
                    this.LayoutStory(mergeType, hf.Value.Range, layoutingResult, flatFormatProvider, currentSection);
                }
            }
        }

        /// <summary>
        /// Merges each field in the range whose primary merge type equals the requested phase, then
        /// repeats the work for the content of every text-bearing shape in the range. Shape content
        /// is passed back into this same method, so shapes nested inside shape content are handled
        /// too.
        /// </summary>
        internal void LayoutStory(FieldUpdatePhase mergeType, Range elements, LayoutingResult layoutingResult, FlatFormatProvider flatFormatProvider, SectionPosition? currentSectionCookie)
        {
            var updateFieldsContentVisitor = new DocumentContext(layoutingResult, flatFormatProvider, null, this.Body.Range, currentSectionCookie);
            IList<Field> allFields = elements.Fields;
            for (int i = 0; i < allFields.Count; ++i)
            {
                if (mergeType == allFields[i].PrimaryMergeType)
                {
                    // In the page-count phase, the values that depend on the total page count are
                    // cached before the field content is merged from them.
                    if (mergeType == FieldUpdatePhase.NumberOfPages)
                    {
                        allFields[i].CachePlainTextValuesAffectedByTotalPagesCount(updateFieldsContentVisitor);
                    }
                    allFields[i].MergeContent(updateFieldsContentVisitor);
                }
            }

            List<Story> shapeContents = GetShapeContents(elements);
            for (int j = 0; j < shapeContents.Count; j++)
            {
                this.LayoutStory(mergeType, shapeContents[j].Range, layoutingResult, flatFormatProvider, currentSectionCookie);
            }
        }

        /// <summary>
        /// Fills in the PANOSE buffer for a font being loaded when the document has font info with
        /// exactly that name, compared case-sensitively. Unknown names leave the event args
        /// unchanged.
        /// </summary>
        private void _documentFontInfos_OnFontSubstituted(object sender, FontSubstitutionEventArgs e)
        {
            var docFont = FontInfos.FirstOrDefault(a => a.Name.Equals(e.FontName));
            if (docFont == null)
            {
                return;
            }
            e.PanoseBuffer = docFont.Panose;
        }

        /// <summary>
        /// Creates copy of the document.
        /// </summary>
        /// <returns>Cloned document.</returns>
        public override DocumentObject Clone()
        {
            // Cloning takes two passes. The tree is copied first, recording every clone in the
            // context's forward map. Afterwards, references that pointed to objects not yet cloned
            // are set, so a reference to an object that appears later in the tree still ends up on
            // that object's clone.
            CloneContext context = new CloneContext(CloneMode.DocumentCloning, null, null);
            Document clone = (Document)this.CloneWithContext(context);
            PerformClonePendingActions(context);
            return clone;
        }

        /// <summary>
        /// Resolves each deferred reference by looking its source object up in the forward map and
        /// storing the clone on the owning object under the recorded property. A source object that
        /// was never cloned raises an exception naming its type.
        /// </summary>
        private void PerformClonePendingActions(CloneContext context)
        {
            foreach (var item in context.GetPendingReferences())
            {
                DocumentObject destObj;
                if (!context.GetForwardMap().TryGetValue(item.Obj, out destObj))
                {
                    throw new Exception(string.Format("Unable to perform clone pending action, because the object is missing. Object type: '{0}'.", item.Obj.GetType()));
                }
                item.Owner.SetValue(item.Property, destObj);
            }
        }

        private void EnsureBookmarkNamesAreUnique()
        {
            UpdateBookmarksWithDuplicateNames();
        }

        /// <summary>
        /// Visits bookmarks in CollectStories order and renames any whose name was already used by
        /// an earlier one. Bookmarks named A, A, A become A, AI, AII: the third starts as A, finds
        /// A and then AI taken, and stops at AII.
        /// </summary>
        private void UpdateBookmarksWithDuplicateNames()
        {
            HashSet<string> allDocumentBookmarks = new HashSet<string>();
            List<Bookmark> stories = GetAllBookmarks();
            for (int i = 0; i < stories.Count; i++)
            {
                UpdateDuplicateName(allDocumentBookmarks, stories[i]);
                allDocumentBookmarks.Add(stories[i].Name);
            }
        }

        /// <summary>
        /// Appends "I" until the name is unused. A bookmark whose name is free is left untouched.
        /// </summary>
        private void UpdateDuplicateName(HashSet<string> allDocumentBookmarks, Bookmark bookmark)
        {
            string name = bookmark.Name;
            bool bookmarkUpdated = false;
            while (allDocumentBookmarks.Contains(name))
            {
                bookmarkUpdated = true;
                name += "I";
            }
            if (!bookmarkUpdated)
                return;
            // The chained assignment gives the start marker, the end marker and the bookmark the
            // same new name.
            bookmark.SetName(bookmark.Start.Name = bookmark.End.Name = name);
        }

        /// <summary>
        /// Does nothing unless the license is an evaluation copy. Otherwise each section gets a
        /// default header if it has none, a first-page header when its first page differs, and an
        /// even-page header when the settings separate even and odd pages.
        /// CreateHeaderEvaluationCopy is then called on every header present, with the section's
        /// page size.
        /// </summary>
        private void ThrowIfAcrobatSearchIndexIsNotAllowed()
        {
            if (!EngineLicenseManager.IsEvaluationCopy)
                return;

            foreach (Section section in this.Sections)
            {
                if (section.HeadersFooters.HeaderDefault == null)
                {
                    section.HeadersFooters.HeaderDefault = new HeaderFooter();
                }
                if (section.FirstPageHeaderFooterDiffers && section.HeadersFooters.HeaderFirstPage == null)
                {
                    section.HeadersFooters.HeaderFirstPage = new HeaderFooter();
                }
                if (Settings.EvenAndOddPageHeadersFootersDiffer && section.HeadersFooters.HeaderEvenPages == null)
                {
                    section.HeadersFooters.HeaderEvenPages = new HeaderFooter();
                }

                PageSize pageSize = section.PageSetup.PageSize;

                CreateHeaderEvaluationCopy(section.HeadersFooters.HeaderDefault, pageSize);
                // First-page and even-page headers can also exist from the document itself, so
                // these checks cover headers that were not created above.
                if (section.HeadersFooters.HeaderFirstPage != null)
                {
                    CreateHeaderEvaluationCopy(section.HeadersFooters.HeaderFirstPage, pageSize);
                }
                if (section.HeadersFooters.HeaderEvenPages != null)
                {
                    CreateHeaderEvaluationCopy(section.HeadersFooters.HeaderEvenPages, pageSize);
                }
            }
        }

        /// <summary>
        /// Maps each list paragraph to its computed number or bullet text; the mapping comes from
        /// ListNumberingCalculator.Calculate.
        /// </summary>
        internal Dictionary<Paragraph, string> GetBulletTexts()
        {
            ListNumberingCalculator calculator = new ListNumberingCalculator(this);
            return calculator.Calculate();
        }

        /// <summary>
        /// Gathers the body, the content of its text-bearing shapes, and then, for each section in
        /// order, every header and footer story and the content of their shapes.
        /// </summary>
        internal List<Story> CollectStories()
        {
            List<Story> stories = new List<Story>();
            GetAllStories(stories, this.Body);

            for (int i = 0; i < Sections.Count; i++)
            {
                foreach (var pair in Sections[i].HeadersFooters)
                {
                    GetAllStories(stories, pair.Value);
                }
            }

            return stories;
        }

        /// <summary>
        /// Adds the story, then the content of each Shape in it that has at least one element. Only
        /// shapes directly in this story's range are visited; the content added here is not
        /// searched for further shapes.
        /// </summary>
        private void GetAllStories(List<Story> stories, Story story)
        {
            stories.Add(story);
            var shapes = story.Range.Shapes;
            for (int i = 0; i < shapes.Count; i++)
            {
                // Shapes of other kinds have no story content and are skipped.
                if (shapes[i] is Shape)
                {
                    if (((Shape)shapes[i]).Content != null && ((Shape)shapes[i]).Content.Elements.Count > 0)
                        stories.Add(((Shape)shapes[i]).Content);
                }
            }
        }

        private List<Story> GetAllShapesContents(Story story)
        {
            return GetShapeContents(story.Range);
        }

        /// <summary>
        /// Returns the non-empty content stories of the Shape instances in the range, in range
        /// order. An empty range gives an empty list, never null.
        /// </summary>
        private List<Story> GetShapeContents(Range collection)
        {
            List<Story> shapeContents = new List<Story>();
            var shapes = collection.Shapes;
            for (int i = 0; i < shapes.Count; i++)
            {
                if (shapes[i] is Shape)
                {
                    if (((Shape)shapes[i]).Content != null && ((Shape)shapes[i]).Content.Elements.Count > 0)
                        shapeContents.Add(((Shape)shapes[i]).Content);
                }
            }
            return shapeContents;
        }

        /// <summary>
        /// Collects the bookmarks of every story from CollectStories, keeping story order and each
        /// story's own bookmark order.
        /// </summary>
        private List<Bookmark> GetAllBookmarks()
        {
            List<Story> stories = CollectStories();
            List<Bookmark> stories_bookmarks = new List<Bookmark>();
            for (int i = 0; i < stories.Count; i++)
            {
                stories_bookmarks.AddRange(stories[i].Range.Bookmarks);
            }
            return stories_bookmarks;
        }

        /// <summary>
        /// Wraps the handler in a weak handler. The callback given to the wrapper removes the
        /// wrapper's delegate from TextDeleting, so the subscription can be dropped without the
        /// caller removing it.
        /// </summary>
        internal void AddTextChangedListener(EventHandler<TextEditedEventArgs> handler)
        {
            TextDeleting += new EventHandler<TextEditedEventArgs>(new WeakEventHandler<TextEditedEventArgs>(handler, h =>
            {
                TextDeleting -= h;
            }).OnEvent);
        }

        internal void NotifyTextChanged(TextBase text, string value)
        {
            RaiseTextChanged(text, value);
        }

        private void RaiseTextChanged(TextBase text, string value)
        {
            // Copying the delegate to a local before the null check means a handler removed
            // concurrently cannot leave a null delegate to invoke.
            var handler = TextDeleting;
            if (handler != null)
            {
                handler(this, new TextEditedEventArgs(text, value));
            }
        }

        internal void AddTextReplacedListener(EventHandler<TextReplacedEventArgs> handler)
        {
            // Same weak-wrapper pattern as AddTextChangedListener, with RemoveTextReplacedHandler
            // as the removal callback.
            TextReplacing += new EventHandler<TextReplacedEventArgs>(new WeakEventHandler<TextReplacedEventArgs>(handler, RemoveTextReplacedHandler).OnEvent);
        }

        internal void NotifyTextReplaced(Text original, Text first, Text second)
        {
            RaiseTextReplaced(original, first, second);
        }

        private void RaiseTextReplaced(Text original, Text first, Text second)
        {
            var handler = TextReplacing;
            if (handler != null)
            {
                handler(this, new TextReplacedEventArgs(original, first, second));
            }
        }

        internal void AddElementChangedListener(EventHandler<ElementChangedEventArgs> handler)
        {
            // Same weak-wrapper pattern, with RemoveElementChangedHandler as the removal callback.
            ElementRemoving += new EventHandler<ElementChangedEventArgs>(new WeakEventHandler<ElementChangedEventArgs>(handler, RemoveElementChangedHandler).OnEvent);
        }

        internal void NotifyElementChanged(ElementCollection elements, Element element, int elementIndex)
        {
            RaiseElementChanged(elements, element, elementIndex);
        }

        private void RaiseElementChanged(ElementCollection elements, Element element, int elementIndex)
        {
            var handler = ElementRemoving;
            if (handler != null)
            {
                handler(this, new ElementChangedEventArgs(elements, element, elementIndex));
            }
        }

        internal void NotifyElementAdded(Element element)
        {
        }

        internal bool IsRendering()
        {
            return _addingAction;
        }

        internal void SetRendering(bool isRendering)
        {
            _addingAction = isRendering;
        }

        /// <summary>
        /// Allows the document to be printed.
        /// </summary>
        public void Print()
        {
            PrintCore(null, null, null);
        }

        /// <summary>
        /// Allows the document to be printed.
        /// </summary>
        /// <param name="printerName">Printer name.</param>
        public void Print(string printerName)
        {
            // The one-argument and two-argument overloads reject only a null printer name. The
            // four-argument overload also rejects an empty name and requires a page selection.
            if (printerName == null)
                throw new ArgumentNullException("printerName");

            PrintCore(printerName, null, null);
        }

        /// <summary>
        /// Allows the document to be printed.
        /// </summary>
        /// <param name="printerName">Printer name.</param>
        /// <param name="printTicket">Object which provides printing settings from the printer driver.</param>
        public void Print(string printerName, PrintTicket printTicket)
        {
            if (printerName == null)
                throw new ArgumentNullException("printerName");

            PrintCore(printerName, printTicket, null);
        }

        /// <summary>
        /// Allows the document to be printed.
        /// </summary>
        /// <param name="printerName">Printer name.</param>
        /// <param name="printTicket">Object which provides printing settings from the printer driver.</param>
        /// <param name="pageSelection">Object which provides the range of pages to be printed.</param>
        public void Print(string printerName, PrintTicket printTicket, PrintPageSelection pageSelection)
        {
            if (string.IsNullOrEmpty(printerName))
                throw new ArgumentException("Value cannot be null or empty.");
            if (pageSelection == null)
                throw new ArgumentNullException("pageSelection");

            PrintCore(printerName, printTicket, pageSelection);
        }

        /// <summary>
        /// The engine setting picks the path: Xps prints through an in-memory XPS document, and any
        /// other value prints rendered EMF pages.
        /// </summary>
        private void PrintCore(string printerName, PrintTicket printTicket, PrintPageSelection pageSelection)
        {
            if (this.EngineSettings.PrintEngine == PrintEngine.Xps)
            {
                PrintByXPS(printerName, printTicket, pageSelection);
            }
            else
            {
                PrintByEMF(printerName, printTicket, pageSelection);
            }
        }

        /// <summary>
        /// Uses the printer's job-scope ticket when none is given and all pages when no selection
        /// is given. The document is saved as XPS into memory, with the print context carrying the
        /// printer, ticket and selection, and the stream is then sent to the printer.
        /// </summary>
        private void PrintByXPS(string printerName, PrintTicket printTicket, PrintPageSelection pageSelection)
        {
            PrinterSession printer = new PrinterSession(printerName);
            if (printTicket == null)
            {
                printTicket = printer.GetTicket(PrintTicketScope.JobScope);
            }
            if (pageSelection == null)
            {
                pageSelection = PrintPageSelection.AllPages();
            }

            PrintJobContext context = new PrintJobContext(printer, printTicket, pageSelection);
            // The XPS output is written to memory and never to disk.
            MemoryStream xpsMS = new MemoryStream();
            SaveCore(xpsMS, SaveOptions.Xps, context);
            // SaveCore leaves the position at the end of the written data, so it is rewound before
            // the printer reads the stream.
            xpsMS.Position = 0;
            if (!printer.PrintDocument(xpsMS, printTicket))
            {
                throw new Exception(string.Format("Unable to print the XPS document. Error code: '{0}'.", printer.GetLastError()));
            }
        }

        /// <summary>
        /// Renders the selected pages as EMF images through SaveAsImage, builds printer settings
        /// from the name, ticket and selection, and prints the images as one job. Settings that are
        /// not valid raise an exception whose message carries the printer name.
        /// </summary>
        private void PrintByEMF(string printerName, PrintTicket printTicket, PrintPageSelection pageSelection)
        {
            if (pageSelection == null)
            {
                pageSelection = PrintPageSelection.AllPages();
            }
            // Trailing empty pages are removed from the rendered images before they reach the
            // printer.
            ImageSaveOptions iso = new ImageSaveOptions(ImageFormat.Emf)
            {
                PageSelection = pageSelection,
                DocumentTrimmingMode = DocumentTrimmingMode.RemoveTrailingEmptyPages
            };
            var result = SaveAsImage(iso);

            PrinterSettings settings = PrinterSettingsFactory.CreatePrinterSettings(printerName, printTicket, pageSelection);
            if (!settings.IsValid)
            {
                throw new Exception(string.Format("Unable to print the document. Error code: '{0}'.", settings.PrinterName));
            }
            PrintImageJob document = new PrintImageJob(result, settings, pageSelection, null);
            document.Print();
        }

        private void RemoveTextReplacedHandler(EventHandler<TextReplacedEventArgs> handler)
        {
            TextReplacing -= handler;
        }

        private void RemoveElementChangedHandler(EventHandler<ElementChangedEventArgs> handler)
        {
            ElementRemoving -= handler;
        }
        #endregion Public Methods

        private sealed partial class ListNumberingCalculator
        {
            /// <summary>
            /// The pattern comes from the string table. The evaluator below expects each match to
            /// carry a group, looked up by name from that table, whose value parses as a one-based
            /// level number.
            /// </summary>
            private static readonly Regex levelPlaceholderRegex = new Regex(StringLookup.GetString(1626243051), RegexOptions.Compiled);

            private Document document;
            /// <summary>
            /// One counter array per ListId, so lists sharing an ID also share their numbering
            /// sequence.
            /// </summary>
            private Dictionary<string, int[]> countersByList;
            /// <summary>
            /// Restart map per list object. For each level depth, it holds the deeper level indexes
            /// that start over after a paragraph at that depth.
            /// </summary>
            private Dictionary<List, Dictionary<int, List<int>>> restartedLevelsByList;

            public ListNumberingCalculator(Document document)
            {
                this.document = document;
            }

            /// <summary>
            /// Advances the counters for a paragraph at this level and returns its label text. The
            /// current level's counter steps on from the last value, or starts at StartAt the first
            /// time. Shallower numbered levels not started yet get their own StartAt. Each level
            /// placeholder in NumberFormat is then replaced, and the levels set to restart after
            /// this depth are cleared.
            /// </summary>
            private string FormatLevelNumber(ListLevel listLevel)
            {
                List list = listLevel.FindAncestor<List>();
                int[] counters = GetCounters(list);
                // Only levels 0 through this depth are touched. Deeper counters keep their values
                // until a restart clears them.
                for (int i = 0; i <= (int)listLevel.Depth; i++)
                {
                    if (((ReadOnlyCollection<ListLevel>)list.Levels)[i].IsNumbered())
                    {
                        if ((int)listLevel.Depth == i)
                        {
                            // A value of -1 marks a level not started yet. With StartAt 1, the
                            // first depth-0 paragraph gets 1, the next gets 2, and so on.
                            if (counters[i] == -1)
                            {
                                counters[i] = listLevel.StartAt;
                            }
                            else
                            {
                                counters[i]++;
                            }
                        }
                        else if (counters[i] == -1)
                        {
                            // A depth-1 paragraph with no depth-0 paragraph before it still sets
                            // counter 0 to level 0's StartAt, so a parent placeholder shows a
                            // number and not -1.
                            counters[i] = ((ReadOnlyCollection<ListLevel>)list.Levels)[i].StartAt;
                        }
                    }
                }

                MatchEvaluator evaluator = match =>
                {
                    // Subtracting one turns the one-based level number in the placeholder into an
                    // index into Levels and into counters.
                    int levelIndex = int.Parse(match.Groups[StringLookup.GetString(1626242845)].Value) - 1;
                    ListLevel referencedLevel = ((ReadOnlyCollection<ListLevel>)list.Levels)[levelIndex];
                    int number = counters[levelIndex];
                    // A placeholder that points at a level with no numbering becomes empty text.
                    if (!referencedLevel.IsNumbered())
                    {
                        return string.Empty;
                    }
                    string text;
                    // With IsLegal set, references to other levels are written as plain decimals
                    // whatever their style, while the level's own number keeps its style. For
                    // example, a legal level whose parent uses upper Roman shows the parent's 2 as
                    // "2" rather than "II".
                    if ((int)listLevel.Depth != levelIndex && listLevel.IsLegal)
                    {
                        text = number.ToString();
                    }
                    else
                    {
                        switch (referencedLevel.NumberStyle)
                        {
                            case NumberStyle.LowerLetter:
                                // The boolean argument selects lower case: true for the lower
                                // letter and lower Roman styles, false for the upper ones.
                                text = NumeralConverter.ToLetterLabel(number, true);
                                break;
                            case NumberStyle.UpperLetter:
                                text = NumeralConverter.ToLetterLabel(number, false);
                                break;
                            case NumberStyle.LowerRoman:
                                text = NumeralConverter.ToRomanNumeral(number, true);
                                break;
                            case NumberStyle.UpperRoman:
                                text = NumeralConverter.ToRomanNumeral(number, false);
                                break;
                            case NumberStyle.DecimalZero:
                                text = number.ToString(StringLookup.GetString(1626217482));
                                break;
                            default:
                                text = number.ToString();
                                break;
                        }
                    }
                    return text;
                };

                // Replacement runs after the counters have advanced, so the current level's
                // placeholder shows the new value.
                string result = levelPlaceholderRegex.Replace(listLevel.NumberFormat, evaluator);
                // After this depth is used, deeper levels that restart after it are reset to -1,
                // so the next paragraph at such a level starts again at its StartAt.
                List<int> levelsToRestart = GetLevelsToRestart(list, (int)listLevel.Depth);
                if (levelsToRestart != null)
                {
                    for (int j = 0; j < levelsToRestart.Count; j++)
                    {
                        if (counters[levelsToRestart[j]] != -1)
                        {
                            counters[levelsToRestart[j]] = -1;
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// Creates the dictionary on first use. A new list starts with nine counters, all -1,
            /// one for each depth from 0 to 8.
            /// </summary>
            private int[] GetCounters(List list)
            {
                if (countersByList == null)
                {
                    countersByList = new Dictionary<string, int[]>();
                }
                int[] counters;
                if (!countersByList.TryGetValue(list.ListId, out counters))
                {
                    counters = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1 };
                    countersByList.Add(list.ListId, counters);
                }
                return counters;
            }

            /// <summary>
            /// Builds the restart map for a list on its first request. Every numbered level from
            /// index 1 up is grouped under its RestartAfterLevel, and it is added to that group
            /// only when RestartAfterLevel is shallower than its own depth. Returns the group for
            /// the given depth, or null when no numbered level names that depth.
            /// </summary>
            private List<int> GetLevelsToRestart(List list, int depth)
            {
                if (restartedLevelsByList == null)
                {
                    restartedLevelsByList = new Dictionary<List, Dictionary<int, List<int>>>();
                }
                Dictionary<int, List<int>> restartMap;
                if (!restartedLevelsByList.TryGetValue(list, out restartMap))
                {
                    restartMap = new Dictionary<int, List<int>>();
                    restartedLevelsByList.Add(list, restartMap);
                    // Index 0 is skipped, so the top level is never listed as a level to restart.
                    for (int i = 1; i < list.Levels.Count; i++)
                    {
                        ListLevel level = ((ReadOnlyCollection<ListLevel>)list.Levels)[i];
                        if (level.IsNumbered())
                        {
                            List<int> restartedLevels;
                            // The group is created even when the level does not qualify. The
                            // lookup for that depth then returns an empty list, not null.
                            if (!restartMap.TryGetValue((int)level.RestartAfterLevel, out restartedLevels))
                            {
                                restartedLevels = new List<int>();
                                restartMap.Add((int)level.RestartAfterLevel, restartedLevels);
                            }
                            // Example: level 2 with RestartAfterLevel 1 joins group 1 and is reset
                            // after each depth-1 paragraph. Level 2 with RestartAfterLevel 3 is
                            // not added, since a restart must come from a shallower level.
                            if ((int)level.RestartAfterLevel < (int)level.Depth)
                            {
                                restartedLevels.Add(i);
                            }
                        }
                    }
                }
                List<int> levels;
                // A null result tells FormatLevelNumber that this depth triggers no restarts.
                if (!restartMap.TryGetValue(depth, out levels))
                {
                    return null;
                }
                return restartMap[depth];
            }
        }
    }
}
