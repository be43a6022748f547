/*
 * Converts Open XML Wordprocessing table, row and cell properties into the toolkit's format
 * objects, and turns numbering ids into toolkit lists. Each converter reads child elements by type
 * and sets a target property only when the source carries a usable value, so anything absent keeps
 * the toolkit default. Padding and cell-margin converters return null when their source element is
 * missing, which lets callers tell "not specified" apart from zero. List resolution shares state
 * across calls: listsById caches one List per numbering instance id, and abstractNumGuids holds
 * one generated title per abstract numbering id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml.Wordprocessing;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Tables;
using List = Cyledex.Toolkit.Documents.List;
using Level = DocumentFormat.OpenXml.Wordprocessing.Level;
using Shading = DocumentFormat.OpenXml.Wordprocessing.Shading;
using TableCellBorders = Cyledex.Toolkit.Documents.Tables.TableCellBorders;
using TableCellVerticalAlignment = Cyledex.Toolkit.Documents.Tables.TableCellVerticalAlignment;
using TableRowHeight = Cyledex.Toolkit.Documents.Tables.TableRowHeight;
using TableWidth = Cyledex.Toolkit.Documents.Tables.TableWidth;

internal sealed partial class OpenXmlConverter
{
	/// <summary>
	/// Left and right prefer the legacy left/right margin elements and consult start/end only when
	/// those elements are absent entirely; top and bottom always go through the shared width
	/// helper.
	/// </summary>
	private TableCellPadding ConvertDefaultCellPadding(TableCellMarginDefault marginDefault)
	{
		if (marginDefault == null)
			return null;

		TableCellPadding padding = new TableCellPadding();
		
		//left
		if (marginDefault.TableCellLeftMargin != null)
		{
			var left = marginDefault.TableCellLeftMargin;
			// A missing type is treated as dxa (twips); a pct or auto width leaves Left unset, and
			// the start margin is not tried in that case because the else branch is skipped.
			// Example: w="108" with no type gives 108 twips.
			if (left != null && left.Width.HasValue && (left.Type == null ||
													   left.Type.Value == TableWidthValues.Dxa))
			{
				padding.Left = Length.FromTwips(left.Width.Value);
			}
		}
		else
		{
			Length? padLeft = OnOffHelper.TableWidthToLength(marginDefault.StartMargin);
			if (padLeft != null)
				padding.Left = padLeft.Value;
		}
		//top
		Length? padTop = OnOffHelper.TableWidthToLength(marginDefault.TopMargin);
		if (padTop != null)
			padding.Top = padTop.Value;

		//right
		if (marginDefault.TableCellRightMargin != null)
		{
			var right = marginDefault.TableCellRightMargin;
			// Right follows the same rule as left: the end margin is the fallback only when no
			// right element exists.
			if (right != null && right.Width.HasValue && (right.Type == null ||
														 right.Type.Value == TableWidthValues.Dxa))
			{
				padding.Right = Length.FromTwips(right.Width.Value);
			}
		}
		else
		{
			Length? padRight = OnOffHelper.TableWidthToLength(marginDefault.EndMargin);
			if (padRight != null)
				padding.Right = padRight.Value;
		}

		//bottom
		Length? padBottom = OnOffHelper.TableWidthToLength(marginDefault.BottomMargin);
		if (padBottom != null)
			padding.Bottom = padBottom.Value;
		return padding;
	}
	
	private Length ConvertTableIndentation(TableIndentation indent)
	{
		// Only twip or untyped widths are converted; any other unit, or a missing element, yields
		// zero rather than null. Example: w="720" with type dxa gives 720 twips, half an inch.
		if(indent != null && indent.Width != null && ((indent.Type == null || indent.Type.Value == TableWidthUnitValues.Dxa)))
		{
			return Length.Parse(indent.Width.InnerText, LengthUnit.Twip);
		}
		return Length.Zero;
	}

	/// <summary>
	/// properties must not be null, since children are read from it directly; properties that are
	/// not present keep the defaults of a new TableRowFormat.
	/// </summary>
	private TableRowFormat ConvertTableRowFormat(TableRowProperties properties)
	{
		TableRowFormat format = new TableRowFormat();

		CantSplit cantSplit = properties.GetFirstChild<CantSplit>();
		// A null on/off result is folded to false before negation, so only a cantSplit that
		// resolves to on disables breaking across pages.
		if (cantSplit != null)
			format.AllowBreakAcrossPages = !(OnOffHelper.OnOffOnlyToNullableBool(cantSplit) ?? false);

		DocumentFormat.OpenXml.Wordprocessing.TableRowHeight height = properties.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.TableRowHeight>();
		if (height != null)
		{
			format.Height = ConvertRowHeight(height);
		}

		// The header flag can only switch repetition on; off or absent leaves the default
		// untouched.
		bool? repeat = OnOffHelper.OnOffOnlyToNullableBool(properties.GetFirstChild<TableHeader>());
		if (repeat == true)
			format.RepeatOnEachPage = true;

		return format;
	}

	/// <summary>
	/// Traces: Val="400" with no rule gives AtLeast(400 twips); no Val and no rule gives Auto; an
	/// exact or atLeast rule without Val gives Auto; an auto rule gives Auto whatever Val holds.
	/// </summary>
	private TableRowHeight ConvertRowHeight(DocumentFormat.OpenXml.Wordprocessing.TableRowHeight height)
	{
		Length? h = null;
		if (height.Val != null && height.Val.HasValue)
			h = Length.FromTwips(height.Val.Value);

		if (height.HeightType == null || height.HeightType.HasValue == false)
		{
			if (h != null) 
				return TableRowHeight.AtLeast(h.Value);
			return TableRowHeight.Auto();
			
		}
		HeightRuleValues rule = height.HeightType.Value;
		if (rule == HeightRuleValues.AtLeast)
		{
					if (h == null)
						return TableRowHeight.Auto();
					return TableRowHeight.AtLeast(h.Value);
		}
		if (rule == HeightRuleValues.Exact)
		{
				if (h == null)
					return TableRowHeight.Auto();
				return TableRowHeight.Exact(h.Value);
		}
				return TableRowHeight.Auto();
	}


	/// <summary>
	/// Takes a general composite element and picks each property child by type, so the caller
	/// decides which properties element is passed in.
	/// </summary>
	private TableCellFormat ConvertCellFormat(DocumentFormat.OpenXml.OpenXmlCompositeElement tcp)
	{
		TableCellFormat format = new TableCellFormat();
		Shading shading = tcp.GetFirstChild<Shading>();
		if (shading != null)
			format.Background = ReadShadingBrush(shading);

		DocumentFormat.OpenXml.Wordprocessing.TableCellBorders borders = tcp.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.TableCellBorders>();
		if (borders != null)
			format.Borders = ConvertCellBorders(borders);

		TableCellFitText fitText = tcp.GetFirstChild<TableCellFitText>();
		// Fit text is set only for an explicit On value; any other value leaves the default.
		if(fitText != null && fitText.Val != null && fitText.Val.HasValue && fitText.Val.Value == OnOffOnlyValues.On)
		format.FitText = true;

		TableCellPadding padding = null;
		TableCellMargin tblCellMar = tcp.GetFirstChild<TableCellMargin>();
		// ConvertCellPadding handles a null margin element itself, so no check is needed before
		// the call.
		padding = ConvertCellPadding(tblCellMar);
		if (padding != null)
			format.Padding = padding;

		TableCellWidth width = tcp.GetFirstChild<TableCellWidth>();
		TableWidth? preferredWidth = ReadTableWidth(width);
		if (preferredWidth != null)
			format.PreferredWidth = preferredWidth.Value;

		DocumentFormat.OpenXml.Wordprocessing.TextDirection textDirection = tcp.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.TextDirection>();
		if (textDirection != null && textDirection.Val != null && textDirection.Val.HasValue)
			format.TextDirection = ConvertTextDirection(textDirection.Val.Value);

		DocumentFormat.OpenXml.Wordprocessing.TableCellVerticalAlignment vAlign = tcp.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.TableCellVerticalAlignment>();
		if (vAlign != null && vAlign.Val != null && vAlign.Val.HasValue)
			format.VerticalAlignment = ConvertVerticalAlignment(vAlign.Val.Value);


		// NoWrap is inverted into WrapText: on gives false, off gives true, and a null result
		// leaves the default.
		bool? wrap = OnOffHelper.OnOffOnlyToNullableBool(tcp.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.NoWrap>());
		if(wrap != null)
			format.WrapText = wrap.Value == false;

		return format;
	}


	/// <summary>
	/// Returns null for a null element; each border side that is absent keeps the TableCellBorders
	/// default, and every present side is read with the same false flag.
	/// </summary>
	private TableCellBorders ConvertCellBorders(DocumentFormat.OpenXml.Wordprocessing.TableCellBorders tableCellBorders)
	{
		TableCellBorders borders = null;
		if (tableCellBorders != null)
		{
			borders = new TableCellBorders();
			if (tableCellBorders.LeftBorder != null)
			{
				borders.Left = ReadBorder(tableCellBorders.LeftBorder, false);
			}
			if (tableCellBorders.TopBorder != null)
			{
				borders.Top = ReadBorder(tableCellBorders.TopBorder, false);
			}
			if (tableCellBorders.RightBorder != null)
			{
				borders.Right = ReadBorder(tableCellBorders.RightBorder, false);
			}
			if (tableCellBorders.BottomBorder != null)
			{
				borders.Bottom = ReadBorder(tableCellBorders.BottomBorder, false);
			}
			if (tableCellBorders.InsideHorizontalBorder != null)
			{
				borders.InsideHorizontal = ReadBorder(tableCellBorders.InsideHorizontalBorder, false);
			}
			if (tableCellBorders.InsideVerticalBorder != null)
			{
				borders.InsideVertical = ReadBorder(tableCellBorders.InsideVerticalBorder, false);
			}

		}
		return borders;
	}

	/// <summary>
	/// Unlike the table default margins, only the left and right elements are read here, with no
	/// start/end fallback.
	/// </summary>
	private TableCellPadding ConvertCellPadding(TableCellMargin tblCellMar)
	{
		if (tblCellMar == null)
			return null;
		TableCellPadding padding = new TableCellPadding();
		
		Length? left = OnOffHelper.TableWidthToLength(tblCellMar.LeftMargin);
		if (left != null)
			padding.Left = left.Value;
		Length? top = OnOffHelper.TableWidthToLength(tblCellMar.TopMargin);
		if (top != null)
			padding.Top = top.Value;
		Length? right = OnOffHelper.TableWidthToLength(tblCellMar.RightMargin);
		if (right != null)
			padding.Right = right.Value;
		Length? bottom = OnOffHelper.TableWidthToLength(tblCellMar.BottomMargin);
		if (bottom != null)
			padding.Bottom = bottom.Value;
		return padding;
	}


	/// <summary>
	/// The transitional and 2010 members of each pair map to the same toolkit value; any other
	/// direction falls back to LeftToRight.
	/// </summary>
	private TableCellTextDirection ConvertTextDirection(DocumentFormat.OpenXml.Wordprocessing.TextDirectionValues value)
	{
			if (value == DocumentFormat.OpenXml.Wordprocessing.TextDirectionValues.BottomToTopLeftToRight
			|| value == DocumentFormat.OpenXml.Wordprocessing.TextDirectionValues.BottomToTopLeftToRight2010)
				return TableCellTextDirection.BottomToTop;

			if (value == DocumentFormat.OpenXml.Wordprocessing.TextDirectionValues.LefToRightTopToBottom
			|| value == DocumentFormat.OpenXml.Wordprocessing.TextDirectionValues.LeftToRightTopToBottom2010)
				return TableCellTextDirection.LeftToRight;

			if (value == DocumentFormat.OpenXml.Wordprocessing.TextDirectionValues.TopToBottomRightToLeft
			|| value == DocumentFormat.OpenXml.Wordprocessing.TextDirectionValues.TopToBottomRightToLeft2010)
				return TableCellTextDirection.TopToBottom;

			return TableCellTextDirection.LeftToRight;
	}

	/// <summary>
	/// Any alignment not matched falls back to Top.
	/// </summary>
	private TableCellVerticalAlignment ConvertVerticalAlignment(TableVerticalAlignmentValues value)
	{
			if (value == TableVerticalAlignmentValues.Bottom) return TableCellVerticalAlignment.Bottom;
			if (value == TableVerticalAlignmentValues.Center) return TableCellVerticalAlignment.Center;
			if (value == TableVerticalAlignmentValues.Top) return TableCellVerticalAlignment.Top; 
		return TableCellVerticalAlignment.Top;
	}


	/// <summary>
	/// Returns Default when the look element is missing or carries none of the six attributes read
	/// here.
	/// </summary>
	private TableStyleConditionalFormattingUsage ConvertConditionalFormatting(TableLook look)
	{
		if (look == null)
			return TableStyleConditionalFormattingUsage.Default;

		if (look != null 
			&& look.FirstRow == null
			&& look.LastRow == null
			&& look.FirstColumn == null
			&& look.LastColumn == null
			&& look.NoHorizontalBand == null
			&& look.NoVerticalBand == null)
			return TableStyleConditionalFormattingUsage.Default;

		// A missing firstRow, lastRow, firstColumn or lastColumn counts as on, while banding is
		// enabled only by an explicit false on noHBand or noVBand. Example: firstRow=1, lastRow=0,
		// noHBand=0, others absent gives FirstRow | FirstColumn | LastColumn | BandedRows.
		var options = TableStyleConditionalFormattingUsage.None;
		if (look.FirstRow == null || (look.FirstRow.HasValue && look.FirstRow.Value == true)) options |= TableStyleConditionalFormattingUsage.FirstRow;
		if (look.LastRow == null || (look.LastRow.HasValue && look.LastRow.Value == true)) options |= TableStyleConditionalFormattingUsage.LastRow;
		if (look.FirstColumn == null || (look.FirstColumn.HasValue && look.FirstColumn.Value == true)) options |= TableStyleConditionalFormattingUsage.FirstColumn;
		if (look.LastColumn == null || (look.LastColumn.HasValue && look.LastColumn.Value == true)) options |= TableStyleConditionalFormattingUsage.LastColumn;
		if (look.NoHorizontalBand != null && look.NoHorizontalBand.HasValue && look.NoHorizontalBand.Value == false) options |= TableStyleConditionalFormattingUsage.BandedRows;
		if (look.NoVerticalBand != null && look.NoVerticalBand.HasValue && look.NoVerticalBand.Value == false) options |= TableStyleConditionalFormattingUsage.BandedColumns;
		return options;
	}

	/// <summary>
	/// The cache is keyed by numbering instance id, so every paragraph with the same id receives
	/// the same List object.
	/// </summary>
	private List GetOrCreateList(int numberingId)
	{
		int numbId = numberingId;
		List list;
		if (listsById.TryGetValue(numbId, out list))
			return list;
		
		var numbering = mainPart.NumberingDefinitionsPart.Numbering;
		var num = numbering.Elements<NumberingInstance>().FirstOrDefault(ni => ni.NumberID == numbId);
		//the list does not exists, we use the default numbered list
		if (num == null)
		{
			// An unknown instance id still gets a list, cached under that id, so later lookups hit
			// the cache.
			return CreateDefaultList(numbId);
		}
		//look for which abstract numbering we shoud use
		if (num.AbstractNumId != null && num.AbstractNumId.Val != null && num.AbstractNumId.Val.HasValue)
			numbId = num.AbstractNumId.Val.Value;
		else
			numbId = 0; 
		string unid;
		// One GUID string per abstract id, recorded before the abstract lookup, so instances
		// sharing an abstract numbering get the same Title.
		if (!abstractNumGuids.TryGetValue(numbId, out unid))
		{
			unid = Guid.NewGuid().ToString();
			abstractNumGuids.Add(numbId, unid);
		}
		var abstractNum = numbering.Elements<AbstractNum>().FirstOrDefault(an => an.AbstractNumberId == numbId);
		//  unable to find the abstract numbering, we use the default numbered list
		if (abstractNum == null)
		{
			// The default list is cached under the original instance id, not the abstract id held
			// in numbId.
			return CreateDefaultList(numberingId);
		}

		//make the list of overrides to the abstract numbering
		var overrideNum = new Dictionary<int, Level>(); 
		// Overrides are inserted first so they take precedence over abstract levels with the same
		// index.
		foreach (LevelOverride lvlOveride in num.Elements<LevelOverride>())
		{
			if (lvlOveride.Level != null)
				overrideNum.Add(lvlOveride.Level.LevelIndex.Value, lvlOveride.Level);
		}
		//make the list of levels in the original numbering formatting
		foreach (Level level in abstractNum.Elements<Level>())
		{
			// Only abstract levels without an override are added. Example: an override for level 1
			// with abstract levels 0 to 8 gives nine entries, level 1 coming from the override.
			if (!overrideNum.ContainsKey(level.LevelIndex))
			{
				overrideNum.Add(level.LevelIndex.Value, level);
			}
		}
		//create the toolkit list
		var ls = new List();
		ls.Title = unid;
		document.Lists.Add(ls);
		//store the list for when it is encountered again
		listsById.Add(numberingId, ls);

		foreach (var lvl in overrideNum.Values)
		{
			// Each merged level, overridden or inherited, is applied to the new list through
			// ApplyListLevel.
			ApplyListLevel(ls, lvl);
		}
		return ls;
	}

	/// <summary>
	/// Builds the fallback list from the decimal template, adds it to the document, and caches it
	/// under the given id; no Title is set.
	/// </summary>
	private List CreateDefaultList(int numberingId)
	{
		var defaultList = new List();
		document.Lists.Add(defaultList);
		listsById.Add(numberingId, defaultList);
		defaultList.ApplyTemplate(ListTemplateType.ArabicDecimalNumber);
		return defaultList;
	}
}
