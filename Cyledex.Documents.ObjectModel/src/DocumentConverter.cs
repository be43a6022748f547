/*
 * Reads a WordprocessingML package through the Open XML SDK into the Cyledex document object model
 * passed to the constructor. Read opens the package read-only and keeps its main and theme parts.
 * It builds the color and drawing helpers, which take this converter, then reads settings, then
 * styles, then hands the body to BodyConverter before the table passes run. Styles are read
 * base-first by recursion, so each derived style is built after its base and linked to it, and
 * stylesById then serves lookups by id through GetStyle. Run properties are mapped element by
 * element in ReadRPR, and ReadColor picks between theme, literal and fallback colors.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Wordprocessing = DocumentFormat.OpenXml.Wordprocessing;
using Colors = Cyledex.Documents.ObjectModel.Colors;
using CharacterFormat = Cyledex.Documents.ObjectModel.CharacterFormat;
using CharacterStyle = Cyledex.Documents.ObjectModel.CharacterStyle;
using Color = Cyledex.Documents.ObjectModel.Color;
using Document = Cyledex.Documents.ObjectModel.Document;
using DocumentSettings = Cyledex.Documents.ObjectModel.DocumentSettings;
using Length = Cyledex.Documents.ObjectModel.Length;
using List = Cyledex.Documents.ObjectModel.List;
using ListLevelSettings = Cyledex.Documents.ObjectModel.ListLevelSettings;
using ParagraphFormat = Cyledex.Documents.ObjectModel.ParagraphFormat;
using ParagraphStyle = Cyledex.Documents.ObjectModel.ParagraphStyle;
using Run = Cyledex.Documents.ObjectModel.Run;
using Section = Cyledex.Documents.ObjectModel.Section;
using Style = Cyledex.Documents.ObjectModel.Style;
using Tabs = Cyledex.Documents.ObjectModel.Tabs;
using UnderlineType = Cyledex.Documents.ObjectModel.UnderlineType;
using Table = Cyledex.Documents.ObjectModel.Tables.Table;
using TableCellFormat = Cyledex.Documents.ObjectModel.Tables.TableCellFormat;
using TableFormat = Cyledex.Documents.ObjectModel.Tables.TableFormat;
using TableStyle = Cyledex.Documents.ObjectModel.Tables.TableStyle;
using TableStyleConditionalFormatting = Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormatting;
using TableStyleConditionalFormattingSet = Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormattingSet;

internal sealed partial class DocumentConverter
{
    /// <summary>
    /// Target model that every read step fills in; it is set once by the constructor.
    /// </summary>
    private Document document;
    /// <summary>
    /// Color and drawing helpers created in Read with a reference back to this converter, so they
    /// exist only after Read has started.
    /// </summary>
    private ColorResolver colorResolver;
    private DrawingConverter resourceResolver;
    private Dictionary<string, Section> sectionsByName = new Dictionary<string, Section>();
    /// <summary>
    /// Filled by ReadStyle under the package's style id string and read by GetStyle; an id can
    /// appear only once because Dictionary.Add throws on a repeat.
    /// </summary>
    private Dictionary<string, Style> stylesById = new Dictionary<string, Style>();
    private Dictionary<int, List> listsById = new Dictionary<int, List>();
    private Dictionary<string, string> stringCache = new Dictionary<string, string>();
    private MainDocumentPart mainPart;
    private ThemePart themePart;
    /// <summary>
    /// Word compatibility mode number, set by ReadCompatibilityMode while settings are read.
    /// </summary>
    private int compatibilityMode;
    private List<Cyledex.Documents.ObjectModel.Tables.Table> tables = new List<Cyledex.Documents.ObjectModel.Tables.Table>();
    private WordprocessingDocument wordDocument;
    /// <summary>
    /// Only stores the target; nothing is parsed until Read is called.
    /// </summary>
    public DocumentConverter(Document doc)
    {
        document = doc;
    }
    /// <summary>
    /// The order matters: settings come first so compatibilityMode is known, and styles are
    /// registered in stylesById before the body converter runs, so lookups by id made afterwards
    /// can find them.
    /// </summary>
    public void Read(Stream docxStream)
    {
        // The second argument false opens the package read-only, so nothing is written back to the
        // stream.
        wordDocument = WordprocessingDocument.Open(docxStream, false);
        mainPart = wordDocument.MainDocumentPart;
        themePart = mainPart.ThemePart;
        colorResolver = new ColorResolver(this);
        resourceResolver = new DrawingConverter(this);
        ReadSettings();
        ReadStyles();
        BodyConverter converter = new BodyConverter(this, mainPart, document.Body.Elements);
        converter.Convert(null);
        ConvertParagraphsAndTables();
        AdjustTablesInBody();
    }
    /// <summary>
    /// Returns early when the package has no settings part or it is empty, leaving document
    /// settings untouched; compatibilityMode then keeps its field default of zero rather than the
    /// 11 that ReadCompatibilityMode sets.
    /// </summary>
    private void ReadSettings()
    {
        DocumentSettings docSettings = document.Settings;
        if (mainPart.DocumentSettingsPart == null)
            return;
        if (mainPart.DocumentSettingsPart.Settings == null)
            return;
        Settings settings = mainPart.DocumentSettingsPart.Settings;
        ReadCompatibilityMode(settings);
        // The default tab stop is given in twips, so a value of 720 becomes a Length of 720 twips,
        // which is half an inch.
        DefaultTabStop dts = settings.GetFirstChild<DefaultTabStop>();
        if ((dts != null) && (dts.Val != null) && (dts.Val.HasValue))
        {
            docSettings.DefaultTabWidth = Length.Twips(dts.Val.Value);
        }
        EvenAndOddHeaders eo = settings.GetFirstChild<EvenAndOddHeaders>();
        // On/off element rule: the element alone with no val means true, an explicit val uses that
        // value, and a missing element gives false.
        if ((eo != null) && ((eo.Val == null) || ((eo.Val != null) && (eo.Val.HasValue) && (eo.Val.Value))))
        {
            docSettings.EvenAndOddPageHeadersFootersDiffer = true;
        }
        else
            docSettings.EvenAndOddPageHeadersFootersDiffer = false;

        // Uses the same on/off rule but only ever sets the option to true; when the element is
        // absent or false, the existing setting is kept.
        Compatibility compatibility = settings.GetFirstChild<Compatibility>();
        if ((compatibility != null) && (compatibility.DoNotUseIndentAsNumberingTabStop != null))
        {
            if ((compatibility.DoNotUseIndentAsNumberingTabStop.Val == null) ||
                ((compatibility.DoNotUseIndentAsNumberingTabStop.Val != null) && (compatibility.DoNotUseIndentAsNumberingTabStop.Val.Value)))
            {
                docSettings.LayoutOptions.DoNotUseHangingIndentationAsNumberingTabStop = true;
            }
        }
    }
    /// <summary>
    /// Falls back to mode 11 when there is no compatibility element, no setting accepted by
    /// IsCompatibilityModeSetting, or no value; a value such as "15" gives 15.
    /// </summary>
    private void ReadCompatibilityMode(Settings settings)
    {
        compatibilityMode = 11;
        Compatibility compatibility = settings.GetFirstChild<Compatibility>();
        if (compatibility == null)
            return;
        CompatibilitySetting compatMode = compatibility.Elements<CompatibilitySetting>()
            .FirstOrDefault(IsCompatibilityModeSetting);
        if ((compatMode == null) || (compatMode.Val== null) || (!compatMode.Val.HasValue))
            return;
        int cm;
        // A value that is not an integer stops the whole read with an exception instead of being
        // ignored.
        if (!int.TryParse(compatMode.Val.Value, out cm))
            throw new Exception(string.Format("Unknown compatibility mode \"{0}\".", compatMode.Val.Value));
        compatibilityMode = cm;
    }
    /// <summary>
    /// Document defaults are read first and stored on the document as its default character and
    /// paragraph formats; the named styles follow.
    /// </summary>
    private void ReadStyles()
    {
        StyleDefinitionsPart styleDefPart = mainPart.StyleDefinitionsPart;
        if (styleDefPart.Styles.DocDefaults != null)
        {
            if ((styleDefPart.Styles.DocDefaults.RunPropertiesDefault != null) && (styleDefPart.Styles.DocDefaults.RunPropertiesDefault.RunPropertiesBaseStyle != null))
                document.DefaultCharacterFormat = ReadRPR(styleDefPart.Styles.DocDefaults.RunPropertiesDefault.RunPropertiesBaseStyle);
            if (styleDefPart.Styles.DocDefaults.ParagraphPropertiesDefault != null && styleDefPart.Styles.DocDefaults.ParagraphPropertiesDefault.ParagraphPropertiesBaseStyle != null)
                document.DefaultParagraphFormat = ReadParagraphFormat(styleDefPart.Styles.DocDefaults.ParagraphPropertiesDefault.ParagraphPropertiesBaseStyle);
        }
        // Only styles with a name value are kept, keyed by style id; two kept styles with the same
        // id make ToDictionary throw.
        Dictionary<string, Wordprocessing.Style> styleIdsTree = styleDefPart.Styles.Elements<Wordprocessing.Style>()
            .Where(s => (s.StyleName != null) && (s.StyleName.Val != null)).ToDictionary(s => s.StyleId.Value, s => s);
        // Starts only from root styles; each call reads its descendants, so a style is reached
        // only through its chain of bases.
        foreach (var style in styleIdsTree.Values.Where(s => s.BasedOn == null))
        {
            ReadStyle(style, null, styleIdsTree);
        }
    }
    /// <summary>
    /// Builds one model style from a docx style, registers it in the document and in stylesById,
    /// then recurses into the styles based on it with itself as their base. For example, Normal
    /// with no base is read first, then Heading1 based on Normal is read with prevRead set to
    /// Normal.
    /// </summary>
    private void ReadStyle(Wordprocessing.Style docxStyle, Style prevRead, Dictionary<string, Wordprocessing.Style> nextToRead)
    {
        // The context holds the style being read, and its IsBasedOnTargetStyle filter chooses
        // which styles are read next as children of this one.
        StyleContext context = new StyleContext();
        context.TargetStyle = docxStyle;
        var stil = context.TargetStyle;
        var name = stil.StyleName.Val.Value;
        Style rStyle;
        switch (stil.Type.Value)
        {
            case StyleValues.Character:
                rStyle = new CharacterStyle(name);
                document.Styles.Add(rStyle);
                stylesById.Add(stil.StyleId.Value, rStyle);
                if (stil.StyleRunProperties != null)
                    ((CharacterStyle)rStyle).CharacterFormat = ReadRPR(stil.StyleRunProperties);
                // Presence of the default attribute is enough, whatever its value; if several
                // styles of one kind carry it, the last one read wins.
                if (stil.Default != null)
                    document.DefaultCharacterStyle = (CharacterStyle)rStyle;
                break;
            case StyleValues.Paragraph:
                rStyle = new ParagraphStyle(name);
                document.Styles.Add(rStyle);
                stylesById.Add(stil.StyleId.Value, rStyle);
                if (stil.StyleRunProperties != null)
                    ((ParagraphStyle)rStyle).CharacterFormat = ReadRPR(stil.StyleRunProperties);
                if (stil.StyleParagraphProperties != null)
                    ((ParagraphStyle)rStyle).ParagraphFormat = ReadParagraphFormat(stil.StyleParagraphProperties);
                if (stil.Default != null)
                    document.DefaultParagraphStyle = (ParagraphStyle)rStyle;
                break;
            // A table style also carries run, paragraph, table and cell formats, plus one
            // conditional override for each tblStylePr child.
            case StyleValues.Table:
                TableStyle ts = new TableStyle(name);
                rStyle = ts;
                document.Styles.Add(rStyle);
                stylesById.Add(stil.StyleId.Value, rStyle);
                if (stil.StyleRunProperties != null)
                    ts.CharacterFormat = ReadRPR(stil.StyleRunProperties);
                if (stil.StyleParagraphProperties != null)
                    ts.ParagraphFormat = ReadParagraphFormat(stil.StyleParagraphProperties);
                if (stil.StyleTableProperties != null)
                    ts.TableFormat = ReadTableFormat(stil.StyleTableProperties);
                if (stil.StyleTableCellProperties != null)
                    ts.TableCellFormat = ConvertTableCellFormat(stil.StyleTableCellProperties);
                IEnumerable<TableStyleProperties> conditionalOverrides = stil.Elements<TableStyleProperties>();
                foreach (TableStyleProperties conditionalOverride in conditionalOverrides)
                {
                    ReadTableStyleConditionalFormatting(ts, conditionalOverride);
                }
                if (stil.Default != null)
                    document.DefaultTableStyle = ts;
                break;
            default:
                // Style types other than character, paragraph and table are skipped before linking
                // and recursion, so styles based on them are never read.
                return;
        }
        // The base link is set after the formats are read; the child styles read in the loop below
        // get this style as their base.
        if (prevRead != null)
            rStyle.BaseStyle = prevRead;
        foreach (var style in nextToRead.Values.Where(context.IsBasedOnTargetStyle))
        {
            ReadStyle(style, rStyle, nextToRead);
        }
    }
    /// <summary>
    /// Converts one tblStylePr override into a conditional format on the table style; an override
    /// without a type is ignored.
    /// </summary>
    private  void ReadTableStyleConditionalFormatting(TableStyle style, TableStyleProperties tableStvlePro)
    {
        if ((tableStvlePro.Type == null) || (!tableStvlePro.Type.HasValue))
            return;
        // Each of the four parts is filled only when its element is present, so absent parts stay
        // unset on the new format.
        TableStyleConditionalFormatting fmt = new TableStyleConditionalFormatting();
        if (tableStvlePro.RunPropertiesBaseStyle != null)
            fmt.CharacterFormat = ReadRPR(tableStvlePro.RunPropertiesBaseStyle);
        if (tableStvlePro.StyleParagraphProperties != null)
            fmt.ParagraphFormat = ReadParagraphFormat(tableStvlePro.StyleParagraphProperties);
        if (tableStvlePro.TableStyleConditionalFormattingTableProperties != null)
            fmt.TableFormat = ReadTableFormat(tableStvlePro.TableStyleConditionalFormattingTableProperties);
        if (tableStvlePro.TableStyleConditionalFormattingTableCellProperties != null)
            fmt.TableCellFormat = ConvertTableCellFormat(tableStvlePro.TableStyleConditionalFormattingTableCellProperties);

        TableStyleConditionalFormattingSet set = style.ConditionalFormattings;
        // Band1 maps to odd and Band2 to even rows or columns; a repeated type replaces the
        // earlier one, and types not listed here are dropped after the format has been built.
        switch (tableStvlePro.Type.Value)
        {
            case TableStyleOverrideValues.FirstRow:
                set.FirstRow = fmt;
                break;
            case TableStyleOverrideValues.LastRow:
                set.LastRow = fmt;
                break;
            case TableStyleOverrideValues.FirstColumn:
                set.FirstColumn = fmt;
                break;
            case TableStyleOverrideValues.LastColumn:
                set.LastColumn = fmt;
                break;
            case TableStyleOverrideValues.Band1Horizontal:
                set.OddBandedRows = fmt;
                break;
            case TableStyleOverrideValues.Band2Horizontal:
                set.EvenBandedRows = fmt;
                break;
            case TableStyleOverrideValues.Band1Vertical:
                set.OddBandedColumns = fmt;
                break;
            case TableStyleOverrideValues.Band2Vertical:
                set.EvenBandedColumns = fmt;
                break;
            case TableStyleOverrideValues.NorthWestCell:
                set.TopLeftCell = fmt;
                break;
            case TableStyleOverrideValues.NorthEastCell:
                set.TopRightCell = fmt;
                break;
            case TableStyleOverrideValues.SouthWestCell:
                set.BottomLeftCell = fmt;
                break;
            case TableStyleOverrideValues.SouthEastCell:
                set.BottomRightCell = fmt;
                break;
            default:
                return;
        }
    }
    /// <summary>
    /// Looks up a style registered during ReadStyles and checks its kind; for example, asking
    /// GetStyle&lt;ParagraphStyle&gt; with the id of a character style throws instead of returning
    /// null.
    /// </summary>
    private S GetStyle<S> (string sId) where S:Style
    {
        Style tmp;
        if(!stylesById.TryGetValue(sId, out tmp))
            throw new Exception(string.Format("Unknown style {0}.", sId));
        if(!(tmp is S))
            throw new Exception(string.Format("Style \"{0}\" with id \"{1}\" is of type \"{2}\" but of type \"{3}\" is expected.",
                sId, tmp.Name, tmp.GetType().Name, typeof(S)));
        return (S) tmp;
    }
    /// <summary>
    /// Resolution order: the theme color with shade and tint wins when ResolveThemeColor gives a
    /// value, then "auto" returns the caller's default, then a hex RRGGBB string. A missing or
    /// unparsable value ends as black, not as the default, so a shading fill of "auto" gives
    /// Transparent while an unreadable fill gives Black.
    /// </summary>
    private Color ReadColor(StringValue color, EnumValue<ThemeColorValues> themeColor, StringValue shade, StringValue tint, Color defaultColor)
    {
        Color? res;
        if (themeColor != null && themeColor.HasValue)
        {
            res = ResolveThemeColor(themeColor.Value, shade, tint);
            if (res.HasValue)
                return res.Value;
        }
        if (color != null && color.HasValue)
        {
            if (color.Value.Equals("auto"))
                return defaultColor;
            else
            {
                res = Color.FromRrggbb(color.Value);
                if (res.HasValue)
                    return res.Value;
            }
        }
        return Colors.Black;
    }
    /// <summary>
    /// Takes any composite element because the run property variants used here (doc defaults, style
    /// rPr and conditional rPr) share the same child elements. Only properties present in the
    /// element are set; the rest stay as a new CharacterFormat has them.
    /// </summary>
    private CharacterFormat ReadRPR(OpenXmlCompositeElement rPRtemplate)
    {
        CharacterFormat rPrRes = new CharacterFormat();

        Shading docxShading = rPRtemplate.GetFirstChild<Shading>();
        if (docxShading != null)
            rPrRes.Background = ReadColor(docxShading.Fill,
                docxShading.ThemeFill, docxShading.ThemeFillShade, docxShading.ThemeFillTint, Colors.Transparent);

        Bold bold = rPRtemplate.GetFirstChild<Bold>();
        // OnOffTypeToBool yields no value when the element is absent, and the property is then
        // left unset rather than set to false.
        bool? bVal = BrushParser.OnOffTypeToBool(bold);
        if (bVal.HasValue) rPrRes.Bold = bVal.Value;

        Caps caps = rPRtemplate.GetFirstChild<Caps>();
        bVal = BrushParser.OnOffTypeToBool(caps);
        if (bVal.HasValue) rPrRes.AllCaps = bVal.Value;
   
        DoubleStrike doubleStrike = rPRtemplate.GetFirstChild<DoubleStrike>();
        bVal = BrushParser.OnOffTypeToBool(doubleStrike);
        if (bVal.HasValue) rPrRes.DoubleStrikethrough = bVal.Value;
         
        Wordprocessing.Color color = rPRtemplate.GetFirstChild<Wordprocessing.Color>();
        if (color != null)
            rPrRes.Foreground = ReadColor(color.Val, color.ThemeColor,
                color.ThemeShade, color.ThemeTint, Colors.Black);

        RunFonts runFonts = rPRtemplate.GetFirstChild<RunFonts>();
        if (runFonts != null)
        {
            // A font name is taken only when an ASCII font or ASCII theme font is given; fonts for
            // other scripts alone are ignored.
            if (((runFonts.Ascii != null) && (runFonts.Ascii.HasValue)) 
                || ((runFonts.AsciiTheme != null) && (runFonts.AsciiTheme.HasValue)))
                rPrRes.FontName = GetFontName(runFonts);
        }

        Highlight highlight = rPRtemplate.GetFirstChild<Highlight>();
        if (highlight != null && highlight.Val != null && highlight.Val.HasValue)
            rPrRes.Highlight = GetHighlightBrush(highlight.Val.Value);

        Italic italic = rPRtemplate.GetFirstChild<Italic>();
        bVal = BrushParser.OnOffTypeToBool(italic);
        if (bVal.HasValue) rPrRes.Italic = bVal.Value;

        Languages lang = rPRtemplate.GetFirstChild<Languages>();
        if (lang != null && lang.Val != null && lang.Val.HasValue)
        {
            try
            {
                // Language names the runtime does not know are swallowed, and Language stays
                // unset.
                rPrRes.Language = CultureInfo.GetCultureInfo((string)(lang.Val));
            }
            catch
            {
                //Do nothing
            }
        }
        Position position = rPRtemplate.GetFirstChild<Position>();
        if (position != null && position.Val != null && position.Val.HasValue)
        {
            double lenVal;
            // Unlike the language, a position that TryParseLength cannot read aborts the
            // conversion with an exception.
            if (!TryParseLength(position.Val.Value, out lenVal))
                throw new Exception(String.Format("Unknown measure value \"{0}\".",
                    position.Val.Value));
            rPrRes.Position = Length.Points(lenVal);
        }
         
        CharacterScale characterScale = rPRtemplate.GetFirstChild<CharacterScale>();
        // Character scale is a percentage cast to int, so 150 means text one and a half times as
        // wide.
        if (characterScale != null && characterScale.Val != null && characterScale.Val.HasValue)
            rPrRes.Scaling = (int) characterScale.Val.Value;

        FontSize fs = rPRtemplate.GetFirstChild<FontSize>();
        if (fs != null && fs.Val != null && fs.Val.HasValue)
        {
            double lenVal;
            if (!TryParseLength(fs.Val.Value, out lenVal))
                throw new Exception(String.Format("Unknown measure value \"{0}\".",
                    fs.Val.Value));
            // Font size is stored as a plain point number obtained through Length, after the same
            // strict parse as the position.
            rPrRes.FontSize = Length.Points(lenVal).Points;
        }
         
        SmallCaps smallCaps = rPRtemplate.GetFirstChild<SmallCaps>();
        bVal = BrushParser.OnOffTypeToBool(smallCaps);
        if (bVal.HasValue) rPrRes.SmallCaps = bVal.Value;
   
        Spacing spacing = rPRtemplate.GetFirstChild<Spacing>();
        // Letter spacing is given in twips, so 20 twips widens the gap by one point.
        if (spacing != null && spacing.Val != null && spacing.Val.HasValue)
            rPrRes.Spacing = Length.Twips(spacing.Val.Value);
         
        Strike strike = rPRtemplate.GetFirstChild<Strike>();
        bVal = BrushParser.OnOffTypeToBool(strike);
        if (bVal.HasValue) rPrRes.Strikethrough = bVal.Value;

        VerticalTextAlignment vertAlignment = rPRtemplate.GetFirstChild<VerticalTextAlignment>();
        if (vertAlignment != null && vertAlignment.Val != null && vertAlignment.Val.HasValue)
        {
            // Only subscript and superscript set a flag; a baseline value leaves both as they
            // were.
            switch (vertAlignment.Val.Value)
            {
                case VerticalPositionValues.Subscript:
                    rPrRes.Subscript = true;
                    break;
                case VerticalPositionValues.Superscript:
                    rPrRes.Superscript = true;
                    break;
            }
        }
         
        Underline underline = rPRtemplate.GetFirstChild<Underline>();
        if (underline != null)
        {
            // The underline color is read whenever an underline element exists; with no color
            // attribute, ReadColor falls through to black.
            rPrRes.UnderlineColor = ReadColor(underline.Color, underline.ThemeColor,
                underline.ThemeShade, underline.ThemeTint, Colors.Black);
            if (underline.Val != null && underline.Val.HasValue)
                rPrRes.UnderlineType = GetUnderlineType(underline.Val.Value);
        }
        return rPrRes;
    }
    /// <summary>
    /// Maps Open XML underline kinds to the model's smaller set; for example, WavyDouble becomes
    /// DoubleWave.
    /// </summary>
    private UnderlineType GetUnderlineType(UnderlineValues underlineValues)
    {
        switch (underlineValues)
        {
            case UnderlineValues.None:
                return UnderlineType.None;
            case UnderlineValues.Dash:
                return UnderlineType.Dashed;
            case UnderlineValues.DotDash: 
                return UnderlineType.DotDash;
            case UnderlineValues.DotDotDash: 
                return UnderlineType.DotDotDash;
            case UnderlineValues.Dotted: 
                return UnderlineType.Dotted;
            case UnderlineValues.Double: 
                return UnderlineType.Double;
            case UnderlineValues.WavyDouble:
                return UnderlineType.DoubleWave;
            case UnderlineValues.Single:
                return UnderlineType.Single;
            case UnderlineValues.Wave:
                return UnderlineType.Wave;
            default:// UnderlineValues.Words / UnderlineValues.Thick / UnderlineValues.DashLong /UnderlineValues.DashDotHeavy /
                // UnderlineValues.DashDotDotHeavy /UnderlineValues.DottedHeavy /UnderlineValues.DashedHeavy /
                // UnderlineValues.DashLongHeavy /UnderlineValues.WavyHeavy
                return UnderlineType.Single;
        }
    }
}
