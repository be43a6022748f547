/*
 * Converts an in-memory document model into a WordprocessingML package on a stream, using the Open
 * XML SDK. WriteDocument creates the package, the main part and an empty body, then calls the
 * writers in a fixed order: settings, styles, page background and body, and last the numbering
 * part. The fields are state shared across one write: the style id map is built before any style
 * is written, so references to base and linked styles resolve whatever order the styles come in.
 * The character-format helpers each return null when their property is unset, so callers can leave
 * the matching element out.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Shapes;
using Cyledex.Documents.ObjectModel.Tables;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Document = Cyledex.Documents.ObjectModel.Document;
using Style = Cyledex.Documents.ObjectModel.Style;
using Color = Cyledex.Documents.ObjectModel.Color;
using List = Cyledex.Documents.ObjectModel.List;
using Body = DocumentFormat.OpenXml.Wordprocessing.Body;
using CharacterScale = DocumentFormat.OpenXml.Wordprocessing.CharacterScale;
using Kern = DocumentFormat.OpenXml.Wordprocessing.Kern;
using Languages = DocumentFormat.OpenXml.Wordprocessing.Languages;
using Position = DocumentFormat.OpenXml.Wordprocessing.Position;
using RunFonts = DocumentFormat.OpenXml.Wordprocessing.RunFonts;
using Shading = DocumentFormat.OpenXml.Wordprocessing.Shading;
using Spacing = DocumentFormat.OpenXml.Wordprocessing.Spacing;

internal sealed partial class DocumentConverter
{
    /// <summary>
    /// Source model being converted; set once in the constructor.
    /// </summary>
    private Document document;
    /// <summary>
    /// Export context for this conversion; the constructor initializes it before any write.
    /// </summary>
    private ExportContext exportContext;
    private WordprocessingDocument wordDocument;
    private MainDocumentPart mainDocumentPart;
    private StyleDefinitionsPart stylesPart;
    /// <summary>
    /// Maps each model style to its w:styleId. BuildStyleIds fills it before any style is written,
    /// so GetStyleId can resolve a base or linked style that appears later in document.Styles.
    /// </summary>
    private Dictionary<Style, string> styleIds;
    /// <summary>
    /// Numbering instance per model list, keyed by list object; starts empty for each converter.
    /// </summary>
    private Dictionary<List, NumberingInstance> numberingInstances = new Dictionary<List, NumberingInstance>();
    /// <summary>
    /// Abstract numbering definition per model list, kept apart from the instances that refer to
    /// it.
    /// </summary>
    private Dictionary<List, AbstractNum> abstractNumberings = new Dictionary<List, AbstractNum>();
    /// <summary>
    /// Id assigned to each piece of image data, keyed by the image data object.
    /// </summary>
    private Dictionary<ImageData, string> imageIds = new Dictionary<ImageData, string>();
    /// <summary>
    /// General id counter; starts at 0 by default.
    /// </summary>
    private uint idCounter;
    /// <summary>
    /// Next numbering id to hand out; starts at 1, not 0.
    /// </summary>
    private uint nextNumberingId = 1u;
    private int indentLevel;
    /// <summary>
    /// Relationship id lookup keyed by string; starts empty.
    /// </summary>
    private Dictionary<string, string> relationshipIds = new Dictionary<string, string>();
    public DocumentConverter(Document document, ExportContext exportContext)
    {
        this.document = document;
        this.exportContext = exportContext;
        // Initialize runs here, so the context is ready before WriteDocument is called.
        this.exportContext.Initialize();
    }
    /// <summary>
    /// Writes the whole package to the stream. WriteStyles runs before WriteBackgroundAndBody, so
    /// styleIds is already filled when BodyWriter runs. WriteNumberingPart runs only after the body
    /// has been written.
    /// </summary>
    public void WriteDocument(Stream stream)
    {
        WordprocessingDocument wordprocessingDocument;
        // The package is kept in the field for the other writers and in a local for the using
        // block, so the package the writers use is the one disposed, and saved, when the block
        // ends.
        wordDocument = (wordprocessingDocument = WordprocessingDocument.Create(stream, WordprocessingDocumentType.Document));
        using (wordprocessingDocument)
        {
            mainDocumentPart = wordDocument.AddMainDocumentPart();
            // The document element and its empty Body are created first, so WriteBackgroundAndBody
            // can insert the background in front of Body and BodyWriter can fill Body.
            mainDocumentPart.Document = new DocumentFormat.OpenXml.Wordprocessing.Document();
            mainDocumentPart.Document.Body = new Body();
            WriteSettings();
            WriteStyles();
            WriteBackgroundAndBody();
            WriteNumberingPart();
        }
    }
    /// <summary>
    /// Writes the optional page background, then the body content.
    /// </summary>
    private void WriteBackgroundAndBody()
    {
        Brush background;
        // The background is written only when a brush is set and its color is neither transparent
        // nor empty; otherwise no w:background element exists.
        if (document.TryGetValue<Brush>(Document.backgroundKey, out background))
        {
            Color color = GetBrushColor(background);
            if (!color.IsTransparent() && !color.IsEmpty)
            {
                DocumentBackground element = new DocumentBackground
                {
                    Color = color.ToHexString()
                };
                // Inserted before Body because in WordprocessingML w:background comes before
                // w:body inside w:document.
                mainDocumentPart.Document.InsertBefore(element, mainDocumentPart.Document.Body);
            }
        }
        // BodyWriter gets the converter, the model body, the main part and the target Body element
        // it appends to.
        BodyWriter bodyWriter = new BodyWriter(this, document.Body, mainDocumentPart, mainDocumentPart.Document.Body);
        bodyWriter.Write();
    }
    /// <summary>
    /// Builds the settings part: default tab stop, optional even/odd headers, then a compatibility
    /// block.
    /// </summary>
    private void WriteSettings()
    {
        DocumentSettings settings = document.Settings;
        DocumentSettingsPart documentSettingsPart = mainDocumentPart.AddNewPart<DocumentSettingsPart>();
        documentSettingsPart.Settings = new Settings();
        // Turns on display of the background shape, so a background written by
        // WriteBackgroundAndBody shows in the document.
        documentSettingsPart.Settings.DisplayBackgroundShape = new DisplayBackgroundShape();
        documentSettingsPart.Settings.Append(new OpenXmlElement[1]
        {
            new DefaultTabStop
            {
                // The default tab width is stored in twips; for example 0.5 inch becomes 720 twips
                // (1440 per inch).
                Val = (short)settings.DefaultTabWidth.ToTwips()
            }
        });
        // Writes EvenAndOddHeaders only when the property is present and true; when it is absent,
        // the out value is false and nothing is written.
        if (settings.TryGetValue(DocumentSettings.evenAndOddPageHeadersFootersDifferProperty, out bool evenAndOddHeaders) & evenAndOddHeaders)
        {
            documentSettingsPart.Settings.Append(new OpenXmlElement[1]
            {
                new EvenAndOddHeaders
                {
                    Val = true
                }
            });
        }
        // The compatibility element is appended after the tab stop and header settings, so it
        // follows them in the settings part.
        Compatibility compatibility = new Compatibility();
        documentSettingsPart.Settings.Append(new OpenXmlElement[1] { compatibility });
        compatibility.Append(new OpenXmlElement[1]
        {
            new CompatibilitySetting
            {
                // The compatibility setting's URI and value come from resource strings.
                Name = CompatSettingNameValues.CompatibilityMode,
                Uri = ResourceStrings.GetString(1626260527),
                Val = ResourceStrings.GetString(1626217556)
            }
        });
        // Maps the layout option to doNotUseIndentAsNumberingTabStop. The element is set on the
        // compatibility object already appended above, so it still ends up in the part.
        if (settings.LayoutOptions.DoNotUseHangingIndentationAsNumberingTabStop)
        {
            compatibility.DoNotUseIndentAsNumberingTabStop = new DoNotUseIndentAsNumberingTabStop();
        }
    }
    /// <summary>
    /// Creates the styles part. Doc defaults come from the document's default character and
    /// paragraph formats, then each style is written in document.Styles order.
    /// </summary>
    private void WriteStyles()
    {
        stylesPart = mainDocumentPart.AddNewPart<StyleDefinitionsPart>();
        Styles styles;
        stylesPart.Styles = (styles = new Styles());
        styles.DocDefaults = new DocDefaults
        {
            RunPropertiesDefault = new RunPropertiesDefault
            {
                RunPropertiesBaseStyle = CreateRunPropertiesBaseStyle(document.DefaultCharacterFormat)
            },
            ParagraphPropertiesDefault = new ParagraphPropertiesDefault
            {
                ParagraphPropertiesBaseStyle = CreateParagraphPropertiesBaseStyle(document.DefaultParagraphFormat)
            }
        };
        // Ids must exist before WriteStyle runs, because WriteStyle resolves base and linked
        // styles through GetStyleId.
        BuildStyleIds();
        foreach (Style style in document.Styles)
        {
            WriteStyle(style, styles);
        }
    }
    /// <summary>
    /// Builds a unique id for each style: the name with a resource-string substring removed, cut to
    /// at most 255 characters. For example, if two names give the same id, the first style keeps it
    /// and the second gets a new GUID string. Dictionary.Add throws if the same Style object
    /// appears twice.
    /// </summary>
    private void BuildStyleIds()
    {
        styleIds = new Dictionary<Style, string>();
        foreach (Style key in document.Styles)
        {
            StyleIdHolder holder = new StyleIdHolder();
            holder.styleId = key.Name.Replace(ResourceStrings.GetString(1626224765), string.Empty);
            if (holder.styleId.Length > 255)
            {
                holder.styleId = holder.styleId.Substring(0, 255);
            }
            // Each check scans every id assigned so far, using StyleIdHolder.Matches as the
            // comparison.
            if (styleIds.Values.Any(holder.Matches))
            {
                // The GUID is formatted with a format string taken from resources.
                holder.styleId = Guid.NewGuid().ToString(ResourceStrings.GetString(1626224877));
            }
            styleIds.Add(key, holder.styleId);
        }
    }
    /// <summary>
    /// Writes one w:style. The element is appended first and then filled. The branch taken depends
    /// on the runtime style type (character, paragraph or table), and any other type throws with
    /// that type's name.
    /// </summary>
    private void WriteStyle(Style sourceStyle, Styles styles)
    {
        DocumentFormat.OpenXml.Wordprocessing.Style style = new DocumentFormat.OpenXml.Wordprocessing.Style();
        styles.AppendChild(style);
        // GetStyleId throws if the style is not in the id map.
        style.StyleId = GetStyleId(sourceStyle);
        style.StyleName = new StyleName
        {
            Val = sourceStyle.Name
        };
        if (sourceStyle.BaseStyle != null)
        {
            // BasedOn refers by id, so a base style not listed in document.Styles makes this
            // throw.
            style.BasedOn = new BasedOn
            {
                Val = GetStyleId(sourceStyle.BaseStyle)
            };
        }
        if (sourceStyle is CharacterStyle)
        {
            style.Type = StyleValues.Character;
            // Run properties are written only when the style has its own character format value;
            // otherwise no rPr is emitted.
            if (sourceStyle.HasValue(CharacterStyle.CharacterFormatKey))
            {
                style.StyleRunProperties = CreateStyleRunProperties(((CharacterStyle)sourceStyle).CharacterFormat);
            }
            // Only the style that is the document's default character style gets the Default flag.
            if (sourceStyle == document.DefaultCharacterStyle)
            {
                style.Default = true;
            }
            // A link to a paragraph style is written only when one is set and not null.
            if (sourceStyle.TryGetValue(CharacterStyle.linkedStyleKey, out ParagraphStyle linkedParagraphStyle) && linkedParagraphStyle != null)
            {
                style.LinkedStyle = new LinkedStyle
                {
                    Val = GetStyleId(linkedParagraphStyle)
                };
            }
        }
        else if (sourceStyle is ParagraphStyle)
        {
            style.Type = StyleValues.Paragraph;
            if (sourceStyle.HasValue(ParagraphStyle.CharacterFormatProperty))
            {
                style.StyleRunProperties = CreateStyleRunProperties(((ParagraphStyle)sourceStyle).CharacterFormat);
            }
            if (sourceStyle.HasValue(ParagraphStyle.ParagraphFormatProperty))
            {
                style.StyleParagraphProperties = CreateStyleParagraphProperties(((ParagraphStyle)sourceStyle).ParagraphFormat);
            }
            if (sourceStyle == document.DefaultParagraphStyle)
            {
                style.Default = true;
            }
            // The reverse link, from a paragraph style to its character style, follows the same
            // present-and-not-null rule.
            if (sourceStyle.TryGetValue(ParagraphStyle.linkedStyleKey, out CharacterStyle linkedCharacterStyle) && linkedCharacterStyle != null)
            {
                style.LinkedStyle = new LinkedStyle
                {
                    Val = GetStyleId(linkedCharacterStyle)
                };
            }
        }
        else
        {
            // Any style that is not a character, paragraph or table style ends the conversion with
            // an exception.
            if (!(sourceStyle is Cyledex.Documents.ObjectModel.Tables.TableStyle))
            {
                throw new Exception(string.Format(ResourceStrings.GetString(1626260480), sourceStyle.GetType()));
            }
            style.Type = StyleValues.Table;
            if (sourceStyle.HasValue(Cyledex.Documents.ObjectModel.Tables.TableStyle.CharacterFormatProperty))
            {
                style.StyleRunProperties = CreateStyleRunProperties(((Cyledex.Documents.ObjectModel.Tables.TableStyle)sourceStyle).CharacterFormat);
            }
            if (sourceStyle.HasValue(Cyledex.Documents.ObjectModel.Tables.TableStyle.ParagraphFormatProperty))
            {
                style.StyleParagraphProperties = CreateStyleParagraphProperties(((Cyledex.Documents.ObjectModel.Tables.TableStyle)sourceStyle).ParagraphFormat);
            }
            // Table-level and cell-level formats go into tblPr and tcPr of the style, separate
            // from the conditional regions below.
            if (sourceStyle.HasValue(Cyledex.Documents.ObjectModel.Tables.TableStyle.TableFormatProperty))
            {
                style.StyleTableProperties = GetStyleTableProperties(((Cyledex.Documents.ObjectModel.Tables.TableStyle)sourceStyle).TableFormat);
            }
            if (sourceStyle.HasValue(Cyledex.Documents.ObjectModel.Tables.TableStyle.TableCellFormatProperty))
            {
                style.StyleTableCellProperties = BuildStyleCellProperties(((Cyledex.Documents.ObjectModel.Tables.TableStyle)sourceStyle).TableCellFormat);
            }
            // Each of the twelve conditional regions is written only when it is present and not
            // null. The order of these calls sets the order of the w:tblStylePr elements in the
            // style.
            if (sourceStyle.TryGetValue(Cyledex.Documents.ObjectModel.Tables.TableStyle.ConditionalFormattingsProperty, out Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormattingSet conditionalSet) && conditionalSet != null)
            {
                if (conditionalSet.TryGetValue(Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormattingSet.FirstRowProperty, out Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormatting firstRow) && firstRow != null)
                {
                    WriteConditionalFormatting(firstRow, style, TableStyleOverrideValues.FirstRow);
                }
                if (conditionalSet.TryGetValue(Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormattingSet.LastRowProperty, out Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormatting lastRow) && lastRow != null)
                {
                    WriteConditionalFormatting(lastRow, style, TableStyleOverrideValues.LastRow);
                }
                if (conditionalSet.TryGetValue(Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormattingSet.FirstColumnProperty, out Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormatting firstColumn) && firstColumn != null)
                {
                    WriteConditionalFormatting(firstColumn, style, TableStyleOverrideValues.FirstColumn);
                }
                if (conditionalSet.TryGetValue(Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormattingSet.LastColumnProperty, out Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormatting lastColumn) && lastColumn != null)
                {
                    WriteConditionalFormatting(lastColumn, style, TableStyleOverrideValues.LastColumn);
                }
                // Odd banded rows map to band1Horz and even ones to band2Horz; the columns below
                // follow the same pattern with band1Vert and band2Vert.
                if (conditionalSet.TryGetValue(Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormattingSet.OddBandedRowsProperty, out Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormatting oddRowBand) && oddRowBand != null)
                {
                    WriteConditionalFormatting(oddRowBand, style, TableStyleOverrideValues.Band1Horizontal);
                }
                if (conditionalSet.TryGetValue(Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormattingSet.EvenBandedRowsProperty, out Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormatting evenRowBand) && evenRowBand != null)
                {
                    WriteConditionalFormatting(evenRowBand, style, TableStyleOverrideValues.Band2Horizontal);
                }
                if (conditionalSet.TryGetValue(Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormattingSet.OddBandedColumnsProperty, out Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormatting oddColumnBand) && oddColumnBand != null)
                {
                    WriteConditionalFormatting(oddColumnBand, style, TableStyleOverrideValues.Band1Vertical);
                }
                if (conditionalSet.TryGetValue(Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormattingSet.EvenBandedColumnsProperty, out Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormatting evenColumnBand) && evenColumnBand != null)
                {
                    WriteConditionalFormatting(evenColumnBand, style, TableStyleOverrideValues.Band2Vertical);
                }
                // Corner cells map to compass names: top-left is northwest, top-right northeast,
                // bottom-left southwest and bottom-right southeast.
                if (conditionalSet.TryGetValue(Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormattingSet.TopLeftCellProperty, out Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormatting topLeftCell) && topLeftCell != null)
                {
                    WriteConditionalFormatting(topLeftCell, style, TableStyleOverrideValues.NorthWestCell);
                }
                if (conditionalSet.TryGetValue(Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormattingSet.TopRightCellProperty, out Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormatting topRightCell) && topRightCell != null)
                {
                    WriteConditionalFormatting(topRightCell, style, TableStyleOverrideValues.NorthEastCell);
                }
                if (conditionalSet.TryGetValue(Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormattingSet.BottomLeftCellProperty, out Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormatting bottomLeftCell) && bottomLeftCell != null)
                {
                    WriteConditionalFormatting(bottomLeftCell, style, TableStyleOverrideValues.SouthWestCell);
                }
                if (conditionalSet.TryGetValue(Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormattingSet.BottomRightCellProperty, out Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormatting bottomRightCell) && bottomRightCell != null)
                {
                    WriteConditionalFormatting(bottomRightCell, style, TableStyleOverrideValues.SouthEastCell);
                }
            }
            if (sourceStyle == document.DefaultTableStyle)
            {
                style.Default = true;
            }
        }
        // PrimaryStyle (w:qFormat) is set on every exported style, so all of them show up in the
        // style gallery. Both are set through the typed properties, which keep the schema order
        // (uiPriority before qFormat, both before pPr/rPr).
        style.PrimaryStyle = new PrimaryStyle();
        int uiPriority;
        // uiPriority is 0 for a style flagged Default above, 9 for names that start with a
        // resource-string prefix, and 39 for all others. The Default check reads the flag this
        // method set earlier.
        if (style.Default != null && style.Default.HasValue && style.Default.Value)
        {
            uiPriority = 0;
        }
        else if (sourceStyle.Name.StartsWith(ResourceStrings.GetString(1626260733)))
        {
            uiPriority = 9;
        }
        else
        {
            uiPriority = 39;
        }
        style.UIPriority = new UIPriority
        {
            Val = uiPriority
        };
    }
    /// <summary>
    /// Looks up an id from BuildStyleIds; a style missing from the map throws with its name.
    /// </summary>
    private string GetStyleId(Style style)
    {
        if (!styleIds.TryGetValue(style, out string value))
        {
            throw new Exception(string.Format(ResourceStrings.GetString(1626260686), style.Name));
        }
        return value;
    }
    /// <summary>
    /// Builds one w:tblStylePr from whichever formats the region has. Type is set after the
    /// children and is an attribute, so it is not counted in ChildElements. A region with no
    /// formats therefore writes nothing.
    /// </summary>
    private void WriteConditionalFormatting(Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormatting formatting, DocumentFormat.OpenXml.Wordprocessing.Style style, TableStyleOverrideValues type)
    {
        TableStyleProperties tableStyleProperties = new TableStyleProperties();
        if (formatting.TryGetValue<CharacterFormat>(Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormatting.CharacterFormatProperty, out CharacterFormat characterFormat) && characterFormat != null)
        {
            // Run properties for a region use the same builder as the document's run defaults.
            tableStyleProperties.RunPropertiesBaseStyle = CreateRunPropertiesBaseStyle(characterFormat);
        }
        if (formatting.TryGetValue<ParagraphFormat>(Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormatting.ParagraphFormatProperty, out ParagraphFormat paragraphFormat) && paragraphFormat != null)
        {
            tableStyleProperties.StyleParagraphProperties = CreateStyleParagraphProperties(paragraphFormat);
        }
        if (formatting.TryGetValue<Cyledex.Documents.ObjectModel.Tables.TableFormat>(Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormatting.TableFormatProperty, out Cyledex.Documents.ObjectModel.Tables.TableFormat tableFormat) && tableFormat != null)
        {
            // Each of the table, row and cell formats has its own conditional-properties builder.
            tableStyleProperties.TableStyleConditionalFormattingTableProperties = GetTableConditionalFormattingProperties(tableFormat);
        }
        if (formatting.TryGetValue<Cyledex.Documents.ObjectModel.Tables.TableRowFormat>(Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormatting.TableRowFormatProperty, out Cyledex.Documents.ObjectModel.Tables.TableRowFormat rowFormat) && rowFormat != null)
        {
            tableStyleProperties.TableStyleConditionalFormattingTableRowProperties = BuildConditionalRowProperties(rowFormat);
        }
        if (formatting.TryGetValue<Cyledex.Documents.ObjectModel.Tables.TableCellFormat>(Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormatting.TableCellFormatProperty, out Cyledex.Documents.ObjectModel.Tables.TableCellFormat cellFormat) && cellFormat != null)
        {
            tableStyleProperties.TableStyleConditionalFormattingTableCellProperties = BuildConditionalCellProperties(cellFormat);
        }
        tableStyleProperties.Type = type;
        if (tableStyleProperties.ChildElements.Count > 0)
        {
            style.Append(new OpenXmlElement[1] { tableStyleProperties });
        }
    }
    /// <summary>
    /// Returns null when no scale is set or the scale is 100 (percent), the default.
    /// </summary>
    private CharacterScale CreateCharacterScale(CharacterFormat format)
    {
        // The scale is a percentage; 100 is the default and is not written.
        if (!format.TryGetValue<int>(CharacterFormat.ScalingKey, out int scale) || scale == 100)
        {
            return null;
        }
        return new CharacterScale
        {
            Val = scale
        };
    }
    /// <summary>
    /// Returns null when no foreground brush is set; otherwise writes the brush's color as a hex
    /// string.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.Color CreateColor(CharacterFormat format)
    {
        if (!format.TryGetValue<Brush>(CharacterFormat.ForegroundKey, out Brush brush) || brush == null)
        {
            return null;
        }
        Color color = GetBrushColor(brush);
        return new DocumentFormat.OpenXml.Wordprocessing.Color
        {
            Val = color.ToHexString()
        };
    }
    /// <summary>
    /// Returns null when kerning is not set or off.
    /// </summary>
    private Kern CreateKern(CharacterFormat format)
    {
        // Kerning is an on/off flag here; on is written as kerning from 1 pt (2 half-points) up.
        if (!format.TryGetValue<bool>(CharacterFormat.KerningKey, out bool kerning) || !kerning)
        {
            return null;
        }
        return new Kern
        {
            Val = 2u
        };
    }
    /// <summary>
    /// Returns null when no culture is set; otherwise writes the culture's Name as the language
    /// value, for example en-US.
    /// </summary>
    private Languages CreateLanguages(CharacterFormat format)
    {
        if (!format.TryGetValue<CultureInfo>(CharacterFormat.LanguageKey, out CultureInfo culture) || culture == null)
        {
            return null;
        }
        return new Languages
        {
            Val = culture.Name
        };
    }
    /// <summary>
    /// Returns null when no position is set; otherwise writes it in half-points as an
    /// invariant-culture string, for example 3 pt becomes 6.
    /// </summary>
    private Position CreatePosition(CharacterFormat format)
    {
        if (!format.TryGetValue<Length>(CharacterFormat.PositionKey, out Length position))
        {
            return null;
        }
        return new Position
        {
            Val = position.ToHalfPoints().ToString(CultureInfo.InvariantCulture)
        };
    }
    /// <summary>
    /// Returns null when no font is set. Each of the four font slots is filled only from a
    /// non-empty name: the Bidi name goes to ComplexScript and the Other name to HighAnsi. A font
    /// with no names gives an empty RunFonts, not null.
    /// </summary>
    private RunFonts CreateRunFonts(CharacterFormat format)
    {
        if (!format.TryGetValue<FontIdentifier>(CharacterFormat.FontProperty, out FontIdentifier font) || font == null)
        {
            return null;
        }
        RunFonts runFonts = new RunFonts();
        if (font.TryGetValue<string>(FontIdentifier.FontNameAsciiKey, out string asciiFont) && !string.IsNullOrEmpty(asciiFont))
        {
            runFonts.Ascii = asciiFont;
        }
        if (font.TryGetValue<string>(FontIdentifier.FontNameBidiKey, out string complexScriptFont) && !string.IsNullOrEmpty(complexScriptFont))
        {
            runFonts.ComplexScript = complexScriptFont;
        }
        if (font.TryGetValue<string>(FontIdentifier.FontNameEastAsiaKey, out string eastAsiaFont) && !string.IsNullOrEmpty(eastAsiaFont))
        {
            runFonts.EastAsia = eastAsiaFont;
        }
        if (font.TryGetValue<string>(FontIdentifier.FontNameOtherKey, out string highAnsiFont) && !string.IsNullOrEmpty(highAnsiFont))
        {
            runFonts.HighAnsi = highAnsiFont;
        }
        return runFonts;
    }
    /// <summary>
    /// The size is stored in points and written in half-points; for example 11 pt becomes 22 and
    /// 10.5 pt becomes 21.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.FontSize CreateFontSize(CharacterFormat format)
    {
        if (!format.TryGetValue<double>(CharacterFormat.FontSizeKey, out double size))
        {
            return null;
        }
        return new DocumentFormat.OpenXml.Wordprocessing.FontSize
        {
            Val = Length.FromPoints(size).ToHalfPoints().ToString(CultureInfo.InvariantCulture)
        };
    }
    /// <summary>
    /// Returns null when no background brush is set; otherwise the brush color becomes the shading
    /// fill, and no other shading attribute is written.
    /// </summary>
    private Shading CreateShading(CharacterFormat format)
    {
        if (!format.TryGetValue<Brush>(CharacterFormat.BackgroundKey, out Brush brush) || brush == null)
        {
            return null;
        }
        Color color = GetBrushColor(brush);
        return new Shading
        {
            Fill = color.ToHexString()
        };
    }
    /// <summary>
    /// Returns null when no spacing is set; otherwise writes it in twips, cast to int, for example
    /// 0.5 pt becomes 10 twips (20 per point).
    /// </summary>
    private Spacing CreateSpacing(CharacterFormat format)
    {
        if (!format.TryGetValue<Length>(CharacterFormat.SpacingKey, out Length spacing))
        {
            return null;
        }
        return new Spacing
        {
            Val = (int)spacing.ToTwips()
        };
    }
}
