/*
 * Converts Open XML body elements (frames, positional tabs, runs, text, tables, rows, cells,
 * symbols, tabs and breaks) into the document object model. Each converter adds its result to the
 * collection on top of collectionStack; containers then pass their child elements and the new
 * element to ProcessChildren. Property handlers find the element they decorate with
 * elementStack.Peek() and return silently when it is not the expected type. Table conversion
 * pushes a PendingBlock onto pendingStack, and row and cell conversion share its RowIndex,
 * ColumnIndex and Cells grid to track position and resolve vertical merges.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using DocumentFormat.OpenXml;
using DW = DocumentFormat.OpenXml.Wordprocessing;

using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Shapes;
using Cyledex.Documents.ObjectModel.Tables;

internal sealed partial class DocumentImporter
{
	internal sealed partial class BodyConverter
	{
		/// <summary>
		/// Wraps the paragraph in a FrameShape and copies frame attributes onto it, reading sizes
		/// and offsets as twips. A width that fails TryParseDouble leaves Width unset, while height
		/// is cast through uint.
		/// </summary>
		FrameShape CreateFrame(DW.FrameProperties framePr, Paragraph p)
		{
			var shp = new FrameShape(new Element[] { p });

			double d;
			if (framePr.Width != null && framePr.Width.HasValue && TryParseDouble(framePr.Width.Value, out d))
				shp.Width = Length.FromTwips(d);

			if (framePr.Height != null && framePr.Height.HasValue)
				shp.Height = Length.FromTwips((uint)framePr.Height);

			if (framePr.Wrap != null && framePr.Wrap.HasValue)
			{
				// Around maps to Square, None to InFrontOfText and NotBeside to TopAndBottom; an
				// unmatched or absent wrap gives InLineWithText.
				switch (framePr.Wrap.Value)
				{
					case var _ when framePr.Wrap.Value == DW.TextWrappingValues.Around:
						shp.TextWrappingStyle = TextWrappingStyle.Square;
						break;
					case var _ when framePr.Wrap.Value == DW.TextWrappingValues.None:
						shp.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
						break;
					case var _ when framePr.Wrap.Value == DW.TextWrappingValues.NotBeside:
						shp.TextWrappingStyle = TextWrappingStyle.TopAndBottom;
						break;
					case var _ when framePr.Wrap.Value == DW.TextWrappingValues.Through:
						shp.TextWrappingStyle = TextWrappingStyle.Through;
						break;
					case var _ when framePr.Wrap.Value == DW.TextWrappingValues.Tight:
						shp.TextWrappingStyle = TextWrappingStyle.Tight;
						break;
					default:
						shp.TextWrappingStyle = TextWrappingStyle.InLineWithText;
						break;
				}
			}
			else
			{
				shp.TextWrappingStyle = TextWrappingStyle.InLineWithText;
			}

			// The anchor is resolved before alignment or offset because both use it as their base;
			// a Text anchor means the character, and absence falls back to Page.
			HorizontalPositionPositioningBase xPosBase;
			if (framePr.HorizontalPosition != null && framePr.HorizontalPosition.HasValue)
			{
				switch (framePr.HorizontalPosition.Value)
				{
					case var _ when framePr.HorizontalPosition.Value == DW.HorizontalAnchorValues.Margin:
						xPosBase = HorizontalPositionPositioningBase.Margin;
						break;
					case var _ when framePr.HorizontalPosition.Value == DW.HorizontalAnchorValues.Page:
						xPosBase = HorizontalPositionPositioningBase.Page;
						break;
					case var _ when framePr.HorizontalPosition.Value == DW.HorizontalAnchorValues.Text:
						xPosBase = HorizontalPositionPositioningBase.Character;
						break;
					default:
						xPosBase = HorizontalPositionPositioningBase.Page;
						break;
				}
			}
			else
			{
				xPosBase = HorizontalPositionPositioningBase.Page;
			}

			// Alignment takes precedence: when xAlign is present, any x offset is ignored, and
			// with neither the horizontal position stays unset.
			if (framePr.XAlign != null && framePr.XAlign.HasValue)
			{
				HorizontalPositionAlignment xPosAlignment;
				switch (framePr.XAlign.Value)
				{
					case var _ when framePr.XAlign.Value == DW.HorizontalAlignmentValues.Center:
						xPosAlignment = HorizontalPositionAlignment.Center;
						break;
					case var _ when framePr.XAlign.Value == DW.HorizontalAlignmentValues.Inside:
						xPosAlignment = HorizontalPositionAlignment.Inside;
						break;
					case var _ when framePr.XAlign.Value == DW.HorizontalAlignmentValues.Left:
						xPosAlignment = HorizontalPositionAlignment.Left;
						break;
					case var _ when framePr.XAlign.Value == DW.HorizontalAlignmentValues.Outside:
						xPosAlignment = HorizontalPositionAlignment.Outside;
						break;
					case var _ when framePr.XAlign.Value == DW.HorizontalAlignmentValues.Right:
						xPosAlignment = HorizontalPositionAlignment.Right;
						break;
					default:
						xPosAlignment = HorizontalPositionAlignment.Left;
						break;
				}
				shp.HorizontalPosition = HorizontalPosition.Aligned(xPosAlignment, xPosBase);
			}
			else if (framePr.X != null && framePr.X.HasValue)
			{
				double x;
				// An unparsable offset becomes 0, placing the frame at the edge of the chosen
				// base, for example the margin edge when hAnchor is Margin.
				if (!TryParseDouble(framePr.X.Value, out x))
					x = 0;

				shp.HorizontalPosition = HorizontalPosition.AbsoluteOffset(Length.FromTwips(x), xPosBase);
			}

			VerticalPositionPositioningBase yPosBase;
			// A Text anchor maps to the paragraph for vertical placement, unlike horizontal, where
			// it maps to the character.
			if (framePr.VerticalPosition != null && framePr.VerticalPosition.HasValue)
			{
				switch (framePr.VerticalPosition.Value)
				{
					case var _ when framePr.VerticalPosition.Value == DW.VerticalAnchorValues.Margin:
						yPosBase = VerticalPositionPositioningBase.Margin;
						break;
					case var _ when framePr.VerticalPosition.Value == DW.VerticalAnchorValues.Page:
						yPosBase = VerticalPositionPositioningBase.Page;
						break;
					case var _ when framePr.VerticalPosition.Value == DW.VerticalAnchorValues.Text:
						yPosBase = VerticalPositionPositioningBase.Paragraph;
						break;
					default:
						yPosBase = VerticalPositionPositioningBase.Page;
						break;
				}
			}
			else
			{
				yPosBase = VerticalPositionPositioningBase.Page;
			}

			if (framePr.YAlign != null && framePr.YAlign.HasValue)
			{
				VerticalPositionAlignment yPosAlignment;
				switch (framePr.YAlign.Value)
				{
					// Inline alignment also overrides the wrap chosen above, forcing the frame
					// inline.
					case var _ when framePr.YAlign.Value == DW.VerticalAlignmentValues.Inline:
						yPosAlignment = VerticalPositionAlignment.Top;
						shp.TextWrappingStyle = TextWrappingStyle.InLineWithText;
						break;
					case var _ when framePr.YAlign.Value == DW.VerticalAlignmentValues.Top:
						yPosAlignment = VerticalPositionAlignment.Top;
						break;
					case var _ when framePr.YAlign.Value == DW.VerticalAlignmentValues.Center:
						yPosAlignment = VerticalPositionAlignment.Center;
						break;
					case var _ when framePr.YAlign.Value == DW.VerticalAlignmentValues.Bottom:
						yPosAlignment = VerticalPositionAlignment.Bottom;
						break;
					case var _ when framePr.YAlign.Value == DW.VerticalAlignmentValues.Inside:
						yPosAlignment = VerticalPositionAlignment.Inside;
						break;
					case var _ when framePr.YAlign.Value == DW.VerticalAlignmentValues.Outside:
						yPosAlignment = VerticalPositionAlignment.Outside;
						break;
					default:
						yPosAlignment = VerticalPositionAlignment.Top;
						break;
				}

				// Inline frames get no vertical position. This happens after an Inline yAlign and
				// also when wrap was absent or unmatched; for example, no wrap with yAlign Center
				// leaves VerticalPosition unset.
				if (shp.TextWrappingStyle != TextWrappingStyle.InLineWithText)
				{
					shp.VerticalPosition = VerticalPosition.Aligned(yPosAlignment, yPosBase);
				}
			}
			else if (framePr.Y != null && framePr.Y.HasValue)
			{
				double y;
				if (!TryParseDouble(framePr.Y.Value, out y))
					y = 0;

				shp.VerticalPosition = VerticalPosition.AbsoluteOffset(Length.FromTwips(y), yPosBase);
			}

			return shp;
		}
		/// <summary>
		/// A positional tab needs a recognised alignment, relative-to base and leader. If any is
		/// missing or unmatched, the method returns without adding anything.
		/// </summary>
		void ConvertPositionalTab(DW.PositionalTab pt)
		{
			AbsolutePositionTabStopAlignment alignment;

			var alignmentValue = pt.Alignment?.Value;
			if (alignmentValue != null)
			{
				switch (alignmentValue.Value)
				{
					case var _ when alignmentValue.Value == DW.AbsolutePositionTabAlignmentValues.Left:
						alignment = AbsolutePositionTabStopAlignment.Left;
						break;

					case var _ when alignmentValue.Value == DW.AbsolutePositionTabAlignmentValues.Center:
						alignment = AbsolutePositionTabStopAlignment.Center;
						break;

					case var _ when alignmentValue.Value == DW.AbsolutePositionTabAlignmentValues.Right:
						alignment = AbsolutePositionTabStopAlignment.Right;
						break;

					default:
						return;
				}
			}
			else
			{
				return;
			}

			AbsolutePositionTabPositioningBase positioningBase;

			var relativeToValue = pt.RelativeTo?.Value;
			if (relativeToValue != null)
			{
				switch (relativeToValue.Value)
				{
					case var _ when relativeToValue.Value == DW.AbsolutePositionTabPositioningBaseValues.Margin:
						positioningBase = AbsolutePositionTabPositioningBase.Margin;
						break;

					case var _ when relativeToValue.Value == DW.AbsolutePositionTabPositioningBaseValues.Indent:
						positioningBase = AbsolutePositionTabPositioningBase.Indent;
						break;

					default:
						return;
				}
			}
			else
			{
				return;
			}

			AbsolutePositionTabLeader leader;

			var leaderValue = pt.Leader?.Value;
			if (leaderValue != null)
			{
				switch (leaderValue.Value)
				{
					case var _ when leaderValue.Value == DW.AbsolutePositionTabLeaderCharValues.Dot:
						leader = AbsolutePositionTabLeader.Dot;
						break;

					case var _ when leaderValue.Value == DW.AbsolutePositionTabLeaderCharValues.Hyphen:
						leader = AbsolutePositionTabLeader.Hyphen;
						break;

					case var _ when leaderValue.Value == DW.AbsolutePositionTabLeaderCharValues.MiddleDot:
						leader = AbsolutePositionTabLeader.MiddleDot;
						break;

					case var _ when leaderValue.Value == DW.AbsolutePositionTabLeaderCharValues.None:
						leader = AbsolutePositionTabLeader.None;
						break;

					case var _ when leaderValue.Value == DW.AbsolutePositionTabLeaderCharValues.Underscore:
						leader = AbsolutePositionTabLeader.Underscore;
						break;

					default:
						return;
				}
			}
			else
			{
				return;
			}

			var apt = new AbsolutePositionTab(
				alignment: alignment,
				positioningBase: positioningBase,
				leader: leader);

			// Only reached once all three values are known, so every added tab is fully specified.
			collectionStack.Peek().Add(apt);
		}
		/// <summary>
		/// The run is added before its children are processed, so it keeps its place among siblings
		/// even though its content is filled in afterwards.
		/// </summary>
		void ConvertRun(DW.Run r)
		{
			Run run = new Run();
			collectionStack.Peek().Add(run);
			ProcessChildren(r.ChildElements, run);
		}
		void ConvertText(DW.Text t)
		{
			string text = t.Text;
			// Only the first newline decides the mode. If it follows a carriage return, every CRLF
			// collapses to a lone CR ("a\r\nb" becomes "a\rb"); otherwise every LF becomes a space
			// ("a\nb" becomes "a b").
			int searchIndex = text.IndexOf('\n');
			if (searchIndex > -1)
			{
				if (searchIndex > 0 && text[searchIndex - 1] == '\r')
					text = text.Replace("\r\n", "\r");
				else
					text = text.Replace('\n', ' ');
			}

			// Unless xml:space is preserve, leading and trailing spaces and tabs are trimmed and
			// inner tabs, CRs and LFs become spaces. For example, "\t a\tb  " trims to indices
			// 2..4 and yields "a b".
			if (t.Space == null || !t.Space.HasValue || t.Space.Value == SpaceProcessingModeValues.Default)
			{
				int length = text.Length;
				if (length > 0)
				{
					int firstNonWS = 0;
					for (; firstNonWS < length; firstNonWS++)
					{
						char ch = text[firstNonWS];
						if (ch != ' ' && ch != '	')
							break;
					}

					// Text made only of spaces and tabs becomes an empty string, which is still
					// added as a Text element below.
					if (firstNonWS == length)
					{
						text = string.Empty;
					}
					else
					{
						// This backward scan stops no lower than firstNonWS, because that
						// character is known to be non-whitespace, so the array below has at least
						// one slot.
						int lastNonWS = length - 1;
						for (; lastNonWS >= 0; lastNonWS--)
						{
							char ch = (char)text[lastNonWS];
							if (ch != ' ' && ch != '	')
								break;
						}

						var txt = new char[lastNonWS - firstNonWS + 1];
						for (int i = firstNonWS; i <= lastNonWS; i++)
						{
							char ch = (char)text[i];
							// The CR left by the CRLF collapse also becomes a space here, so a CR
							// survives only under preserve mode.
							if (ch == '	' || ch == '\r' || ch == '\n')
							{
								txt[i - firstNonWS] = ' ';
							}
							else
							{
								txt[i - firstNonWS] = ch;
							}
						}

						text = new string(txt);
					}
				}
			}

			Text docText = new Text(text);
			collectionStack.Peek().Add(docText);
		}
		/// <summary>
		/// The table is added to the current collection and to owner.tables before its children,
		/// and its PendingBlock exists only while its own rows are processed. A nested table pushes
		/// its own block, so outer row and column counters are untouched.
		/// </summary>
		void ConvertTable(DW.Table t)
		{
			Table table = new Table();
			collectionStack.Peek().Add(table);
			owner.tables.Add(table);
			pendingStack.Push(new PendingBlock { Table = table });
			ProcessChildren(t.ChildElements, table);
			pendingStack.Pop();
			// A table left without rows, for example when every row is marked deleted, is removed
			// from the collection but not from owner.tables.
			if (table.Rows.Count == 0)
				collectionStack.Peek().Remove(table);
		}
		/// <summary>
		/// Each gridCol becomes a TableColumn on the table at the top of elementStack; without one,
		/// nothing is added. A missing width gives Auto, and an unparsable width throws.
		/// </summary>
		void ConvertTableGrid(DW.TableGrid tg)
		{
			foreach (var gridColumn in tg.Elements<DW.GridColumn>())
			{
				var tbl = elementStack.Count > 0 ? elementStack.Peek() as Table : null;
				if (tbl == null)
					return;

				TableWidth width;
				double twipsVal;
				if (gridColumn.Width == null || !gridColumn.Width.HasValue)
				{
					width = TableWidth.Auto();
				}
				else
				{
					if (!TryParseDouble(gridColumn.Width.Value, out twipsVal))
						throw new Exception(string.Format(Constants.InvalidWmlFileErrorMessageFormat, gridColumn.Width.Value));

					width = TableWidth.Fixed(Length.FromTwips(twipsVal));
				}

				TableColumn col = new TableColumn(width);
				tbl.Columns.Add(col);
			}
		}
		/// <summary>
		/// A row whose properties contain a deletion mark is skipped with all its cells, and
		/// RowIndex does not advance, so merge lookups see only kept rows.
		/// </summary>
		void ConvertTableRow(DW.TableRow tr)
		{
			if (tr.TableRowProperties != null && tr.TableRowProperties.GetFirstChild<DW.Deleted>() != null)
				return;

			TableRow row = new TableRow();
			collectionStack.Peek().Add(row);
			// ColumnIndex restarts for each row so cells map onto grid columns, which
			// vertical-merge lookups in ConvertTableCell depend on.
			pendingStack.Peek().ColumnIndex = 0;
			if (tr.TableRowProperties != null)
			{
				var gridBefore = tr.TableRowProperties.GetFirstChild<DW.GridBefore>();
				if (gridBefore != null)
				{
					// gridBefore without a value counts as one column. With val 2, a placeholder
					// cell spans two columns and ColumnIndex moves from 0 to 2, so the first real
					// cell is recorded at column 2.
					int columnsBefore = (gridBefore.Val != null && gridBefore.Val.HasValue ? gridBefore.Val.Value : 1);
					var widthBeforeTrPr = tr.TableRowProperties.GetFirstChild<DW.WidthBeforeTableRow>();
					TableWidth? widthBefore = owner.ReadTableWidth(widthBeforeTrPr);
					row.Elements.Add(TableCell.CreateCell(columnsBefore, widthBefore));
					pendingStack.Peek().ColumnIndex += columnsBefore;
				}
			}

			ProcessChildren(tr.ChildElements, row);

			// The gridAfter placeholder is appended after the real cells; ColumnIndex is not
			// advanced because the row ends here.
			if (tr.TableRowProperties != null)
			{
				var gridAfter = tr.TableRowProperties.GetFirstChild<DW.GridAfter>();
				if (gridAfter != null)
				{
					int columnsAfter = (gridAfter.Val != null && gridAfter.Val.HasValue ? gridAfter.Val.Value : 1);
					var widthAfterTrPr = tr.TableRowProperties.GetFirstChild<DW.WidthAfterTableRow>();
					TableWidth? widthAfter = owner.ReadTableWidth(widthAfterTrPr);
					row.Elements.Add(TableCell.CreateCell(columnsAfter, widthAfter));
				}
			}

			// Incremented only after the row's cells are done, so every cell in a row shares one
			// RowIndex.
			pendingStack.Peek().RowIndex++;
		}
		/// <summary>
		/// Replaces the current row's whole TableRowFormat with the converted trPr; nothing happens
		/// if the top element is not a row.
		/// </summary>
		void ApplyRowProperties(DW.TableRowProperties trpr)
		{
			var currTableRow = elementStack.Count > 0 ? elementStack.Peek() as TableRow : null;
			if (currTableRow == null)
				return;

			currTableRow.TableRowFormat = owner.ConvertRowFormat(trpr);
		}
		void ApplyRowTableOverrides(DW.TablePropertyExceptions trpr)
		{
			var currTableRow = elementStack.Count > 0 ? elementStack.Peek() as TableRow : null;
			if (currTableRow == null)
				return;

			currTableRow.TableFormatOverrides = owner.ReadTableFormat(trpr);
		}
		/// <summary>
		/// Reads the same table-exception element as ApplyRowTableOverrides but stores it on a
		/// cell, so which one applies depends on the element on top of elementStack.
		/// </summary>
		void ApplyRowTableExceptions(DW.TablePropertyExceptions trpr)
		{
			var currTableCell = elementStack.Count > 0 ? elementStack.Peek() as TableCell : null;
			if (currTableCell == null)
				return;

			currTableCell.TableFormatOverrides = owner.ReadTableFormat(trpr);
		}
		/// <summary>
		/// Converts a cell and advances ColumnIndex by its ColumnSpan, including for merge
		/// continuations, so later cells in the row land on the right grid column. gridSpan is
		/// applied only when greater than 1.
		/// </summary>
		void ConvertTableCell(DW.TableCell tc)
		{
			var ps = pendingStack.Peek();
			TableCell cell = new TableCell();
			bool merged = false;

			if (tc.TableCellProperties != null)
			{
				var tcGridSpan = tc.TableCellProperties.GridSpan;
				if (tcGridSpan != null && tcGridSpan.Val != null && tcGridSpan.Val.HasValue && tcGridSpan.Val.Value > 1)
					cell.ColumnSpan = tcGridSpan.Val.Value;

				var verticalMerge = tc.TableCellProperties.VerticalMerge;
				if (verticalMerge != null)
				{
					// vMerge without a value means continue. A restart cell is recorded in the
					// Cells grid at the current row and column as the head of a vertical merge.
					if ((verticalMerge.Val != null && verticalMerge.Val.HasValue ? verticalMerge.Val.Value : DW.MergedCellValues.Continue) == DW.MergedCellValues.Restart)
					{
						ps.Cells[ps.RowIndex, ps.ColumnIndex] = cell;
					}
					else
					{
						// A continuation walks upward until it finds a recorded head, counting
						// rows. With a restart at row 0, a continuation at row 2 checks rows 2 and
						// 1 (empty), stops at 0, and sets RowSpan to 3. Continuation cells are
						// never recorded, so each later one walks past them.
						int rowSpan = 1;
						int row = ps.RowIndex;
						while (row >= 0 && ps.Cells[row, ps.ColumnIndex] == null)
						{
							row--;
							rowSpan++;
						}

						if (row >= 0)
						{
							TableCell mergedCell = ps.Cells[row, ps.ColumnIndex];
							if (mergedCell != null)
							{
								mergedCell.RowSpan = rowSpan;
								merged = true;
								// The continuation's content is converted into a detached cell
								// that is attached to the head through _internalParagraphs, so it
								// never appears in the row.
								ProcessChildren(tc.ChildElements, cell);
								mergedCell._internalParagraphs.Add(cell);
							}
						}
					}
				}
			}
			// Ordinary cells, and continuations with no head above them, are added to the row
			// normally.
			if (!merged)
			{
				collectionStack.Peek().Add(cell);
				ProcessChildren(tc.ChildElements, cell);
			}
			ps.ColumnIndex += cell.ColumnSpan;
		}
		void ApplyCellProperties(DW.TableCellProperties tcpr)
		{
			var currTableCell = elementStack.Count > 0 ? elementStack.Peek() as TableCell : null;
			if (currTableCell == null)
				return;

			currTableCell.TableCellFormat = owner.ConvertCellFormat(tcpr);
		}
		/// <summary>
		/// The section properties are parsed into the current section, and sectionPending marks
		/// that a section break has been read.
		/// </summary>
		void ApplySectionProperties(DW.SectionProperties sect)
		{
			owner.ParseSection(section, sect);
			sectionPending = true;
		}
		/// <summary>
		/// The symbol code is parsed as hex, for example "F0B7" becomes one character with that
		/// code; a missing or unparsable value adds nothing. The current run must be on top of both
		/// stacks.
		/// </summary>
		void ConvertSymbolChar(DW.SymbolChar symbolChar)
		{
			if (symbolChar.Char == null || !symbolChar.Char.HasValue)
				return;

			int charFromHex;
			if (!int.TryParse(symbolChar.Char.Value, NumberStyles.HexNumber, null, out charFromHex))
				return;

			var run = elementStack.Peek() as Run;
			if (run == null)
				throw new Exception("Unexpected OpenXml: First run for entire symbol expected");

			// Both stacks are popped first so the symbol run goes into the parent collection right
			// after the original run, splitting the run around the symbol.
			collectionStack.Pop();
			elementStack.Pop();

			// The symbol run takes a clone of the original run's character format, so setting the
			// symbol font does not change the original run.
			Run symbolRun = new Run();
			collectionStack.Peek().Add(symbolRun);

			CharacterFormat ch;
			if (run.TryGetValue(Run.CharacterFormatProperty, out ch) && ch != null)
				symbolRun.CharacterFormat = (CharacterFormat)ch.Clone();
			if (symbolChar.Font != null && symbolChar.Font.HasValue)
				symbolRun.CharacterFormat.Font = (FontIdentifier)symbolChar.Font.Value;

			Text docText = new Text(((char)charFromHex).ToString());
			symbolRun.Elements.Add(docText);

			// The fresh run is pushed onto both stacks in place of the popped one, so the run's
			// remaining children go into it and the pop after processing removes it.
			Run newRun = new Run();
			collectionStack.Peek().Add(newRun);
			elementStack.Push(newRun);
			collectionStack.Push(newRun.Elements);
		}
		void ConvertTabChar(DW.TabChar tab)
		{
			collectionStack.Peek().Add(new SpecialCharacter(SpecialCharacterType.Tab));
		}
		/// <summary>
		/// A break with no type is a line break; column, page and textWrapping map directly, and
		/// any other value throws.
		/// </summary>
		void ConvertBreak(DW.Break br)
		{
			SpecialCharacter sc;
			if (br.Type != null && br.Type.HasValue)
			{
				switch (br.Type.Value)
				{
					case var _ when br.Type.Value == DW.BreakValues.Column:
						sc = new SpecialCharacter(SpecialCharacterType.ColumnBreak);
						break;

					case var _ when br.Type.Value == DW.BreakValues.Page:
						sc = new SpecialCharacter(SpecialCharacterType.PageBreak);
						break;

					case var _ when br.Type.Value == DW.BreakValues.TextWrapping:
						sc = new SpecialCharacter(SpecialCharacterType.LineBreak);
						break;

					default:
						throw new Exception(string.Format(Constants.InvalidWmlFileValueErrorFormat, typeof(DW.BreakValues), br.Type.Value));
				}
			}
			else
			{
				sc = new SpecialCharacter(SpecialCharacterType.LineBreak);
			}

			collectionStack.Peek().Add(sc);
		}
	}
}
