using System;
using Cyledex.Documents.ObjectModel;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml;
using ObjectModel = Cyledex.Documents.ObjectModel;
using Tables = Cyledex.Documents.ObjectModel.Tables;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Color = Cyledex.Documents.ObjectModel.Color;
using Border = Cyledex.Documents.ObjectModel.Border;

internal sealed partial class DocumentConverter
{
	//text related stuff

	/// <summary>
	/// Gets the underline element corresponding to the specified <see cref="CharacterFormat"/>.
	/// </summary>
	/// <param name="font">The character formatting.</param>
	/// <returns>The <see cref="W.Underline"/>.</returns>
	private W.Underline GetUnderline(CharacterFormat font)
	{
		UnderlineType underlineType;
		// With no underline property at all, null is returned so an inherited underline still
		// applies. An explicit None is written to override it.
		if (!font.TryGetValue(CharacterFormat.UnderlineTypeKey, out underlineType))
			return null;

		var underline = new W.Underline();
		switch (underlineType)
		{
			case UnderlineType.None:
				underline.Val = W.UnderlineValues.None;
				break;
			case UnderlineType.Dashed:
				underline.Val = W.UnderlineValues.Dash;
				break;
			case UnderlineType.DotDash:
				underline.Val = W.UnderlineValues.DotDash;
				break;
			case UnderlineType.DotDotDash:
				underline.Val = W.UnderlineValues.DotDotDash;
				break;
			case UnderlineType.Dotted:
				underline.Val = W.UnderlineValues.Dotted;
				break;
			case UnderlineType.Double:
				underline.Val = W.UnderlineValues.Double;
				break;
			case UnderlineType.DoubleWave:
				underline.Val = W.UnderlineValues.WavyDouble;
				break;
			case UnderlineType.Single:
				underline.Val = W.UnderlineValues.Single;
				break;
			case UnderlineType.Wave:
				underline.Val = W.UnderlineValues.Wave;
				break;
			// Unknown underline kinds are written as a single underline rather than dropped.
			default:
				underline.Val = W.UnderlineValues.Single;
				break;
		}

		Color underlineColor;
		// The underline color is written only when one is set and not empty. Otherwise the
		// consumer's default underline color applies.
		if (font.TryGetValue(CharacterFormat.UnderlineColorKey, out underlineColor) && !underlineColor.IsEmpty)
		{
            underline.Color = underlineColor.ToHexString();
		}

		return underline;
	}

	/// <summary>
	/// Gets the vertical text alignment element corresponding to the specified <see cref="CharacterFormat"/>
	/// including the sup/sub position.
	/// </summary>
	/// <param name="font">The character formatting.</param>
	/// <returns>The <see cref="W.VerticalTextAlignment"/>.</returns>
	private W.VerticalTextAlignment GetVerticalTextAlignment(CharacterFormat font)
	{
		// Superscript is checked before subscript; a flag set to false writes Baseline, so it can
		// cancel a raised or lowered position inherited from a style.
		bool superscript, subscript;
		if (font.TryGetValue(CharacterFormat.SuperscriptKey, out superscript))
			return new W.VerticalTextAlignment { Val = superscript ? W.VerticalPositionValues.Superscript : W.VerticalPositionValues.Baseline };
		if (font.TryGetValue(CharacterFormat.SubscriptKey, out subscript))
			return new W.VerticalTextAlignment { Val = subscript ? W.VerticalPositionValues.Subscript : W.VerticalPositionValues.Baseline };
		return null;
	}

	private void ApplyBorder(Border src, Length spacing, BorderType dest)
	{
		// Border.None is tested first and writes Nil with no color, space or size, so the later
		// Border.None branch is never reached from here.
		if (src == Border.None)
		{
			dest.Val = W.BorderValues.Nil;
			return;
		}

		// Color is written before the style is mapped, so even borders that end up as Nil or None
		// below keep the source color.
		dest.Color = src.Color.ToHexString();

		// Zero spacing leaves the Space attribute off rather than writing 0. Non-zero spacing is
		// truncated to whole points, so 2.7pt becomes 2.
		if (spacing != Length.Zero)
			dest.Space = (UInt32)spacing.Points;

		// NoneWithoutTableBorder also maps to Nil, which suppresses the border instead of just
		// leaving it undrawn.
		if (src == Border.NoneWithoutTableBorder)
			dest.Val = W.BorderValues.Nil;
		else if (src == Border.None)
			dest.Val = W.BorderValues.None;
		else
		{
			switch (src.Style)
			{
				case BorderStyle.Dashed:
					dest.Val = W.BorderValues.Dashed;
					break;
				case BorderStyle.DotDash:
					dest.Val = W.BorderValues.DotDash;
					break;
				case BorderStyle.DotDotDash:
					dest.Val = W.BorderValues.DotDotDash;
					break;
				case BorderStyle.Dotted:
					dest.Val = W.BorderValues.Dotted;
					break;
				case BorderStyle.Double:
					dest.Val = W.BorderValues.Double;
					break;
				case BorderStyle.DoubleWave:
					dest.Val = W.BorderValues.DoubleWave;
					break;
				case BorderStyle.Single:
					dest.Val = W.BorderValues.Single;
					break;
				case BorderStyle.Triple:
					dest.Val = W.BorderValues.Triple;
					break;
				case BorderStyle.Wave:
					dest.Val = W.BorderValues.Wave;
					break;
				// Unknown styles fall back to None, keeping the color and size already set.
				default:
					dest.Val = W.BorderValues.None;
					break;
			}
		}
		// Size is written in eighths of a point (w:sz), whatever the style; a 0.5 pt line gives 4.
		dest.Size = (UInt32)Math.Round(src.Width.ToEighthPoints());
	}

    //paragraph related stuff

	/// <summary>
	/// Gets the outline level element corresponding to the specified <see cref="ParagraphFormat"/>.
	/// </summary>
	/// <param name="paraFormat">The paragraph formatting.</param>
	/// <returns>The <see cref="W.OutlineLevel"/>.</returns>
	private W.OutlineLevel GetOutlineLevel(ParagraphFormat paraFormat)
	{
		Cyledex.Documents.ObjectModel.OutlineLevel outlineLevel;
		if (!paraFormat.TryGetValue(ParagraphFormat.OutlineLevelProperty, out outlineLevel))
			return null;
		// The model's BodyText is 0 while the markup uses 9 for body text, so heading levels shift
		// down by one: model level 1 becomes markup 0, level 9 becomes 8.
		if (outlineLevel != ObjectModel.OutlineLevel.BodyText)
		{
			//OutlineLevel.BodyText == 0 in our enum and 9 in the Wordprocessing.xsd enum
			return new W.OutlineLevel { Val = (Int32)outlineLevel - 1 };
		}

		// Body text is written explicitly as 9 rather than omitted, so it overrides any outline
		// level inherited from a style.
		return new W.OutlineLevel { Val = 9 };
	}

	/// <summary>
	/// Gets the horizontal alignment element <see cref="Justification"/> corresponding to the
	/// specified <see cref="ParagraphFormat"/>.
	/// </summary>
	/// <param name="paraFormat">The paragraph formatting.</param>
	/// <returns>The <see cref="Justification"/>.</returns>
	private Justification GetJustification(ParagraphFormat paraFormat)
	{
        HorizontalAlignment alignment;

        // Any alignment other than center, justify or right, including left, is written explicitly
        // as left.
        if (paraFormat.TryGetValue(ParagraphFormat.AlignmentProperty, out alignment))
        {
            switch (alignment)
            {
                case HorizontalAlignment.Center:
                    return new Justification { Val = W.JustificationValues.Center };
                case HorizontalAlignment.Justify:
                    // Justify maps to the markup's Both value.
                    return new Justification { Val = W.JustificationValues.Both };
                case HorizontalAlignment.Right:
                    return new Justification { Val = W.JustificationValues.Right };
                default:
                    return new Justification { Val = W.JustificationValues.Left };
            }
		}

		return null;
	}

	/// <summary>
	/// Gets the <see cref="NumberingProperties"/> instance in the numbering part corresponds to the specified <see cref="ParagraphFormat"/>.
	/// </summary>
	/// <param name="paraFormat">The paragraph formatting.</param>
	/// <returns>The <see cref="NumberingProperties"/>.</returns>
	private NumberingProperties GetNumberingProperties(ParagraphFormat paraFormat)
	{
		ObjectModel.ListLevel listLevel;
		if (!paraFormat.TryGetValue(ParagraphFormat.ListLevelProperty, out listLevel))
			return null;

		// A property that is present but null is written as numbering id 0 and level 0, which
		// removes list numbering inherited from a style instead of leaving it unset.
		if (listLevel == null)
			return new NumberingProperties { NumberingId = new NumberingId { Val = 0 }, NumberingLevelReference = new NumberingLevelReference { Val = 0 } };

		NumberingInstance instance;
		// A numbering instance is created on first use for a list and looked up afterwards, so
		// every paragraph of the same list shares one numbering id. The level's owner is assumed
		// to be a List; any other owner makes the cast throw.
		if (!numberingInstances.TryGetValue(listLevel.FindAncestor<ObjectModel.List>(), out instance))
			instance = CreateNumbering(listLevel.FindAncestor<ObjectModel.List>());

		var nid = instance.NumberID.Value;

		return new NumberingProperties
				   {
					   NumberingId = new NumberingId { Val = nid}, 
					   NumberingLevelReference = new NumberingLevelReference() { Val = (Int32)listLevel.Depth }
				   };
	}


	/// <summary>
	/// Gets the border formatting element corresponding to the specified <see cref="ParagraphFormat"/>.
	/// </summary>
	/// <param name="paraFormat">The paragraph formatting.</param>
	/// <returns>The <see cref="W.ParagraphBorders"/>.</returns>
	private W.ParagraphBorders GetParagraphBorders(ParagraphFormat paraFormat)
	{
		ObjectModel.ParagraphBorders borders;

		if (!paraFormat.TryGetValue(ParagraphFormat.BordersProperty, out borders) || borders == null)
			return null;

		// If none of the six sides is initialized there is nothing to write, so the element is
		// skipped instead of emitting an empty borders block.
		if (!(paraFormat.Borders.Left.IsInitialized() || paraFormat.Borders.Top.IsInitialized() || 
			paraFormat.Borders.Right.IsInitialized() || paraFormat.Borders.Bottom.IsInitialized() ||
			paraFormat.Borders.InsideHorizontal.IsInitialized() || paraFormat.Borders.Between.IsInitialized()))
			return null;

		var paraBorders = new W.ParagraphBorders();

		if (borders.Left.IsInitialized())
		{
			paraBorders.LeftBorder = new LeftBorder();
			ApplyBorder(borders.Left, borders.LeftDistanceFromText, paraBorders.LeftBorder);
		}

		if (borders.Top.IsInitialized())
		{
			paraBorders.TopBorder = new TopBorder();
			ApplyBorder(borders.Top, borders.TopDistanceFromText, paraBorders.TopBorder);
		}

		if (borders.Right.IsInitialized())
		{
			paraBorders.RightBorder = new RightBorder();
			ApplyBorder(borders.Right, borders.RightDistanceFromText, paraBorders.RightBorder);
		}

		if (borders.Bottom.IsInitialized())
		{
			paraBorders.BottomBorder = new BottomBorder();
			ApplyBorder(borders.Bottom, borders.BottomDistanceFromText, paraBorders.BottomBorder);
		}

		// The model's InsideHorizontal border is written as the bar border. Like the between
		// border, it carries no distance from text.
		if (borders.InsideHorizontal.IsInitialized())
		{
			paraBorders.BarBorder = new BarBorder();
			ApplyBorder(borders.InsideHorizontal, Length.Zero, paraBorders.BarBorder);
		}

		if (borders.Between.IsInitialized())
		{
			paraBorders.BetweenBorder = new BetweenBorder();
			ApplyBorder(borders.Between, Length.Zero, paraBorders.BetweenBorder);
		}

		// Covers the case where every initialized side somehow added no child; an empty element is
		// never returned.
		return paraBorders.ChildElements.Count > 0 ? paraBorders : null;
    }

	/// <summary>
	/// Gets the paragraph <see cref="W.Shading"/> element corresponds to the specified <see cref="ParagraphFormat"/>.
	/// </summary>
	/// <param name="paraFormat">The paragraph formatting.</param>
	/// <returns>The <see cref="W.Shading"/>.</returns>
	private Shading GetParagraphShading(ParagraphFormat paraFormat)
	{
		Brush background;

		// Paragraph shading writes only the fill color taken from the brush. A null brush is
		// treated as no shading.
		if (!paraFormat.TryGetValue(ParagraphFormat.BackgroundProperty, out background) || background == null)
			return null;

        var backColor = GetBrushColor(background);
        
        return new Shading { Fill = backColor.ToHexString() };
    }

	/// <summary>
	/// Gets the <see cref="W.Tabs"/> element corresponds to the specified <see cref="ParagraphFormat"/> 
	/// including all tab stops defined in the <see cref="ObjectModel.TabStopCollection"/>.
	/// </summary>
	/// <param name="paraFormat">The paragraph formatting.</param>
	/// <returns>The <see cref="W.Tabs"/>.</returns>
	private Tabs GetTabs(ParagraphFormat paraFormat)
	{
		W.TabStop tabStop;
        ObjectModel.TabStopCollection tabStopCollection;

		// A missing, null or empty tab collection produces no tabs element, so inherited tab stops
		// are kept.
		if (!paraFormat.TryGetValue(ParagraphFormat.TabStopsProperty, out tabStopCollection) || tabStopCollection == null ||
			tabStopCollection.Count == 0)
			return null;

		var tabs = new Tabs();

		foreach (var ts in tabStopCollection)
		{
			tabStop = new W.TabStop();
            // The tab stop is attached before its attributes are set. Attributes are filled in on
            // the same attached instance.
            tabs.AppendChild(tabStop);
			// When the leader is None the attribute is left off rather than written as None.
			// Unknown leaders are written explicitly as None.
			if (ts.Leader != ObjectModel.TabStopLeader.None)
			{
				switch (ts.Leader)
				{
					case ObjectModel.TabStopLeader.Dot:
						tabStop.Leader = W.TabStopLeaderCharValues.Dot;
						break;
					case ObjectModel.TabStopLeader.Hyphen:
						tabStop.Leader = W.TabStopLeaderCharValues.Hyphen;
						break;
					case ObjectModel.TabStopLeader.Underscore:
						tabStop.Leader = W.TabStopLeaderCharValues.Underscore;
						break;
					default:
						tabStop.Leader = W.TabStopLeaderCharValues.None;
						break;
				}
			}

			var ptsAlignment = ts.Alignment;
			switch (ptsAlignment)
			{
				case ObjectModel.TabStopAlignment.Left:
					tabStop.Val = W.TabStopValues.Left;
					break;
				case ObjectModel.TabStopAlignment.Right:
					tabStop.Val = W.TabStopValues.Right;
					break;
				case ObjectModel.TabStopAlignment.Center:
					tabStop.Val = W.TabStopValues.Center;
					break;
				case ObjectModel.TabStopAlignment.Decimal:
					tabStop.Val = W.TabStopValues.Decimal;
					break;
				case ObjectModel.TabStopAlignment.Bar:
					tabStop.Val = W.TabStopValues.Bar;
					break;
				// List alignment maps to the markup's Number tab type. Unknown alignments fall
				// back to Left.
				case ObjectModel.TabStopAlignment.List:
					tabStop.Val = W.TabStopValues.Number;
					break;
				default:
					tabStop.Val = W.TabStopValues.Left;
					break;
			}

			// The position is written in whole twips, a twentieth of a point, so 36pt becomes 720.
			tabStop.Position = (int)ts.Position.ToTwips();
		}

		return tabs;
    }

	//table related stuff

	/// <summary>
	/// Gets the <see cref="W.TableProperties"/> element corresponded to the specified <see cref="Tables.Table"/> 
	/// including the table style.
	/// </summary>
	/// <param name="table">A <see cref="Tables.Table"/> owns the table style format settings.</param>
	/// <returns>The <see cref="W.TableProperties"/>.</returns>
	private TableProperties GetTableProperties(Tables.Table table)
	{
		var tableProperties = new TableProperties();

		Tables.TableFormat format;

		Tables.TableStyle tableStyle;
		if (table.TryGetValue(Tables.Table.StylePropData, out tableStyle) && tableStyle != null)
            tableProperties.TableStyle = new TableStyle { Val = GetStyleId(tableStyle) };

		var tbLook = new TableLook();
		// The look element is always attached, so the final child count check never returns null
		// for a table.
		tableProperties.TableLook = tbLook;

		var usage = table.ConditionalFormattingUsage;

		// Each look flag is true when its usage bit is set. For example, usage with only FirstRow
		// gives FirstRow on and the other three off.
		tbLook.FirstRow = new OnOffValue((usage & Tables.TableStyleConditionalFormattingUsage.FirstRow) > 0);
		tbLook.LastRow = new OnOffValue((usage & Tables.TableStyleConditionalFormattingUsage.LastRow) > 0);
		tbLook.FirstColumn = new OnOffValue((usage & Tables.TableStyleConditionalFormattingUsage.FirstColumn) > 0);
		tbLook.LastColumn = new OnOffValue((usage & Tables.TableStyleConditionalFormattingUsage.LastColumn) > 0);
		// The banding flags are inverted: the markup stores "no band", so a cleared BandedRows bit
		// turns NoHorizontalBand on.
		tbLook.NoHorizontalBand = new OnOffValue((usage & Tables.TableStyleConditionalFormattingUsage.BandedRows) == 0);
		tbLook.NoVerticalBand = new OnOffValue((usage & Tables.TableStyleConditionalFormattingUsage.BandedColumns) == 0);

		Tables.TablePosition tablePosition;
		// Position properties are written only for floating tables. Inline tables omit them
		// entirely.
		if (table.TableFormat.TryGetValue(Tables.TableFormat.PositionProperty, out tablePosition) && tablePosition.IsFloating)
			tableProperties.TablePositionProperties = BuildTablePositionProperties(tablePosition);

		// Each builder may return null. Assigning null leaves that child out, so only properties
		// that are present are emitted.
		if (table.TryGetValue(Tables.Table.TableFormatKey, out format) && format != null)
		{
            tableProperties.Shading = GetTableShading(format);

			tableProperties.TableBorders = GetTableBorders(format);

			tableProperties.TableCellMarginDefault = BuildTableCellMargins(format);

			tableProperties.TableCellSpacing = BuildTableCellSpacing(format);

			tableProperties.TableIndentation = BuildTableIndentation(format);

            tableProperties.TableJustification = BuildTableJustification(format);

			tableProperties.TableLayout = BuildTableLayout(format);

			tableProperties.TableWidth = BuildTableWidth(format);
		}

		// A table always has at least the look element, so this returns null only for rows and
		// style parts, which use the same pattern.
		return tableProperties.ChildElements.Count > 0 ? tableProperties : null;
    }

	/// <summary>
	/// Gets the <see cref="W.TablePropertyExceptions"/> element corresponded to the specified <see cref="Tables.TableRow"/> 
	/// including the table row format settings.
	/// </summary>
	/// <param name="row">The table row.</param>
	/// <returns>The <see cref="W.TablePropertyExceptions"/>.</returns>
	private TablePropertyExceptions GetTablePropertyExceptions(Tables.TableRow row)
	{
		var tableRowProperties = new TablePropertyExceptions();

		Tables.TableFormat format;

		if (row.TryGetValue(Tables.TableRow.TableFormatOverridesProperty, out format) && format != null)
		{
            tableRowProperties.Shading = GetTableShading(format);

			tableRowProperties.TableBorders = GetTableBorders(format);

			tableRowProperties.TableCellMarginDefault = BuildTableCellMargins(format);

			tableRowProperties.TableCellSpacing = BuildTableCellSpacing(format);

			tableRowProperties.TableIndentation = BuildTableIndentation(format);

            tableRowProperties.TableJustification = BuildTableJustification(format);

			tableRowProperties.TableLayout = BuildTableLayout(format);

			tableRowProperties.TableWidth = BuildTableWidth(format);
		}

		// A row with no formatting, or formatting that yields no children, gets no property
		// exceptions element at all.
		return tableRowProperties.ChildElements.Count > 0 ? tableRowProperties : null;
    }


	/// <summary>
	/// Gets the <see cref="W.StyleTableProperties"/> element corresponded to the specified <see cref="Tables.TableFormat"/> 
	/// including the formatting settings for the table style object format.
	/// </summary>
	/// <param name="format">The table format.</param>
	/// <returns>The <see cref="W.StyleTableProperties"/>.</returns>
	private StyleTableProperties GetStyleTableProperties(Tables.TableFormat format)
	{
		// Unlike table and row properties, style properties also carry the row and column band
		// sizes but no layout or width.
		var styleTableProperties = new StyleTableProperties();

        styleTableProperties.Shading = GetTableShading(format);

		styleTableProperties.TableBorders = GetTableBorders(format);

		styleTableProperties.TableBorders = GetTableBorders(format);

		styleTableProperties.TableCellMarginDefault = BuildTableCellMargins(format);

		styleTableProperties.TableCellSpacing = BuildTableCellSpacing(format);

		styleTableProperties.TableIndentation = BuildTableIndentation(format);

        styleTableProperties.TableJustification = BuildTableJustification(format);

		// Band sizes control how many columns or rows make up one band in the style's banded
		// formatting.
		styleTableProperties.TableStyleColumnBandSize = BuildColumnBandSize(format);

		styleTableProperties.TableStyleRowBandSize = BuildRowBandSize(format);

		return styleTableProperties.ChildElements.Count > 0 ? styleTableProperties : null;
    }

	/// <summary>
	/// Gets the <see cref="W.TableStyleConditionalFormattingTableProperties"/> element corresponded to the specified <see cref="Tables.TableFormat"/> 
	/// including the table conditional format settings.
	/// </summary>
	/// <param name="format">The table format.</param>
	/// <returns>The <see cref="W.TableStyleConditionalFormattingTableProperties"/>.</returns>
	private TableStyleConditionalFormattingTableProperties GetTableConditionalFormattingProperties(Tables.TableFormat format)
	{
		// Conditional formatting properties omit band sizes, layout and width, and keep only
		// shading, borders, margins, spacing, indentation and justification.
		var tableStyleConditionalFormattingTableProperties = new TableStyleConditionalFormattingTableProperties();

        tableStyleConditionalFormattingTableProperties.Shading = GetTableShading(format);

		tableStyleConditionalFormattingTableProperties.TableBorders = GetTableBorders(format);

		tableStyleConditionalFormattingTableProperties.TableBorders = GetTableBorders(format);

		tableStyleConditionalFormattingTableProperties.TableCellMarginDefault = BuildTableCellMargins(format);

		tableStyleConditionalFormattingTableProperties.TableCellSpacing = BuildTableCellSpacing(format);

		tableStyleConditionalFormattingTableProperties.TableIndentation = BuildTableIndentation(format);

        tableStyleConditionalFormattingTableProperties.TableJustification = BuildTableJustification(format);

		return tableStyleConditionalFormattingTableProperties.ChildElements.Count > 0 ? tableStyleConditionalFormattingTableProperties : null;
	}

	/// <summary>
	/// Gets the <see cref="W.Shading"/> element corresponds to the specified <see cref="Tables.TableFormat"/>.
	/// </summary>
	/// <param name="tableFormat">The table formatting.</param>
	/// <returns>The <see cref="W.Shading"/>.</returns>
	private Shading GetTableShading(Tables.TableFormat tableFormat)
	{
		Brush background;

		// A missing background and an explicit null background are treated alike: no shading
		// element is written.
		if (!tableFormat.TryGetValue(Tables.TableFormat.BackgroundProperty, out background) || background == null)
			return null;

        var backColor = GetBrushColor(background);

        // Only the fill is set, so the shading pattern and pattern color are left to the
        // consumer's defaults.
        return new Shading { Fill = backColor.ToHexString() };
	}

	/// <summary>
	/// Gets the <see cref="W.TableBorders"/> element corresponding to the specified <see cref="Tables.TableFormat"/>.
	/// </summary>
	/// <param name="format">The table formatting.</param>
	/// <returns>The <see cref="W.TableBorders"/>.</returns>
	private TableBorders GetTableBorders(Tables.TableFormat format)
	{
		Tables.TableBorders tableBorders;

		// A missing border set and a null one both yield no borders element.
		if (!format.TryGetValue(Tables.TableFormat.BordersProperty, out tableBorders) || tableBorders == null)
			return null;

		var cyleDexTableBorders = new TableBorders();

		//set preserved border types
		if (tableBorders.HasValue(Tables.TableBorders.LeftKey))
		{
			cyleDexTableBorders.LeftBorder = new LeftBorder();
			// Table borders never carry a distance from text, so space is always left unset.
			ApplyBorder(tableBorders.Left, Length.Zero, cyleDexTableBorders.LeftBorder);
		}

		if (tableBorders.HasValue(Tables.TableBorders.TopKey))
		{
			cyleDexTableBorders.TopBorder = new TopBorder();
			ApplyBorder(tableBorders.Top, Length.Zero, cyleDexTableBorders.TopBorder);
		}
		
		if (tableBorders.HasValue(Tables.TableBorders.RightKey))
		{
			cyleDexTableBorders.RightBorder = new RightBorder();
			ApplyBorder(tableBorders.Right, Length.Zero, cyleDexTableBorders.RightBorder);
		}

		if (tableBorders.HasValue(Tables.TableBorders.BottomKey))
		{
			cyleDexTableBorders.BottomBorder =  new BottomBorder();
			ApplyBorder(tableBorders.Bottom, Length.Zero, cyleDexTableBorders.BottomBorder);
		}

		if (tableBorders.HasValue(Tables.TableBorders.InsideHorizontalKey))
		{
			cyleDexTableBorders.InsideHorizontalBorder = new InsideHorizontalBorder();
			ApplyBorder(tableBorders.InsideHorizontal, Length.Zero, cyleDexTableBorders.InsideHorizontalBorder);
		}

		if (tableBorders.HasValue(Tables.TableBorders.InsideVerticalKey))
		{
			cyleDexTableBorders.InsideVerticalBorder = new InsideVerticalBorder();
			ApplyBorder(tableBorders.InsideVertical, Length.Zero, cyleDexTableBorders.InsideVerticalBorder);
		}

		return cyleDexTableBorders.ChildElements.Count > 0 ? cyleDexTableBorders : null;
	}
}
