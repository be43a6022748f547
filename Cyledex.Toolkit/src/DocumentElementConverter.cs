/*
 * Converts an in-memory toolkit document into a Word (DOCX) package written to a stream, using the
 * Open XML SDK. Export creates the package and an empty document and body, then writes the
 * settings part, the style definitions, the page background together with the body content, and
 * the numbering part, in that order. The fields form state shared across these steps: mainPart is
 * set inside Export and used by every writer, and styleIds must be filled by AssignStyleIds before
 * any style id is looked up. BuildRunProperties and BuildParagraphProperties turn character and
 * paragraph formats into Open XML property elements, emitting only values that are explicitly set.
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
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Shapes;
using Cyledex.Toolkit.Documents.Tables;
using Body = DocumentFormat.OpenXml.Wordprocessing.Body;
using Document = DocumentFormat.OpenXml.Wordprocessing.Document;
using DocumentType = DocumentFormat.OpenXml.WordprocessingDocumentType;
using Run = DocumentFormat.OpenXml.Wordprocessing.Run;
using Style = DocumentFormat.OpenXml.Wordprocessing.Style;
using Table = DocumentFormat.OpenXml.Wordprocessing.Table;
using TableRow = DocumentFormat.OpenXml.Wordprocessing.TableRow;
using TableStyle = Cyledex.Toolkit.Documents.Tables.TableStyle;
using Text = DocumentFormat.OpenXml.Wordprocessing.Text;

internal sealed partial class DocumentElementConverter {
    #region Initialization
    /// <summary>
    /// Holds one NumberingInstance per List; its companion below holds one AbstractNum per List.
    /// </summary>
    private Dictionary<List, NumberingInstance> numberingInstances = new Dictionary<List, NumberingInstance>();
    private Dictionary<List, AbstractNum> abstractNums = new Dictionary<List, AbstractNum>();
    /// <summary>
    /// Holds a string id per ImageData; nextImageId below starts at 1.
    /// </summary>
    private Dictionary<ImageData, string> imageIds = new Dictionary<ImageData, string>();

    private uint nextImageId = 1;
    /// <summary>
    /// Left at its default of zero.
    /// </summary>
    private uint nextBookmarkId;
    private int sectionCount;

    /// <summary>
    /// Source document and context are fixed by the constructor; the Open XML fields below are
    /// assigned only during Export.
    /// </summary>
    private Cyledex.Toolkit.Documents.Document document;
    private ExportContext exportContext;
    private WordprocessingDocument wordDocument;
    /// <summary>
    /// Set at the start of Export; every Write method reads it, so they can run only inside Export.
    /// </summary>
    private MainDocumentPart mainPart;
    private StyleDefinitionsPart stylesPart;
    /// <summary>
    /// Null until AssignStyleIds runs; GetStyleId depends on it being filled first.
    /// </summary>
    private Dictionary<Cyledex.Toolkit.Documents.Style, string> styleIds;
    private Dictionary<string, string> nameMap = new Dictionary<string, string>();

    /// <summary>
    /// Constructs an instance of <see cref="DocumentElementConverter"/> class.
    /// Initializes the private fields with references to a <see cref="Cyledex.Toolkit.Documents.Document"/> document
    /// and an <see cref="ExportContext"/> object.
    /// </summary>
    /// <param name="doc">The <see cref="Cyledex.Toolkit.Documents.Document"/> document to export to the DOCX file.</param>
    /// <param name="cfg">The <see cref="ExportContext"/> object to be used in the export to DOCX.</param>
    public DocumentElementConverter(Cyledex.Toolkit.Documents.Document doc, ExportContext cfg) {
        // The context is prepared here, once per converter, before any export runs.
        document = doc;
        exportContext = cfg;
        exportContext.PrepareCompatibilityMode();
    }

    /// <summary>
    /// Writes the whole package to the stream. Disposing the WordprocessingDocument at the end of
    /// the using block saves the package, so all parts must be complete before the block exits.
    /// WriteStyles runs before WriteBackground, so styleIds is already filled when the body content
    /// is built. The wordDocument field still refers to the disposed package afterward.
    /// </summary>
    public void Export(Stream stream) {
        using (wordDocument = WordprocessingDocument.Create(stream, DocumentType.Document)) {
            // Add the main document part to the DOCX file.
            mainPart = wordDocument.AddMainDocumentPart();
            // Set the main document part contents.
            mainPart.Document = new Document();
            // The body has to exist before WriteBackground runs, because the background is
            // inserted in front of it and the body content is written into it.
            mainPart.Document.Body = new Body();

            WriteSettings();
            WriteStyles();
            WriteBackground();
            WriteNumberingPart();
        }
    }
    #endregion
    #region Document content

    /// <summary>
    /// Does two jobs: it writes the optional page background, then builds the body through
    /// AnchorBuilder. No background element is written when the Background property is unset or its
    /// color is transparent or empty.
    /// </summary>
    void WriteBackground() {
        if (document.TryGetValue3(Cyledex.Toolkit.Documents.Document.BackgroundProperty, out Brush background)) {
            var colorObj = GetBrushColor(background);
            if (!colorObj.IsTransparent() && !colorObj.IsEmpty) {
                // The color is written without its alpha channel, so a partly transparent brush is
                // exported as the equivalent opaque color.
                var documentBackground = new DocumentBackground {
                    Color = colorObj.ToHexNoAlpha()
                };

                // The background is inserted before the body, as a child of the document element.
                mainPart.Document.InsertBefore(documentBackground, mainPart.Document.Body);
            }
        }

        // Create DOCX representation of the document body.
        var docxBody = new AnchorBuilder(this, document.Body, mainPart, mainPart.Document.Body);
        // Body content is written here rather than in Export, so a change to the call order in
        // Export also moves the point at which the body is written.
        docxBody.WriteContent();
    }
    #endregion
    #region Document settings

    /// <summary>
    /// Populates the document settings part of the output package with the settings of the source document.
    /// </summary>
    void WriteSettings() {
        // Creates the settings part and fills it from document.Settings; it runs first in Export.
        DocumentSettingsPart settingsPart = mainPart.AddNewPart<DocumentSettingsPart>();

        DocumentSettings srcSettings = document.Settings;

        settingsPart.Settings = new Settings();
        // Word shows the page background written by WriteBackground only when this setting is
        // present, so it is added unconditionally.
        settingsPart.Settings.DisplayBackgroundShape = new DisplayBackgroundShape();
        // The default tab width is converted to twips and cast to short, so it must fit in the
        // short range (at most 32767 twips).
        settingsPart.Settings.Append(new DefaultTabStop() { Val = (short)srcSettings.DefaultTabWidth.ToTwips() });

        // The element is written only when the key is set and true; when the key is unset or
        // false, nothing is appended and the default applies.
        if ((srcSettings.TryGetValue3(DocumentSettings.EvenAndOddHeadersFootersKey, out bool odd) && odd)) {
            settingsPart.Settings.Append(new EvenAndOddHeaders() { Val = true });
        }
        
        // The Compatibility element is appended first and filled afterward; it is the same object,
        // so the later additions still end up in the part.
        Compatibility compatibility = new Compatibility();
        settingsPart.Settings.Append(compatibility);
        compatibility.Append(new CompatibilitySetting {
            Name = CompatSettingNameValues.CompatibilityMode,
            Uri = "http://schemas.microsoft.com/office/word",
            Val = "12"
        });

        // This compatibility flag is added only when the layout option asks for it.
        if (srcSettings.LayoutOptions.DoNotUseHangingIndentationAsNumberingTabStop) {
            compatibility.DoNotUseIndentAsNumberingTabStop = new DoNotUseIndentAsNumberingTabStop();
        }
    }
    #endregion
    #region Styles

    /// <summary>
    /// Populates the style definitions part of the output package with the document defaults and the styles of the source document.
    /// </summary>
    void WriteStyles() {
        // Fills the style definitions part: document defaults first, then ids, then one Style
        // element per source style.
        stylesPart = mainPart.AddNewPart<StyleDefinitionsPart>();
        var styles = stylesPart.Styles = new Styles();

        // The builders return null when the default formats have no set values; in that case the
        // default wrappers are created without content.
        styles.DocDefaults = new DocDefaults() {
            RunPropertiesDefault = new RunPropertiesDefault() { RunPropertiesBaseStyle = BuildRunProperties<RunPropertiesBaseStyle>(document.DefaultCharacterFormat) },
            ParagraphPropertiesDefault = new ParagraphPropertiesDefault() { ParagraphPropertiesBaseStyle = BuildParagraphProperties<ParagraphPropertiesBaseStyle>(document.DefaultParagraphFormat) }
        };

        // Ids are assigned for every style before any style is written, because BasedOn and
        // LinkedStyle may point to a style that comes later in document.Styles.
        AssignStyleIds();

        foreach (Cyledex.Toolkit.Documents.Style docStyle in document.Styles) {
            WriteStyle(docStyle, styles);
        }
    }

    /// <summary>
    /// Derives an id from the style name by removing spaces and cutting it to 255 characters. If
    /// that id is already taken, a 32-character hexadecimal GUID is used instead. For example,
    /// "Heading 1" becomes "Heading1", and a later style named "Heading1" gets a GUID. Each check
    /// scans every id assigned so far. The same Style object appearing twice makes Add throw.
    /// </summary>
    void AssignStyleIds() {
        styleIds = new Dictionary<Cyledex.Toolkit.Documents.Style, string>();
        foreach (Cyledex.Toolkit.Documents.Style style in document.Styles) {
            string id = style.Name.Replace(" ", string.Empty);

            if (id.Length > 255)
                id = id.Substring(0, 255);

            if (styleIds.Values.Any(x => x == id))
                id = Guid.NewGuid().ToString("N");

            styleIds.Add(style, id);
        }
    }

    /// <summary>
    /// Builds one Style element. It is appended to the styles collection first and filled in place
    /// afterward. The element type and its property sets depend on whether the source is a
    /// character, paragraph or table style, and any other type throws. Every style is then marked
    /// as a primary style and given a UI priority.
    /// </summary>
    void WriteStyle(Cyledex.Toolkit.Documents.Style docStyle, Styles styles) {
        var style = new Style();
        styles.AppendChild(style);
        // GetStyleId throws if the style or its base style was not in document.Styles when ids
        // were assigned.
        style.StyleId = GetStyleId(docStyle);

        style.StyleName = new StyleName() { Val = docStyle.Name };

        if (docStyle.BaseStyle != null)
            style.BasedOn = new BasedOn() { Val = GetStyleId(docStyle.BaseStyle) };

        if (docStyle is CharacterStyle characterStyle) {
            style.Type = StyleValues.Character;
            // Run properties are written only when BaseFormat is set on the style, so a style
            // without it inherits all run formatting.
            if (characterStyle.IsValueSet(Cyledex.Toolkit.Documents.Style.BaseFormat))
                style.StyleRunProperties = BuildRunProperties<StyleRunProperties>(characterStyle.CharacterFormat);

            if (docStyle == document.DefaultCharacterStyle)
                style.Default = true;

            // A link is written only when the linked style is set and not null; its id must also
            // exist, or GetStyleId throws.
            if (docStyle.TryGetValue3(CharacterStyle.ParagraphStyleKey, out ParagraphStyle linkedParagraphStyle) && linkedParagraphStyle != null) {
                style.LinkedStyle = new LinkedStyle() { Val = GetStyleId(linkedParagraphStyle) };
            }
        }
        else if (docStyle is ParagraphStyle paragraphStyle) {
            style.Type = StyleValues.Paragraph;
            if (docStyle.IsValueSet(ParagraphStyle.CharacterFormatProperty))
                style.StyleRunProperties = BuildRunProperties<StyleRunProperties>(paragraphStyle.CharacterFormat);

            if (docStyle.IsValueSet(ParagraphStyle.ParagraphFormatProperty))
                style.StyleParagraphProperties = BuildParagraphProperties<StyleParagraphProperties>(paragraphStyle.ParagraphFormat);

            if (docStyle == document.DefaultParagraphStyle)
                style.Default = true;

            if (docStyle.TryGetValue3(ParagraphStyle.LinkedCharacterStyleProperty, out CharacterStyle linkedCharacterStyle) && linkedCharacterStyle != null) {
                style.LinkedStyle = new LinkedStyle() { Val = GetStyleId(linkedCharacterStyle) };
            }
        }
        else if (docStyle is TableStyle tableStyle) {
            style.Type = StyleValues.Table;
            if (docStyle.IsValueSet(TableStyle.CharacterFormatProperty))
                style.StyleRunProperties = BuildRunProperties<StyleRunProperties>(tableStyle.CharacterFormat);

            if (docStyle.IsValueSet(TableStyle.ParagraphFormatProperty))
                style.StyleParagraphProperties = BuildParagraphProperties<StyleParagraphProperties>(tableStyle.ParagraphFormat);

            if (docStyle.IsValueSet(TableStyle.TableFormatProperty))
                style.StyleTableProperties = CreateStyleTableProperties(tableStyle.TableFormat);

            if (docStyle.IsValueSet(TableStyle.TableCellFormatProperty))
                style.StyleTableCellProperties = BuildStyleTableCellProperties(tableStyle.TableCellFormat);

            // Each of the twelve conditional regions maps to one Open XML override: the header and
            // footer rows map to first and last row, the group rows and columns map to the first
            // and second horizontal or vertical bands, and the four corner cells map to their
            // compass positions. Regions that are unset or null are skipped.
            if (docStyle.TryGetValue3(TableStyle.ConditionalFormattingProperty, out TableStyleConditionalFormattingSet conditionalFormatting) && conditionalFormatting != null) {
                if (conditionalFormatting.TryGetValue3(TableStyleConditionalFormattingSet.TopHeaderRowProperty, out TableStyleConditionalFormatting headerRowConditionalFormatting) && headerRowConditionalFormatting != null)
                    WriteConditionalFormatting(headerRowConditionalFormatting, style, TableStyleOverrideValues.FirstRow);

                if (conditionalFormatting.TryGetValue3(TableStyleConditionalFormattingSet.FooterRowProperty, out TableStyleConditionalFormatting footerRowConditionalFormatting) && footerRowConditionalFormatting != null)
                    WriteConditionalFormatting(footerRowConditionalFormatting, style, TableStyleOverrideValues.LastRow);

                if (conditionalFormatting.TryGetValue3(TableStyleConditionalFormattingSet.FirstColumnProperty, out TableStyleConditionalFormatting firstColumnConditionalFormatting) && firstColumnConditionalFormatting != null)
                    WriteConditionalFormatting(firstColumnConditionalFormatting, style, TableStyleOverrideValues.FirstColumn);

                if (conditionalFormatting.TryGetValue3(TableStyleConditionalFormattingSet.LastColumnProperty, out TableStyleConditionalFormatting lastColumnConditionalFormatting) && lastColumnConditionalFormatting != null)
                    WriteConditionalFormatting(lastColumnConditionalFormatting, style, TableStyleOverrideValues.LastColumn);

                if (conditionalFormatting.TryGetValue3(TableStyleConditionalFormattingSet.GroupRowProperty, out TableStyleConditionalFormatting groupRowConditionalFormatting) && groupRowConditionalFormatting != null)
                    WriteConditionalFormatting(groupRowConditionalFormatting, style, TableStyleOverrideValues.Band1Horizontal);

                if (conditionalFormatting.TryGetValue3(TableStyleConditionalFormattingSet.AlternatingGroupRowProperty, out TableStyleConditionalFormatting alternatingGroupRowConditionalFormatting) && alternatingGroupRowConditionalFormatting != null)
                    WriteConditionalFormatting(alternatingGroupRowConditionalFormatting, style, TableStyleOverrideValues.Band2Horizontal);

                if (conditionalFormatting.TryGetValue3(TableStyleConditionalFormattingSet.GroupColumnProperty, out TableStyleConditionalFormatting groupColumnConditionalFormatting) && groupColumnConditionalFormatting != null)
                    WriteConditionalFormatting(groupColumnConditionalFormatting, style, TableStyleOverrideValues.Band1Vertical);

                if (conditionalFormatting.TryGetValue3(TableStyleConditionalFormattingSet.AlternatingGroupColumnProperty, out TableStyleConditionalFormatting alternatingGroupColumnConditionalFormatting) && alternatingGroupColumnConditionalFormatting != null)
                    WriteConditionalFormatting(alternatingGroupColumnConditionalFormatting, style, TableStyleOverrideValues.Band2Vertical);

                if (conditionalFormatting.TryGetValue3(TableStyleConditionalFormattingSet.NWCellProperty, out TableStyleConditionalFormatting nWCellConditionalFormatting) && nWCellConditionalFormatting != null)
                    WriteConditionalFormatting(nWCellConditionalFormatting, style, TableStyleOverrideValues.NorthWestCell);

                if (conditionalFormatting.TryGetValue3(TableStyleConditionalFormattingSet.NECellProperty, out TableStyleConditionalFormatting nECellConditionalFormatting) && nECellConditionalFormatting != null)
                    WriteConditionalFormatting(nECellConditionalFormatting, style, TableStyleOverrideValues.NorthEastCell);

                if (conditionalFormatting.TryGetValue3(TableStyleConditionalFormattingSet.SWCellProperty, out TableStyleConditionalFormatting sWCellConditionalFormatting) && sWCellConditionalFormatting != null)
                    WriteConditionalFormatting(sWCellConditionalFormatting, style, TableStyleOverrideValues.SouthWestCell);

                if (conditionalFormatting.TryGetValue3(TableStyleConditionalFormattingSet.SECellProperty, out TableStyleConditionalFormatting sECellConditionalFormatting) && sECellConditionalFormatting != null)
                    WriteConditionalFormatting(sECellConditionalFormatting, style, TableStyleOverrideValues.SouthEastCell);
            }

            if (docStyle == document.DefaultTableStyle)
                style.Default = true;
        }
        else {
            // Only character, paragraph and table styles can be exported; any other Style subclass
            // stops the export here.
            throw new Exception(string.Format("Style type {0} is not supported.", docStyle.GetType()));
        }

        style.Append(new PrimaryStyle());

        // Default is null unless one of the branches above set it, so the null-conditional check
        // treats unset as false. Default styles get priority 0, names beginning with "Heading" get
        // 9, and all others get 39.
        if (style.Default?.HasValue == true && style.Default.Value)
            style.Append(new UIPriority() { Val = 0 });
        else if (docStyle.Name.StartsWith("Heading"))
            style.Append(new UIPriority() { Val = 9 });
        else
            style.Append(new UIPriority() { Val = 39 });
    }

    /// <summary>
    /// Returns the id assigned in AssignStyleIds and throws when the style was not part of
    /// document.Styles at that time.
    /// </summary>
    string GetStyleId(Cyledex.Toolkit.Documents.Style style) {
        if (!styleIds.TryGetValue(style, out var styleId))
            throw new Exception($"Style with name {style.Name} is not in the document.");

        return styleId;
    }

    /// <summary>
    /// Builds one table-style override for a single region and appends it to the style only if it
    /// has content.
    /// </summary>
    void WriteConditionalFormatting(TableStyleConditionalFormatting docConditionalFormatting, Style style, TableStyleOverrideValues formatValue) {
        TableStyleProperties tableStyleProperties = new TableStyleProperties();

        if (docConditionalFormatting.TryGetValue3(TableStyleConditionalFormatting.CharacterFormatProperty, out CharacterFormat characterFormat) && characterFormat != null)
            tableStyleProperties.RunPropertiesBaseStyle = BuildRunProperties<RunPropertiesBaseStyle>(characterFormat);

        if (docConditionalFormatting.TryGetValue3(TableStyleConditionalFormatting.ParagraphFormatProperty, out ParagraphFormat paragraphFormat) && paragraphFormat != null)
            tableStyleProperties.StyleParagraphProperties = BuildParagraphProperties<StyleParagraphProperties>(paragraphFormat);

        if (docConditionalFormatting.TryGetValue3(TableStyleConditionalFormatting.TableFormatProperty, out TableFormat tableFormat) && tableFormat != null)
            tableStyleProperties.TableStyleConditionalFormattingTableProperties = CreateConditionalTableProperties(tableFormat);

        if (docConditionalFormatting.TryGetValue3(TableStyleConditionalFormatting.TableRowFormatProperty, out TableRowFormat tableRowFormat) && tableRowFormat != null)
            tableStyleProperties.TableStyleConditionalFormattingTableRowProperties = BuildConditionalTableRowProperties(tableRowFormat);

        if (docConditionalFormatting.TryGetValue3(TableStyleConditionalFormatting.TableCellFormatProperty, out TableCellFormat tableCellFormat) && tableCellFormat != null)
            tableStyleProperties.TableStyleConditionalFormattingTableCellProperties = BuildConditionalTableCellProperties(tableCellFormat);

        // Type is an attribute, not a child element, so setting it does not affect the
        // ChildElements count checked below.
        tableStyleProperties.Type = formatValue;

        // We write this overload only if it has some content
        if (tableStyleProperties.ChildElements.Count > 0) {
            // Overrides with no format children are left out, so a region with nothing set
            // produces no element.
            style.Append(tableStyleProperties);
        }
    }

    #region Format conversions
    /// <summary>
    /// The run properties of a character format in an element of type T (rPr, a style's rPr, the
    /// defaults' rPr, a list level's rPr or a paragraph mark's rPr). Only set values are written,
    /// so unset ones keep coming from styles; children go in schema order. Null when nothing is
    /// set.
    /// </summary>
    internal T BuildRunProperties<T>(CharacterFormat format) where T : OpenXmlCompositeElement, new() {
        // Bold and italic are each written twice from the same property, once for normal text and
        // once for complex script text. The complex script size copies the value of a second
        // FontSize built by CreateFontSize. For example, 11 points becomes "22" in half-points for
        // both elements.
        T properties = new T();
        AddChildren(properties,
            CreateRunFonts(format),
            format.TryGetValue3(CharacterFormat.BoldProperty, out bool bold) ? new Bold { Val = bold } : null,
            format.TryGetValue3(CharacterFormat.BoldProperty, out bool boldCs) ? new BoldComplexScript { Val = boldCs } : null,
            format.TryGetValue3(CharacterFormat.ItalicProperty, out bool italic) ? new Italic { Val = italic } : null,
            format.TryGetValue3(CharacterFormat.ItalicProperty, out bool italicCs) ? new ItalicComplexScript { Val = italicCs } : null,
            format.TryGetValue3(CharacterFormat.AllCapsProperty, out bool caps) ? new Caps { Val = caps } : null,
            format.TryGetValue3(CharacterFormat.SmallCapsProperty, out bool smallCaps) ? new SmallCaps { Val = smallCaps } : null,
            format.TryGetValue3(CharacterFormat.StrikethroughProperty, out bool strike) ? new Strike { Val = strike } : null,
            format.TryGetValue3(CharacterFormat.DoubleStrikethroughProperty, out bool doubleStrike) ? new DoubleStrike { Val = doubleStrike } : null,
            format.TryGetValue3(CharacterFormat.HiddenProperty, out bool hidden) ? new Vanish { Val = hidden } : null,
            CreateColor(format),
            CreateSpacing(format),
            CreateCharacterScale(format),
            CreateKern(format),
            CreatePosition(format),
            CreateFontSize(format),
            CreateFontSize(format) is FontSize size ? new FontSizeComplexScript { Val = size.Val } : null,
            CreateUnderline(format),
            CreateShading(format),
            CreateVerticalTextAlignment(format),
            format.TryGetValue3(CharacterFormat.BidiProperty, out bool bidi) ? new RightToLeftText { Val = bidi } : null,
            CreateLanguages(format));
        // Callers receive null rather than an empty element, so assigning the result leaves the
        // slot unset.
        return properties.HasChildren ? properties : null;
    }

    /// <summary>
    /// The paragraph properties of a paragraph format in an element of type T (pPr, a style's
    /// pPr, the defaults' pPr or a list level's pPr), the same way as the run properties.
    /// </summary>
    internal T BuildParagraphProperties<T>(ParagraphFormat format) where T : OpenXmlCompositeElement, new() {
        // Spacing and indentation are created only when one of their values is set, and they are
        // then shared by the related properties.
        T properties = new T();
        SpacingBetweenLines spacing = null;
        if (format.TryGetValue3(ParagraphFormat.SpaceBeforeProperty, out Length before))
            (spacing = spacing ?? new SpacingBetweenLines()).Before = before.ToTwips().ToString(CultureInfo.InvariantCulture);
        if (format.TryGetValue3(ParagraphFormat.SpaceAfterProperty, out Length after))
            (spacing = spacing ?? new SpacingBetweenLines()).After = after.ToTwips().ToString(CultureInfo.InvariantCulture);
        if (format.TryGetValue3(ParagraphFormat.LineSpacingProperty, out LineSpacing lineSpacing)) {
            spacing = spacing ?? new SpacingBetweenLines();
            // Multiples are written in 240ths of a line, the other rules in twips.
            spacing.Line = (lineSpacing.Rule == LineSpacingRule.Multiple ? (int)(lineSpacing.Value * 240) : Length.FromPoints(lineSpacing.Value).ToTwips()).ToString(CultureInfo.InvariantCulture);
            // AtLeast and Exactly map to their own rules; Multiple and any other rule fall back to
            // Auto.
            spacing.LineRule = lineSpacing.Rule == LineSpacingRule.AtLeast ? LineSpacingRuleValues.AtLeast : lineSpacing.Rule == LineSpacingRule.Exactly ? LineSpacingRuleValues.Exact : LineSpacingRuleValues.Auto;
        }
        Indentation indentation = null;
        if (format.TryGetValue3(ParagraphFormat.LeftIndentProperty, out Length left))
            (indentation = indentation ?? new Indentation()).Left = left.ToTwips().ToString(CultureInfo.InvariantCulture);
        if (format.TryGetValue3(ParagraphFormat.RightIndentProperty, out Length right))
            (indentation = indentation ?? new Indentation()).Right = right.ToTwips().ToString(CultureInfo.InvariantCulture);
        // For example, a first-line offset of -18 points is written as a hanging indent of 360
        // twips, and +18 points as a first-line indent of 360.
        if (format.TryGetValue3(ParagraphFormat.FirstLineIndentProperty, out Length firstLine)) {
            indentation = indentation ?? new Indentation();
            // A negative first-line offset is a hanging indent.
            if (firstLine < Length.Zero)
                indentation.Hanging = (-firstLine).ToTwips().ToString(CultureInfo.InvariantCulture);
            else
                indentation.FirstLine = firstLine.ToTwips().ToString(CultureInfo.InvariantCulture);
        }
        // Unset values are passed as null and skipped by AddChildren.
        AddChildren(properties,
            format.TryGetValue3(ParagraphFormat.KeepWithNextProperty, out bool keepNext) ? new KeepNext { Val = keepNext } : null,
            format.TryGetValue3(ParagraphFormat.KeepLinesTogetherProperty, out bool keepLines) ? new KeepLines { Val = keepLines } : null,
            format.TryGetValue3(ParagraphFormat.PageBreakBeforeProperty, out bool pageBreak) ? new PageBreakBefore { Val = pageBreak } : null,
            format.TryGetValue3(ParagraphFormat.WidowControlProperty, out bool widow) ? new WidowControl { Val = widow } : null,
            CreateNumberingProperties(format),
            CreateParagraphBorders(format),
            CreateParagraphShading(format),
            CreateTabs(format),
            format.TryGetValue3(ParagraphFormat.RightToLeftProperty, out bool rightToLeft) ? new BiDi { Val = rightToLeft } : null,
            spacing,
            indentation,
            format.TryGetValue3(ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyleProperty, out bool contextual) ? new ContextualSpacing { Val = contextual } : null,
            format.TryGetValue3(ParagraphFormat.MirrorIndentsProperty, out bool mirror) ? new MirrorIndents { Val = mirror } : null,
            CreateJustification(format),
            CreateOutlineLevel(format));
        return properties.HasChildren ? properties : null;
    }

    /// <summary>
    /// AddChild places each element by the parent's schema order; with false, it does not throw
    /// when the parent rejects a child, and that child is left out. Null children are skipped.
    /// </summary>
    private static void AddChildren(OpenXmlCompositeElement parent, params OpenXmlElement[] children) {
        foreach (OpenXmlElement child in children) {
            if (child != null)
                parent.AddChild(child, false);
        }
    }

    /// <summary>
    /// A scale of exactly 1 is omitted because it is the normal width; otherwise the factor becomes
    /// a percentage, so 1.5 is written as 150.
    /// </summary>
    CharacterScale CreateCharacterScale(CharacterFormat format) {
        if (!format.TryGetValue3(CharacterFormat.FormatTextScaleProperty, out double scale) || scale == 1d)
            return null;

        return new CharacterScale() { Val = (int)(scale * 100) };
    }

    /// <summary>
    /// No element is written when the foreground is unset or null; otherwise the brush is reduced
    /// to one color by GetBrushColor and written as hex.
    /// </summary>
    DocumentFormat.OpenXml.Wordprocessing.Color CreateColor(CharacterFormat format) {
        if (!format.TryGetValue3(CharacterFormat.ForegroundProperty, out Brush brush) || brush == null)
            return null;

        var colorObj = GetBrushColor(brush);
        return new DocumentFormat.OpenXml.Wordprocessing.Color() { Val = colorObj.ToHexNoAlpha() };
    }

    /// <summary>
    /// No element is written when kerning is unset or above 1000 points. The value is the smallest
    /// font size to kern, written in half-points, so 10 points becomes 20.
    /// </summary>
    Kern CreateKern(CharacterFormat format) {
        if (!format.TryGetValue3(CharacterFormat.KerningProperty, out double kerning) || kerning > 1000.0)
            return null;

        return new Kern() { Val = (uint)Length.FromPoints(kerning).ToHalfPoints() };
    }

    /// <summary>
    /// The culture's name is written as is, for example "en-US".
    /// </summary>
    Languages CreateLanguages(CharacterFormat format) {
        if (!format.TryGetValue3(CharacterFormat.CultureProperty, out CultureInfo culture) || culture == null)
            return null;

        return new Languages() { Val = culture.Name };
    }

    /// <summary>
    /// The baseline offset is written in half-points, so a 3-point raise becomes "6"; a negative
    /// offset lowers the text.
    /// </summary>
    Position CreatePosition(CharacterFormat format) {
        if (!format.TryGetValue3(CharacterFormat.BaselineOffsetProperty, out Length offset))
            return null;

        return new Position() { Val = offset.ToHalfPoints().ToString(CultureInfo.InvariantCulture) };
    }

    /// <summary>
    /// Only non-empty font names are copied; a font identifier with no names still produces an
    /// empty RunFonts element.
    /// </summary>
    RunFonts CreateRunFonts(CharacterFormat format) {
        if (!format.TryGetValue3(CharacterFormat.FontIdentifierProperty, out FontIdentifier fontIdentifier) || fontIdentifier == null)
            return null;

        RunFonts runFonts = new RunFonts();

        if (fontIdentifier.TryGetValue3(FontIdentifier.ASCIIFontNameProperty, out string ascii) && !string.IsNullOrEmpty(ascii))
            runFonts.Ascii = ascii;
        if (fontIdentifier.TryGetValue3(FontIdentifier.ComplexScriptsFontNameProperty, out string complexScripts) && !string.IsNullOrEmpty(complexScripts))
            runFonts.ComplexScript = complexScripts;
        if (fontIdentifier.TryGetValue3(FontIdentifier.EastAsiaFontNameProperty, out string eastAsia) && !string.IsNullOrEmpty(eastAsia))
            runFonts.EastAsia = eastAsia;
        if (fontIdentifier.TryGetValue3(FontIdentifier.HighAnsiFontNameProperty, out string highAnsi) && !string.IsNullOrEmpty(highAnsi))
            runFonts.HighAnsi = highAnsi;

        return runFonts;
    }

    /// <summary>
    /// The size is in points and is converted to half-points, so 10.5 points becomes "21".
    /// </summary>
    FontSize CreateFontSize(CharacterFormat format) {
        if (!format.TryGetValue3(CharacterFormat.FontSizeProperty, out double size))
            return null;

        return new FontSize() { Val = Length.FromPoints(size).ToHalfPoints().ToString(CultureInfo.InvariantCulture) };
    }

    /// <summary>
    /// Only the fill color is set, with no pattern, so the text background is written as a plain
    /// fill.
    /// </summary>
    Shading CreateShading(CharacterFormat format) {
        if (!format.TryGetValue3(CharacterFormat.TextBackgroundProperty, out Brush brush) || brush == null)
            return null;

        var colorObj = GetBrushColor(brush);
        return new Shading() { Fill = colorObj.ToHexNoAlpha() };
    }
    #endregion
    #endregion
}
