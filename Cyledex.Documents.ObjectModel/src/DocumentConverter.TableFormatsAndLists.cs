/*
 * Converts table, row and cell properties and list numbering definitions from the Open XML
 * wordprocessing model into the document object model, as part of DocumentConverter. Each
 * converter reads one Open XML element, falls back to a default when an attribute is missing, and
 * returns a new object-model value that the caller assigns. Cell formatting is built by
 * ConvertTableCellFormat, which calls the shading, border, padding, width, direction and alignment
 * converters for each child element it finds. Lists are built by CreateList, which resolves a
 * numbering instance to its abstract definition and then fills one list level per Level element
 * through ApplyListLevel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Documents.ObjectModel;
using OpenXml = DocumentFormat.OpenXml;
using Tables = Cyledex.Documents.ObjectModel.Tables;

// ReSharper disable CheckNamespace

internal sealed partial class DocumentConverter {
	/// <summary>
	/// Returns null for any pattern other than Clear or Solid, so those shadings produce no
	/// background at all. A missing pattern value is treated as Clear.
	/// </summary>
	private Brush ConvertShading(OpenXml.Wordprocessing.Shading element) {
		var pattern = element.Val != null && element.Val.HasValue
			? element.Val.Value : OpenXml.Wordprocessing.ShadingPatternValues.Clear;

		switch (pattern) {
			// With a Clear pattern the fill colour, plus its theme fill, shade and tint, decides
			// the brush; Transparent is the fallback colour.
			case OpenXml.Wordprocessing.ShadingPatternValues.Clear:
				return GetBrushFromShading(element.Fill, element.ThemeFill, element.ThemeFillShade, element.ThemeFillTint, Colors.Transparent);
			// With a Solid pattern the foreground Color covers the whole cell, so the fill and
			// theme attributes are ignored.
			case OpenXml.Wordprocessing.ShadingPatternValues.Solid:
				return GetBrushFromShading(element.Color, null, null, null, Colors.Transparent);
			default:
				return null;
		}
	}

	/// <summary>
	/// Any alignment value other than Left, Right or Center maps to Left, the same result as an
	/// explicit Left.
	/// </summary>
	private Tables.TableHorizontalAlignment ConvertRowAlignment(OpenXml.Wordprocessing.TableRowAlignmentValues alignment) {
		switch (alignment) {
			case OpenXml.Wordprocessing.TableRowAlignmentValues.Left:
				return Tables.TableHorizontalAlignment.Left;
			case OpenXml.Wordprocessing.TableRowAlignmentValues.Right:
				return Tables.TableHorizontalAlignment.Right;
			case OpenXml.Wordprocessing.TableRowAlignmentValues.Center:
				return Tables.TableHorizontalAlignment.Center;
			default:
				return Tables.TableHorizontalAlignment.Left;
		}
	}

	/// <summary>
	/// Returns null when there is no borders element. Otherwise only the sides that are present get
	/// a border; the other sides keep the defaults of a new TableBorders.
	/// </summary>
	private Tables.TableBorders ConvertTableBorders(OpenXml.Wordprocessing.TableBorders element) {
		Tables.TableBorders borders = null;

		if (element != null) {
			borders = new Tables.TableBorders();
			if (element.LeftBorder != null) borders.Left = ReadBorder(element.LeftBorder);
			if (element.TopBorder != null) borders.Top = ReadBorder(element.TopBorder);
			if (element.RightBorder != null) borders.Right = ReadBorder(element.RightBorder);
			if (element.BottomBorder != null) borders.Bottom = ReadBorder(element.BottomBorder);
			if (element.InsideHorizontalBorder != null) borders.InsideHorizontal = ReadBorder(element.InsideHorizontalBorder);
			if (element.InsideVerticalBorder != null) borders.InsideVertical = ReadBorder(element.InsideVerticalBorder);
		}

		return borders;
	}

	/// <summary>
	/// Returns null when there is no element or no width value, so callers can leave the target's
	/// preferred width unchanged.
	/// </summary>
	private Tables.TableWidth? ConvertTableWidth(OpenXml.Wordprocessing.TableWidthType element) {
		if (element == null || element.Width == null || !element.Width.HasValue)
			return null;

		// A missing width type is read as Dxa, so a bare numeric width becomes a fixed width.
		var type = element.Type != null && element.Type.HasValue
			? element.Type.Value : OpenXml.Wordprocessing.TableWidthUnitValues.Dxa;

		switch (type) {
			case OpenXml.Wordprocessing.TableWidthUnitValues.Auto:
				return Tables.TableWidth.Auto();
			case OpenXml.Wordprocessing.TableWidthUnitValues.Dxa:
				if (element.Width == null || !element.Width.HasValue) 
					throw new Exception(String.Format(Strings.ObjectModelBridge_TableWidthCannotBeNull));
				// A Dxa width must parse as a whole number; any other text throws with the
				// offending value in the message.
				int fixedTableRowWidth;
				if (!Int32.TryParse(element.Width.Value, out fixedTableRowWidth))
					throw new Exception(String.Format(Strings.ObjectModelBridge_TableWidthInvalid, element.Width.Value));
				return Tables.TableWidth.Fixed((Length)fixedTableRowWidth);
			// A Pct width is read as fiftieths of a percent through the BrushParser helper before
			// becoming a percentage width.
			case OpenXml.Wordprocessing.TableWidthUnitValues.Pct:
				if (element.Width == null || !element.Width.HasValue)
					throw new Exception(String.Format(Strings.ObjectModelBridge_TableWidthCannotBeNull));
				var preferredPercentageWidth = BrushParser.GetPercentageFromOpenXmlFiftiethsOfAPercent(element.Width.Value);
				return Tables.TableWidth.Percentage(preferredPercentageWidth);
			// Any other unit type gives null, the same result as a missing width.
			default:
				return null;
		}
	}

	/// <summary>
	/// Left and right margins are table width elements and count only when their type is Dxa or
	/// missing. Top and bottom go through the dxa string helper, so each side follows its own
	/// parsing rule. Sides that give no value keep the defaults of a new TableCellPadding.
	/// </summary>
	private Tables.TableCellPadding ConvertDefaultCellPadding(OpenXml.Wordprocessing.TableCellMarginDefault element) {
		if (element == null) return null;

		var margins = new Tables.TableCellPadding();

		var left = element.TableCellLeftMargin;
		if (left != null) {
			if (left.Width != null && left.Width.HasValue) {
				if (left.Type == null || left.Type.Value == OpenXml.Wordprocessing.TableWidthValues.Dxa) {
					margins.Left = Length.FromTwips(left.Width.Value);
				}
			}
		}

		var marginTop = BrushParser.GetLengthFromDxaStringType(element.TopMargin);
		if (marginTop.HasValue) margins.Top = marginTop.Value;

		var right = element.TableCellRightMargin;
		if (right != null) {
			if (right.Width != null && right.Width.HasValue) {
				if (right.Type == null || right.Type.Value == OpenXml.Wordprocessing.TableWidthValues.Dxa) {
					margins.Right = Length.FromTwips(right.Width.Value);
				}
			}
		}

		var marginBottom = BrushParser.GetLengthFromDxaStringType(element.BottomMargin);
		if (marginBottom.HasValue) margins.Bottom = marginBottom.Value;

		return margins;
	}

	/// <summary>
	/// Returns a length only for a Dxa or untyped indent; a missing indent, a missing width or any
	/// other unit gives zero.
	/// </summary>
	private Length ConvertTableIndent(OpenXml.Wordprocessing.TableIndentation element) {
		if (element != null && element.Width != null && element.Width.HasValue) {
			if (element.Type == null || element.Type.Value == OpenXml.Wordprocessing.TableWidthUnitValues.Dxa) {
				return Length.FromTwips(element.Width.Value);
			}
		}
		return Length.Zero;
	}

	/// <summary>
	/// Only the row height is read from the row properties; every other row setting keeps the
	/// defaults of a new TableRowFormat.
	/// </summary>
	private Tables.TableRowFormat ConvertTableRowFormat(OpenXml.Wordprocessing.TableRowProperties element) {
		var cellPadding = new Tables.TableRowFormat();

		var height = element.GetFirstChild<OpenXml.Wordprocessing.TableRowHeight>();
		if (height != null)
			cellPadding.Height = ConvertRowHeight(height);

		return cellPadding;
	}

	/// <summary>
	/// Decides the row height from the value and the height rule together. For example, a value of
	/// 400 with no rule gives AtLeast of 400 twips, while a rule with no value gives Auto.
	/// </summary>
	private Tables.TableRowHeight ConvertRowHeight(OpenXml.Wordprocessing.TableRowHeight element) {
		Length? height = null;
		if (element.Val != null && element.Val.HasValue)
			height = Length.FromTwips(element.Val.Value);

		// When the rule is missing, a value alone is read as a minimum height.
		if (element.HeightType == null || !element.HeightType.HasValue) {
			if (height.HasValue)
				return Cyledex.Documents.ObjectModel.Tables.TableRowHeight.AtLeast(height.Value);
			else
				return Tables.TableRowHeight.Auto();
		}

		switch (element.HeightType.Value) {
			case OpenXml.Wordprocessing.HeightRuleValues.AtLeast:
				// AtLeast and Exact both need a value; without one they fall back to Auto rather
				// than a zero height.
				if (!height.HasValue)
					return Tables.TableRowHeight.Auto();
				return Tables.TableRowHeight.AtLeast(height.Value);
			case OpenXml.Wordprocessing.HeightRuleValues.Exact:
				if (!height.HasValue)
					return Tables.TableRowHeight.Auto();
				return Tables.TableRowHeight.Exact(height.Value);
			// The Auto rule, like any other rule, ignores the value and gives Auto.
			default:
				return Tables.TableRowHeight.Auto();
		}
	}

	/// <summary>
	/// Reads the cell-level children by their first occurrence, so if a kind of child appears more
	/// than once, only the first is used. Properties whose child is absent keep the defaults of a
	/// new TableCellFormat.
	/// </summary>
	private Tables.TableCellFormat ConvertTableCellFormat(OpenXml.OpenXmlCompositeElement element) {
		var fmt = new Tables.TableCellFormat();

		var shading = element.GetFirstChild<OpenXml.Wordprocessing.Shading>();
		if (shading != null) {
			// ConvertShading can return null for an unsupported pattern, which leaves Background
			// null.
			fmt.Background = ConvertShading(shading);
		}

		var borders = element.GetFirstChild<OpenXml.Wordprocessing.TableCellBorders>();
		if (borders != null) {
			fmt.Borders = ConvertCellBorders(borders);
		}

		var fitText = element.GetFirstChild<OpenXml.Wordprocessing.TableCellFitText>();
		// FitText is only ever set to true here; an Off value or a missing value leaves it at its
		// default.
		if (fitText != null && fitText.Val != null && fitText.Val.HasValue) {
			if (fitText.Val.Value == OpenXml.Wordprocessing.OnOffOnlyValues.On) {
				fmt.FitText = true;
			}
		}

		var cellPadding = element.GetFirstChild<OpenXml.Wordprocessing.TableCellMargin>();
		// ConvertCellPadding returns null when the margin child is absent, so the null check keeps
		// the default padding in that case.
		var padding = ConvertCellPadding(cellPadding);
		if (padding != null)
			fmt.Padding = padding;

		var preferredWidth = element.GetFirstChild<OpenXml.Wordprocessing.TableCellWidth>();
		// ConvertTableWidth accepts null and returns null for it, so no separate presence check is
		// needed before the call.
		var width = ConvertTableWidth(preferredWidth);
		if (width.HasValue)
			fmt.PreferredWidth = width.Value;

		var direction = element.GetFirstChild<OpenXml.Wordprocessing.TextDirection>();
		if (direction != null && direction.Val != null && direction.Val.HasValue) {
			fmt.TextDirection = ConvertTextDirection(direction.Val.Value);
		}

		var verticalAlignment = element.GetFirstChild<OpenXml.Wordprocessing.TableCellVerticalAlignment>();
		if (verticalAlignment != null && verticalAlignment.Val != null && verticalAlignment.Val.HasValue) {
			fmt.VerticalAlignment = ConvertVerticalAlignment(verticalAlignment.Val.Value);
		}

		// The parsed value is the no-wrap flag, so WrapText is its negation. For example, noWrap
		// set on gives WrapText false, and a missing noWrap leaves WrapText unchanged.
		var noWrap = element.GetFirstChild<OpenXml.Wordprocessing.NoWrap>();
		var wrap = BrushParser.GetBoolFromOpenXmlOnOffType(noWrap);
		if (wrap.HasValue) fmt.WrapText = !wrap.Value;

		return fmt;
	}

	/// <summary>
	/// Same side-by-side copying as ConvertTableBorders, but into a cell border set: null in gives
	/// null out, and absent sides keep their defaults.
	/// </summary>
	private Tables.TableCellBorders ConvertCellBorders(OpenXml.Wordprocessing.TableCellBorders element) {
		Tables.TableCellBorders borders = null;
		if (element != null) {
			borders = new Tables.TableCellBorders();
			if (element.LeftBorder != null) borders.Left = ReadBorder(element.LeftBorder);
			if (element.TopBorder != null) borders.Top = ReadBorder(element.TopBorder);
			if (element.RightBorder != null) borders.Right = ReadBorder(element.RightBorder);
			if (element.BottomBorder != null) borders.Bottom = ReadBorder(element.BottomBorder);
			if (element.InsideHorizontalBorder != null) borders.InsideHorizontal = ReadBorder(element.InsideHorizontalBorder);
			if (element.InsideVerticalBorder != null) borders.InsideVertical = ReadBorder(element.InsideVerticalBorder);
		}
		return borders;
	}

	/// <summary>
	/// Returns null when there is no margin element; otherwise each side is set only when the dxa
	/// helper yields a length.
	/// </summary>
	private Tables.TableCellPadding ConvertCellPadding(OpenXml.Wordprocessing.TableCellMargin element) {
		if (element == null) return null;

		var padding = new Tables.TableCellPadding();

		var left = BrushParser.GetLengthFromDxaStringType(element.LeftMargin);
		if (left.HasValue) padding.Left = left.Value;

		var top = BrushParser.GetLengthFromDxaStringType(element.TopMargin);
		if (top.HasValue) padding.Top = top.Value;

		var right = BrushParser.GetLengthFromDxaStringType(element.RightMargin);
		if (right.HasValue) padding.Right = right.Value;

		var bottom = BrushParser.GetLengthFromDxaStringType(element.BottomMargin);
		if (bottom.HasValue) padding.Bottom = bottom.Value;

		return padding;
	}

	/// <summary>
	/// Each direction and its 2010 counterpart map to the same value. Any value not listed falls
	/// back to LeftToRight.
	/// </summary>
	private Tables.TableCellTextDirection ConvertTextDirection(OpenXml.Wordprocessing.TextDirectionValues type) {
		switch (type) {
			case OpenXml.Wordprocessing.TextDirectionValues.BottomToTopLeftToRight:
			case OpenXml.Wordprocessing.TextDirectionValues.BottomToTopLeftToRight2010:
				return Tables.TableCellTextDirection.BottomToTop;
			case OpenXml.Wordprocessing.TextDirectionValues.LefToRightTopToBottom:
			case OpenXml.Wordprocessing.TextDirectionValues.LeftToRightTopToBottom2010:
				return Tables.TableCellTextDirection.LeftToRight;
			case OpenXml.Wordprocessing.TextDirectionValues.TopToBottomRightToLeft:
			case OpenXml.Wordprocessing.TextDirectionValues.TopToBottomRightToLeft2010:
				return Tables.TableCellTextDirection.TopToBottom;
			default:
				return Tables.TableCellTextDirection.LeftToRight;
		}
	}

	/// <summary>
	/// Values other than Bottom, Center or Top, for example Both, fall back to Top.
	/// </summary>
	private Tables.TableCellVerticalAlignment ConvertVerticalAlignment(OpenXml.Wordprocessing.TableVerticalAlignmentValues type) {
		switch (type) {
			case OpenXml.Wordprocessing.TableVerticalAlignmentValues.Bottom:
				return Tables.TableCellVerticalAlignment.Bottom;
			case OpenXml.Wordprocessing.TableVerticalAlignmentValues.Center:
				return Tables.TableCellVerticalAlignment.Center;
			case OpenXml.Wordprocessing.TableVerticalAlignmentValues.Top:
				return Tables.TableCellVerticalAlignment.Top;
			default:
				return Tables.TableCellVerticalAlignment.Top;
		}
	}

	/// <summary>
	/// Builds the flags that say which conditional parts of a table style apply, from the table
	/// look attributes.
	/// </summary>
	private Tables.TableStyleConditionalFormattingUsage ConvertConditionalFormatting(OpenXml.Wordprocessing.TableLook tableLook) {
		// Without a tblLook element the result is first row, first column and banded rows.
		if (tableLook == null) {
			return Tables.TableStyleConditionalFormattingUsage.FirstRow
				| Tables.TableStyleConditionalFormattingUsage.FirstColumn
				| Tables.TableStyleConditionalFormattingUsage.BandedRows;
		}

		// A tblLook that has none of the six attributes turns on every conditional part.
		if (tableLook != null &&
				tableLook.FirstRow == null &&
				tableLook.LastRow == null &&
				tableLook.FirstColumn == null &&
				tableLook.LastColumn == null &&
				tableLook.NoHorizontalBand == null &&
				tableLook.NoVerticalBand == null) {
			return Tables.TableStyleConditionalFormattingUsage.All;
		}

		var usage = Tables.TableStyleConditionalFormattingUsage.None;

		// First and last row and column are on when their attribute is absent or true. For
		// example, FirstRow true and LastRow false, with the other attributes absent, gives
		// FirstRow, FirstColumn and LastColumn, and no banding.
		if (tableLook.FirstRow == null || (tableLook.FirstRow.HasValue && tableLook.FirstRow.Value))
			usage |= Tables.TableStyleConditionalFormattingUsage.FirstRow;
		if (tableLook.LastRow == null || (tableLook.LastRow.HasValue && tableLook.LastRow.Value))
			usage |= Tables.TableStyleConditionalFormattingUsage.LastRow;
		if (tableLook.FirstColumn == null || (tableLook.FirstColumn.HasValue && tableLook.FirstColumn.Value))
			usage |= Tables.TableStyleConditionalFormattingUsage.FirstColumn;
		if (tableLook.LastColumn == null || (tableLook.LastColumn.HasValue && tableLook.LastColumn.Value))
			usage |= Tables.TableStyleConditionalFormattingUsage.LastColumn;

		// Banding is the opposite case: it is on only when the NoHorizontalBand or NoVerticalBand
		// attribute is present and false, so an absent attribute leaves banding off.
		if (tableLook.NoHorizontalBand != null && tableLook.NoHorizontalBand.HasValue && !(tableLook.NoHorizontalBand.Value))
			usage |= Tables.TableStyleConditionalFormattingUsage.BandedRows;
		if (tableLook.NoVerticalBand != null && tableLook.NoVerticalBand.HasValue && !(tableLook.NoVerticalBand.Value))
			usage |= Tables.TableStyleConditionalFormattingUsage.BandedColumns;

		return usage;
	}

	/// <summary>
	/// The new list is added to the document and to listsById before the numbering lookup, so it is
	/// registered even when the lookup falls back to a preset.
	/// </summary>
	private List CreateList(int instance) {
		var list = new List();
		document.Lists.Add(list);
		listsById.Add(instance, list);

		// Matches the numbering instance whose id equals the requested instance number; the first
		// match wins.
		var instanceElement = mainPart.NumberingDefinitionsPart.Numbering.Elements<OpenXml.Wordprocessing.NumberingInstance>()
			.FirstOrDefault((n) => instance == n.NumberID);

		// An instance that is not in the numbering part gives a plain decimal list.
		if (instanceElement == null) {
			list.ApplyListPreset(ListTemplateType.ArabicDecimalNumber);
			return list;
		}

		// A numbering instance without an abstract id reference is resolved against abstract id 0.
		int abstractNumId;
		if (instanceElement.AbstractNumId != null && instanceElement.AbstractNumId.Val != null && instanceElement.AbstractNumId.Val.HasValue)
			abstractNumId = instanceElement.AbstractNumId.Val.Value;
		else 
			abstractNumId = 0;

		var abstractList = mainPart.NumberingDefinitionsPart.Numbering.Elements<OpenXml.Wordprocessing.AbstractNum>().
			FirstOrDefault(n => abstractNumId == n.AbstractNumberId);
			
		// A missing abstract definition also falls back to the plain decimal preset.
		if (abstractList == null) {
			list.ApplyListPreset(ListTemplateType.ArabicDecimalNumber);
			return list;
		}

		// Only the levels that the abstract definition declares are filled; the others keep
		// whatever the new List gives them.
		var levels = abstractList.Elements<OpenXml.Wordprocessing.Level>();
		foreach (var level in levels)
			ApplyListLevel(list, level);

		return list;
	}

	/// <summary>
	/// Fills the list level chosen by the level index. The legal flag, number alignment, number
	/// style and trailing character are always written, using defaults when the source attribute is
	/// missing. Number character format, number text, paragraph format, restart and start value are
	/// written only when present.
	/// </summary>
	private void ApplyListLevel(List listToFill, OpenXml.Wordprocessing.Level levelToApply) {
		var level = listToFill.Levels[levelToApply.LevelIndex.Value];

		var legal = BrushParser.GetBoolFromOpenXmlOnOffType(levelToApply.IsLegalNumberingStyle);
		if (legal.HasValue)
			level.IsLegal = legal.Value;
		else
			level.IsLegal = false;

		if (levelToApply.NumberingSymbolRunProperties != null) 
			level.NumberCharacterFormat = GetCharacterFormatFromOpenXmlRunProperties(levelToApply.NumberingSymbolRunProperties);

		// Right and Center are kept; every other justification, and a missing one, becomes Left.
		if (levelToApply.LevelJustification != null && levelToApply.LevelJustification.Val != null && levelToApply.LevelJustification.Val.HasValue) {
			switch (levelToApply.LevelJustification.Val.Value) {
				case OpenXml.Wordprocessing.LevelJustificationValues.Right:
					level.NumberAlignment = ListNumberAlignment.Right;
					break;
				case OpenXml.Wordprocessing.LevelJustificationValues.Center:
					level.NumberAlignment = ListNumberAlignment.Center;
					break;
				default:
					level.NumberAlignment = ListNumberAlignment.Left;
					break;
			}
		}
		else {
			level.NumberAlignment = ListNumberAlignment.Left;
		}

		if (levelToApply.LevelText != null && levelToApply.LevelText.Val != null && levelToApply.LevelText.Val.HasValue)
			level.NumberFormat = levelToApply.LevelText.Val.Value;

		if (levelToApply.NumberingFormat != null && levelToApply.NumberingFormat.Val != null && levelToApply.NumberingFormat.Val.HasValue) {
			// Every decimal variant, including the enclosed and full-width forms, maps to plain
			// Decimal. Any format not listed here, such as bullet or ordinal, becomes Bullet.
			switch (levelToApply.NumberingFormat.Val.Value) {
				case OpenXml.Wordprocessing.NumberFormatValues.Decimal:
				case OpenXml.Wordprocessing.NumberFormatValues.DecimalFullWidth:
				case OpenXml.Wordprocessing.NumberFormatValues.DecimalHalfWidth:
				case OpenXml.Wordprocessing.NumberFormatValues.DecimalEnclosedCircle:
				case OpenXml.Wordprocessing.NumberFormatValues.DecimalFullWidth2:
				case OpenXml.Wordprocessing.NumberFormatValues.DecimalEnclosedFullstop:
				case OpenXml.Wordprocessing.NumberFormatValues.DecimalEnclosedParen:
				case OpenXml.Wordprocessing.NumberFormatValues.DecimalEnclosedCircleChinese:
					level.NumberStyle = NumberStyle.Decimal;
					break;
				case OpenXml.Wordprocessing.NumberFormatValues.DecimalZero:
					level.NumberStyle = NumberStyle.DecimalZero;
					break;
				case OpenXml.Wordprocessing.NumberFormatValues.LowerLetter:
					level.NumberStyle = NumberStyle.LowerLetter;
					break;
				case OpenXml.Wordprocessing.NumberFormatValues.LowerRoman:
					level.NumberStyle = NumberStyle.LowerRoman;
					break;
				case OpenXml.Wordprocessing.NumberFormatValues.None:
					level.NumberStyle = NumberStyle.None;
					break;
				case OpenXml.Wordprocessing.NumberFormatValues.UpperLetter:
					level.NumberStyle = NumberStyle.UpperLetter;
					break;
				case OpenXml.Wordprocessing.NumberFormatValues.UpperRoman:
					level.NumberStyle = NumberStyle.UpperRoman;
					break;
				default:
					level.NumberStyle = NumberStyle.Bullet;
					break;
			}
		}
		else {
			// A level without a numbering format is treated as a bullet level.
			level.NumberStyle = NumberStyle.Bullet;
		}

		if (levelToApply.PreviousParagraphProperties != null) {
			level.ParagraphFormat = ReadParagraphFormat(levelToApply.PreviousParagraphProperties);
		}

		// The restart attribute is one-based, while ListDepth is zero-based. For example, a
		// restart value of 1 gives depth 0.
		if (levelToApply.LevelRestart != null && levelToApply.LevelRestart.Val != null && levelToApply.LevelRestart.Val.HasValue)
			level.RestartAfterLevel = (ListDepth)(levelToApply.LevelRestart.Val.Value - 1);

		if (levelToApply.StartNumberingValue != null && levelToApply.StartNumberingValue.Val != null && levelToApply.StartNumberingValue.Val.HasValue)
			level.StartAt = levelToApply.StartNumberingValue.Val.Value;

		// Space and Tab are kept, and any other suffix value means no trailing character. A
		// missing suffix defaults to Tab.
		if (levelToApply.LevelSuffix != null && levelToApply.LevelSuffix.Val != null && levelToApply.LevelSuffix.Val.HasValue) {
			switch (levelToApply.LevelSuffix.Val.Value) {
				case OpenXml.Wordprocessing.LevelSuffixValues.Space:
					level.NumberTrailingCharacter = ListNumberTrailingCharacter.Space;
					break;
				case OpenXml.Wordprocessing.LevelSuffixValues.Tab:
					level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;
					break;
				default:
					level.NumberTrailingCharacter = ListNumberTrailingCharacter.Nothing;
					break;
			}
		}
		else {
			level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;
		}
	}

	/// <summary>
	/// The explicit ASCII font name takes priority over the ASCII theme font, which is resolved
	/// through ResolveThemeFont. Null is returned when neither attribute is set.
	/// </summary>
	private string GetFontName(OpenXml.Wordprocessing.RunFonts element) {
		string fontFamily;
		if (element.Ascii != null && element.Ascii.HasValue) {
			fontFamily = element.Ascii;
		}
		else if (element.AsciiTheme != null && element.AsciiTheme.HasValue) {
			var themeFont = element.AsciiTheme.Value;
			fontFamily = ResolveThemeFont(themeFont);
		}
		else {
			return null;
		}
		return fontFamily;
	}
}
