using System.Runtime.InteropServices;

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Specifies the leader character of an absolute position tab.
    /// </summary>
    [ComVisible(true)]
    public enum AbsolutePositionTabLeader
    {
        /// <summary>
        /// Unlike TabStopLeader, this enum has MiddleDot (4), so converting from this enum to
        /// TabStopLeader needs a rule for that value.
        /// </summary>
        None = 0,
        Dot = 1,
        Hyphen = 2,
        Underscore = 3,
        MiddleDot = 4,
    }

    /// <summary>
    /// Specifies the base from which an absolute position tab is positioned.
    /// </summary>
    [ComVisible(true)]
    public enum AbsolutePositionTabPositioningBase
    {
        Indent = 0,
        Margin = 1,
    }

    /// <summary>
    /// Specifies the alignment of an absolute position tab stop.
    /// </summary>
    [ComVisible(true)]
    public enum AbsolutePositionTabStopAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
    }

    /// <summary>
    /// Specifies the border line style.
    /// </summary>
    [ComVisible(true)]
    public enum BorderStyle
    {
        /// <summary>
        /// BorderStyle shares member names with UnderlineType but not values, because Triple exists
        /// only here. BorderStyle.Dotted is 4 while UnderlineType.Dotted is 3, so convert between
        /// the two by name, not by casting.
        /// </summary>
        None = 0,
        Single = 1,
        Double = 2,
        Triple = 3,
        Dotted = 4,
        Dashed = 5,
        DotDash = 6,
        DotDotDash = 7,
        Wave = 8,
        DoubleWave = 9,
    }

    internal enum CharacterFormatResolveMode
    {
        Normal = 0,
        ParagraphMark = 1,
        Bullet = 2,
    }

    /// <summary>
    /// Specifies the vertical position of characters relative to the baseline.
    /// </summary>
    [ComVisible(true)]
    public enum CharacterVerticalPosition
    {
        Baseline = 0,
        Subscript = 1,
        Superscript = 2,
    }

    /// <summary>
    /// Specifies how trailing content of a document is trimmed.
    /// </summary>
    [ComVisible(true)]
    public enum DocumentTrimmingMode
    {
        None = 0,
        RemoveLastTrailingEmptyParagraph = 1,
        RemoveTrailingEmptyPages = 2,
    }

    /// <summary>
    /// Specifies the result of comparing the positions of two elements in the document tree.
    /// </summary>
    [ComVisible(true)]
    public enum ElementDomPositionComparisonResult
    {
        FirstElementIsBeforeSecondElement = 0,
        FirstElementIsAfterSecondElement = 1,
        FirstElementIsSameAsSecondElement = 2,
        FirstElementIsAncestorOfSecondElement = 3,
        FirstElementIsDescendentOfSecondElement = 4,
        ElementsNotPartOfSameDomTree = 5,
    }

    /// <summary>
    /// Specifies the generator used to produce EMF images.
    /// </summary>
    [ComVisible(true)]
    public enum EmfImageGenerator
    {
        Default = 0,
        SystemDrawingBasedGenerator = 1,
        CyledexGenerator = 2,
    }

    /// <summary>
    /// Specifies the flip orientation.
    /// </summary>
    [ComVisible(true)]
    public enum FlipOrientation
    {
        /// <summary>
        /// Both equals Horizontal | Vertical numerically (1 | 2 = 3), even though the enum is not
        /// marked [Flags].
        /// </summary>
        None = 0,
        Horizontal = 1,
        Vertical = 2,
        Both = 3,
    }

    /// <summary>
    /// Specifies the position of the gutter.
    /// </summary>
    [ComVisible(true)]
    public enum GutterPosition
    {
        Left = 0,
        Right = 1,
        Top = 2,
    }

    /// <summary>
    /// Specifies the type of a header or footer.
    /// </summary>
    [ComVisible(true)]
    public enum HeaderFooterType
    {
        /// <summary>
        /// Headers take 0–2 and footers 3–5 in the same order, so a footer value minus 3 gives the
        /// header of the same kind. For example, FooterEvenPages 5 gives HeaderEvenPages 2.
        /// </summary>
        HeaderDefault = 0,
        HeaderFirstPage = 1,
        HeaderEvenPages = 2,
        FooterDefault = 3,
        FooterFirstPage = 4,
        FooterEvenPages = 5,
    }

    /// <summary>
    /// Specifies the horizontal alignment.
    /// </summary>
    [ComVisible(true)]
    public enum HorizontalAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
        Justify = 3,
    }

    /// <summary>
    /// Every nonzero value equals the bits per pixel, so it can be used as the depth directly.
    /// Default (0) is not a depth and needs its own handling.
    /// </summary>
    internal enum ImageColorDepth
    {
        Default = 0,
        BitsPerPixel1 = 1,
        BitsPerPixel4 = 4,
        BitsPerPixel8 = 8,
        BitsPerPixel24 = 24,
        BitsPerPixel32 = 32,
    }

    /// <summary>
    /// Specifies the image format.
    /// </summary>
    [ComVisible(true)]
    public enum ImageFormat
    {
        Bmp = 0,
        Emf = 1,
        Gif = 2,
        Icon = 3,
        Jpeg = 4,
        Png = 5,
        Tiff = 6,
    }

    /// <summary>
    /// Specifies how styles are handled when a document is imported.
    /// </summary>
    [ComVisible(true)]
    public enum ImportStyleMode
    {
        CopySourceDocumentStyles = 0,
        UseTargetDocumentStyles = 1,
        RetainSourceDocumentFormatting = 2,
    }

    /// <summary>
    /// Specifies the delimiter inserted before an imported document.
    /// </summary>
    [ComVisible(true)]
    public enum ImportedDocumentDelimiter
    {
        None = 0,
        PageBreak = 1,
        ColumnBreak = 2,
        SourceDocumentStartingSection = 3,
        TargetDocumentInsertionPointSection = 4,
    }

    /// <summary>
    /// Specifies the section start of the delimiter inserted before an imported document.
    /// </summary>
    [ComVisible(true)]
    public enum ImportedDocumentDelimiterSectionStart
    {
        /// <summary>
        /// OriginalSectionSetting is 0, so an unset value keeps the imported section's own start.
        /// </summary>
        OriginalSectionSetting = 0,
        ForceNewPage = 1,
        ForceContinuous = 2,
        ForceEvenPage = 3,
        ForceOddPage = 4,
    }

    /// <summary>
    /// Specifies page numbering of an imported document.
    /// </summary>
    [ComVisible(true)]
    public enum ImportedDocumentPageNumbering
    {
        /// <summary>
        /// OriginalSectionSetting is 0, so an unset value keeps the imported section's own
        /// numbering.
        /// </summary>
        OriginalSectionSetting = 0,
        ForceRestart = 1,
        ForceContinuation = 2,
    }

    /// <summary>
    /// Specifies when line numbering restarts.
    /// </summary>
    [ComVisible(true)]
    public enum LineNumbersRestartType
    {
        None = 0,
        Continuous = 1,
        NewPage = 2,
        NewSection = 3,
    }

    /// <summary>
    /// Specifies the line spacing rule.
    /// </summary>
    [ComVisible(true)]
    public enum LineSpacingRule
    {
        /// <summary>
        /// AtLeast is 0, so an unset LineSpacingRule means at-least spacing, not a multiple.
        /// </summary>
        AtLeast = 0,
        Exactly = 1,
        Multiple = 2,
    }

    /// <summary>
    /// Specifies how linked files are embedded.
    /// </summary>
    [ComVisible(true)]
    public enum LinkedFileEmbedMode
    {
        None = 0,
        Embed = 1,
        EmbedWithLinks = 2,
    }

    /// <summary>
    /// Specifies the depth of a list level.
    /// </summary>
    [ComVisible(true)]
    public enum ListDepth
    {
        /// <summary>
        /// Values are zero-based level indexes: One is 0 and Nine is 8, giving nine levels. None
        /// (-1) lies outside that range and must be checked before the value is used as an index.
        /// </summary>
        None = -1,
        One = 0,
        Two = 1,
        Three = 2,
        Four = 3,
        Five = 4,
        Six = 5,
        Seven = 6,
        Eight = 7,
        Nine = 8,
    }

    /// <summary>
    /// Specifies the alignment of a list number.
    /// </summary>
    [ComVisible(true)]
    public enum ListNumberAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
    }

    /// <summary>
    /// Specifies the character that follows a list number.
    /// </summary>
    [ComVisible(true)]
    public enum ListNumberTrailingCharacter
    {
        Space = 0,
        Tab = 1,
        Nothing = 2,
    }

    /// <summary>
    /// Specifies a predefined list template.
    /// </summary>
    [ComVisible(true)]
    public enum ListTemplateType
    {
        BulletDisc = 0,
        BulletCircle = 1,
        ArabicDecimalNumber = 2,
        UpperRomanNumber = 3,
    }

    /// <summary>
    /// Specifies the number style.
    /// </summary>
    [ComVisible(true)]
    public enum NumberStyle
    {
        Decimal = 0,
        DecimalZero = 1,
        UpperRoman = 2,
        LowerRoman = 3,
        UpperLetter = 4,
        LowerLetter = 5,
        Bullet = 6,
        None = 7,
    }

    /// <summary>
    /// Specifies the page orientation.
    /// </summary>
    [ComVisible(true)]
    public enum Orientation
    {
        Portrait = 0,
        Landscape = 1,
    }

    /// <summary>
    /// Specifies the outline level of a paragraph.
    /// </summary>
    [ComVisible(true)]
    public enum OutlineLevel
    {
        /// <summary>
        /// Unlike ListDepth, values here equal the level number (Level1 is 1), and 0 means body
        /// text.
        /// </summary>
        BodyText = 0,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
        Level5 = 5,
        Level6 = 6,
        Level7 = 7,
        Level8 = 8,
        Level9 = 9,
    }

    /// <summary>
    /// Specifies the pages to which page borders apply.
    /// </summary>
    [ComVisible(true)]
    public enum PageBordersApplyTo
    {
        AllPages = 0,
        FirstPageOnly = 1,
        AllPagesExteptFirstPage = 2,
    }

    /// <summary>
    /// Specifies what page borders are positioned relative to.
    /// </summary>
    [ComVisible(true)]
    public enum PageBordersRelativePositioning
    {
        Page = 0,
        Text = 1,
    }

    /// <summary>
    /// Specifies how PDF bookmarks are created.
    /// </summary>
    [ComVisible(true)]
    public enum PdfBookmarkCreation
    {
        None = 0,
        FromDocumentBookmarks = 1,
        FromParagraphOutlines = 2,
    }

    /// <summary>
    /// Specifies the PDF print permission.
    /// </summary>
    [ComVisible(true)]
    public enum PdfPrintPermission
    {
        None = 0,
        LowResolution = 1,
        HighResolution = 2,
    }

    /// <summary>
    /// Specifies the engine used for printing.
    /// </summary>
    [ComVisible(true)]
    public enum PrintEngine
    {
        Default = 0,
        Xps = 1,
        GdiPlus = 2,
    }

    /// <summary>
    /// Represents the method that handles progress change notifications.
    /// </summary>
    [ComVisible(true)]
    public delegate void ProgressChangedEventHandler(object sender, ProgressChangedEventArgs e);

    /// <summary>
    /// Specifies how a section starts.
    /// </summary>
    [ComVisible(true)]
    public enum SectionStart
    {
        /// <summary>
        /// NewPage is 0, so an unset SectionStart means the section begins on a new page.
        /// </summary>
        NewPage = 0,
        Continuous = 1,
        EvenPage = 2,
        OddPage = 3,
    }

    /// <summary>
    /// Specifies the type of a special character.
    /// </summary>
    [ComVisible(true)]
    public enum SpecialCharacterType
    {
        LineBreak = 0,
        PageBreak = 1,
        ColumnBreak = 2,
        Tab = 3,
    }

    /// <summary>
    /// Specifies the type of a story.
    /// </summary>
    [ComVisible(true)]
    public enum StoryType
    {
        /// <summary>
        /// The header and footer members repeat HeaderFooterType in the same order, offset by 2.
        /// HeaderDefault is 0 there and 2 here, and FooterEvenPages is 5 there and 7 here.
        /// </summary>
        Body = 0,
        TextBox = 1,
        HeaderDefault = 2,
        HeaderFirstPage = 3,
        HeaderEvenPages = 4,
        FooterDefault = 5,
        FooterFirstPage = 6,
        FooterEvenPages = 7,
    }

    /// <summary>
    /// Specifies the type of a style.
    /// </summary>
    [ComVisible(true)]
    public enum StyleType
    {
        Character = 0,
        Paragraph = 1,
        List = 2,
        Table = 3,
    }

    /// <summary>
    /// Specifies the alignment of a tab stop.
    /// </summary>
    [ComVisible(true)]
    public enum TabStopAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
        Decimal = 3,
        Bar = 4,
        List = 5,
    }

    /// <summary>
    /// Specifies the leader character of a tab stop.
    /// </summary>
    [ComVisible(true)]
    public enum TabStopLeader
    {
        None = 0,
        Dot = 1,
        Hyphen = 2,
        Underscore = 3,
    }

    /// <summary>
    /// Specifies the TIFF compression.
    /// </summary>
    [ComVisible(true)]
    public enum TiffCompression
    {
        None = 0,
        Ccitt3 = 1,
        Ccitt4 = 2,
        Lzw = 3,
        MacintoshPackBits = 4,
    }

    /// <summary>
    /// Specifies the underline type.
    /// </summary>
    [ComVisible(true)]
    public enum UnderlineType
    {
        /// <summary>
        /// These are the BorderStyle names without Triple, so from Dotted on each value is one less
        /// than the BorderStyle member of the same name. For example, Wave is 7 here and 8 there.
        /// </summary>
        None = 0,
        Single = 1,
        Double = 2,
        Dotted = 3,
        Dashed = 4,
        DotDash = 5,
        DotDotDash = 6,
        Wave = 7,
        DoubleWave = 8,
    }
}
