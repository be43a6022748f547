/*
 * Translates WordprocessingML frames, runs, text, tables, symbols, tabs, breaks and hyperlinks
 * into the document object model. Each import method adds what it builds to the collection on top
 * of collectionStack, then calls ConvertChildren to convert the element's children into that new
 * object. Tables push an ElementScope whose RowIndex, ColumnIndex and Cells grid are used by rows
 * and cells to place grid padding and to resolve vertical merges. ImportSymbolChar changes the top
 * of elementStack and collectionStack mid-run, so the run's remaining content is sent into a fresh
 * run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using OxmlWat = DocumentFormat.OpenXml.Wordprocessing;

using D = Cyledex.Documents.ObjectModel;
using DS = Cyledex.Documents.ObjectModel.Shapes;

sealed partial class DocumentConverter
{
	internal sealed partial class BodyConverter
	{
		#region Private methods

		/// <summary>
		/// Maps frame properties onto a BlockMarker for the paragraph: size in twips, wrap style,
		/// and horizontal and vertical position. An alignment takes precedence over an absolute
		/// offset on each axis. If neither is present, that position stays unset.
		/// </summary>
		private BlockMarker CreateFrame(OxmlWat.FrameProperties fp, D.Paragraph para)
		{
			BlockMarker tf = new BlockMarker(para);

			double v;
			if (fp.Width != null && fp.Width.HasValue)
			{
				// A width that cannot be parsed leaves Width unset rather than failing the import.
				if (!DocumentConverter.TryParseLength(fp.Width.Value, out v))
					//something is wrong with that size value - ignore it
				{
				}
				else
					tf.Width = D.Length.FromTwips(v);
			}
			if (fp.Height != null && fp.Height.HasValue)
			{
				tf.Height = D.Length.FromTwips(fp.Height); //value can't be wrong - the lib ensures that
			}

			// Unknown wrap values and a missing wrap attribute both fall back to inline-with-text.
			if (fp.Wrap != null && fp.Wrap.HasValue)
			{
				switch (fp.Wrap.Value)
				{
					case OxmlWat.TextWrappingValues.Around:
						tf.TextWrappingStyle = DS.TextWrappingStyle.Square;
						break;
					case OxmlWat.TextWrappingValues.None:
						tf.TextWrappingStyle = DS.TextWrappingStyle.InFrontOfText;
						break;
					case OxmlWat.TextWrappingValues.NotBeside:
						tf.TextWrappingStyle = DS.TextWrappingStyle.TopAndBottom;
						break;
					case OxmlWat.TextWrappingValues.Through:
						tf.TextWrappingStyle = DS.TextWrappingStyle.Through;
						break;
					case OxmlWat.TextWrappingValues.Tight:
						tf.TextWrappingStyle = DS.TextWrappingStyle.Tight;
						break;
					default:
						tf.TextWrappingStyle = DS.TextWrappingStyle.InLineWithText;
						break;
				}
			}
			else
			{
				tf.TextWrappingStyle = DS.TextWrappingStyle.InLineWithText;
			}

			// The anchor defaults to Page when it is absent or unrecognised. Text anchoring maps
			// to Character horizontally and to Paragraph vertically further below.
			DS.HorizontalPositionPositioningBase hpb;
			if (fp.HorizontalPosition != null && fp.HorizontalPosition.HasValue)
			{
				switch (fp.HorizontalPosition.Value)
				{
					case OxmlWat.HorizontalAnchorValues.Margin:
						hpb = DS.HorizontalPositionPositioningBase.Margin;
						break;
					case OxmlWat.HorizontalAnchorValues.Page:
						hpb = DS.HorizontalPositionPositioningBase.Page;
						break;
					case OxmlWat.HorizontalAnchorValues.Text:
						hpb = DS.HorizontalPositionPositioningBase.Character;
						break;
					default:
						hpb = DS.HorizontalPositionPositioningBase.Page;
						break;
				}
			}
			else
				hpb = DS.HorizontalPositionPositioningBase.Page;

			// XAlign wins over X: when both are present, only the alignment is used.
			if (fp.XAlign != null && fp.XAlign.HasValue)
			{
				DS.HorizontalPositionAlignment hpa;
				switch (fp.XAlign.Value)
				{
					case OxmlWat.HorizontalAlignmentValues.Center:
						hpa = DS.HorizontalPositionAlignment.Center;
						break;
					case OxmlWat.HorizontalAlignmentValues.Inside:
						hpa = DS.HorizontalPositionAlignment.Inside;
						break;
					case OxmlWat.HorizontalAlignmentValues.Left:
						hpa = DS.HorizontalPositionAlignment.Left;
						break;
					case OxmlWat.HorizontalAlignmentValues.Outside:
						hpa = DS.HorizontalPositionAlignment.Outside;
						break;
					case OxmlWat.HorizontalAlignmentValues.Right:
						hpa = DS.HorizontalPositionAlignment.Right;
						break;
					default:
						hpa = DS.HorizontalPositionAlignment.Left;
						break;
				}
				tf.HorizontalPosition = DS.HorizontalPosition.Aligned(hpa, hpb);
			}
			else if (fp.X != null && fp.X.HasValue)
			{
				// An unparseable X becomes a zero offset from the anchor instead of being dropped,
				// unlike Width above.
				if (!DocumentConverter.TryParseLength(fp.X.Value, out v))
					v = 0;

				tf.HorizontalPosition = DS.HorizontalPosition.AbsoluteOffset(D.Length.FromTwips(v), hpb);
			}

			DS.VerticalPositionPositioningBase vpb;
			if (fp.VerticalPosition != null && fp.VerticalPosition.HasValue)
			{
				switch (fp.VerticalPosition.Value)
				{
					case OxmlWat.VerticalAnchorValues.Margin:
						vpb = DS.VerticalPositionPositioningBase.Margin;
						break;
					case OxmlWat.VerticalAnchorValues.Page:
						vpb = DS.VerticalPositionPositioningBase.Page;
						break;
					case OxmlWat.VerticalAnchorValues.Text:
						vpb = DS.VerticalPositionPositioningBase.Paragraph;
						break;
					default:
						vpb = DS.VerticalPositionPositioningBase.Page;
						break;
				}
			}
			else
				vpb = DS.VerticalPositionPositioningBase.Page;

			if (fp.YAlign != null && fp.YAlign.HasValue)
			{
				DS.VerticalPositionAlignment vpa;
				switch (fp.YAlign.Value)
				{
					case OxmlWat.VerticalAlignmentValues.Bottom:
						vpa = DS.VerticalPositionAlignment.Bottom;
						break;
					case OxmlWat.VerticalAlignmentValues.Center:
						vpa = DS.VerticalPositionAlignment.Center;
						break;
					// Inline vertical alignment also forces inline wrapping, overriding whatever
					// Wrap produced.
					case OxmlWat.VerticalAlignmentValues.Inline:
						vpa = DS.VerticalPositionAlignment.Top;
						tf.TextWrappingStyle = DS.TextWrappingStyle.InLineWithText;
						break;
					case OxmlWat.VerticalAlignmentValues.Inside:
						vpa = DS.VerticalPositionAlignment.Inside;
						break;
					case OxmlWat.VerticalAlignmentValues.Outside:
						vpa = DS.VerticalPositionAlignment.Outside;
						break;
					case OxmlWat.VerticalAlignmentValues.Top:
						vpa = DS.VerticalPositionAlignment.Top;
						break;
					default:
						vpa = DS.VerticalPositionAlignment.Top;
						break;
				}

				// Inline frames get no aligned vertical position. This covers Inline YAlign as
				// well as a missing Wrap, which also yields inline. The absolute Y branch below
				// does no such check.
				if (tf.TextWrappingStyle != DS.TextWrappingStyle.InLineWithText)
					tf.VerticalPosition = DS.VerticalPosition.Aligned(vpa, vpb);
			}
			else if (fp.Y != null && fp.Y.HasValue)
			{
				if (!DocumentConverter.TryParseLength(fp.Y.Value, out v))
					v = 0;

				tf.VerticalPosition = DS.VerticalPosition.AbsoluteOffset(D.Length.FromTwips(v), vpb);
			}

			return tf;
		}

		/// <summary>
		/// The run is added to its parent before its children are converted, so the run keeps its
		/// position ahead of any content produced while converting them.
		/// </summary>
		private void ImportRun(OxmlWat.Run oxmlRun)
		{
			D.Run dsRun = new D.Run();

			collectionStack.Peek().Add(dsRun);

			if (oxmlRun.RunProperties != null)
				dsRun.CharacterFormat = this.owner.ReadCharacterFormat(oxmlRun.RunProperties);

			ConvertChildren(oxmlRun.ChildElements, dsRun);
		}

		/// <summary>
		/// When xml:space is absent or default, leading and trailing space, tab, CR and LF are
		/// trimmed, and those characters inside the text become spaces. Repeated inner spaces are
		/// kept. For example, "\t a\nb " gives k=2 and lk at 'b', producing "a b". With preserve,
		/// the text is kept unchanged.
		/// </summary>
		private void ImportText(OxmlWat.Text oxmlText)
		{
			string str = oxmlText.Text;
			if (oxmlText.Space == null || !oxmlText.Space.HasValue || oxmlText.Space.Value == SpaceProcessingModeValues.Default)
			{
				var len = str.Length;
				if (len > 0)
				{
					int k;
					for (k = 0; k < len; k++)
					{
						var ch = str[k];
						if (!(ch == ' ' || ch == '\x0009' || ch == '\x000D' || ch == '\x000A'))
							break;
					}

					// All-whitespace text becomes an empty string, but a Text element is still
					// added.
					if (k == len)
						str = string.Empty;
					else
					{
						int lk = len - 1;
						for (; lk >= 0; lk--)
						{
							var ch = str[lk];
							if (!(ch == ' ' || ch == '\x0009' || ch == '\x000D' || ch == '\x000A'))
								break;
						}

						// The count is at least 1 here: k < len means a non-whitespace character
						// exists, so the backward scan stops at or after k.
						int count = lk - k + 1;
						var ch1 = new char[count];

						for (int i = k; i <= lk; i++)
						{
							var ch = str[i];
							switch (ch)
							{
								case '\x0009':
								case '\x000D':
								case '\x000A':
									ch1[i - k] = ' ';
									break;
								default:
									ch1[i - k] = ch;
									break;
							}
						}

						str = new string(ch1);
					}
				}
			}

			D.Text dsText = new D.Text(str);
			collectionStack.Peek().Add(dsText);
		}

		/// <summary>
		/// The table is registered both in its parent and in the owner's table list before its
		/// children are converted. The pushed scope gives rows and cells their own row and column
		/// counters and merge grid.
		/// </summary>
		private void ImportTable(OxmlWat.Table oxmlTable)
		{
			D.Tables.Table tbl = new D.Tables.Table();
			collectionStack.Peek().Add(tbl);
			owner.tables.Add(tbl);

			scopeStack.Push(new ElementScope() { CurrentTable = tbl });
			this.ConvertChildren(oxmlTable.ChildElements, tbl);
			scopeStack.Pop();

			// A table left with no rows, for example because every row was marked deleted, is
			// removed from its parent collection.
			if (tbl.Rows.Count == 0)
				collectionStack.Peek().Remove(tbl);
		}

		/// <summary>
		/// Each grid column becomes a TableColumn in twips. A missing width becomes 0, while a
		/// present but unparseable width aborts the conversion with an exception.
		/// </summary>
		private void ImportTableGrid(OxmlWat.TableGrid oxmlTableGrid)
		{
			foreach (OxmlWat.GridColumn oxmlCol in oxmlTableGrid.Elements<OxmlWat.GridColumn>())
			{
				// The target table is read from the top of elementStack. If that is not a table,
				// no columns are added.
				D.Tables.Table tbl = this.elementStack.Count > 0 ? this.elementStack.Peek() as D.Tables.Table : null;
				if (tbl == null)
					return;

				double colWidth;
				if (oxmlCol.Width == null || !oxmlCol.Width.HasValue)
					colWidth = 0;
				else if (!DocumentConverter.TryParseLength(oxmlCol.Width.Value, out colWidth))
					throw new Exception(string.Format(Strings.Instance().Exception_ConverDocFromOxmlInvalidValue, oxmlCol.Width.Value));

				D.Tables.TableColumn col = new D.Tables.TableColumn(D.Length.FromTwips(colWidth));

				tbl.Columns.Add(col);
			}
		}

		private void ImportTableRow(OxmlWat.TableRow oxmlTableRow)
		{
			// Rows marked as deleted are skipped entirely, and RowIndex is not advanced. This
			// keeps merge lookups aligned with the rows actually imported.
			if (oxmlTableRow.TableRowProperties != null && 
				oxmlTableRow.TableRowProperties.GetFirstChild<OxmlWat.Deleted>() != null)
			{
				return;
			}

			D.Tables.TableRow tblRw = new D.Tables.TableRow();
			this.collectionStack.Peek().Add(tblRw);

			// The column counter restarts for every row so cell positions in the merge grid are
			// per-row.
			scopeStack.Peek().ColumnIndex = 0;
			
			if (oxmlTableRow.TableRowProperties != null)
			{
				// A gridBefore becomes a leading placeholder cell spanning Val columns (1 if
				// missing), sized from the row's width-before. ColumnIndex is advanced so the
				// first real cell lands in the right grid column; for example, gridBefore 2 puts
				// it at column 2.
				OxmlWat.GridBefore oxmlGridBefore = oxmlTableRow.TableRowProperties.GetFirstChild<OxmlWat.GridBefore>();
				if (oxmlGridBefore != null)
				{
					int colSpan = oxmlGridBefore.Val != null && oxmlGridBefore.Val.HasValue ? oxmlGridBefore.Val.Value : 1;

					OxmlWat.WidthBeforeTableRow oxmlWidthBeforeTableRow = oxmlTableRow.TableRowProperties.GetFirstChild<OxmlWat.WidthBeforeTableRow>();
					D.Tables.TableWidth? cellWidth = this.owner.ConvertTableWidth(oxmlWidthBeforeTableRow);

					tblRw.Elements.Add(D.Tables.TableCell.CreateCell(colSpan, cellWidth));
					scopeStack.Peek().ColumnIndex += colSpan;
				}
			}
			
			this.ConvertChildren(oxmlTableRow.ChildElements, tblRw);
			
			if (oxmlTableRow.TableRowProperties != null)
			{
				// A gridAfter adds a trailing placeholder cell. ColumnIndex is not advanced
				// because no cell follows it in this row.
				OxmlWat.GridAfter oxmlGridAfter = oxmlTableRow.TableRowProperties.GetFirstChild<OxmlWat.GridAfter>();
				if (oxmlGridAfter != null)
				{
					int colSpan = oxmlGridAfter.Val != null && oxmlGridAfter.Val.HasValue ? oxmlGridAfter.Val.Value : 1;

					OxmlWat.WidthAfterTableRow oxmlWidthAfterTableRow = oxmlTableRow.TableRowProperties.GetFirstChild<OxmlWat.WidthAfterTableRow>();
					D.Tables.TableWidth? cellWidth = this.owner.ConvertTableWidth(oxmlWidthAfterTableRow);

					tblRw.Elements.Add(D.Tables.TableCell.CreateCell(colSpan, cellWidth));
				}
			}

			// The row counter advances only after all cells are converted, so cells see their own
			// row's index.
			scopeStack.Peek().RowIndex++;
		}

		/// <summary>
		/// Row properties apply to the row on top of elementStack and are silently ignored anywhere
		/// else.
		/// </summary>
		private void ApplyTableRowProperties(OxmlWat.TableRowProperties oxmlTableRowProperties)
		{
			D.Tables.TableRow tblRw = this.elementStack.Count > 0 ? this.elementStack.Peek() as D.Tables.TableRow : null;
			if (tblRw == null)
				return;

			tblRw.TableRowFormat = this.owner.ConvertTableRowFormat(oxmlTableRowProperties);
		}

		/// <summary>
		/// Table property exceptions are stored on the current row as overrides, again only when a
		/// row is on top of elementStack.
		/// </summary>
		private void ApplyTableFormatOverrides(OxmlWat.TablePropertyExceptions oxmlTableRowPropertyExceptions)
		{
			D.Tables.TableRow tblRw = this.elementStack.Count > 0 ? this.elementStack.Peek() as D.Tables.TableRow : null;
			if (tblRw == null)
				return;

			tblRw.TableFormatOverrides = this.owner.ReadTableFormat(oxmlTableRowPropertyExceptions);
		}

		/// <summary>
		/// Reads gridSpan and vMerge for the cell. Only restart cells are recorded in ctx.Cells.
		/// Continuation cells are not added; instead they extend the RowSpan of the restart cell
		/// above them.
		/// </summary>
		private void ImportTableCell(OxmlWat.TableCell oxmlTableCell)
		{
			D.Tables.TableCell tblCl = new D.Tables.TableCell();

			ElementScope ctx = scopeStack.Peek();

			bool merged = false;
			OxmlWat.TableCellProperties oxmlCellProperties = oxmlTableCell.TableCellProperties;
			if (oxmlCellProperties != null)
			{
				OxmlWat.GridSpan oxmlGridSpan = oxmlCellProperties.GridSpan;
				// Spans of 1 or less leave ColumnSpan at the cell's default.
				if (oxmlGridSpan != null && oxmlGridSpan.Val != null && oxmlGridSpan.Val.HasValue && oxmlGridSpan.Val.Value > 1)
				{
					tblCl.ColumnSpan = oxmlGridSpan.Val.Value;
				}

				OxmlWat.VerticalMerge oxmlVMerge = oxmlCellProperties.VerticalMerge;
				if (oxmlVMerge != null)
				{
					// A vMerge element without Val means continue.
					OxmlWat.MergedCellValues mergeValue = oxmlVMerge.Val != null && oxmlVMerge.Val.HasValue ? oxmlVMerge.Val.Value : OxmlWat.MergedCellValues.Continue;
					if (mergeValue == OxmlWat.MergedCellValues.Continue)
					{
						int rowSpan = 1, rowStart;
						// Walks up the same column until a recorded restart cell is found,
						// counting rows. Example: restart at row 0 and continue at rows 1 and 2.
						// At row 2, rows 2 and 1 are empty and row 0 holds the cell, so the
						// restart cell gets RowSpan 3, replacing the 2 set at row 1.
						for (rowStart = ctx.RowIndex; rowStart >= 0 && ctx.Cells.GetAt(rowStart, ctx.ColumnIndex) == null; rowStart--, rowSpan++)
							;

						ctx.Cells.GetAt(rowStart, ctx.ColumnIndex).RowSpan = rowSpan;
						merged = true;
					}
					else
						ctx.Cells.SetAt(ctx.RowIndex, ctx.ColumnIndex, tblCl);
				}
			}

			// A continuation cell is neither added nor has its content converted, but ColumnIndex
			// still advances by its span so later cells keep their grid positions.
			if (!merged)
			{
				collectionStack.Peek().Add(tblCl);
				this.ConvertChildren(oxmlTableCell.ChildElements, tblCl);
			}

			scopeStack.Peek().ColumnIndex += tblCl.ColumnSpan;
		}

		/// <summary>
		/// Cell formatting applies only when a cell is on top of elementStack.
		/// </summary>
		private void ApplyTableCellProperties(OxmlWat.TableCellProperties oxmlTableCellProperties)
		{
			D.Tables.TableCell tblCl = this.elementStack.Count > 0 ? this.elementStack.Peek() as D.Tables.TableCell : null;
			if (tblCl == null)
				return;

			tblCl.TableCellFormat = this.owner.ConvertTableCellFormat(oxmlTableCellProperties);
		}

		/// <summary>
		/// The section properties are applied to the current section and sectionPending is set.
		/// Nothing else is emitted here.
		/// </summary>
		private void ApplySectionProperties(OxmlWat.SectionProperties oxmlSectProp)
		{
			this.owner.ApplySectionProperties(this.currentSection, oxmlSectProp);
			this.sectionPending = true;
		}

		/// <summary>
		/// Splits the current run around a symbol. The containing run is taken off both stacks, a
		/// run holding the single symbol character (and its font, if given) is added after it, and
		/// an empty run is added and pushed to receive the rest. A Char of "F04A", for instance,
		/// parses as hex to one character 0xF04A. A missing or non-hex Char is ignored.
		/// </summary>
		private void ImportSymbolChar(OxmlWat.SymbolChar oxmlSymChar)
		{
			if (oxmlSymChar.Char == null || !oxmlSymChar.Char.HasValue)
				return;

			int ch;
			if (!int.TryParse(oxmlSymChar.Char.Value, NumberStyles.HexNumber, null, out ch))
				return;

			//get the containing run...
			D.Run currentRun = elementStack.Peek() as D.Run;
			if (currentRun == null)
				throw new Exception("SymbolChar run is not contained in a run");

			//take the current run(with the symbols) off the stacks
			collectionStack.Pop();				
			elementStack.Pop();

			//create a new run which will contain the character and will be inserted at the same location
			D.Run symRun = new D.Run();
			collectionStack.Peek().Add(symRun);

			if (oxmlSymChar.Font != null && oxmlSymChar.Font.HasValue)
			{
				symRun.CharacterFormat.FontName = oxmlSymChar.Font.Value;
			}
			D.Text dsText = new D.Text(((char)ch).ToString());
			symRun.Elements.Add(dsText);

			//create a new run which will hold the rest of the symbols and will be inserted after the current one
			D.Run run1 = new D.Run();
			collectionStack.Peek().Add(run1);

			//insert the new run on the container stack		
			elementStack.Push(run1);
			collectionStack.Push(run1.Elements);
		}

		private void ImportTab(OxmlWat.TabChar oxmlTabChar)
		{
			collectionStack.Peek().Add(new D.SpecialCharacter(D.SpecialCharacterType.Tab));
		}

		/// <summary>
		/// A break without a type is a line break. Column, page and text-wrapping breaks map to
		/// special characters, and any other type throws.
		/// </summary>
		private void ImportBreak(OxmlWat.Break oxmlBreak)
		{
			D.SpecialCharacter spc;
			if (oxmlBreak.Type != null && oxmlBreak.Type.HasValue)
			{
				switch(oxmlBreak.Type.Value)
				{
					case OxmlWat.BreakValues.Column:
						spc = new D.SpecialCharacter(D.SpecialCharacterType.ColumnBreak);
						break;
					case OxmlWat.BreakValues.Page:
						spc = new D.SpecialCharacter(D.SpecialCharacterType.PageBreak);
						break;
					case OxmlWat.BreakValues.TextWrapping:
						spc = new D.SpecialCharacter(D.SpecialCharacterType.LineBreak);
						break;
					default:
						throw new Exception(string.Format(Strings.Instance().Exception_ConverDocFromOxmlInvalidValue, typeof(DocumentFormat.OpenXml.Wordprocessing.BreakValues), oxmlBreak.Type.Value));
				}
			}
			else
			{
				spc = new D.SpecialCharacter(D.SpecialCharacterType.LineBreak);
			}

			collectionStack.Peek().Add(spc);
		}

		/// <summary>
		/// Rebuilds the hyperlink as a field: start, instruction, separator, the converted children
		/// as the field result, then end. A relationship Id is resolved through the part's
		/// hyperlink relationships to its URI; otherwise the Anchor value is quoted, so anchor
		/// "Intro" gives " HYPERLINK "Intro"".
		/// </summary>
		private void ImportHyperlink(OxmlWat.Hyperlink oxmlHlink)
		{
			D.ElementCollection parentContainerColection = collectionStack.Peek();
			parentContainerColection.Add(new D.Run(new D.Fields.FieldStart()));

			string instructionText = " HYPERLINK ";
			if (oxmlHlink.Id != null && oxmlHlink.Id.HasValue)
			{
				var id = oxmlHlink.Id.Value;
				var rel = this.part.HyperlinkRelationships.Where(add => add.Id == id).FirstOrDefault();
				instructionText += @"""" + rel.Uri + @"""";
			}
			else if (oxmlHlink.Anchor != null && oxmlHlink.Anchor.HasValue)
			{
				instructionText += @"""" + oxmlHlink.Anchor.Value + @"""";
			}

			parentContainerColection.Add(new D.Run(new D.Fields.FieldInstructionText(instructionText)));
			parentContainerColection.Add(new D.Run(new D.Fields.FieldSeparator()));
			
			// collectionStack is not changed here, so the children are added to the same parent
			// collection, landing between the separator and the end marker.
			D.Element vis = elementStack.Count > 0 ? elementStack.Peek() : null;
			ConvertChildren(oxmlHlink.ChildElements, vis);

			parentContainerColection.Add(new D.Run(new D.Fields.FieldEnd()));
		}
		#endregion
	}
}
