// Plain stand-in for the Word interop types, the host of the Word add-ins. A document's main story is a text in memory
// where, as in Word, each content control's start and end, each picture and each hyperlink's ends take one character
// position; ranges are start/end positions in a story. WordOpenXML writes the paragraphs, content controls (block-level
// when they hold a paragraph mark) and custom XML parts as a flat OPC package; Documents.Open reads a .docx into the same
// model and SaveAs2 writes one. Not modelled: tables, floating shapes, comments, notes, header/footer text, picture and
// hyperlink markup in the written package, undo; the command bars need the host's UI. Events are raised where Word
// raises them for the members here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    public delegate void ApplicationEvents4_DocumentBeforeCloseEventHandler(Document Doc, ref bool Cancel);
    public delegate void ApplicationEvents4_DocumentBeforeSaveEventHandler(Document Doc, ref bool SaveAsUI, ref bool Cancel);
    public delegate void ApplicationEvents4_DocumentChangeEventHandler();
    public delegate void ApplicationEvents4_DocumentOpenEventHandler(Document Doc);
    public delegate void ApplicationEvents4_NewDocumentEventHandler(Document Doc);
    public delegate void ApplicationEvents4_WindowSelectionChangeEventHandler(Selection Sel);
    public delegate void DocumentEvents2_ContentControlAfterAddEventHandler(ContentControl NewContentControl, bool InUndoRedo);
    public delegate void DocumentEvents2_ContentControlBeforeDeleteEventHandler(ContentControl OldContentControl, bool InUndoRedo);

    public enum WdStoryType { wdMainTextStory = 1, wdTextFrameStory = 5, wdEvenPagesHeaderStory = 6, wdPrimaryHeaderStory = 7, wdEvenPagesFooterStory = 8, wdPrimaryFooterStory = 9, wdFirstPageHeaderStory = 10, wdFirstPageFooterStory = 11 }
    public enum WdHeaderFooterIndex { wdHeaderFooterPrimary = 1, wdHeaderFooterFirstPage = 2, wdHeaderFooterEvenPages = 3 }
    public enum WdInformation { wdWithInTable = 12, wdStartOfRangeRowNumber = 13, wdEndOfRangeRowNumber = 14, wdStartOfRangeColumnNumber = 16, wdEndOfRangeColumnNumber = 17 }
    public enum WdContentControlType { wdContentControlRichText = 0, wdContentControlRepeatingSection = 9 }
    public enum WdContentControlLevel { wdContentControlLevelInline = 0, wdContentControlLevelParagraph = 1, wdContentControlLevelRow = 2, wdContentControlLevelCell = 3 }
    public enum WdContentControlAppearance { wdContentControlBoundingBox = 0, wdContentControlTags = 1 }
    public enum WdColor { wdColorAutomatic = -16777216, wdColorBlue = 16711680, wdColorBrown = 13209, wdColorDarkYellow = 32896, wdColorGold = 52479, wdColorGreen = 32768, wdColorPink = 16711935 }
    public enum WdProtectionType { wdNoProtection = -1, wdAllowOnlyFormFields = 2 }
    public enum WdInlineShapeType { wdInlineShapePicture = 3, wdInlineShapeLinkedPicture = 4, wdInlineShapeSmartArt = 15 }
    public enum WdMeasurementUnits { wdInches = 0, wdCentimeters = 1, wdMillimeters = 2, wdPoints = 3, wdPicas = 4 }
    public enum WdSaveFormat { wdFormatXMLDocument = 12, wdFormatDocumentDefault = 16 }
    public enum WdCompatibilityMode { wdWord2013 = 15, wdCurrent = 65535 }
    public enum WdViewType { wdPrintView = 3 }

    public class Application
    {
        public Application() { Documents = new Documents(this); }

        public event ApplicationEvents4_DocumentBeforeCloseEventHandler DocumentBeforeClose;
        public event ApplicationEvents4_DocumentBeforeSaveEventHandler DocumentBeforeSave;
        public event ApplicationEvents4_DocumentChangeEventHandler DocumentChange;
        public event ApplicationEvents4_DocumentOpenEventHandler DocumentOpen;
        public event ApplicationEvents4_NewDocumentEventHandler NewDocument;
        public event ApplicationEvents4_WindowSelectionChangeEventHandler WindowSelectionChange;

        internal Document Active;

        public Documents Documents { get; }

        /// <summary>Throws when no document is open, as Word does.</summary>
        public Document ActiveDocument => Active ?? throw new COMException("This command is not available because no document is open.");

        public Selection Selection => Active?.Selection;

        public Window ActiveWindow => Active?.ActiveWindow;

        public Options Options { get; } = new Options();

        public string Version => "16.0";

        public UndoRecord UndoRecord { get; } = new UndoRecord();

        public CommandBars CommandBars { get; } = new CommandBars();

        internal void Activate(Document document)
        {
            if (Active == document) return;
            Active = document;
            DocumentChange?.Invoke();
        }

        internal void OnNew(Document document)
        {
            NewDocument?.Invoke(document);
            Activate(document);
        }

        internal void OnOpen(Document document)
        {
            DocumentOpen?.Invoke(document);
            Activate(document);
        }

        internal bool OnBeforeClose(Document document)
        {
            bool cancel = false;
            DocumentBeforeClose?.Invoke(document, ref cancel);
            return cancel;
        }

        internal void OnSelectionChange(Selection selection) => WindowSelectionChange?.Invoke(selection);
    }

    public class Documents : Items<Document>
    {
        private readonly Application _application;

        internal Documents(Application application) { _application = application; }

        /// <summary>A new empty document, made active.</summary>
        public Document Add(object Template = null, object NewTemplate = null, object DocumentType = null, object Visible = null)
        {
            var document = new Document(_application, "Document" + (List.Count + 1));
            List.Add(document);
            _application.OnNew(document);
            return document;
        }

        /// <summary>Reads a .docx file: paragraphs, content controls, pictures and custom XML parts; the other arguments are ignored.</summary>
        public Document Open(object FileName, params object[] options)
        {
            var document = Document.Load(_application, (string)FileName);
            List.Add(document);
            _application.OnOpen(document);
            return document;
        }
    }

    public class Options
    {
        public WdMeasurementUnits MeasurementUnit { get; set; } = WdMeasurementUnits.wdInches;
    }

    /// <summary>The stand-in keeps no undo history.</summary>
    public class UndoRecord
    {
        public void StartCustomRecord(string Name = "") { }

        public void EndCustomRecord() { }
    }

    /// <summary>A document window with no screen (handle 0).</summary>
    public class Window
    {
        public int Hwnd => 0;

        public View View { get; } = new View();

        public void SetFocus() { }
    }

    public class View
    {
        public WdViewType Type { get; set; } = WdViewType.wdPrintView;

        public bool ShowAll { get; set; }

        public bool TableGridlines { get; set; } = true;
    }

    public class Document
    {
        private static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        internal readonly Story Main;
        internal EventHandler Shutdown;
        internal object VstoObject;
        private string _password;

        internal Document(Application application, string name)
        {
            Application = application;
            Name = name;
            Main = new Story(this, WdStoryType.wdMainTextStory);
            Selection = new Selection(this, Main);
            Sections = new Sections(new Section(this));
            StoryRanges = new StoryRanges(this);
        }

        public event DocumentEvents2_ContentControlAfterAddEventHandler ContentControlAfterAdd;
        public event DocumentEvents2_ContentControlBeforeDeleteEventHandler ContentControlBeforeDelete;

        public Application Application { get; }

        public string Name { get; private set; }

        /// <summary>The folder of the document's file; empty until it has one.</summary>
        public string Path { get; private set; } = "";

        public bool Saved { get; set; } = true;

        /// <summary>The stand-in reads and writes .docx only.</summary>
        public int SaveFormat => (int)WdSaveFormat.wdFormatXMLDocument;

        public int CompatibilityMode { get; private set; } = (int)WdCompatibilityMode.wdWord2013;

        public bool FormsDesign => false;

        public WdProtectionType ProtectionType { get; private set; } = WdProtectionType.wdNoProtection;

        public bool EnforceStyle { get; set; }

        public CustomXMLParts CustomXMLParts { get; } = new CustomXMLParts();

        public StoryRanges StoryRanges { get; }

        public Sections Sections { get; }

        public Window ActiveWindow { get; } = new Window();

        internal Selection Selection { get; }

        public Range Range(object Start = null, object End = null) => new Range(Main, Start == null ? 0 : (int)Start, End == null ? Main.Text.Length : (int)End);

        public void Activate() => Application.Activate(this);

        public void SetCompatibilityMode(int Mode) => CompatibilityMode = Mode == (int)WdCompatibilityMode.wdCurrent ? (int)WdCompatibilityMode.wdWord2013 : Mode;

        public void Protect(WdProtectionType Type, ref object NoReset, ref object Password, ref object UseIRM, ref object EnforceStyleLock)
        {
            ProtectionType = Type;
            _password = Password as string ?? "";
            EnforceStyle = EnforceStyleLock is bool enforce && enforce;
        }

        public void Unprotect(ref object Password)
        {
            if (ProtectionType != WdProtectionType.wdNoProtection && (Password as string ?? "") != _password) throw new COMException("The password is incorrect.");
            ProtectionType = WdProtectionType.wdNoProtection;
        }

        /// <summary>Writes a .docx; of the other arguments only CompatibilityMode (the 17th) is read.</summary>
        public void SaveAs2(object FileName, object FileFormat = null, params object[] options)
        {
            var fullName = System.IO.Path.GetFullPath((string)FileName);
            using (var package = WordprocessingDocument.Create(fullName, WordprocessingDocumentType.Document)) Write(package);
            Path = System.IO.Path.GetDirectoryName(fullName);
            Name = System.IO.Path.GetFileName(fullName);
            if (options.Length > 14 && options[14] is int mode) SetCompatibilityMode(mode);
            Saved = true;
        }

        /// <summary>Closes the document unless a DocumentBeforeClose handler cancels (raising the VSTO Shutdown), and activates the last one left.</summary>
        public void Close(object SaveChanges = null, object OriginalFormat = null, object RouteDocument = null)
        {
            if (Application.OnBeforeClose(this)) return;
            Shutdown?.Invoke(this, EventArgs.Empty);
            Application.Documents.List.Remove(this);
            if (Application.Active == this) Application.Activate(Application.Documents.List.LastOrDefault());
        }

        internal void OnContentControlAfterAdd(ContentControl contentControl) => ContentControlAfterAdd?.Invoke(contentControl, false);

        internal void OnContentControlBeforeDelete(ContentControl contentControl) => ContentControlBeforeDelete?.Invoke(contentControl, false);

        /// <summary>The document as a flat OPC package: the main story's paragraphs and content controls, and the custom XML parts.</summary>
        public string WordOpenXML
        {
            get
            {
                using (var stream = new MemoryStream())
                using (var package = WordprocessingDocument.Create(stream, WordprocessingDocumentType.Document))
                {
                    Write(package);
                    return package.ToFlatOpcString();
                }
            }
        }

        private void Write(WordprocessingDocument package)
        {
            var mainPart = package.AddMainDocumentPart();
            int i = 0;
            var body = new XElement(W + "body", Blocks(Main, ref i, Main.Text.Length));
            using (var writer = new StreamWriter(mainPart.GetStream(FileMode.Create)))
                new XDocument(new XElement(W + "document", new XAttribute(XNamespace.Xmlns + "w", W), body)).Save(writer);
            foreach (CustomXMLPart part in CustomXMLParts)
                using (var writer = new StreamWriter(mainPart.AddCustomXmlPart(CustomXmlPartType.CustomXml).GetStream(FileMode.Create))) writer.Write(part.XML);
        }

        /// <summary>Paragraphs and block-level content controls up to <paramref name="end"/>; a paragraph mark after a block-level control belongs to it.</summary>
        private static List<XElement> Blocks(Story story, ref int i, int end)
        {
            var blocks = new List<XElement>();
            var paragraph = new XElement(W + "p");
            while (i < end)
            {
                if (story.Text[i] == '\r')
                {
                    blocks.Add(paragraph);
                    paragraph = new XElement(W + "p");
                    i++;
                }
                else if (story.Text[i] == Story.ControlStart && story.ContentControlAt(i) is var control && control.Level == WdContentControlLevel.wdContentControlLevelParagraph)
                {
                    if (paragraph.HasElements) blocks.Add(paragraph);
                    paragraph = new XElement(W + "p");
                    int controlEnd = story.Span(control).End;
                    i++;
                    blocks.Add(Sdt(control, Blocks(story, ref i, controlEnd)));
                    i = controlEnd + 1;
                    if (i < end && story.Text[i] == '\r') i++;
                }
                else paragraph.Add(Inline(story, ref i));
            }
            if (paragraph.HasElements || blocks.Count == 0 || blocks.Last().Name != W + "sdt") blocks.Add(paragraph);
            return blocks;
        }

        /// <summary>A run of text, an inline content control, or nothing for the marks of pictures and hyperlinks.</summary>
        private static XElement Inline(Story story, ref int i)
        {
            if (story.Text[i] == Story.ControlStart)
            {
                var control = story.ContentControlAt(i);
                int controlEnd = story.Span(control).End;
                var content = new List<XElement>();
                for (i++; i < controlEnd; ) content.Add(Inline(story, ref i));
                i++;
                return Sdt(control, content);
            }
            if (Story.Marks.Contains(story.Text[i]))
            {
                i++;
                return null;
            }
            int start = i;
            while (i < story.Text.Length && story.Text[i] != '\r' && !Story.Marks.Contains(story.Text[i])) i++;
            return Run(story.Text.ToString(start, i - start));
        }

        private static XElement Run(string text) => new XElement(W + "r", new XElement(W + "t", new XAttribute(XNamespace.Xml + "space", "preserve"), text));

        private static XElement Sdt(ContentControl control, List<XElement> content)
        {
            XElement Property(string name, string value) => value == null ? null : new XElement(W + name, new XAttribute(W + "val", value));
            var properties = new XElement(W + "sdtPr", Property("alias", control.Title), Property("tag", control.Tag), Property("id", control.ID));
            if (control.ShowingPlaceholderText && control.Placeholder != null)
            {
                properties.Add(new XElement(W + "showingPlcHdr"));
                content = new List<XElement> { Run(control.Placeholder) };
            }
            return new XElement(W + "sdt", properties, new XElement(W + "sdtContent", content));
        }

        internal static Document Load(Application application, string fileName)
        {
            var fullName = System.IO.Path.GetFullPath(fileName);
            var document = new Document(application, System.IO.Path.GetFileName(fullName)) { Path = System.IO.Path.GetDirectoryName(fullName) };
            using (var package = WordprocessingDocument.Open(fullName, false))
            {
                var mainPart = package.MainDocumentPart;
                Read(document.Main, XDocument.Load(mainPart.GetStream()).Root.Element(W + "body").Elements(), true);
                foreach (var part in mainPart.CustomXmlParts)
                    using (var reader = new StreamReader(part.GetStream())) document.CustomXMLParts.Add(reader.ReadToEnd());
            }
            document.Saved = true;
            return document;
        }

        /// <summary>Appends the text, content controls and pictures of WordprocessingML elements; block-level ones are separated by paragraph marks.</summary>
        private static void Read(Story story, IEnumerable<XElement> elements, bool blockLevel)
        {
            bool first = true;
            foreach (var element in elements)
            {
                if (blockLevel && (element.Name == W + "p" || element.Name == W + "sdt"))
                {
                    if (!first) story.Text.Append('\r');
                    first = false;
                }
                if (element.Name == W + "sdt")
                {
                    var properties = element.Element(W + "sdtPr");
                    string Property(string name) => (string)properties?.Element(W + name)?.Attribute(W + "val");
                    var control = new ContentControl(story, Property("id")) { Title = Property("alias"), Tag = Property("tag"), BlockLevel = blockLevel };
                    story.Insert(story.Text.Length, Story.ControlStart, control);
                    if (properties?.Element(W + "showingPlcHdr") != null) control.Placeholder = element.Element(W + "sdtContent")?.Value;
                    else Read(story, element.Elements(W + "sdtContent").Elements(), blockLevel);
                    story.Text.Append(Story.ControlEnd);
                }
                else if (element.Name == W + "t") story.Text.Append(element.Value);
                else if (element.Name == W + "tab") story.Text.Append('\t');
                else if (element.Name == W + "drawing") story.Insert(story.Text.Length, Story.PictureMark, new InlineShape());
                else Read(story, element.Elements(), blockLevel && element.Name != W + "p");
            }
        }
    }

    /// <summary>A story's text with one mark character per content-control start or end, picture, and hyperlink start or end; the lists hold the marks' objects in text order.</summary>
    internal class Story
    {
        internal const char ControlStart = '\uE000', ControlEnd = '\uE001', LinkStart = '\uE002', LinkEnd = '\uE003', PictureMark = '\uFFFC';
        internal const string Marks = "\uE000\uE001\uE002\uE003\uFFFC";
        internal readonly Document Document;
        internal readonly WdStoryType Type;
        internal readonly StringBuilder Text = new StringBuilder();
        internal readonly List<ContentControl> ContentControls = new List<ContentControl>();
        internal readonly List<InlineShape> Pictures = new List<InlineShape>();
        internal readonly List<Hyperlink> Hyperlinks = new List<Hyperlink>();

        internal Story(Document document, WdStoryType type)
        {
            Document = document;
            Type = type;
        }

        private System.Collections.IList ListOf(char mark) => mark == ControlStart ? ContentControls : mark == PictureMark ? Pictures : mark == LinkStart ? (System.Collections.IList)Hyperlinks : null;

        internal int CountMarks(char mark, int end)
        {
            int count = 0;
            for (int i = 0; i < end; i++) if (Text[i] == mark) count++;
            return count;
        }

        /// <summary>Replaces the text between two positions; the objects of the marks removed go too.</summary>
        internal void Replace(int start, int end, string text)
        {
            foreach (var mark in new[] { ControlStart, PictureMark, LinkStart })
            {
                int first = CountMarks(mark, start), count = CountMarks(mark, end) - first;
                for (int n = 0; n < count; n++) ListOf(mark).RemoveAt(first);
            }
            Text.Remove(start, end - start).Insert(start, text);
            Document.Saved = false;
        }

        internal void Insert(int position, char mark, object item)
        {
            ListOf(mark)?.Insert(CountMarks(mark, position), item);
            Text.Insert(position, mark);
            Document.Saved = false;
        }

        internal IEnumerable<T> ItemsIn<T>(char mark, List<T> items, int start, int end)
        {
            for (int i = 0, index = -1; i < end; i++)
            {
                if (Text[i] != mark) continue;
                index++;
                if (i >= start) yield return items[index];
            }
        }

        internal ContentControl ContentControlAt(int position) => ContentControls[CountMarks(ControlStart, position)];

        /// <summary>The positions of a content control's start and end marks.</summary>
        internal (int Start, int End) Span(ContentControl control)
        {
            int index = ContentControls.IndexOf(control), start = -1;
            if (index < 0) throw new COMException("The object has been deleted.");
            for (int seen = -1; seen < index; ) if (Text[++start] == ControlStart) seen++;
            int end = start;
            for (int depth = 0; ; )
            {
                char c = Text[++end];
                if (c == ControlStart) depth++;
                else if (c == ControlEnd && depth-- == 0) break;
            }
            return (start, end);
        }
    }

    public class Range
    {
        internal readonly Story Story;

        internal Range(Story story, int start, int end)
        {
            Story = story;
            Start = start;
            End = end;
        }

        public int Start { get; set; }

        public int End { get; set; }

        public WdStoryType StoryType => Story.Type;

        /// <summary>The text without the marks of content controls, pictures and hyperlinks; setting replaces the range's content.</summary>
        public string Text
        {
            get { return new string(Story.Text.ToString(Start, End - Start).Where(c => !Story.Marks.Contains(c)).ToArray()); }
            set
            {
                Story.Replace(Start, End, value);
                End = Start + value.Length;
            }
        }

        public ContentControls ContentControls => new ContentControls(this);

        /// <summary>The innermost content control holding the whole range.</summary>
        public ContentControl ParentContentControl => Story.ContentControls.LastOrDefault(c => Story.Span(c) is var s && s.Start < Start && End <= s.End);

        public InlineShapes InlineShapes => new InlineShapes(this);

        public Hyperlinks Hyperlinks => new Hyperlinks(this);

        public Comments Comments => new Comments();

        public Footnotes Footnotes => new Footnotes();

        public Endnotes Endnotes => new Endnotes();

        public ShapeRange ShapeRange => new ShapeRange();

        public Columns Columns => new Columns();

        public int NoProofing { get; set; }

        public bool InRange(Range Range) => Range.Story == Story && Range.Start <= Start && End <= Range.End;

        public bool InStory(Range Range) => Range.Story == Story;

        /// <summary>There are no tables: false for wdWithInTable, -1 for the row and column numbers.</summary>
        public object get_Information(WdInformation Type) => Type == WdInformation.wdWithInTable ? (object)false : -1;

        public void Delete(object Unit = null, object Count = null) => Text = "";

        /// <summary>Collapses to the start.</summary>
        public void Collapse(object Direction = null) => End = Start;

        public void Select() => Story.Document.Selection.Select(Story, Start, End);

        public void InsertXML(string XML, object Transform = null) => throw new NotSupportedException("Inserting WordprocessingML needs the real host.");
    }

    public class Selection
    {
        private readonly Document _document;
        private Story _story;
        private int _start, _end;

        internal Selection(Document document, Story story)
        {
            _document = document;
            _story = story;
        }

        /// <summary>Kept inside the story when its text got shorter.</summary>
        public Range Range => new Range(_story, Math.Min(_start, _story.Text.Length), Math.Min(_end, _story.Text.Length));

        public void SetRange(int Start, int End) => Select(_story, Start, End);

        /// <summary>Moves the selection and raises WindowSelectionChange.</summary>
        internal void Select(Story story, int start, int end)
        {
            _story = story;
            _start = start;
            _end = end;
            _document.Application.OnSelectionChange(this);
        }
    }

    public class ContentControls : Items<ContentControl>
    {
        private readonly Range _range;

        /// <summary>The content controls wholly inside the range, nested ones included, in document order.</summary>
        internal ContentControls(Range range)
        {
            _range = range;
            List.AddRange(range.Story.ContentControls.Where(c => range.Story.Span(c) is var s && range.Start <= s.Start && s.End < range.End));
        }

        /// <summary>Wraps the range in a new content control (start and end marks) and raises ContentControlAfterAdd.</summary>
        public ContentControl Add(WdContentControlType Type = WdContentControlType.wdContentControlRichText, object Range = null)
        {
            var target = Range as Range ?? _range;
            var control = new ContentControl(target.Story);
            target.Story.Insert(target.End, Story.ControlEnd, null);
            target.Story.Insert(target.Start, Story.ControlStart, control);
            target.Story.Document.OnContentControlAfterAdd(control);
            return control;
        }
    }

    public class ContentControl
    {
        private static int _lastId = 100000;
        private readonly Story _story;
        internal string Placeholder;
        internal bool BlockLevel;

        internal ContentControl(Story story, string id = null)
        {
            _story = story;
            ID = id ?? (++_lastId).ToString();
        }

        public string ID { get; }

        public string Tag { get; set; }

        public string Title { get; set; }

        public WdContentControlAppearance Appearance { get; set; }

        public WdColor Color { get; set; } = WdColor.wdColorAutomatic;

        public bool AllowInsertDeleteSection { get; set; }

        /// <summary>The content between the start and end marks.</summary>
        public Range Range
        {
            get
            {
                var span = _story.Span(this);
                return new Range(_story, span.Start + 1, span.End);
            }
        }

        /// <summary>Paragraph level when read as a block-level control or when the content holds a paragraph mark, else inline.</summary>
        public WdContentControlLevel Level => BlockLevel || Range.Text.Contains("\r") ? WdContentControlLevel.wdContentControlLevelParagraph : WdContentControlLevel.wdContentControlLevelInline;

        public ContentControl ParentContentControl
        {
            get
            {
                var span = _story.Span(this);
                return _story.ContentControls.LastOrDefault(c => _story.Span(c) is var outer && outer.Start < span.Start && span.End < outer.End);
            }
        }

        public bool ShowingPlaceholderText => _story.Span(this) is var s && s.End == s.Start + 1;

        public void SetPlaceholderText(object BuildingBlock = null, Range Range = null, string Text = "") => Placeholder = Text;

        /// <summary>Raises ContentControlBeforeDelete, then removes the control's marks, or the control with its content.</summary>
        public void Delete(bool DeleteContents = false)
        {
            _story.Document.OnContentControlBeforeDelete(this);
            var span = _story.Span(this);
            if (DeleteContents) _story.Replace(span.Start, span.End + 1, "");
            else
            {
                _story.Replace(span.End, span.End + 1, "");
                _story.Replace(span.Start, span.Start + 1, "");
            }
        }
    }

    public class InlineShapes : Items<InlineShape>
    {
        private readonly Range _range;

        internal InlineShapes(Range range)
        {
            _range = range;
            List.AddRange(range.Story.ItemsIn(Story.PictureMark, range.Story.Pictures, range.Start, range.End));
        }

        /// <summary>Puts a picture in place of the range's content; the file itself is not read.</summary>
        public InlineShape AddPicture(string FileName, object LinkToFile = null, object SaveWithDocument = null, object Range = null)
        {
            var shape = new InlineShape();
            _range.Story.Replace(_range.Start, _range.End, "");
            _range.Story.Insert(_range.Start, Story.PictureMark, shape);
            return shape;
        }
    }

    public class InlineShape
    {
        internal InlineShape() { }

        public WdInlineShapeType Type => WdInlineShapeType.wdInlineShapePicture;

        public float Width { get; set; } = 100;

        public float Height { get; set; } = 100;

        public MsoTriState LockAspectRatio { get; set; }

        /// <summary>Pictures only: never a chart.</summary>
        public Chart Chart => null;
    }

    public class Chart
    {
        private Chart() { }
    }

    public class Hyperlinks : Items<Hyperlink>
    {
        internal Hyperlinks(Range range) { List.AddRange(range.Story.ItemsIn(Story.LinkStart, range.Story.Hyperlinks, range.Start, range.End)); }

        /// <summary>Marks the anchor range as a hyperlink.</summary>
        public Hyperlink Add(object Anchor, object Address = null)
        {
            var anchor = (Range)Anchor;
            var hyperlink = new Hyperlink { Address = (string)Address };
            anchor.Story.Insert(anchor.End, Story.LinkEnd, null);
            anchor.Story.Insert(anchor.Start, Story.LinkStart, hyperlink);
            return hyperlink;
        }
    }

    public class Hyperlink
    {
        internal Hyperlink() { }

        public string Address { get; internal set; }
    }

    public class StoryRanges
    {
        private readonly Document _document;

        internal StoryRanges(Document document) { _document = document; }

        /// <summary>The main text story only.</summary>
        public Range this[WdStoryType Index] => Index == WdStoryType.wdMainTextStory ? _document.Range() : throw new COMException("The requested member of the collection does not exist.");
    }

    public class Sections : Items<Section>
    {
        internal Sections(Section section) { List.Add(section); }

        public Section this[int Index] => List[Index - 1];
    }

    /// <summary>The document's one section, spanning the main story, with empty headers and footers (only the primary ones exist).</summary>
    public class Section
    {
        private readonly Document _document;

        internal Section(Document document)
        {
            _document = document;
            Headers = new HeadersFooters(this, document, true);
            Footers = new HeadersFooters(this, document, false);
        }

        public int Index => 1;

        public Range Range => _document.Range();

        public HeadersFooters Headers { get; }

        public HeadersFooters Footers { get; }
    }

    public class HeadersFooters : Items<HeaderFooter>
    {
        internal HeadersFooters(Section section, Document document, bool isHeader)
        {
            // In the order of WdHeaderFooterIndex: primary, first page, even pages.
            var storyTypes = isHeader
                ? new[] { WdStoryType.wdPrimaryHeaderStory, WdStoryType.wdFirstPageHeaderStory, WdStoryType.wdEvenPagesHeaderStory }
                : new[] { WdStoryType.wdPrimaryFooterStory, WdStoryType.wdFirstPageFooterStory, WdStoryType.wdEvenPagesFooterStory };
            foreach (WdHeaderFooterIndex index in Enum.GetValues(typeof(WdHeaderFooterIndex)))
                List.Add(new HeaderFooter(section, new Story(document, storyTypes[(int)index - 1]), index, isHeader));
        }

        public HeaderFooter this[WdHeaderFooterIndex Index] => List.First(h => h.Index == Index);
    }

    public class HeaderFooter
    {
        private readonly Story _story;

        internal HeaderFooter(Section parent, Story story, WdHeaderFooterIndex index, bool isHeader)
        {
            Parent = parent;
            _story = story;
            Index = index;
            IsHeader = isHeader;
        }

        public object Parent { get; }

        public WdHeaderFooterIndex Index { get; }

        public bool IsHeader { get; }

        public bool Exists => Index == WdHeaderFooterIndex.wdHeaderFooterPrimary;

        public bool LinkToPrevious => false;

        public Range Range => new Range(_story, 0, _story.Text.Length);
    }

    public class Comments : Items<Comment> { }

    public class Comment
    {
        private Comment() { }

        public Range Range => null;
        public Range Scope => null;
    }

    public class Footnotes : Items<Footnote> { }

    public class Footnote
    {
        private Footnote() { }

        public Range Range => null;
    }

    public class Endnotes : Items<Endnote> { }

    public class Endnote
    {
        private Endnote() { }

        public Range Range => null;
    }

    public class Columns
    {
        public int Count => 1;
    }

    /// <summary>Floating shapes are not modelled: a range's ShapeRange is always empty.</summary>
    public class ShapeRange : Items<Shape>
    {
        public InlineShape ConvertToInlineShape() => throw new NotSupportedException("The stand-in holds no floating shapes.");
    }

    public class Shape
    {
        private Shape() { }

        public MsoShapeType Type => MsoShapeType.msoAutoShape;

        public TextFrame TextFrame => null;

        public GroupShapes GroupItems => null;

        public CanvasShapes CanvasItems => null;

        public Range Anchor => null;
    }

    public class TextFrame
    {
        private TextFrame() { }

        public int HasText => 0;

        public Range TextRange => null;
    }

    public class GroupShapes : Items<Shape> { }

    public class CanvasShapes : Items<Shape> { }
}
