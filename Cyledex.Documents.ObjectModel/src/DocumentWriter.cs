/*
 * Turns an in-memory Document model into a WordprocessingML package on a stream, using the Open
 * XML SDK. Save creates the package and main part, then writes settings, styles and the body in
 * that order, and appends numbering definitions last. The dictionaries are state shared by the
 * whole partial class. styleIds is filled as WriteStyle declares each style and is read back by
 * GetStyleId, so style lookups work only after WriteStyles has run. Four near-identical builders
 * turn a CharacterFormat into the different SDK run-property element types. Each builder returns
 * null when no setting is present, so callers never emit an empty element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Cyledex.Documents.ObjectModel;
using System.IO;
using NumberingInstance = DocumentFormat.OpenXml.Wordprocessing.NumberingInstance;
using ImageData = Cyledex.Documents.ObjectModel.Shapes.ImageData;
using Document = Cyledex.Documents.ObjectModel.Document;
using Styles = DocumentFormat.OpenXml.Wordprocessing.Styles;
using StyleObj = Cyledex.Documents.ObjectModel.Style;
using TableStyle = Cyledex.Documents.ObjectModel.Tables.TableStyle;
using TableStyleConditionalFormatting = Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormatting;
using TableStyleConditionalFormattingSet = Cyledex.Documents.ObjectModel.Tables.TableStyleConditionalFormattingSet;
using TableRowFormat = Cyledex.Documents.ObjectModel.Tables.TableRowFormat;
using TableFormat = Cyledex.Documents.ObjectModel.Tables.TableFormat;
using TableCellFormat = Cyledex.Documents.ObjectModel.Tables.TableCellFormat;
using ParagraphStyle = Cyledex.Documents.ObjectModel.ParagraphStyle;
using CharacterStyle = Cyledex.Documents.ObjectModel.CharacterStyle;

#pragma warning disable 612, 618

internal sealed partial class DocumentWriter
{
	/// <summary>
	/// The model being saved. It is set once in the constructor and only read afterwards.
	/// </summary>
	private Document source;
	/// <summary>
	/// The package, its main part and its styles part are assigned during Save. They are only
	/// meaningful while Save is running.
	/// </summary>
	private WordprocessingDocument package;
	private MainDocumentPart mainDocumentPart;
	private StyleDefinitionsPart stylesPart;
	private uint nextAbstractId;
	private int listCounter;
	/// <summary>
	/// Maps each model style to the styleId written for it. A style that is present as a key has
	/// already been declared, which is how WriteStyle skips repeats and finds the id of a base
	/// style.
	/// </summary>
	private readonly Dictionary<StyleObj, string> styleIds = new Dictionary<StyleObj, string>();
	/// <summary>
	/// Numbering caches keyed by the model List instance, so each list maps to a single numbering
	/// instance and a single abstract definition.
	/// </summary>
	private readonly Dictionary<List, NumberingInstance> numberingInstances = new Dictionary<List, NumberingInstance>();
	private readonly Dictionary<List, AbstractNum> abstractNums = new Dictionary<List, AbstractNum>();
	private readonly Dictionary<ImageData, string> imageIds = new Dictionary<ImageData, string>();
	/// <summary>
	/// Unlike the other counters, this one starts at 1 rather than at the default 0.
	/// </summary>
	private uint nextNumberingId = 1;
	private readonly Dictionary<string, string> stringCache = new Dictionary<string, string>();

	/// <summary>
	/// Only stores the model. Nothing is created or written until Save is called.
	/// </summary>
	public DocumentWriter(Document document)
	{
		source = document;
	}

	/// <summary>
	/// The stream must be one the SDK can create a package on. All parts are built inside the using
	/// block, and disposing the package at its end writes them to the stream.
	/// </summary>
	public void Save(Stream stream)
	{
		package = WordprocessingDocument.Create(stream, WordprocessingDocumentType.Document);
		// The package is disposed even if a write step throws. In that case the stream may hold a
		// partial package.
		using (package)
		{
			// Add a main document part. 
			mainDocumentPart = package.AddMainDocumentPart();

			// Create the document structure.
			mainDocumentPart.Document = new DocumentFormat.OpenXml.Wordprocessing.Document();
			// The empty Body must exist before WriteBody, because BodyWriter is given this element
			// to fill.
			mainDocumentPart.Document.Body = new DocumentFormat.OpenXml.Wordprocessing.Body();

			// Settings and styles are written before the body. Numbering definitions are appended
			// after the body.
			WriteSettings();

			// Add the style part
			WriteStyles();

			WriteBody();

			AppendNumberingDefinitions();
		}
	}

	private void WriteBody()
	{
		// The writer receives this DocumentWriter together with the model body, the main part and
		// the target Body element.
		var writer = new BodyWriter(this, source.Body, mainDocumentPart, mainDocumentPart.Document.Body);
		writer.WriteStory();
	}

	/// <summary>
	/// Adds a new settings part each time it is called. Save calls it once per package.
	/// </summary>
	private void WriteSettings()
	{
		DocumentSettings settings = source.Settings;

		DocumentSettingsPart documentSettingsPart = mainDocumentPart.AddNewPart<DocumentSettingsPart>();
		documentSettingsPart.Settings = new DocumentFormat.OpenXml.Wordprocessing.Settings();

		// DefaultTabStop.Val is a short, so the int returned by TwipToInt is narrowed with an
		// explicit cast.
		documentSettingsPart.Settings.Append(new DefaultTabStop { Val = (short)settings.DefaultTabWidth.TwipToInt() });

		bool diffOddEvenHdr;
		// The property may be absent from the settings. The element is written only when the
		// property is present and true; otherwise it is left out, and the SDK default applies.
		if (settings.TryGetValue2(DocumentSettings.evenAndOddPageHeadersFootersDifferProperty, out diffOddEvenHdr) && diffOddEvenHdr)
		{
			documentSettingsPart.Settings.Append(new EvenAndOddHeaders { Val = true });
		}
		// A Compatibility element is always written, holding a compatibility-mode setting with
		// value "12" under the given schema URI.
		var compatibility = new Compatibility();
		documentSettingsPart.Settings.Append(compatibility);
		var compatSetting = new CompatibilitySetting
		                    	{
		                    		Name = CompatSettingNameValues.CompatibilityMode,
		                    		Uri = "http://schemas.microsoft.com/office/word",
		                    		Val = "12"
		                    	};
		compatibility.Append(compatSetting);

		// This flag is written as a child of the same Compatibility element, not directly under
		// Settings.
		if (settings.LayoutOptions.DoNotUseHangingIndentationAsNumberingTabStop)
		{
			compatibility.DoNotUseIndentAsNumberingTabStop =
				new DoNotUseIndentAsNumberingTabStop();
		}
	}

	/// <summary>
	/// Writes the document defaults first, then every model style. If a default format sets
	/// nothing, its base-style builder returns null, and the corresponding default wrapper is left
	/// empty.
	/// </summary>
	private void WriteStyles()
	{
		stylesPart = mainDocumentPart.AddNewPart<StyleDefinitionsPart>();
		Styles styles = stylesPart.Styles = new Styles();

		styles.DocDefaults = new DocDefaults
		                     	{
		                     		RunPropertiesDefault = new RunPropertiesDefault
		                     		                       	{
		                     		                       		RunPropertiesBaseStyle =
		                     		                       			CreateRunPropertiesBaseStyle(source.DefaultCharacterFormat)
		                     		                       	},
		                     		ParagraphPropertiesDefault = new ParagraphPropertiesDefault
		                     		                             	{
		                     		                             		ParagraphPropertiesBaseStyle =
		                     		                             			CreateBaseStyleParagraphProperties(source.DefaultParagraphFormat)
		                     		                             	}
		                     	};

		// Iteration order does not need to put base styles first, because WriteStyle recursively
		// declares a style's base before the style itself.
		foreach (StyleObj s in source.Styles)
		{
			WriteStyle(s, styles);
		}
	}

	/// <summary>
	/// Declares one style and, recursively, its base chain. The id is recorded only after the base
	/// has been written, so base chains must be acyclic for the recursion to end.
	/// </summary>
	private void WriteStyle(StyleObj style, Styles styles)
	{
		// Covers a style that is reached both as a base and directly from source.Styles. The style
		// is declared only once.
		if (styleIds.ContainsKey(style))
			return;

		BasedOn baseStyle = null;
		if (style.BaseStyle != null)
		{
			// Writes the base style first, so styleIds is guaranteed to hold its id on the next
			// line. This also places the base declaration earlier in the styles part.
			WriteStyle(style.BaseStyle, styles);
			baseStyle = new BasedOn { Val = styleIds[style.BaseStyle] };
		}

		DocumentFormat.OpenXml.Wordprocessing.Style declaration = new DocumentFormat.OpenXml.Wordprocessing.Style();

		// The declaration is appended before its properties are filled in. The SDK element is
		// updated in place afterwards.
		styles.AppendChild(declaration);

		// Builds the styleId from the name: null characters are removed, the result is cut to 255
		// characters, and the comparison with existing ids is exact and case-sensitive. If the id
		// is already taken, a braced GUID is used instead. For example, a second style named
		// "Normal" gets an id like "{…}", while its StyleName still reads "Normal".
		string name = style.Name.Replace("\0", string.Empty);
		if (name.Length > 255)
		{
			name = name.Substring(0, 255);
		}
		// This scans every id issued so far, and it runs after truncation. Two long names that
		// differ only beyond character 255 therefore also fall back to a GUID.
		if (styleIds.Values.Any(val => val.Equals(name)))
		{
			name = Guid.NewGuid().ToString("B");
		}

		declaration.StyleId = name;
		styleIds.Add(style, name);

		// The display name uses the untouched style.Name, with null characters intact and no
		// truncation. Only the id is cleaned.
		declaration.StyleName = new StyleName { Val = style.Name };

		if (baseStyle != null)
			declaration.BasedOn = baseStyle;

		// Only character, paragraph and table styles are handled. Any other type throws, but by
		// that point the declaration has already been appended and its id recorded.
		if (style is CharacterStyle)
		{
			declaration.Type = StyleValues.Character;
			// HasValue restricts output to formats set explicitly on this style. Even then,
			// CreateStyleRunProperties returns null if none of its settings are present.
			if (style.HasValue(CharacterStyle.CharacterFormatKey))
			{
				declaration.StyleRunProperties = CreateStyleRunProperties(((CharacterStyle)style).CharacterFormat);
			}
			// Only the document's designated default style of each type gets the Default flag.
			// That flag also drives the UIPriority choice below.
			if (style == source.DefaultCharacterStyle)
			{
				declaration.Default = true;
			}
		}
		else if (style is ParagraphStyle)
		{
			declaration.Type = StyleValues.Paragraph;
			if (style.HasValue(ParagraphStyle.CharacterFormatProperty))
			{
				declaration.StyleRunProperties = CreateStyleRunProperties(((ParagraphStyle)style).CharacterFormat);
			}
			if (style.HasValue(ParagraphStyle.ParagraphFormatProperty))
			{
				declaration.StyleParagraphProperties = CreateStyleParagraphProperties(((ParagraphStyle)style).ParagraphFormat);
			}
			if (style == source.DefaultParagraphStyle)
			{
				declaration.Default = true;
			}
		}
		else if (style is TableStyle)
		{
			declaration.Type = StyleValues.Table;
			if (style.HasValue(TableStyle.CharacterFormatProperty))
			{
				declaration.StyleRunProperties = CreateStyleRunProperties(((TableStyle)style).CharacterFormat);
			}
			if (style.HasValue(TableStyle.ParagraphFormatProperty))
			{
				declaration.StyleParagraphProperties = CreateStyleParagraphProperties(((TableStyle)style).ParagraphFormat);
			}
			if (style.HasValue(TableStyle.TableFormatProperty))
			{
				declaration.StyleTableProperties = ConvertTableStyleProperties(((TableStyle)style).TableFormat);
			}
			if (style.HasValue(TableStyle.TableCellFormatProperty))
			{
				declaration.StyleTableCellProperties = CreateStyleCellProperties(((TableStyle)style).TableCellFormat);
			}

			// The region formats are read through TryGetValue2. Each of the twelve regions is
			// written only when it is present and not null.
			TableStyleConditionalFormattingSet conditionalFormattings = ((TableStyle)style).ConditionalFormattings;
			if (style.TryGetValue2(TableStyle.ConditionalFormattingsProperty, out conditionalFormattings) &&
			    conditionalFormattings != null)
			{
				TableStyleConditionalFormatting conditionalFormat;
				if (conditionalFormattings.TryGetValue2(TableStyleConditionalFormattingSet.FirstRowProperty,
				                                       out conditionalFormat) && conditionalFormat != null)
				{
					WriteConditionalFormatting(conditionalFormat, declaration, TableStyleOverrideValues.FirstRow);
				}
				if (conditionalFormattings.TryGetValue2(TableStyleConditionalFormattingSet.LastRowProperty,
				                                       out conditionalFormat) && conditionalFormat != null)
				{
					WriteConditionalFormatting(conditionalFormat, declaration, TableStyleOverrideValues.LastRow);
				}
				if (conditionalFormattings.TryGetValue2(
					TableStyleConditionalFormattingSet.FirstColumnProperty,
					out conditionalFormat) && conditionalFormat != null)
				{
					WriteConditionalFormatting(conditionalFormat, declaration, TableStyleOverrideValues.FirstColumn);
				}
				if (conditionalFormattings.TryGetValue2(
					TableStyleConditionalFormattingSet.LastColumnProperty,
					out conditionalFormat) && conditionalFormat != null)
				{
					WriteConditionalFormatting(conditionalFormat, declaration, TableStyleOverrideValues.LastColumn);
				}
				if (
					conditionalFormattings.TryGetValue2(
						TableStyleConditionalFormattingSet.OddRowBandingProperty,
						out conditionalFormat) && conditionalFormat != null)
				{
					// Odd row banding maps to Band1Horizontal and even row banding to
					// Band2Horizontal. The column banding below follows the same pattern with the
					// vertical values.
					WriteConditionalFormatting(conditionalFormat, declaration, TableStyleOverrideValues.Band1Horizontal);
				}
				if (
					conditionalFormattings.TryGetValue2(
						TableStyleConditionalFormattingSet.EvenRowBandingProperty,
						out conditionalFormat) && conditionalFormat != null)
				{
					WriteConditionalFormatting(conditionalFormat, declaration, TableStyleOverrideValues.Band2Horizontal);
				}
				if (
					conditionalFormattings.TryGetValue2(
						TableStyleConditionalFormattingSet.OddColumnBandingProperty,
						out conditionalFormat) && conditionalFormat != null)
				{
					WriteConditionalFormatting(conditionalFormat, declaration, TableStyleOverrideValues.Band1Vertical);
				}
				if (
					conditionalFormattings.TryGetValue2(
						TableStyleConditionalFormattingSet.EvenColumnBandingProperty,
						out conditionalFormat) && conditionalFormat != null)
				{
					WriteConditionalFormatting(conditionalFormat, declaration, TableStyleOverrideValues.Band2Vertical);
				}
				if (
					conditionalFormattings.TryGetValue2(
						TableStyleConditionalFormattingSet.NorthEastCellProperty,
						out conditionalFormat) && conditionalFormat != null)
				{
					// The four corner cells follow. Each one becomes its own TableStyleProperties
					// with the matching override type.
					WriteConditionalFormatting(conditionalFormat, declaration, TableStyleOverrideValues.NorthEastCell);
				}
				if (
				  conditionalFormattings.TryGetValue2(
					  TableStyleConditionalFormattingSet.NorthWestCellProperty,
					  out conditionalFormat) && conditionalFormat != null)
				{
					WriteConditionalFormatting(conditionalFormat, declaration, TableStyleOverrideValues.NorthWestCell);
				}
				if (
				  conditionalFormattings.TryGetValue2(
					  TableStyleConditionalFormattingSet.SouthEastCellProperty,
					  out conditionalFormat) && conditionalFormat != null)
				{
					WriteConditionalFormatting(conditionalFormat, declaration, TableStyleOverrideValues.SouthEastCell);
				}
				if (
				  conditionalFormattings.TryGetValue2(
					  TableStyleConditionalFormattingSet.SouthWestCellProperty,
					  out conditionalFormat) && conditionalFormat != null)
				{
					WriteConditionalFormatting(conditionalFormat, declaration, TableStyleOverrideValues.SouthWestCell);
				}
			}
			if (style == source.DefaultTableStyle)
			{
				declaration.Default = true;
			}
		}
		else
			throw new Exception(string.Format("Unexpected style type {0}", style.GetType()));

            // Every declaration that gets this far is marked as a primary style.
            declaration.PrimaryStyle = new PrimaryStyle();

		// UIPriority is 0 for a default style, 9 for a name starting with "Heading", and 39 for
		// everything else. For example, "Heading 2" gets 9, a default "Normal" gets 0, and
		// "Caption" gets 39. The prefix test uses the original name, so "Headings list" also gets
		// 9.
		if (declaration.Default != null && declaration.Default.HasValue &&
		            declaration.Default.Value)
		{
			declaration.UIPriority = new UIPriority { Val = 0 };
		}
		else
		{
			if (style.Name.StartsWith("Heading"))
			{
				declaration.UIPriority = new UIPriority { Val = 9 };
			}
			else
			{
				declaration.UIPriority = new UIPriority { Val = 39 };
			}
		}
	}

	/// <summary>
	/// Resolves the id assigned by WriteStyle. Any style that WriteStyles never reached causes an
	/// exception naming that style.
	/// </summary>
	private string GetStyleId(StyleObj styleObj)
	{
		string id;
		if (!styleIds.TryGetValue(styleObj, out id))
		{
			throw new Exception(string.Format("Style '{0}' is not saved in the document.", styleObj.Name));
		}
		return id;
	}

	/// <summary>
	/// Builds one conditional-format block for a table region from whichever sub-formats are
	/// present. Each sub-builder may also return null when its format sets nothing.
	/// </summary>
	private void WriteConditionalFormatting(TableStyleConditionalFormatting tableStyleConditionalFormatting, DocumentFormat.OpenXml.Wordprocessing.Style declaration,
	                       TableStyleOverrideValues type)
	{
		TableStyleProperties tableStyleProperties = new TableStyleProperties();
		CharacterFormat characterFormat;
		if (tableStyleConditionalFormatting.TryGetValue2(
			TableStyleConditionalFormatting.CharacterFormatProperty, out characterFormat) && characterFormat != null)
		{
			tableStyleProperties.RunPropertiesBaseStyle = CreateRunPropertiesBaseStyle(characterFormat);
		}

		ParagraphFormat paragraphFormat;
		if (tableStyleConditionalFormatting.TryGetValue2(
			TableStyleConditionalFormatting.ParagraphFormatProperty,
			out paragraphFormat) && paragraphFormat != null)
		{
			tableStyleProperties.StyleParagraphProperties = CreateStyleParagraphProperties(paragraphFormat);
		}

		TableFormat tableFormat;
		if (tableStyleConditionalFormatting.TryGetValue2(
			TableStyleConditionalFormatting.TableFormatProperty,
			out tableFormat) && tableFormat != null)
		{
			tableStyleProperties.TableStyleConditionalFormattingTableProperties =
				ConvertTableStyleConditionalProperties(tableFormat);
		}

		TableRowFormat tableRowFormat;
		if (tableStyleConditionalFormatting.TryGetValue2(
			TableStyleConditionalFormatting.TableRowFormatProperty,
			out tableRowFormat) && tableRowFormat != null)
		{
			tableStyleProperties.TableStyleConditionalFormattingTableRowProperties =
				CreateConditionalRowProperties(tableRowFormat);
		}

		TableCellFormat tableCellFormat;
		if (tableStyleConditionalFormatting.TryGetValue2(
			TableStyleConditionalFormatting.TableCellFormatProperty,
			out tableCellFormat) && tableCellFormat != null)
		{
			tableStyleProperties.TableStyleConditionalFormattingTableCellProperties =
				CreateConditionalCellProperties(tableCellFormat);
		}

		// Type is an attribute, not a child element, so it does not count in the check below.
		tableStyleProperties.Type = type;

		// If no sub-format produced a child element, the block is dropped. This way a region with
		// nothing set adds nothing to the style.
		if (tableStyleProperties.ChildElements.Count > 0)
		{
			declaration.Append(tableStyleProperties);
		}
	}

	/// <summary>
	/// Each helper returns null when its setting is absent. Assigning null to an SDK child property
	/// adds no element, so a non-zero ChildElements count means at least one setting was written.
	/// For example, a format with only Italic set yields a RunProperties with a single child.
	/// </summary>
	private RunProperties CreateRunProperties(CharacterFormat format)
	{
		RunProperties runProperties = new RunProperties();
		runProperties.Shading = CreateShading(format);
		runProperties.Bold = PropertyConverter.SerializeOnOffStyleProperty<Bold>(format, CharacterFormat.BoldKey);
		runProperties.Caps = PropertyConverter.SerializeOnOffStyleProperty<Caps>(format, CharacterFormat.AllCapsKey);
		runProperties.DoubleStrike = PropertyConverter.SerializeOnOffStyleProperty<DoubleStrike>(format, CharacterFormat.DoubleStrikethroughKey);
		runProperties.Color = CreateColor(format);
		runProperties.RunFonts = CreateRunFonts(format);
		runProperties.Italic = PropertyConverter.SerializeOnOffStyleProperty<Italic>(format, CharacterFormat.ItalicKey);
		runProperties.Languages = CreateLanguages(format);
		runProperties.Position = CreatePosition(format);
		runProperties.CharacterScale = CreateCharacterScale(format);
		runProperties.FontSize = CreateFontSize(format);
		runProperties.SmallCaps = PropertyConverter.SerializeOnOffStyleProperty<SmallCaps>(format, CharacterFormat.SmallCapsKey);
		runProperties.Spacing = CreateSpacing(format);
		runProperties.Strike = PropertyConverter.SerializeOnOffStyleProperty<Strike>(format, CharacterFormat.StrikethroughKey);
		runProperties.VerticalTextAlignment = CreateVerticalAlignment(format);
		runProperties.Underline = CreateUnderline(format);
		if (runProperties.ChildElements.Count > 0)
			return runProperties;
		return null;
	}

	/// <summary>
	/// Same mapping as CreateRunProperties, but it produces the element type used by document
	/// defaults and table conditional formats. Any change to the set of mapped settings has to be
	/// made in all four builders.
	/// </summary>
	private RunPropertiesBaseStyle CreateRunPropertiesBaseStyle(CharacterFormat format)
	{
		RunPropertiesBaseStyle runProperties = new RunPropertiesBaseStyle();
		runProperties.Shading = CreateShading(format);
		runProperties.Bold = PropertyConverter.SerializeOnOffStyleProperty<Bold>(format, CharacterFormat.BoldKey);
		runProperties.Caps = PropertyConverter.SerializeOnOffStyleProperty<Caps>(format, CharacterFormat.AllCapsKey);
		runProperties.DoubleStrike = PropertyConverter.SerializeOnOffStyleProperty<DoubleStrike>(format, CharacterFormat.DoubleStrikethroughKey);
		runProperties.Color = CreateColor(format);
		runProperties.RunFonts = CreateRunFonts(format);
		runProperties.Italic = PropertyConverter.SerializeOnOffStyleProperty<Italic>(format, CharacterFormat.ItalicKey);
		runProperties.Languages = CreateLanguages(format);
		runProperties.Position = CreatePosition(format);
		runProperties.CharacterScale = CreateCharacterScale(format);
		runProperties.FontSize = CreateFontSize(format);
		runProperties.SmallCaps = PropertyConverter.SerializeOnOffStyleProperty<SmallCaps>(format, CharacterFormat.SmallCapsKey);
		runProperties.Spacing = CreateSpacing(format);
		runProperties.Strike = PropertyConverter.SerializeOnOffStyleProperty<Strike>(format, CharacterFormat.StrikethroughKey);
		runProperties.VerticalTextAlignment = CreateVerticalAlignment(format);
		runProperties.Underline = CreateUnderline(format);
		if (runProperties.ChildElements.Count > 0)
			return runProperties;
		return null;
	}

	/// <summary>
	/// Same mapping again, producing the run-property element used inside style declarations.
	/// WriteStyle calls it for character, paragraph and table styles.
	/// </summary>
	private StyleRunProperties CreateStyleRunProperties(CharacterFormat format)
	{
		StyleRunProperties runProperties = new StyleRunProperties();
		runProperties.Shading = CreateShading(format);
		runProperties.Bold = PropertyConverter.SerializeOnOffStyleProperty<Bold>(format, CharacterFormat.BoldKey);
		runProperties.Caps = PropertyConverter.SerializeOnOffStyleProperty<Caps>(format, CharacterFormat.AllCapsKey);
		runProperties.DoubleStrike = PropertyConverter.SerializeOnOffStyleProperty<DoubleStrike>(format, CharacterFormat.DoubleStrikethroughKey);
		runProperties.Color = CreateColor(format);
		runProperties.RunFonts = CreateRunFonts(format);
		runProperties.Italic = PropertyConverter.SerializeOnOffStyleProperty<Italic>(format, CharacterFormat.ItalicKey);
		runProperties.Languages = CreateLanguages(format);
		runProperties.Position = CreatePosition(format);
		runProperties.CharacterScale = CreateCharacterScale(format);
		runProperties.FontSize = CreateFontSize(format);
		runProperties.SmallCaps = PropertyConverter.SerializeOnOffStyleProperty<SmallCaps>(format, CharacterFormat.SmallCapsKey);
		runProperties.Spacing = CreateSpacing(format);
		runProperties.Strike = PropertyConverter.SerializeOnOffStyleProperty<Strike>(format, CharacterFormat.StrikethroughKey);
		runProperties.VerticalTextAlignment = CreateVerticalAlignment(format);
		runProperties.Underline = CreateUnderline(format);
		if (runProperties.ChildElements.Count > 0)
			return runProperties;
		return null;
	}

	/// <summary>
	/// Fourth copy of the mapping, producing the run properties for a numbering symbol. Like the
	/// others, it returns null when no setting in the format is present.
	/// </summary>
	private NumberingSymbolRunProperties CreateNumberingSymbolRunProperties(CharacterFormat format)
	{
		NumberingSymbolRunProperties runProperties = new NumberingSymbolRunProperties();
		runProperties.Shading = CreateShading(format);
		runProperties.Bold = PropertyConverter.SerializeOnOffStyleProperty<Bold>(format, CharacterFormat.BoldKey);
		runProperties.Caps = PropertyConverter.SerializeOnOffStyleProperty<Caps>(format, CharacterFormat.AllCapsKey);
		runProperties.DoubleStrike = PropertyConverter.SerializeOnOffStyleProperty<DoubleStrike>(format, CharacterFormat.DoubleStrikethroughKey);
		runProperties.Color = CreateColor(format);
		runProperties.RunFonts = CreateRunFonts(format);
		runProperties.Italic = PropertyConverter.SerializeOnOffStyleProperty<Italic>(format, CharacterFormat.ItalicKey);
		runProperties.Languages = CreateLanguages(format);
		runProperties.Position = CreatePosition(format);
		runProperties.CharacterScale = CreateCharacterScale(format);
		runProperties.FontSize = CreateFontSize(format);
		runProperties.SmallCaps = PropertyConverter.SerializeOnOffStyleProperty<SmallCaps>(format, CharacterFormat.SmallCapsKey);
		runProperties.Spacing = CreateSpacing(format);
		runProperties.Strike = PropertyConverter.SerializeOnOffStyleProperty<Strike>(format, CharacterFormat.StrikethroughKey);
		runProperties.VerticalTextAlignment = CreateVerticalAlignment(format);
		runProperties.Underline = CreateUnderline(format);
		if (runProperties.ChildElements.Count > 0)
			return runProperties;
		return null;
	}
}
