/*
 * Translates table-cell formatting and lists from the document object model into Open XML
 * WordprocessingML elements. Each cell helper reads one property through TryGetValue and returns
 * null when that property is unset, so callers can leave the element out. CreateNumbering builds
 * an abstract numbering definition and a numbering instance for a list, calling CreateLevel for
 * each level, and records both in two dictionaries keyed by the list. WriteNumberingPart later
 * copies everything in those dictionaries into a new numbering part, so only lists registered
 * before it runs reach the output.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Tables;
using TableCellBorders = DocumentFormat.OpenXml.Wordprocessing.TableCellBorders;
using TableCellVerticalAlignment = DocumentFormat.OpenXml.Wordprocessing.TableCellVerticalAlignment;
using TextDirection = DocumentFormat.OpenXml.Wordprocessing.TextDirection;
using TableWidth = Cyledex.Documents.ObjectModel.Tables.TableWidth;
using CellBorders = Cyledex.Documents.ObjectModel.Tables.TableCellBorders;
using CellVerticalAlignment = Cyledex.Documents.ObjectModel.Tables.TableCellVerticalAlignment;

internal sealed partial class DocumentConverter
{
	/// <summary>
	/// Returns null when the padding property is absent or null. Each side that is present is
	/// written in twips with the Dxa unit, formatted with the invariant culture so no
	/// locale-specific separators appear.
	/// </summary>
	private TableCellMargin CreateCellMargin(TableCellFormat cellFormat)
	{
		TableCellPadding tableCellPadding;
		if (!cellFormat.TryGetValue<TableCellPadding>(TableCellFormat.PaddingProperty, out tableCellPadding) || tableCellPadding == null)
		{
			return null;
		}

		var topCellMargin = new TableCellMargin();
		Length length;
		if (tableCellPadding.TryGetValue<Length>(TableCellPadding.LeftPaddingProperty, out length))
		{
			topCellMargin.LeftMargin = new LeftMargin
			{
				Type = TableWidthUnitValues.Dxa,
				Width = length.ToTwips().ToString(CultureInfo.InvariantCulture)
			};
		}

		Length length2;
		if (tableCellPadding.TryGetValue<Length>(TableCellPadding.TopPaddingProperty, out length2))
		{
			topCellMargin.TopMargin = new TopMargin
			{
				Type = TableWidthUnitValues.Dxa,
				Width = length2.ToTwips().ToString(CultureInfo.InvariantCulture)
			};
		}

		Length length3;
		if (tableCellPadding.TryGetValue<Length>(TableCellPadding.RightPaddingProperty, out length3))
		{
			topCellMargin.RightMargin = new RightMargin
			{
				Type = TableWidthUnitValues.Dxa,
				Width = length3.ToTwips().ToString(CultureInfo.InvariantCulture)
			};
		}

		Length length4;
		if (tableCellPadding.TryGetValue<Length>(TableCellPadding.BottomPaddingProperty, out length4))
		{
			topCellMargin.BottomMargin = new BottomMargin
			{
				Type = TableWidthUnitValues.Dxa,
				Width = length4.ToTwips().ToString(CultureInfo.InvariantCulture)
			};
		}

		// If no side had a value the margin element has no children and null is returned instead
		// of an empty element.
		return topCellMargin.ChildElements.Count <= 0 ? null : topCellMargin;
	}

	/// <summary>
	/// Returns null only when the borders property is absent or null. Once a borders object exists,
	/// an element is returned even if no side is set, which gives an empty border collection.
	/// </summary>
	private TableCellBorders CreateCellBorders(TableCellFormat cellFormat)
	{
		CellBorders tableCellBorders;
		if (!cellFormat.TryGetValue<CellBorders>(TableCellFormat.BordersProperty, out tableCellBorders) ||
			tableCellBorders == null)
		{
			return null;
		}

		var tableCellBorders2 = new TableCellBorders();
		// Each side element is attached before ApplyBorder fills it, with Length.Zero as the
		// second argument for every side.
		if (tableCellBorders.HasValue(CellBorders.LeftBorderProperty))
		{
			tableCellBorders2.LeftBorder = new LeftBorder();
			this.ApplyBorder(tableCellBorders.Left, Length.Zero, tableCellBorders2.LeftBorder);
		}

		if (tableCellBorders.HasValue(CellBorders.TopBorderProperty))
		{
			tableCellBorders2.TopBorder = new TopBorder();
			this.ApplyBorder(tableCellBorders.Top, Length.Zero, tableCellBorders2.TopBorder);
		}

		if (tableCellBorders.HasValue(CellBorders.RightBorderProperty))
		{
			tableCellBorders2.RightBorder = new RightBorder();
			this.ApplyBorder(tableCellBorders.Right, Length.Zero, tableCellBorders2.RightBorder);
		}

		if (tableCellBorders.HasValue(CellBorders.BottomBorderProperty))
		{
			tableCellBorders2.BottomBorder = new BottomBorder();
			this.ApplyBorder(tableCellBorders.Bottom, Length.Zero, tableCellBorders2.BottomBorder);
		}

		if (tableCellBorders.HasValue(CellBorders.InsideHorizontalBorderProperty))
		{
			tableCellBorders2.InsideHorizontalBorder = new InsideHorizontalBorder();
			this.ApplyBorder(tableCellBorders.InsideHorizontal, Length.Zero, tableCellBorders2.InsideHorizontalBorder);
		}

		if (tableCellBorders.HasValue(CellBorders.InsideVerticalBorderProperty))
		{
			tableCellBorders2.InsideVerticalBorder = new InsideVerticalBorder();
			this.ApplyBorder(tableCellBorders.InsideVertical, Length.Zero, tableCellBorders2.InsideVerticalBorder);
		}

		return tableCellBorders2;
	}

	/// <summary>
	/// Maps the three alignment values one to one. Any other enum value throws, with a message
	/// built from a resource format string, the enum type and the value.
	/// </summary>
	private TableCellVerticalAlignment CreateCellVerticalAlignment(TableCellFormat cellFormat)
	{
		CellVerticalAlignment tableCellVerticalAlignment;
		if (!cellFormat.TryGetValue<CellVerticalAlignment>(TableCellFormat.VerticalAlignmentProperty, out tableCellVerticalAlignment))
		{
			return null;
		}

		switch (tableCellVerticalAlignment)
		{
			case CellVerticalAlignment.Top:
				return new TableCellVerticalAlignment
				{
					Val = TableVerticalAlignmentValues.Top
				};

			case CellVerticalAlignment.Center:
				return new TableCellVerticalAlignment
				{
					Val = TableVerticalAlignmentValues.Center
				};

			case CellVerticalAlignment.Bottom:
				return new TableCellVerticalAlignment
				{
					Val = TableVerticalAlignmentValues.Bottom
				};

			default:
				throw new Exception(string.Format(ResourceStrings.GetString(1626260619), typeof(CellVerticalAlignment), tableCellVerticalAlignment));
		}
	}

	/// <summary>
	/// Both an absent preferred width and the Auto rule return null, so no cell width element is
	/// written for either.
	/// </summary>
	private TableCellWidth CreateCellWidth(TableCellFormat cellFormat)
	{
		TableWidthRule rule;
		Length length;
		int typeAsInt;
		double num;
		TableWidth tableWidth;
		if (!cellFormat.TryGetValue<TableWidth>(TableCellFormat.PreferredWidthProperty, out tableWidth))
		{
			return null;
		}
		else
		{
			rule = tableWidth.Rule;
		}

		switch (rule)
		{
			case TableWidthRule.Auto:
				return null;

			case TableWidthRule.Fixed:
				var tableCellWidth = new TableCellWidth();
				tableCellWidth.Type = TableWidthUnitValues.Dxa;
				// The point value is converted to twips and then truncated by the int cast, not
				// rounded as in the percentage case. For example, 72.03 points gives 1440.6 twips,
				// written as "1440".
				length = Length.FromPoints(tableWidth.Value);
				typeAsInt = (int)length.ToTwips();
				tableCellWidth.Width = typeAsInt.ToString(CultureInfo.InvariantCulture);
				return tableCellWidth;

			case TableWidthRule.Percentage:
				var tableCellWidth2 = new TableCellWidth();
				tableCellWidth2.Type = TableWidthUnitValues.Pct;
				// Word stores percentage widths in fiftieths of a percent, so the model's
				// percentage is multiplied by 50. For example, 25 % becomes 1250. A fractional
				// input is rounded to the nearest whole unit.
				num = tableWidth.Value * 50.0;
				tableCellWidth2.Width = ((int)Math.Round(num)).ToString(CultureInfo.InvariantCulture);
				return tableCellWidth2;
		}

		// Reached only for a rule other than Auto, Fixed or Percentage.
		throw new Exception(String.Format(ResourceStrings.GetString(1626260619), typeof(TableWidthRule), tableWidth.Rule));
	}

	/// <summary>
	/// Returns null when no direction is set. Unlike the vertical alignment mapping, an
	/// unrecognised direction does not throw but falls back to left-to-right, top-to-bottom.
	/// </summary>
	private TextDirection CreateTextDirection(TableCellFormat cellFormat)
	{
		TableCellTextDirection tableCellTextDirection;
		if (!cellFormat.TryGetValue<TableCellTextDirection>(TableCellFormat.TextDirectionProperty, out tableCellTextDirection))
		{
			return null;
		}

		switch (tableCellTextDirection)
		{
			case TableCellTextDirection.BottomToTop:
				return new TextDirection
				{
					Val = TextDirectionValues.BottomToTopLeftToRight
				};

			case TableCellTextDirection.LeftToRight:
				return new TextDirection
				{
					Val = TextDirectionValues.LefToRightTopToBottom
				};

			case TableCellTextDirection.TopToBottom:
				return new TextDirection
				{
					Val = TextDirectionValues.TopToBottomRightToLeft
				};

			default:
				return new TextDirection
				{
					Val = TextDirectionValues.LefToRightTopToBottom
				};
		}
	}

	/// <summary>
	/// The abstract id is the dictionary count before the add, so it is zero-based: the first list
	/// gets 0. The instance id is the instance count plus one, so the first list's instance gets 1
	/// and points back to abstract id 0.
	/// </summary>
	private NumberingInstance CreateNumbering(List list)
	{
		var value = new AbstractNum();
		value.AbstractNumberId = this.abstractNumberings.Count;
		this.abstractNumberings.Add(list, value);
		// The count is read after this list was added, so the first list gets 1001. w:nsid is a
		// four-byte hexBinary, so it is written as eight hex digits "000003E9" (four digits, as
		// before, fail schema validation). Each list gets a distinct Nsid as long as this
		// dictionary only grows.
		var text = (this.abstractNumberings.Count + 1000).ToString("X8");
		var value2 = new Nsid
		{
			Val = text
		};
		value.AppendChild(value2);
		// Levels are appended after the Nsid, in the order the list enumerates them.
		foreach (var current in list.Levels)
		{
			var level = this.CreateLevel(current);
			value.AppendChild(level);
		}

		var numberingInstance = new NumberingInstance();
		// While both dictionaries are only filled here, together, each NumberID equals its
		// AbstractNumberId plus one.
		numberingInstance.NumberID = this.numberingInstances.Count + 1;
		var numberingInstance2 = numberingInstance;
		var abstractNumId = new AbstractNumId();
		abstractNumId.Val = value.AbstractNumberId;
		numberingInstance2.AbstractNumId = abstractNumId;
		this.numberingInstances.Add(list, numberingInstance);
		return numberingInstance;
	}

	/// <summary>
	/// Builds one w:lvl from a list level. The level index is the depth cast to int, and optional
	/// parts such as the legal flag, symbol run properties, level text and paragraph properties are
	/// only added when the source provides them.
	/// </summary>
	private Level CreateLevel(ListLevel listLevel)
	{
		var level = new Level();
		level.LevelIndex = (int)listLevel.Depth;
		if (listLevel.IsLegal)
		{
			level.IsLegalNumberingStyle = new IsLegalNumberingStyle();
		}

		if (listLevel.NumberCharacterFormat != null)
		{
			level.NumberingSymbolRunProperties = this.CreateNumberingSymbolRunProperties(listLevel.NumberCharacterFormat);
		}

		// Center and Right map directly; every other alignment value is written as Left.
		switch (listLevel.NumberAlignment)
		{
			case ListNumberAlignment.Center:
				level.LevelJustification = new LevelJustification
				{
					Val = LevelJustificationValues.Center
				};
				break;

			case ListNumberAlignment.Right:
				level.LevelJustification = new LevelJustification
				{
					Val = LevelJustificationValues.Right
				};
				break;

			default:
				level.LevelJustification = new LevelJustification
				{
					Val = LevelJustificationValues.Left
				};
				break;
		}

		// A null or empty number format writes no level text element.
		if (!string.IsNullOrEmpty(listLevel.NumberFormat))
		{
			level.LevelText = new LevelText
			{
				Val = listLevel.NumberFormat
			};
		}

		// Styles not listed here, including any future enum values, are written as bullets.
		switch (listLevel.NumberStyle)
		{
			case NumberStyle.Decimal:
				level.NumberingFormat = new NumberingFormat
				{
					Val = NumberFormatValues.Decimal
				};
				break;

			case NumberStyle.DecimalZero:
				level.NumberingFormat = new NumberingFormat
				{
					Val = NumberFormatValues.DecimalZero
				};
				break;

			case NumberStyle.LowerLetter:
				level.NumberingFormat = new NumberingFormat
				{
					Val = NumberFormatValues.LowerLetter
				};
				break;

			case NumberStyle.LowerRoman:
				level.NumberingFormat = new NumberingFormat
				{
					Val = NumberFormatValues.LowerRoman
				};
				break;

			case NumberStyle.None:
				level.NumberingFormat = new NumberingFormat
				{
					Val = NumberFormatValues.None
				};
				break;

			case NumberStyle.UpperLetter:
				level.NumberingFormat = new NumberingFormat
				{
					Val = NumberFormatValues.UpperLetter
				};
				break;

			case NumberStyle.UpperRoman:
				level.NumberingFormat = new NumberingFormat
				{
					Val = NumberFormatValues.UpperRoman
				};
				break;

			default:
				level.NumberingFormat = new NumberingFormat
				{
					Val = NumberFormatValues.Bullet
				};
				break;
		}

		if (listLevel.ParagraphFormat != null)
		{
			level.PreviousParagraphProperties = this.CreatePreviousParagraphProperties(listLevel.ParagraphFormat);
		}

		// ListDepth.None writes a restart value of 0, which in WordprocessingML means this level
		// never restarts.
		if (listLevel.RestartAfterLevel == ListDepth.None)
		{
			level.LevelRestart = new LevelRestart
			{
				Val = 0
			};
		}
		else if ((int)listLevel.RestartAfterLevel < (int)listLevel.Depth - 1)
		{
			level.LevelRestart = new LevelRestart
			{
				Val = (int)listLevel.RestartAfterLevel + 1
			};
		}

		level.StartNumberingValue = new StartNumberingValue
		{
			Val = listLevel.StartAt
		};
		// Only Space and Nothing produce a suffix element. Any other trailing character leaves the
		// suffix out.
		switch (listLevel.NumberTrailingCharacter)
		{
			case ListNumberTrailingCharacter.Space:
				level.LevelSuffix = new LevelSuffix
				{
					Val = LevelSuffixValues.Space
				};
				break;

			case ListNumberTrailingCharacter.Nothing:
				level.LevelSuffix = new LevelSuffix
				{
					Val = LevelSuffixValues.Nothing
				};
				break;
		}

		return level;
	}

	/// <summary>
	/// Writes nothing, and adds no part, when no list was registered.
	/// </summary>
	private void WriteNumberingPart()
	{
		if (this.abstractNumberings == null || this.abstractNumberings.Count == 0)
		{
			return;
		}

		mainDocumentPart.AddNewPart<NumberingDefinitionsPart>();
		this.mainDocumentPart.NumberingDefinitionsPart.Numbering = new Numbering();
		var numbering2 = this.mainDocumentPart.NumberingDefinitionsPart.Numbering = new Numbering();
		Numbering numbering3 = numbering2;
		Numbering numbering4 = numbering2;
		// All abstract definitions are appended before all instances, since the numbering schema
		// requires w:abstractNum elements to come before w:num elements.
		OpenXmlElement[] array = this.abstractNumberings.Values.ToArray<AbstractNum>();
		numbering4.Append(array);
		array = this.numberingInstances.Values.ToArray<NumberingInstance>();
		numbering3.Append(array);
	}
}
