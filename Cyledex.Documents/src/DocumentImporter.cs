/*
 * Converts a read-only WordprocessingML package into the Cyledex document object model, filling
 * the Document passed to the constructor. ConvertDocument runs the steps in a fixed order:
 * settings, core and extended properties, styles, embedded fonts, page background, body content,
 * and then the deferred formatting and table passes. Styles are turned into model styles and
 * indexed by their source id in stylesById. Later conversion code finds them there through
 * GetStyle, so every style is in place before the body is walked. Colours from settings, styles
 * and content resolve through ResolveColor, which prefers a theme colour and falls back to an
 * explicit value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Cyledex.Documents;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Tables;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.ExtendedProperties;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using BookmarkStart = Cyledex.Documents.ObjectModel.BookmarkStart;
using Color = Cyledex.Documents.ObjectModel.Color;
using Document = Cyledex.Documents.ObjectModel.Document;
using Style = Cyledex.Documents.ObjectModel.Style;
using Table = Cyledex.Documents.ObjectModel.Tables.Table;

internal sealed partial class DocumentImporter
{
	private Document document;

	/// <summary>
	/// Like the two converters below, it is built in ConvertDocument with this importer, so it
	/// shares the importer's state and parts.
	/// </summary>
	private ColorResolver colorResolver;

	private ShapeConverter shapeConverter;

	private VmlShapeConverter vmlShapeConverter;

	/// <summary>
	/// Stays 0 when the package has no settings part, because ReadCompatibilityMode is then never
	/// called; it is 11 when settings exist without a compatibilityMode entry.
	/// </summary>
	private int compatibilityMode;

	private WordprocessingDocument wordDocument;

	/// <summary>
	/// Set once in ConvertDocument; every read of styles, settings, background and body goes
	/// through this part.
	/// </summary>
	private MainDocumentPart MainPart;

	private ThemePart themePart;

	private Dictionary<string, Section> sectionsByName = new Dictionary<string, Section>();

	/// <summary>
	/// Filled only by ConvertStyle and keyed by the source StyleId. GetStyle and
	/// ResolveLinkedStyles read from it, so it must be complete before the body is converted.
	/// </summary>
	private Dictionary<string, Style> stylesById = new Dictionary<string, Style>();

	private Dictionary<int, List> ListsById = new Dictionary<int, List>();

	private Dictionary<int, string> AbstractGuids = new Dictionary<int, string>();

	private Dictionary<string, string> linkedStyleIds = new Dictionary<string, string>();

	private Dictionary<string, BookmarkStart> bookmarksByName = new Dictionary<string, BookmarkStart>();

	private List<Table> tables = new List<Table>();

	public DocumentImporter(Document document)
	{
		// Created here so the list exists before any conversion step adds to it;
		// ProcessDeferredFormatting runs after the body pass.
		markedParagraphFormats = new List<ParagraphFormat>();
		this.document = document;
	}

	public void ConvertFromStream(Stream stream)
	{
		// The package is opened read-only and kept in wordDocument through ConvertDocument, so the
		// stream must stay open while conversion runs.
		WordprocessingDocument wordprocessingDocument = WordprocessingDocument.Open(stream, isEditable: false);
		ConvertDocument(wordprocessingDocument);
	}

	public void ConvertDocument(WordprocessingDocument source)
	{
		// These parts are stored in fields first because the colour resolver and the shape
		// converters, built just below, work through this importer.
		wordDocument = source;
		MainPart = wordDocument.MainDocumentPart;
		themePart = MainPart.ThemePart;
		colorResolver = new ColorResolver(this);
		shapeConverter = new ShapeConverter(this);
		vmlShapeConverter = new VmlShapeConverter(this);
		// Settings come before styles so the compatibility mode and the layout options are already
		// set when formats are read.
		ApplySettings();
		ReadDocumentProperties();
		// Styles must exist before the body pass, since paragraphs and runs look them up by id.
		ReadStyles();
		ImportEmbeddedFonts();
		DocumentBackground documentBackground = MainPart.Document.DocumentBackground;
		if (documentBackground != null)
		{
			// Transparent is passed both as the auto colour and as the fallback, so an auto or
			// unreadable value never raises an error. The background is set only when the result
			// is not Color.Empty.
			Color color = ResolveColor(documentBackground.Color, documentBackground.ThemeColor, documentBackground.ThemeShade, documentBackground.ThemeTint, Colors.Transparent, Colors.Transparent);
			if (color != Color.Empty)
			{
				document.Background = new SolidColorBrush(color);
			}
		}
		BodyConverter bodyConverter = new BodyConverter(this, MainPart, document.Body.Elements);
		// Deferred formatting and story tables are handled only after the whole body has been
		// converted, because they depend on content gathered in this pass.
		bodyConverter.ProcessContent(null);
		ProcessDeferredFormatting();
		ProcessStoryTables();
	}

	private void ApplySettings()
	{
		DocumentSettings settings = document.Settings;
		// Without a settings part, every document setting keeps its model default and
		// compatibilityMode stays 0.
		if (MainPart.DocumentSettingsPart == null || MainPart.DocumentSettingsPart.Settings == null)
		{
			return;
		}
		Settings openXmlSettings = MainPart.DocumentSettingsPart.Settings;
		ReadCompatibilityMode(openXmlSettings);
		DefaultTabStop defaultTabStop = openXmlSettings.GetFirstChild<DefaultTabStop>();
		if (defaultTabStop != null && defaultTabStop.Val != null)
		{
			// The value is in twips (1440 per inch). For example, 720 gives a default tab of half
			// an inch.
			settings.DefaultTabWidth = Length.FromString(defaultTabStop.Val.InnerText, LengthUnits.Twip);
		}
		EvenAndOddHeaders evenAndOddHeaders = openXmlSettings.GetFirstChild<EvenAndOddHeaders>();
		// An evenAndOddHeaders element with no val attribute counts as on. A missing element, or
		// an explicit false, turns the setting off.
		if (evenAndOddHeaders != null && (evenAndOddHeaders.Val == null || (evenAndOddHeaders.Val != null && evenAndOddHeaders.Val.HasValue && evenAndOddHeaders.Val.Value)))
		{
			settings.EvenAndOddPageHeadersFootersDiffer = true;
		}
		else
		{
			settings.EvenAndOddPageHeadersFootersDiffer = false;
		}
		Compatibility compatibility = openXmlSettings.GetFirstChild<Compatibility>();
		// As with the headers flag, the element alone with no val enables the option. The option
		// is only ever set to true here, never cleared.
		if (compatibility != null && compatibility.DoNotUseIndentAsNumberingTabStop != null && (compatibility.DoNotUseIndentAsNumberingTabStop.Val == null || compatibility.DoNotUseIndentAsNumberingTabStop.Val.Value))
		{
			settings.LayoutOptions.DoNotUseHangingIndentationAsNumberingTabStop = true;
		}
	}

	private void ReadCompatibilityMode(Settings settings)
	{
		// 11 is the mode used when the compatibility block or its compatibilityMode entry is
		// missing or has no value.
		compatibilityMode = 11;
		Compatibility compatibility = settings.GetFirstChild<Compatibility>();
		if (compatibility == null)
		{
			return;
		}
		// The setting name is matched ignoring case, and the first matching entry wins.
		CompatibilitySetting compatibilitySetting = compatibility.Elements<CompatibilitySetting>().FirstOrDefault((CompatibilitySetting n) => n.Name != null && n.Name.HasValue && n.Name.InnerText.Equals("compatibilityMode", StringComparison.OrdinalIgnoreCase));
		if (compatibilitySetting == null || compatibilitySetting.Val == null || !compatibilitySetting.Val.HasValue)
		{
			return;
		}
		// A value that is present but not an integer stops the whole import with an exception,
		// instead of falling back to 11.
		if (!int.TryParse(compatibilitySetting.Val.Value, out int result))
		{
			throw new Exception(string.Format(ResourceStrings.hwa(1626270018), compatibilitySetting.Val.Value));
		}
		compatibilityMode = result;
	}

	private void ReadDocumentProperties()
	{
		if (wordDocument?.CoreFilePropertiesPart == null)
		{
			return;
		}
		// Each core property is read from a direct child of the root element and copied only when
		// found. A missing element leaves the model property unchanged.
		using (Stream stream = wordDocument.CoreFilePropertiesPart.GetStream())
		{
			XElement coreProperties = XElement.Load(new StreamReader(stream));
			XElement author = coreProperties.Element(XName.Get(ResourceStrings.hwa(1626269965)));
			if (author != null && author.Value != null)
			{
				document.Properties.BuiltIn.Author = author.Value;
			}
			XElement category = coreProperties.Element(XName.Get(ResourceStrings.hwa(1626270205)));
			if (category != null && category.Value != null)
			{
				document.Properties.BuiltIn.Category = category.Value;
			}
			XElement comments = coreProperties.Element(XName.Get(ResourceStrings.hwa(1626270085)));
			if (comments != null && comments.Value != null)
			{
				document.Properties.BuiltIn.Comments = comments.Value;
			}
			XElement created = coreProperties.Element(XName.Get(ResourceStrings.hwa(1626270321)));
			// Dates are parsed with the invariant culture. A value that fails to parse is skipped
			// silently, and the earlier DateCreated is kept.
			if (created != null && created.Value != null && DateTime.TryParse(created.Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var createdDate))
			{
				document.Properties.BuiltIn.DateCreated = createdDate;
			}
			XElement modified = coreProperties.Element(XName.Get(ResourceStrings.hwa(1626270248)));
			if (modified != null && modified.Value != null && DateTime.TryParse(modified.Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var modifiedDate))
			{
				document.Properties.BuiltIn.DateLastModified = modifiedDate;
			}
			XElement keywords = coreProperties.Element(XName.Get(ResourceStrings.hwa(1626270238)));
			if (keywords != null && keywords.Value != null)
			{
				document.Properties.BuiltIn.Keywords = keywords.Value;
			}
			XElement subject = coreProperties.Element(XName.Get(ResourceStrings.hwa(1626270374)));
			if (subject != null && subject.Value != null)
			{
				document.Properties.BuiltIn.Subject = subject.Value;
			}
			XElement title = coreProperties.Element(XName.Get(ResourceStrings.hwa(1626270358)));
			if (title != null && title.Value != null)
			{
				document.Properties.BuiltIn.Title = title.Value;
			}
		}
		// Extended properties are optional; each of the four values is copied only when its text
		// is present.
		Properties properties = wordDocument?.ExtendedFilePropertiesPart?.Properties;
		if (properties != null)
		{
			if (properties.Application?.Text != null)
			{
				document.Properties.BuiltIn.ApplicationName = properties.Application?.Text;
			}
			if (properties.ApplicationVersion?.Text != null)
			{
				document.Properties.BuiltIn.ApplicationVersion = properties.ApplicationVersion?.Text;
			}
			if (properties.Company?.Text != null)
			{
				document.Properties.BuiltIn.Company = properties.Company?.Text;
			}
			if (properties.Manager?.Text != null)
			{
				document.Properties.BuiltIn.Manager = properties.Manager?.Text;
			}
		}
	}

	private void ReadStyles()
	{
		StyleDefinitionsPart styleDefinitionsPart = MainPart.StyleDefinitionsPart;
		// A package without a styles part is read without styles.
		if (styleDefinitionsPart == null)
		{
			return;
		}
		// Document defaults are read before any style, so DefaultCharacterFormat and
		// DefaultParagraphFormat are set even when the package defines no styles.
		if (styleDefinitionsPart.Styles.DocDefaults != null)
		{
			if (styleDefinitionsPart.Styles.DocDefaults.RunPropertiesDefault != null && styleDefinitionsPart.Styles.DocDefaults.RunPropertiesDefault.RunPropertiesBaseStyle != null)
			{
				document.DefaultCharacterFormat = ReadCharacterFormat(styleDefinitionsPart.Styles.DocDefaults.RunPropertiesDefault.RunPropertiesBaseStyle);
			}
			if (styleDefinitionsPart.Styles.DocDefaults.ParagraphPropertiesDefault != null && styleDefinitionsPart.Styles.DocDefaults.ParagraphPropertiesDefault.ParagraphPropertiesBaseStyle != null)
			{
				document.DefaultParagraphFormat = ReadParagraphFormat(styleDefinitionsPart.Styles.DocDefaults.ParagraphPropertiesDefault.ParagraphPropertiesBaseStyle);
			}
		}
		// Indexing by StyleId means two styles with the same id make ToDictionary throw, which
		// ends the import.
		Dictionary<string, DocumentFormat.OpenXml.Wordprocessing.Style> sourceStyles = styleDefinitionsPart.Styles.Elements<DocumentFormat.OpenXml.Wordprocessing.Style>().ToDictionary((DocumentFormat.OpenXml.Wordprocessing.Style s) => s.StyleId.Value, (DocumentFormat.OpenXml.Wordprocessing.Style s) => s);
		HashSet<DocumentFormat.OpenXml.Wordprocessing.Style> notVisitedStyles = new HashSet<DocumentFormat.OpenXml.Wordprocessing.Style>(sourceStyles.Values);
		Dictionary<string, string> linkedStyles = new Dictionary<string, string>();
		// Root styles are those with no usable basedOn. Converting them first lets each child
		// receive its already converted base through recursion in ConvertStyle.
		foreach (DocumentFormat.OpenXml.Wordprocessing.Style rootStyle in sourceStyles.Values.Where((DocumentFormat.OpenXml.Wordprocessing.Style n) => n.BasedOn == null || n.BasedOn.Val == null || !n.BasedOn.Val.HasValue))
		{
			ConvertStyle(rootStyle, null, sourceStyles, notVisitedStyles, linkedStyles);
		}
		// Leftovers are styles never reached from a root, for example A based on B and B based on
		// A. Here A is converted with no base, B then gets A as its base, and the recursion back
		// to A stops at the visited check. A snapshot array is walked because ConvertStyle removes
		// entries from the set.
		foreach (DocumentFormat.OpenXml.Wordprocessing.Style remainingStyle in notVisitedStyles.ToArray())
		{
			ConvertStyle(remainingStyle, null, sourceStyles, notVisitedStyles, linkedStyles);
		}
		// Links are resolved only after all styles exist, because a link can point to a style
		// converted later.
		ResolveLinkedStyles(linkedStyles);
	}

	private void ConvertStyle(DocumentFormat.OpenXml.Wordprocessing.Style sourceStyle, Style baseStyle, Dictionary<string, DocumentFormat.OpenXml.Wordprocessing.Style> sourceStyles, HashSet<DocumentFormat.OpenXml.Wordprocessing.Style> notVisitedStyles, Dictionary<string, string> linkedStyles)
	{
		// A leftover style can be reached twice, from the leftover loop and by recursion from its
		// base; it is converted only the first time.
		if (!notVisitedStyles.Contains(sourceStyle))
		{
			return;
		}
		Style style;
		// A style without a name gets a generated, GUID-based name, so unnamed styles never share
		// a name.
		string name = ((sourceStyle.StyleName == null || sourceStyle.StyleName.Val == null || !sourceStyle.StyleName.Val.HasValue) ? (ResourceStrings.hwa(1626270536) + Guid.NewGuid().ToString(ResourceStrings.hwa(1626224877))) : sourceStyle.StyleName.Val.Value);
		// Types other than character, paragraph and table return before being added, before being
		// removed from notVisitedStyles and before their children are walked. Styles based on them
		// are then picked up by the leftover loop in ReadStyles. A style without a type is a
		// paragraph style.
		StyleValues styleType = (sourceStyle.Type != null && sourceStyle.Type.HasValue) ? sourceStyle.Type.Value : StyleValues.Paragraph;
		switch (styleType)
		{
		case var _ when styleType == StyleValues.Character:
		{
			CharacterStyle characterStyle = new CharacterStyle(name);
			style = characterStyle;
			document.Styles.Add(characterStyle);
			stylesById.Add(sourceStyle.StyleId.Value, characterStyle);
			if (sourceStyle.StyleRunProperties != null)
			{
				characterStyle.CharacterFormat = ReadCharacterFormat(sourceStyle.StyleRunProperties);
			}
			// Only the presence of the default attribute is tested, not its value. If several
			// styles of one type carry it, the last one converted becomes the document default.
			if (sourceStyle.Default != null)
			{
				document.DefaultCharacterStyle = characterStyle;
			}
			break;
		}
		case var _ when styleType == StyleValues.Paragraph:
		{
			ParagraphStyle paragraphStyle = new ParagraphStyle(name);
			style = paragraphStyle;
			document.Styles.Add(paragraphStyle);
			stylesById.Add(sourceStyle.StyleId.Value, paragraphStyle);
			if (sourceStyle.StyleRunProperties != null)
			{
				paragraphStyle.CharacterFormat = ReadCharacterFormat(sourceStyle.StyleRunProperties);
			}
			if (sourceStyle.StyleParagraphProperties != null)
			{
				paragraphStyle.ParagraphFormat = ReadParagraphFormat(sourceStyle.StyleParagraphProperties);
			}
			if (sourceStyle.Default != null)
			{
				document.DefaultParagraphStyle = paragraphStyle;
			}
			break;
		}
		case var _ when styleType == StyleValues.Table:
		{
			Cyledex.Documents.ObjectModel.Tables.TableStyle tableStyle = new Cyledex.Documents.ObjectModel.Tables.TableStyle(name);
			style = tableStyle;
			document.Styles.Add(tableStyle);
			stylesById.Add(sourceStyle.StyleId.Value, tableStyle);
			if (sourceStyle.StyleRunProperties != null)
			{
				tableStyle.CharacterFormat = ReadCharacterFormat(sourceStyle.StyleRunProperties);
			}
			if (sourceStyle.StyleParagraphProperties != null)
			{
				tableStyle.ParagraphFormat = ReadParagraphFormat(sourceStyle.StyleParagraphProperties);
			}
			if (sourceStyle.StyleTableProperties != null)
			{
				tableStyle.TableFormat = ReadTableFormat(sourceStyle.StyleTableProperties);
			}
			if (sourceStyle.StyleTableCellProperties != null)
			{
				tableStyle.TableCellFormat = ConvertCellFormat(sourceStyle.StyleTableCellProperties);
			}
			// Each conditional block is added in document order, so a later block of the same type
			// replaces an earlier one.
			foreach (TableStyleProperties conditionalProperties in sourceStyle.Elements<TableStyleProperties>())
			{
				AddConditionalFormatting(tableStyle, conditionalProperties);
			}
			if (sourceStyle.Default != null)
			{
				document.DefaultTableStyle = tableStyle;
			}
			break;
		}
		default:
			return;
		}
		if (baseStyle != null)
		{
			style.BaseStyle = baseStyle;
		}
		// Only the id pair is stored here, because the linked style may not be converted yet;
		// ResolveLinkedStyles connects them.
		if (sourceStyle.LinkedStyle != null && sourceStyle.LinkedStyle.Val != null && sourceStyle.LinkedStyle.Val.HasValue)
		{
			linkedStyles[sourceStyle.StyleId.Value] = sourceStyle.LinkedStyle.Val.Value;
		}
		// The style is marked visited before its children are walked, so a basedOn cycle back to
		// this style ends at the check at the top.
		notVisitedStyles.Remove(sourceStyle);
		// For each converted style, every source style is scanned to find its children. The cost
		// therefore grows with the square of the style count, and each child receives this style
		// as its base.
		foreach (DocumentFormat.OpenXml.Wordprocessing.Style childStyle in sourceStyles.Values.Where((DocumentFormat.OpenXml.Wordprocessing.Style n) => n.BasedOn != null && n.BasedOn.Val != null && n.BasedOn.Val.HasValue && n.BasedOn.Val.Value.Equals(sourceStyle.StyleId.Value)))
		{
			ConvertStyle(childStyle, style, sourceStyles, notVisitedStyles, linkedStyles);
		}
	}

	private void ResolveLinkedStyles(Dictionary<string, string> linkedStyles)
	{
		foreach (KeyValuePair<string, string> item in linkedStyles)
		{
			// Pairs whose style or target id was never converted, such as ids of unsupported
			// types, are skipped.
			if (stylesById.TryGetValue(item.Key, out var style) && stylesById.TryGetValue(item.Value, out var linkedStyle))
			{
				if (style is Cyledex.Documents.ObjectModel.CharacterStyle characterStyle)
				{
					if (!(style is Cyledex.Documents.ObjectModel.CharacterStyle))
					{
						continue;
					}
					// A character style is linked only to a paragraph style, and a paragraph style
					// only to a character style. Any other pairing, including table styles, is
					// left unlinked.
					ParagraphStyle linkedParagraphStyle = linkedStyle as ParagraphStyle;
					if (linkedParagraphStyle != null)
					{
						characterStyle.LinkedStyle = linkedParagraphStyle;
					}
				}
				else if (style is ParagraphStyle paragraphStyle && style is ParagraphStyle)
				{
					Cyledex.Documents.ObjectModel.CharacterStyle linkedCharacterStyle = linkedStyle as Cyledex.Documents.ObjectModel.CharacterStyle;
					if (linkedCharacterStyle != null)
					{
						paragraphStyle.LinkedStyle = linkedCharacterStyle;
					}
				}
			}
		}
	}

	private void AddConditionalFormatting(Cyledex.Documents.ObjectModel.Tables.TableStyle tableStyle, TableStyleProperties properties)
	{
		// A block without a type cannot be placed, so it is dropped before any of its formats are
		// read.
		if (properties.Type == null || !properties.Type.HasValue)
		{
			return;
		}
		TableStyleConditionalFormatting tableStyleConditionalFormatting = new TableStyleConditionalFormatting();
		if (properties.RunPropertiesBaseStyle != null)
		{
			tableStyleConditionalFormatting.CharacterFormat = ReadCharacterFormat(properties.RunPropertiesBaseStyle);
		}
		if (properties.StyleParagraphProperties != null)
		{
			tableStyleConditionalFormatting.ParagraphFormat = ReadParagraphFormat(properties.StyleParagraphProperties);
		}
		if (properties.TableStyleConditionalFormattingTableProperties != null)
		{
			tableStyleConditionalFormatting.TableFormat = ReadTableFormat(properties.TableStyleConditionalFormattingTableProperties);
		}
		if (properties.TableStyleConditionalFormattingTableCellProperties != null)
		{
			tableStyleConditionalFormatting.TableCellFormat = ConvertCellFormat(properties.TableStyleConditionalFormattingTableCellProperties);
		}
		TableStyleConditionalFormattingSet conditionalFormattings = tableStyle.ConditionalFormattings;
		// Band1 maps to odd and Band2 to even bands, and the compass corners map to the model's
		// corner cells. For any type not listed, the formatting is built but never stored.
		switch (properties.Type.Value)
		{
		case var _ when properties.Type.Value == TableStyleOverrideValues.FirstRow:
			conditionalFormattings.FirstRow = tableStyleConditionalFormatting;
			break;
		case var _ when properties.Type.Value == TableStyleOverrideValues.LastRow:
			conditionalFormattings.LastRow = tableStyleConditionalFormatting;
			break;
		case var _ when properties.Type.Value == TableStyleOverrideValues.FirstColumn:
			conditionalFormattings.FirstColumn = tableStyleConditionalFormatting;
			break;
		case var _ when properties.Type.Value == TableStyleOverrideValues.LastColumn:
			conditionalFormattings.LastColumn = tableStyleConditionalFormatting;
			break;
		case var _ when properties.Type.Value == TableStyleOverrideValues.Band1Horizontal:
			conditionalFormattings.OddBandedRows = tableStyleConditionalFormatting;
			break;
		case var _ when properties.Type.Value == TableStyleOverrideValues.Band2Horizontal:
			conditionalFormattings.EvenBandedRows = tableStyleConditionalFormatting;
			break;
		case var _ when properties.Type.Value == TableStyleOverrideValues.Band1Vertical:
			conditionalFormattings.OddBandedColumns = tableStyleConditionalFormatting;
			break;
		case var _ when properties.Type.Value == TableStyleOverrideValues.Band2Vertical:
			conditionalFormattings.EvenBandedColumns = tableStyleConditionalFormatting;
			break;
		case var _ when properties.Type.Value == TableStyleOverrideValues.NorthWestCell:
			conditionalFormattings.TopLeftCell = tableStyleConditionalFormatting;
			break;
		case var _ when properties.Type.Value == TableStyleOverrideValues.NorthEastCell:
			conditionalFormattings.TopRightCell = tableStyleConditionalFormatting;
			break;
		case var _ when properties.Type.Value == TableStyleOverrideValues.SouthWestCell:
			conditionalFormattings.BottomLeftCell = tableStyleConditionalFormatting;
			break;
		case var _ when properties.Type.Value == TableStyleOverrideValues.SouthEastCell:
			conditionalFormattings.BottomRightCell = tableStyleConditionalFormatting;
			break;
		}
	}

	/// <summary>
	/// Returns null both when the id is unknown and when the style is of another kind. Callers
	/// cannot tell the two cases apart; for example, asking for a ParagraphStyle with a character
	/// style id returns null.
	/// </summary>
	private S GetStyle<S>(string styleId) where S : Style
	{
		if (!stylesById.TryGetValue(styleId, out var value))
		{
			return null;
		}
		if (!(value is S val))
		{
			return null;
		}
		return val;
	}

	private Color ResolveColor(StringValue colorValue, EnumValue<ThemeColorValues> themeColor, StringValue themeShade, StringValue themeTint, Color autoColor, Color defaultColor)
	{
		// A theme colour takes priority over the explicit value, but only when it resolves. If it
		// does not, the explicit value is tried next.
		if (themeColor != null && themeColor.HasValue)
		{
			Color? color = ResolveThemeColor(themeColor.Value, themeShade, themeTint);
			if (color.HasValue)
			{
				return color.Value;
			}
		}
		if (colorValue != null && colorValue.HasValue)
		{
			// The auto marker returns the caller's autoColor, so each call site chooses what auto
			// means for it.
			if (colorValue.Value.Equals(ResourceStrings.hwa(1626244324)))
			{
				return autoColor;
			}
			// Named colours are tried before hex, so a value that is a known colour name never
			// reaches FromHex.
			if (Color.TryGetFromName(colorValue.Value, out var result))
			{
				return result;
			}
			Color? color = Color.FromHex(colorValue.Value);
			if (color.HasValue)
			{
				return color.Value;
			}
		}
		// Reached when there is no value, or when the value is neither a known name nor valid hex.
		return defaultColor;
	}
}
