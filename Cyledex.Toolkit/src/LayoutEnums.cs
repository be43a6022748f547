/// <summary>
/// Enumerations used by layout: the scope a break or canvas belongs to, how pages are arranged,
/// reasons for pending layout, tab kinds, length units, character width classes, CSS-style media
/// and value kinds, and Unicode block indexes. Every enum here starts at 0 and has no gaps, so
/// default(T) is always its first member. ShapeFill has only that one member.
/// </summary>
internal enum BreakScope
{
    Page = 0,
    Body = 1,
    HeaderFooter = 2,
    TextColumn = 3,
    TextBoxContent = 4,
    ChartContent = 5,
    TableCell = 6,
}

internal enum PageLayoutMode
{
    SinglePage = 0,
    OneColumn = 1,
    TwoColumnLeft = 2,
    TwoColumnRight = 3,
    TwoPageLeft = 4,
    TwoPageRight = 5,
}

internal enum PendingLayoutReason
{
    FloatingObjectInitialPlacementInvalid = 0,
    FloatingObjectSecondPlacementInvalid = 1,
    KeepWithNextChain = 2,
    TextColumnsEqualization = 3,
}

internal enum TabKind
{
    NormalTab = 0,
    AbsolutePositionTab = 1,
}

/// <summary>
/// There are nine units, numbered 0 to 8, with Point at 0. The standard relations are 1 pt = 20
/// twips = 2 half-points = 8 eighth-points = 12700 EMU, 1 in = 72 pt, 1 pica = 12 pt and 1 in =
/// 2.54 cm.
/// </summary>
internal enum LengthUnit
{
    Point = 0,
    Centimeter = 1,
    Inch = 2,
    Millimeter = 3,
    Pica = 4,
    Twip = 5,
    HalfPoint = 6,
    EighthPoint = 7,
    Emu = 8,
}

internal enum CharacterWidthCategory
{
    Ascii = 0,
    ComplexScript = 1,
    EastAsia = 2,
    Other = 3,
}

internal enum ShapeFill
{
    Pie = 0,
}

/// <summary>
/// The members are spelled in lower case, like CSS media type keywords. Enum.Parse on "print"
/// therefore returns print (5) without ignoreCase, while "Print" fails unless ignoreCase is set.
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

/// <summary>
/// UriKind2 and ValueKind name similar kinds with different numbers: Url is 4 here and 3 in
/// ValueKind, and Hex is 1 here and 5 there. A value cast from one enum to the other changes its
/// meaning.
/// </summary>
internal enum UriKind2
{
    String = 0,
    Hex = 1,
    Unit = 2,
    Percent = 3,
    Url = 4,
    Function = 5,
}

internal enum ValueKind
{
    Number = 0,
    Function = 1,
    String = 2,
    Url = 3,
    Unicode = 4,
    Hex = 5,
}

/// <summary>
/// This enum holds only the block indexes 0 to 64, which makes 65 members. No code point ranges are
/// attached to the members.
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
