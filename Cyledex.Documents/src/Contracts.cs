/*
 * Shared contracts of the document model: enums for cloning, collection merging, value, operand
 * and property kinds, Unicode blocks, scripts, XML nodes, media types and formatting bindings,
 * plus small interfaces for holders, flushing, refresh, identity and byte output. PropertyGroup
 * links several of these by reporting a property's kind and merge mode as PropertyValueKind and
 * CollectionMergeMode. ITypedValueHolder combines IValueHolder with IRefreshable. The PdfDocument
 * alias lets IElementFactory name the PdfSharp document type without importing the whole
 * PdfSharp.Pdf namespace.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PdfDocument = PdfSharp.Pdf.PdfDocument;

internal enum CloneMode
{
    SubTreeCloning = 0,
    DocumentCloning = 1,
    Importing = 2,
}

internal interface IFlushable
{
    void Flush();
}

internal enum CollectionMergeMode
{
    FirstOccurance = 0,
    MergeValueCollections = 1,
}

/// <summary>
/// Count comes from this interface and cloning from ICloneable, whose Clone returns object and
/// needs a cast back; MergeWith hands back an ICloneableCollection, so the merged result is read
/// from its return value.
/// </summary>
internal interface ICloneableCollection : IEnumerable, ICloneable
{
    int Count
    {
        get;
    }

    ICloneableCollection MergeWith(ICloneableCollection other);
}

internal interface PermissionCheckBase
{
    bool CanAccessRegistry();
    bool CanAccessDns();
}

internal enum ValueFormatKind
{
    Number = 0,
    Function = 1,
    String = 2,
    Url = 3,
    Unicode = 4,
    Hex = 5,
}

internal enum OperandKind
{
    String = 0,
    Hex = 1,
    Unit = 2,
    Percent = 3,
    Url = 4,
    Function = 5,
}

internal enum PropertyValueKind
{
    Normal = 0,
    TreeNode = 1,
    Reference = 2,
    CompositeFormatProperty = 3,
}

/// <summary>
/// Values are ordinals 0 to 64 in listing order and hold no code-point ranges themselves.
/// </summary>
internal enum UnicodeBlock
{
    BasicLatin = 0,
    Latin1Supplement = 1,
    LatinExtendedA = 2,
    LatinExtendedB = 3,
    IPAExtensions = 4,
    SpacingModifierLetters = 5,
    CombiningDiacriticalMarks = 6,
    Greek = 7,
    Cyrillic = 8,
    Hebrew = 9,
    Arabic = 10,
    Syriac = 11,
    ArabicSupplement = 12,
    Thaana = 13,
    HangulJamo = 14,
    LatinExtendedAdditional = 15,
    GeneralPunctuation = 16,
    SuperscriptsAndSubscripts = 17,
    CurrencySymbols = 18,
    CombiningDiacriticalMarksForSymbols = 19,
    LetterLikeSymbols = 20,
    NumberForms = 21,
    Arrows = 22,
    MathematicalOperators = 23,
    MiscellaneousTechnical = 24,
    ControlPictures = 25,
    OpticalCharacterRecognition = 26,
    EnclosedAlphanumerics = 27,
    BoxDrawing = 28,
    BlockElements = 29,
    GeometricShapes = 30,
    MiscellaneousSymbols = 31,
    Dingbats = 32,
    CJKRadicalsSupplement = 33,
    KangxiRadicals = 34,
    IdeographicDescriptionCharacters = 35,
    CJKSymbolsAndPunctuation = 36,
    Hiragana = 37,
    Katakana = 38,
    Bopomofo = 39,
    HangulCompatibilityJamo = 40,
    Kanbun = 41,
    EnclosedCJKLettersAndMonths = 42,
    CJKCompatibility = 43,
    CJKUnifiedIdeographsExtensionA = 44,
    CJKUnifiedIdeographs = 45,
    YiSyllables = 46,
    YiRadicals = 47,
    HangulSyllables = 48,
    HighSurrogates = 49,
    HighPrivateUseSurrogates = 50,
    LowSurrogates = 51,
    PrivateUseArea = 52,
    CJKCompatibilityIdeographs = 53,
    AlphabeticPresentationForms = 54,
    ArabicPresentationFormsA = 55,
    CJKCompatibilityForms = 56,
    SmallFormVariants = 57,
    ArabicPresentationFormsB = 58,
    HalfWidthAndFullWidthForms = 59,
    CJKUnifiedIdeographsExtensionB = 60,
    CJKUnifiedIdeographsExtensionC = 61,
    CJKUnifiedIdeographsExtensionD = 62,
    CJKUnifiedIdeographsExtensionE = 63,
    CJKCompatibilityIdeographsSupplement = 64,
}

/// <summary>
/// Describes one property: ordinal, name, value and declaring types, kind, merge mode and current
/// value. Getter and setter come back as untyped Delegate, so a caller must cast to the concrete
/// delegate type or use DynamicInvoke, and a wrong cast throws InvalidCastException.
/// </summary>
internal interface PropertyGroup
{
    int GetOrdinal();
    string GetName();
    Type GetValueType();
    Type GetDeclaringType();
    PropertyValueKind GetPropertyKind();
    CollectionMergeMode GetMergeMode();
    object GetValue();
    Delegate GetGetter();
    Delegate GetSetter();
}

internal interface IEntryHolder
{
    List<EntryItem> GetEntries();
    void SetEntries(List<EntryItem> entries);
}

/// <summary>
/// Four byte channels in Red, Green, Blue, Alpha order; a struct's default sequential layout keeps
/// that order in memory, and a default instance has every channel 0, Alpha included.
/// </summary>
internal struct ColorBytes
{
    public byte Red;
    public byte Green;
    public byte Blue;
    public byte Alpha;
}

internal enum XmlNodeKind
{
    Document = 0,
    Element = 1,
    Comment = 2,
    Text = 3,
}

internal delegate void NodeEventHandler(NodeEventArgs args);

internal enum ScriptCategory
{
    Ascii = 0,
    ComplexScript = 1,
    EastAsia = 2,
    Other = 3,
}

internal interface IElementFactory
{
    NodeResult CreateNode(DocumentSource source, PdfDocument document);
    BufferBase CreateNodeFrom(ElementSource source);
}

[Flags]
internal enum PdfStringEncoding
{
    RawEncoding = 0,
    StandardEncoding = 1,
    PDFDocEncoding = 2,
    WinAnsiEncoding = 3,
    MacRomanEncoding = 4,
    MacExpertEncoding = 5,
    Unicode = 6,
}

internal interface IValueHolder
{
    bool HasValue();
    object GetValue();
    void ClearValue();
}

internal interface IBookmarkHolder
{
    List<BookmarkItem> GetBookmarks();
    void SetBookmarks(List<BookmarkItem> bookmarks);
}

internal interface IParagraphHolder
{
    List<ParagraphItem> GetParagraphs();
    void SetParagraphs(List<ParagraphItem> paragraphs);
}

/// <summary>
/// Values fall into numeric bands: 100 to 104 for text formatting, 500 for table cell background,
/// 600 for column visibility and 1000 to 1001 for shape colours; None is 0 and is the default of an
/// unset field.
/// </summary>
internal enum BindingMode
{
    None = 0,
    TextColor = 100,
    Bold = 101,
    Italic = 102,
    Underline = 103,
    FontSize = 104,
    TableCellBackgroundColor = 500,
    TableColumnVisible = 600,
    ShapeFillColor = 1000,
    ShapeOutlineColor = 1001,
}

internal interface IFieldBinder
{
    int GetFieldCount();
    void BindRow(FieldRowBinding row);
}

internal interface IIdentifiable
{
    uint GetIdentifier();
}

/// <summary>
/// Length is a long, so a sink can report more than int.MaxValue bytes, though the Write overloads
/// take int offsets and counts.
/// </summary>
internal interface IByteSink
{
    long GetLength();
    void Flush();
    void Write(int value);
    void Write(byte[] buffer);
    void Write(byte[] buffer, int offset, int count);
}

/// <summary>
/// This GetValue hides IValueHolder.GetValue, which returns object; C# cannot overload on return
/// type alone, so an implementer must write at least one of the two explicitly, and a call through
/// an IValueHolder reference reaches the object-returning one.
/// </summary>
internal interface ITypedValueHolder<T> : IValueHolder, IRefreshable
{
    new T GetValue();
}

/// <summary>
/// The lower-case names match the CSS media type keywords, so Enum.Parse can map a keyword straight
/// to a member; all is 0 and the default.
/// </summary>
internal enum MediaType
{
    all = 0,
    aural = 1,
    braille = 2,
    embossed = 3,
    handheld = 4,
    print = 5,
    projection = 6,
    screen = 7,
    tty = 8,
    tv = 9,
}

internal interface IValueProvider
{
    IValueHolder GetValueHolder();
}

internal interface IRefreshable
{
    void Refresh();
}
