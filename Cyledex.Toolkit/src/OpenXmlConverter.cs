/*
 * Reads a WordprocessingML package into the toolkit's document model. Loading takes either a
 * stream, which is opened read-only and closed when import ends, or an already open package. Both
 * paths set the package, helper and converters before Import runs. Import fills settings, core and
 * extended properties, styles, fonts and the page background, then converts the body and finishes
 * with pending formats and tables. Style import keeps a map from style id to created style, which
 * the linking pass and GetStyle read, and colours go through ReadColor, which needs the theme from
 * the helper.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Loading.Word;
using Cyledex.Toolkit.Documents.Tables;
using DocumentLibrary = Cyledex.Toolkit.Documents.Document;
using OXPackaging = DocumentFormat.OpenXml.Packaging;
using OXWordprocessing = DocumentFormat.OpenXml.Wordprocessing;

internal sealed partial class OpenXmlConverter {
    private readonly DocumentLibrary document;
    private Cyledex.Toolkit.Documents.Loading.Word.WordprocessingDocumentHelper documentHelper;
    private DrawingElementConverter styleResolver;
    private VmlShapeConverter vmlShapeConverter;
    /// <summary>
    /// Set by ReadCompatibilityMode to 11 unless the settings name a mode; it stays 0 when the
    /// package has no settings part, since ImportSettings returns before reading it.
    /// </summary>
    private int compatibilityMode;
    private OXPackaging.WordprocessingDocument package;
    private OXPackaging.MainDocumentPart mainPart;

    private readonly Dictionary<string, Section> sections = new Dictionary<string, Section>();
    /// <summary>
    /// Keyed by the package's style id, not the display name; filled in ImportStyle and read by
    /// LinkStyles and GetStyle.
    /// </summary>
    private readonly Dictionary<string, Style> styles = new Dictionary<string, Style>();
    private readonly Dictionary<int, List> listsById = new Dictionary<int, List>();
    private readonly Dictionary<int, string> abstractNumGuids = new Dictionary<int, string>();
    private readonly Dictionary<string, string> linkedStyleNames = new Dictionary<string, string>();
    private readonly Dictionary<string, BookmarkStart> bookmarks = new Dictionary<string, BookmarkStart>();
    private readonly List<Table> tables = new List<Table>();
    private List<ParagraphFormat> pendingParagraphFormats;

    public OpenXmlConverter(DocumentLibrary document) { pendingParagraphFormats = new List<ParagraphFormat>(); this.document = document; }
    /// <summary>
    /// The package is opened read-only and disposed as soon as Import returns, so everything Import
    /// needs must be read inside this block.
    /// </summary>
    public void LoadFromStream(Stream stream) { using (OXPackaging.WordprocessingDocument wordDocument = OXPackaging.WordprocessingDocument.Open(stream, false)) { package = wordDocument; documentHelper = new WordprocessingDocumentHelper(package); mainPart = package.MainDocumentPart; styleResolver = new DrawingElementConverter(this); vmlShapeConverter = new VmlShapeConverter(this); Import(); } }
    /// <summary>
    /// The caller keeps ownership of the package: it is neither opened nor disposed here, so it
    /// must stay open while Import runs.
    /// </summary>
    public void LoadFromDocument(OXPackaging.WordprocessingDocument wordDocument) { package = wordDocument; documentHelper = new WordprocessingDocumentHelper(package); mainPart = package.MainDocumentPart; styleResolver = new DrawingElementConverter(this); vmlShapeConverter = new VmlShapeConverter(this); Import(); }
    /// <summary>
    /// Steps run in a fixed order: settings, properties, styles and fonts are read before the
    /// background and the body are converted, and ApplyPendingFormats and ProcessStoryTables run
    /// only after the body converter finishes. The background is written only when ReadColor yields
    /// something other than Color.Empty.
    /// </summary>
    private void Import() { ImportSettings(); ImportDocumentProperties(); ImportStyles(); ImportFonts(); OXWordprocessing.DocumentBackground backElement = mainPart.Document.DocumentBackground; if (backElement != null) { Color cColor = ReadColor(backElement.Color, backElement.ThemeColor, backElement.ThemeShade, backElement.ThemeTint, Colors.Transparent, Colors.Transparent); if (cColor != Color.Empty) document.Background = new SolidColorBrush(cColor); } StoryContentImporter sL = new StoryContentImporter(this, mainPart, document.Body.Elements); sL.Convert(null); ApplyPendingFormats(); ProcessStoryTables(); }

    private void ImportSettings() {
        DocumentSettings dSettings = document.Settings;
        // Without a settings part, or with an empty one, every setting keeps the value the
        // document already has, including the even/odd header flag.
        if (mainPart.DocumentSettingsPart == null) return;
        if (mainPart.DocumentSettingsPart.Settings == null) return;
        OXWordprocessing.Settings settings = mainPart.DocumentSettingsPart.Settings;
        ReadCompatibilityMode(settings);
        OXWordprocessing.DefaultTabStop tabNode = settings.GetFirstChild<OXWordprocessing.DefaultTabStop>();
        // The stored value is in twips, so 720 gives a half-inch default tab width at 1440 twips
        // per inch.
        if (tabNode != null && tabNode.Val != null) dSettings.DefaultTabWidth = Length.Parse(tabNode.Val.InnerText, LengthUnit.Twip);
        OXWordprocessing.EvenAndOddHeaders evenAndOdd = settings.GetFirstChild<OXWordprocessing.EvenAndOddHeaders>();
        if (evenAndOdd != null) {
            // A bare element with no val counts as on, the same as a true val; an explicit false
            // gives false, and a missing element also gives false.
            if (evenAndOdd.Val == null || (evenAndOdd.Val != null && evenAndOdd.Val.HasValue && evenAndOdd.Val.Value)) { dSettings.EvenAndOddPageHeadersFootersDiffer = true; } else { dSettings.EvenAndOddPageHeadersFootersDiffer = false; }
        } else dSettings.EvenAndOddPageHeadersFootersDiffer = false;
        OXWordprocessing.Compatibility compatibility = settings.GetFirstChild<OXWordprocessing.Compatibility>();
        if (compatibility != null && compatibility.DoNotUseIndentAsNumberingTabStop != null) {
            // Only turns the layout option on, for a bare element or a true val; a false val or a
            // missing element leaves the current value untouched.
            if (compatibility.DoNotUseIndentAsNumberingTabStop.Val == null || compatibility.DoNotUseIndentAsNumberingTabStop.Val.Value == true) { dSettings.LayoutOptions.DoNotUseHangingIndentationAsNumberingTabStop = true; }
        }
    }
    /// <summary>
    /// Falls back to 11 when there is no compat block, no compatibilityMode entry or no value; a
    /// value that is not an integer throws instead of defaulting. E.g. a value of 15 sets the field
    /// to 15.
    /// </summary>
    private void ReadCompatibilityMode(OXWordprocessing.Settings settings) { compatibilityMode = 11; OXWordprocessing.Compatibility compatibility = settings.GetFirstChild<OXWordprocessing.Compatibility>(); if (compatibility == null) return; OXWordprocessing.CompatibilitySetting tempCompSettings = compatibility.Elements<OXWordprocessing.CompatibilitySetting>().FirstOrDefault(co => co.Name != null && co.Name.Value == OXWordprocessing.CompatSettingNameValues.CompatibilityMode); if (tempCompSettings == null) return; if (tempCompSettings.Val == null || !tempCompSettings.Val.HasValue) return; int tempVal; if (!int.TryParse(tempCompSettings.Val.Value, out tempVal)) throw new Exception(String.Format(ResourceStrings2.DecodeString(1197453262), tempCompSettings.Val.Value)); compatibilityMode = tempVal; }

    private void ImportDocumentProperties() {
        // Without a core properties part the method returns here, so the extended properties are
        // not read either. Each core property is looked up by element name in the raw part XML; an
        // absent element leaves the document's property unchanged. Dates are parsed with the
        // invariant culture, and a date that fails to parse is skipped silently.
        if (package?.CoreFilePropertiesPart == null) return;
        { using (Stream partStream = package.CoreFilePropertiesPart.GetStream()) { XElement propertiesXml = XElement.Load(new StreamReader(partStream)); XElement tempXElem = propertiesXml.Element(XName.Get(ResourceStrings2.DecodeString(1197453107))); if (tempXElem != null && tempXElem.Value != null) document.Properties.BuiltIn.Author = tempXElem.Value; tempXElem = propertiesXml.Element(XName.Get(ResourceStrings2.DecodeString(1197453155))); if (tempXElem != null && tempXElem.Value != null) document.Properties.BuiltIn.Category = tempXElem.Value; tempXElem = propertiesXml.Element(XName.Get(ResourceStrings2.DecodeString(1197452427))); if (tempXElem != null && tempXElem.Value != null) document.Properties.BuiltIn.Comments = tempXElem.Value; tempXElem = propertiesXml.Element(XName.Get(ResourceStrings2.DecodeString(1197452543))); DateTime tempDateTime; if (tempXElem != null && tempXElem.Value != null && DateTime.TryParse(tempXElem.Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out tempDateTime)) document.Properties.BuiltIn.DateCreated = tempDateTime; tempXElem = propertiesXml.Element(XName.Get(ResourceStrings2.DecodeString(1197452500))); if (tempXElem != null && tempXElem.Value != null && DateTime.TryParse(tempXElem.Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out tempDateTime)) document.Properties.BuiltIn.DateLastModified = tempDateTime; tempXElem = propertiesXml.Element(XName.Get(ResourceStrings2.DecodeString(1197452290))); if (tempXElem != null && tempXElem.Value != null) document.Properties.BuiltIn.Keywords = tempXElem.Value; tempXElem = propertiesXml.Element(XName.Get(ResourceStrings2.DecodeString(1197452714))); if (tempXElem != null && tempXElem.Value != null) document.Properties.BuiltIn.Subject = tempXElem.Value; tempXElem = propertiesXml.Element(XName.Get(ResourceStrings2.DecodeString(1197452698))); if (tempXElem != null && tempXElem.Value != null) document.Properties.BuiltIn.Title = tempXElem.Value; } }
        DocumentFormat.OpenXml.ExtendedProperties.Properties extProps = package?.ExtendedFilePropertiesPart?.Properties;
        // Each extended property is copied only when its text is present, so missing entries keep
        // existing values.
        if (extProps != null) { if (extProps.Application?.Text != null) document.Properties.BuiltIn.ApplicationName = extProps.Application?.Text; if (extProps.ApplicationVersion?.Text != null) document.Properties.BuiltIn.ApplicationVersion = extProps.ApplicationVersion?.Text; if (extProps.Company?.Text != null) document.Properties.BuiltIn.Company = extProps.Company?.Text; if (extProps.Manager?.Text != null) document.Properties.BuiltIn.Manager = extProps.Manager?.Text; }
    }

    private void ImportStyles() {
        OXPackaging.StyleDefinitionsPart styleDefinitionsPart = mainPart.StyleDefinitionsPart;
        if (styleDefinitionsPart == null) return;
        // Document defaults replace the default character and paragraph formats only when the
        // matching base-style element exists.
        if (styleDefinitionsPart.Styles.DocDefaults != null) {
            if (styleDefinitionsPart.Styles.DocDefaults.RunPropertiesDefault != null && styleDefinitionsPart.Styles.DocDefaults.RunPropertiesDefault.RunPropertiesBaseStyle != null) document.DefaultCharacterFormat = CreateCharacterFormat(styleDefinitionsPart.Styles.DocDefaults.RunPropertiesDefault.RunPropertiesBaseStyle);
            if (styleDefinitionsPart.Styles.DocDefaults.ParagraphPropertiesDefault != null && styleDefinitionsPart.Styles.DocDefaults.ParagraphPropertiesDefault.ParagraphPropertiesBaseStyle != null) document.DefaultParagraphFormat = ReadParagraphFormat(styleDefinitionsPart.Styles.DocDefaults.ParagraphPropertiesDefault.ParagraphPropertiesBaseStyle);
        }
        // Indexing by StyleId needs every style element to carry one; ToDictionary throws when two
        // styles share an id.
        Dictionary<string, OXWordprocessing.Style> oxmlStyles = styleDefinitionsPart.Styles.Elements<OXWordprocessing.Style>().ToDictionary(obj => obj.StyleId.Value, obj => obj);
        // Every style starts here and is removed once imported; the set stops recursion from
        // revisiting a style and shows which styles were not reached from a root.
        HashSet<OXWordprocessing.Style> nodesNotProcessed = new HashSet<OXWordprocessing.Style>(oxmlStyles.Values);
        Dictionary<string, string> linkedStyleNames = new Dictionary<string, string>();
        // Roots are styles with no basedOn value; ImportStyle recurses from each root into the
        // styles based on it, so a base always exists before its children and is passed down as
        // their BaseStyle.
        foreach (OXWordprocessing.Style oxStyle in oxmlStyles.Values.Where(obj => !(obj.BasedOn != null && obj.BasedOn.Val != null && obj.BasedOn.Val.HasValue))) {
            ImportStyle(oxStyle, null, oxmlStyles, nodesNotProcessed, linkedStyleNames);
        }
        // Styles still here have a base that was never imported: an id with no matching style, an
        // unsupported style type, or a cycle. They are imported with no base. For a cycle where X
        // is based on Y and Y on X, X is imported here without base, recursion then imports Y
        // based on X, and X is not revisited.
        foreach (OXWordprocessing.Style oxStyle in nodesNotProcessed.ToArray()) { if (nodesNotProcessed.Contains(oxStyle)) ImportStyle(oxStyle, null, oxmlStyles, nodesNotProcessed, linkedStyleNames); }
        // Links are resolved only after all styles exist, because a link may name a style created
        // later in the walk.
        LinkStyles(linkedStyleNames);
    }

    private void ImportStyle(OXWordprocessing.Style oxStyle, Style docStyle, Dictionary<string, OXWordprocessing.Style> allStyleElements, HashSet<OXWordprocessing.Style> nodesNotProcessed, Dictionary<string, string> linkedStyleNames) {
        // A leftover style listed before its leftover base is imported by the loop, then reached
        // again by recursion from that base; it is imported only the first time.
        if (!nodesNotProcessed.Contains(oxStyle)) return;
        OXWordprocessing.Style oxmlStyle = oxStyle;
        // A style without a name gets a generated one made of a fixed prefix and a fresh GUID, so
        // unnamed styles never share a name.
        string name = !(oxmlStyle.StyleName != null && oxmlStyle.StyleName.Val != null && oxmlStyle.StyleName.Val.HasValue) ? ResourceStrings2.DecodeString(1197452788) + Guid.NewGuid().ToString(ResourceStrings2.DecodeString(1197406162)) : oxmlStyle.StyleName.Val.Value;
        Style curStyle;
        // Character, paragraph and table styles register in document.Styles and in the id map
        // before their formats are read; table styles also take table, cell and conditional
        // formats. Any other type returns without being marked processed, so its children are not
        // reached from it and end up in the leftover pass.
        if (oxmlStyle.Type.Value == OXWordprocessing.StyleValues.Character) {
            CharacterStyle charStyle = new CharacterStyle(name);
            document.Styles.Add(charStyle);
            styles.Add(oxStyle.StyleId.Value, charStyle);
            if (oxmlStyle.StyleRunProperties != null) { charStyle.CharacterFormat = CreateCharacterFormat(oxmlStyle.StyleRunProperties); }
            // A style carrying a default attribute becomes the document default for its kind
            // whatever the attribute's value; with several, the last one imported wins.
            if (oxmlStyle.Default != null) { document.DefaultCharacterStyle = charStyle; }
            curStyle = charStyle;
        } else if (oxmlStyle.Type.Value == OXWordprocessing.StyleValues.Paragraph) {
            ParagraphStyle pStyle = new ParagraphStyle(name);
            document.Styles.Add(pStyle);
            styles.Add(oxStyle.StyleId.Value, pStyle);
            if (oxmlStyle.StyleRunProperties != null) { pStyle.CharacterFormat = CreateCharacterFormat(oxmlStyle.StyleRunProperties); }
            if (oxmlStyle.StyleParagraphProperties != null) { pStyle.ParagraphFormat = ReadParagraphFormat(oxmlStyle.StyleParagraphProperties); }
            if (oxmlStyle.Default != null) { document.DefaultParagraphStyle = pStyle; }
            curStyle = pStyle;
        } else if (oxmlStyle.Type.Value == OXWordprocessing.StyleValues.Table) {
            TableStyle tStyle = new TableStyle(name);
            document.Styles.Add(tStyle);
            styles.Add(oxStyle.StyleId.Value, tStyle);
            if (oxmlStyle.StyleRunProperties != null) { tStyle.CharacterFormat = CreateCharacterFormat(oxmlStyle.StyleRunProperties); }
            if (oxmlStyle.StyleParagraphProperties != null) { tStyle.ParagraphFormat = ReadParagraphFormat(oxmlStyle.StyleParagraphProperties); }
            if (oxmlStyle.StyleTableProperties != null) { tStyle.TableFormat = ReadTableFormat(oxmlStyle.StyleTableProperties); }
            if (oxmlStyle.StyleTableCellProperties != null) { tStyle.TableCellFormat = ConvertCellFormat(oxmlStyle.StyleTableCellProperties); }
            foreach (OXWordprocessing.TableStyleProperties tStyleCond in oxmlStyle.Elements<OXWordprocessing.TableStyleProperties>()) { ImportTableConditionalFormatting(tStyle, tStyleCond); }
            if (oxmlStyle.Default != null) { document.DefaultTableStyle = tStyle; }
            curStyle = tStyle;
        } else return;
        // docStyle is null for roots and leftover styles, so those keep no base.
        if (docStyle != null) curStyle.BaseStyle = docStyle;
        // Only the id pair is recorded here, since the linked style may not exist yet.
        if (oxmlStyle.LinkedStyle != null && oxmlStyle.LinkedStyle.Val != null && oxmlStyle.LinkedStyle.Val.HasValue) linkedStyleNames[oxmlStyle.StyleId.Value] = oxmlStyle.LinkedStyle.Val.Value;
        // Removal must come before the recursion below; without it a basedOn cycle would recurse
        // back into this style without end.
        nodesNotProcessed.Remove(oxmlStyle);
        // Children are found by comparing their basedOn to this style's id, not its name.
        foreach (OXWordprocessing.Style oxStyleTemp in allStyleElements.Values.Where(p => p.BasedOn != null && p.BasedOn.Val != null && p.BasedOn.Val.HasValue && p.BasedOn.Val.Value.Equals(oxmlStyle.StyleId.Value))) { ImportStyle(oxStyleTemp, curStyle, allStyleElements, nodesNotProcessed, linkedStyleNames); }
    }

    /// <summary>
    /// Sets a link only for a character style naming a paragraph style or a paragraph style naming
    /// a character style. A pair where either id has no imported style, or whose types do not fit
    /// this way, is skipped, and table style links are ignored.
    /// </summary>
    private void LinkStyles(Dictionary<string, string> linkedStyles) {
        Style tempStyle;
        foreach (KeyValuePair<string, string> tempPair in linkedStyles) {
            if (styles.TryGetValue(tempPair.Key, out tempStyle)) {
                Style linkStyle;
                if (styles.TryGetValue(tempPair.Value, out linkStyle)) {
                    if (tempStyle is CharacterStyle chStyle) {
                        if (!(tempStyle is CharacterStyle)) continue;
                        if (!(linkStyle is ParagraphStyle paStyle)) continue;
                        chStyle.LinkedParagraphStyle = paStyle;
                    }
                    else if (tempStyle is ParagraphStyle paStyle) {
                        if (tempStyle is ParagraphStyle) {
                            if (linkStyle is CharacterStyle linkChStyle) {
                                paStyle.LinkedCharacterStyle = linkChStyle;
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// A block with no type is ignored. Its other parts are read into one conditional format, then
    /// placed in the slot named by the type; a later block of the same type replaces an earlier
    /// one, and a type with no slot, such as the whole-table one, is read and then dropped.
    /// </summary>
    private void ImportTableConditionalFormatting(TableStyle tableStyle, OXWordprocessing.TableStyleProperties styleProperties) {
        if (styleProperties.Type == null || !styleProperties.Type.HasValue) return;
        TableStyleConditionalFormatting tempCF = new TableStyleConditionalFormatting();
        if (styleProperties.RunPropertiesBaseStyle != null) tempCF.CharacterFormat = CreateCharacterFormat(styleProperties.RunPropertiesBaseStyle);
        if (styleProperties.StyleParagraphProperties != null) tempCF.ParagraphFormat = ReadParagraphFormat(styleProperties.StyleParagraphProperties);
        if (styleProperties.TableStyleConditionalFormattingTableProperties != null) tempCF.TableFormat = ReadTableFormat(styleProperties.TableStyleConditionalFormattingTableProperties);
        if (styleProperties.TableStyleConditionalFormattingTableCellProperties != null) tempCF.TableCellFormat = ConvertCellFormat(styleProperties.TableStyleConditionalFormattingTableCellProperties);
        TableStyleConditionalFormattingSet cfSet = tableStyle.ConditionalFormattings;
        OXWordprocessing.TableStyleOverrideValues overrideType = styleProperties.Type.Value;
        // Band1 maps to the odd and Band2 to the even bands, counting the first band as odd.
        if (overrideType == OXWordprocessing.TableStyleOverrideValues.FirstRow)
            cfSet.FirstRow = tempCF;
        else if (overrideType == OXWordprocessing.TableStyleOverrideValues.LastRow)
            cfSet.LastRow = tempCF;
        else if (overrideType == OXWordprocessing.TableStyleOverrideValues.FirstColumn)
            cfSet.FirstColumn = tempCF;
        else if (overrideType == OXWordprocessing.TableStyleOverrideValues.LastColumn)
            cfSet.LastColumn = tempCF;
        else if (overrideType == OXWordprocessing.TableStyleOverrideValues.Band1Horizontal)
            cfSet.OddBandedRows = tempCF;
        else if (overrideType == OXWordprocessing.TableStyleOverrideValues.Band2Horizontal)
            cfSet.EvenBandedRows = tempCF;
        else if (overrideType == OXWordprocessing.TableStyleOverrideValues.Band1Vertical)
            cfSet.OddBandedColumns = tempCF;
        else if (overrideType == OXWordprocessing.TableStyleOverrideValues.Band2Vertical)
            cfSet.EvenBandedColumns = tempCF;
        else if (overrideType == OXWordprocessing.TableStyleOverrideValues.NorthWestCell)
            cfSet.TopLeftCell = tempCF;
        else if (overrideType == OXWordprocessing.TableStyleOverrideValues.NorthEastCell)
            cfSet.TopRightCell = tempCF;
        else if (overrideType == OXWordprocessing.TableStyleOverrideValues.SouthWestCell)
            cfSet.BottomLeftCell = tempCF;
        else if (overrideType == OXWordprocessing.TableStyleOverrideValues.SouthEastCell)
            cfSet.BottomRightCell = tempCF;
    }

    /// <summary>
    /// Returns null both when the id is unknown and when the style under it is of another kind,
    /// e.g. asking for a ParagraphStyle with a character style's id.
    /// </summary>
    private S GetStyle<S>(string styleId) where S : Style { Style tempStyle; if (!styles.TryGetValue(styleId, out tempStyle)) return null; if (!(tempStyle is S)) return null; return (S)tempStyle; }

    /// <summary>
    /// Tries sources in order: theme colour with its shade and tint, then the explicit value. The
    /// explicit value yields autoColor when it equals the decoded marker string, else a known
    /// colour name, else a hex parse. defaultColor comes back when nothing resolves, including a
    /// theme colour the theme cannot supply and no usable explicit value.
    /// </summary>
    private Color ReadColor(DocumentFormat.OpenXml.StringValue color, DocumentFormat.OpenXml.EnumValue<OXWordprocessing.ThemeColorValues> themeColor, DocumentFormat.OpenXml.StringValue themeShade, DocumentFormat.OpenXml.StringValue themeTint, Color autoColor, Color defaultColor) {
        Color? tempColor;
        if (themeColor != null && themeColor.HasValue) {
            tempColor = documentHelper.Theme.GetThemeColor(themeColor.Value, themeShade, themeTint);
            // A theme colour that resolves wins over any explicit colour on the same element.
            if (tempColor != null) return (Color)tempColor;
        }
        if (color != null && color.HasValue) {
            if (color.Value.Equals(ResourceStrings2.DecodeString(1197454056))) return autoColor;
            if (Cyledex.Toolkit.Documents.Color.TryGetFromName(color.Value, out Cyledex.Toolkit.Documents.Color resColor)) return resColor;
            tempColor = Color.FromHex(color.Value); if (tempColor != null) return (Color)tempColor;
        }
        return defaultColor;
    }
}
