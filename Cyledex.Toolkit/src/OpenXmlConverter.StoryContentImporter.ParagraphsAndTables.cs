/*
 * Converts Open XML wordprocessing elements (bookmarks, paragraphs, runs, text, positional tabs,
 * frames, tables, grids and rows) into the matching Cyledex document elements. Each converter
 * builds its element, adds it to the collection on top of collectionStack, and for containers
 * hands the Open XML children to ConvertChildren with the new element as parent. Bookmark starts
 * and ends are paired through owner.linkedStyleNames, keyed by bookmark id, and owner.bookmarks,
 * keyed by name. Table conversion pushes a TableContext on tableStack whose ColumnIndex and
 * RowIndex are advanced by the row converter. Row property and grid helpers act on whatever sits
 * on top of elementStack and do nothing when that is not the expected type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Shapes;
using Cyledex.Toolkit.Documents.Tables;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using Documents = Cyledex.Toolkit.Documents;
using Wordprocessing = DocumentFormat.OpenXml.Wordprocessing;
using Length = Cyledex.Toolkit.Documents.Length;
using PositionPositioningBase = Cyledex.Toolkit.Documents.Shapes.HorizontalPositionPositioningBase;
using Paragraph = Cyledex.Toolkit.Documents.Paragraph;
using TableCell = Cyledex.Toolkit.Documents.Tables.TableCell;
using TableWidth = Cyledex.Toolkit.Documents.Tables.TableWidth;

internal sealed partial class OpenXmlConverter
{
    internal sealed partial class StoryContentImporter
    {
        /// <summary>
        /// Registers a bookmark start and records its id-to-name link so AddBookmarkEnd can resolve
        /// the end by id. A missing Name or Id throws. A start with the name from
        /// ResourceStrings2.DecodeString, or with a name already in owner.bookmarks, is dropped
        /// silently. In both of those cases its id is never recorded, so the matching end is
        /// dropped too.
        /// </summary>
        private void AddBookmarkStart(Wordprocessing.BookmarkStart ooBookmarkStart)
        {
            if (ooBookmarkStart.Name is not { HasValue: true})
                throw new Exception(@"Invalid DOCX document. BookmarkStart does not contain Name");

            if (ooBookmarkStart.Id is not { HasValue: true})
                throw new Exception(@"Invalid DOCX document. BookmarkStart does not contain Id");

            string bookmarkName = ooBookmarkStart.Name;
            string bookmarkId = ooBookmarkStart.Id;

            if (bookmarkName.Equals(ResourceStrings2.DecodeString(1197452141)))
                return;

            if (owner.bookmarks.ContainsKey(bookmarkName))
                return;

            // Checked after the duplicate-name test, so a start repeating both a known name and a
            // known id returns quietly instead of throwing.
            if (owner.linkedStyleNames.ContainsKey(bookmarkId))
                throw new Exception(string.Format(@"Duplicate bookmark id: {0}", bookmarkId));

            owner.linkedStyleNames.Add(bookmarkId, bookmarkName);

            var bookmarkStart = new Documents.BookmarkStart(bookmarkName);
            owner.bookmarks.Add(bookmarkName, bookmarkStart);
            collectionStack.Peek().Add(bookmarkStart);
        }

        /// <summary>
        /// Emits a bookmark end only for an id registered by AddBookmarkStart. Ends whose start was
        /// skipped, or that have no start at all, add nothing.
        /// </summary>
        private void AddBookmarkEnd(Wordprocessing.BookmarkEnd ooBookmarkEnd)
        {
            if (ooBookmarkEnd.Id is not { HasValue: true })
                throw new Exception(@"Invalid DOCX document. BookmarkStart does not contain Id");

            string bookmarkId = ooBookmarkEnd.Id;

            if (!owner.linkedStyleNames.TryGetValue(bookmarkId, out var bookmarkName))
                return;

            var bookmarkEnd = new Documents.BookmarkEnd(bookmarkName);
            collectionStack.Peek().Add(bookmarkEnd);
        }

        /// <summary>
        /// Adds no element of its own, so the children are converted as if they belonged directly
        /// to the current parent on elementStack, or to no parent when the stack is empty.
        /// </summary>
        private void ConvertCompositeElement(OpenXmlCompositeElement ooCompositeElement)
        {
            ConvertChildren(ooCompositeElement.ChildElements, elementStack.Count() > 0 ? elementStack.Peek() : null);
        }

        /// <summary>
        /// The paragraph is added to the current collection before its children are converted, so
        /// it holds its place in document order even if it ends up empty.
        /// </summary>
        private void ConvertParagraph(Wordprocessing.Paragraph ooParagraph)
        {
            var paragraph = new Documents.Paragraph();
            collectionStack.Peek().Add(paragraph);
            ConvertChildren(ooParagraph.ChildElements, paragraph);
        }

        /// <summary>
        /// Wraps the paragraph in a BlockMarker and maps the frame attributes to size, wrapping and
        /// position, with twip values turned into Length. A width that TryParseNumber cannot read
        /// is ignored, leaving Width unset. When neither an alignment nor an offset is given for an
        /// axis, that axis's position is not set.
        /// </summary>
        private BlockMarker CreateFrame(FrameProperties frameProperties, Paragraph paragraph)
        {
            var frame = new BlockMarker(new Element[] { paragraph });

            if (frameProperties.Width is { HasValue: true} && TryParseNumber(frameProperties.Width.Value, out var framePropertiesWidth))
                frame.Width = Length.FromTwips(framePropertiesWidth);

            if (frameProperties.Height is { HasValue: true })
                frame.Height = Length.FromTwips((uint)frameProperties.Height);

            // An absent Wrap and any value not matched below both give InLineWithText.
            if (frameProperties.Wrap != null && frameProperties.Wrap.HasValue)
            {
                if (frameProperties.Wrap.Value == TextWrappingValues.Around)
                    frame.TextWrappingStyle = TextWrappingStyle.Square;
                else if (frameProperties.Wrap.Value == TextWrappingValues.None)
                    frame.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                else if (frameProperties.Wrap.Value == TextWrappingValues.NotBeside)
                    frame.TextWrappingStyle = TextWrappingStyle.TopAndBottom;
                else if (frameProperties.Wrap.Value == TextWrappingValues.Through)
                    frame.TextWrappingStyle = TextWrappingStyle.Through;
                else if (frameProperties.Wrap.Value == TextWrappingValues.Tight)
                    frame.TextWrappingStyle = TextWrappingStyle.Tight;
                else
                    frame.TextWrappingStyle = TextWrappingStyle.InLineWithText;

                if (frameProperties.Height is { HasValue: true })
                    frame.Height = Length.FromTwips((uint)frameProperties.Height);
            }
            else
                frame.TextWrappingStyle = TextWrappingStyle.InLineWithText;

            // Horizontal anchor defaults to Page when absent or unrecognised, and a Text anchor
            // becomes Character.
            PositionPositioningBase relativeTo;
            if (frameProperties.HorizontalPosition != null && frameProperties.HorizontalPosition.HasValue)
            {
                if (frameProperties.HorizontalPosition.Value == HorizontalAnchorValues.Margin)
                    relativeTo = PositionPositioningBase.Margin;
                else if (frameProperties.HorizontalPosition.Value == HorizontalAnchorValues.Page)
                    relativeTo = PositionPositioningBase.Page;
                else if (frameProperties.HorizontalPosition.Value == HorizontalAnchorValues.Text)
                    relativeTo = PositionPositioningBase.Character;
                else
                    relativeTo = PositionPositioningBase.Page;
            }
            else
                relativeTo = PositionPositioningBase.Page;

            // XAlign takes precedence, so X is read only when no alignment is present.
            if (frameProperties.XAlign != null && frameProperties.XAlign.HasValue)
            {
                HorizontalPositionAlignment alignment;
                if (frameProperties.XAlign.Value == HorizontalAlignmentValues.Center)
                    alignment = HorizontalPositionAlignment.Center;
                else if (frameProperties.XAlign.Value == HorizontalAlignmentValues.Inside)
                    alignment = HorizontalPositionAlignment.Inside;
                else if (frameProperties.XAlign.Value == HorizontalAlignmentValues.Left)
                    alignment = HorizontalPositionAlignment.Left;
                else if (frameProperties.XAlign.Value == HorizontalAlignmentValues.Outside)
                    alignment = HorizontalPositionAlignment.Outside;
                else if (frameProperties.XAlign.Value == HorizontalAlignmentValues.Right)
                    alignment = HorizontalPositionAlignment.Right;
                else
                    alignment = HorizontalPositionAlignment.Left;

                frame.HorizontalPosition = HorizontalPosition.Aligned(alignment, relativeTo);
            }
            else if (frameProperties.X is { HasValue: true })
            {
                // An unparsable X becomes a zero offset instead of leaving the position unset.
                if (!TryParseNumber(frameProperties.X.Value, out var framePropertiesX))
                    framePropertiesX = 0d;

                frame.HorizontalPosition = HorizontalPosition.AbsoluteOffset((Length.FromTwips(framePropertiesX)), relativeTo);
            }

            // Vertical anchor defaults to Page, and a Text anchor becomes Paragraph.
            VerticalPositionPositioningBase positionRelativeTo;
            if (frameProperties.VerticalPosition != null && frameProperties.VerticalPosition.HasValue)
            {
                var val = frameProperties.VerticalPosition.Value;
                if (val == VerticalAnchorValues.Margin)
                    positionRelativeTo = VerticalPositionPositioningBase.Margin;
                else if (val == VerticalAnchorValues.Page)
                    positionRelativeTo = VerticalPositionPositioningBase.Page;
                else if (val == VerticalAnchorValues.Text)
                    positionRelativeTo = VerticalPositionPositioningBase.Paragraph;
                else
                    positionRelativeTo = VerticalPositionPositioningBase.Page;
            }
            else
                positionRelativeTo = VerticalPositionPositioningBase.Page;

            if (frameProperties.YAlign != null && frameProperties.YAlign.HasValue)
            {
                VerticalPositionAlignment alignment;
                var val = frameProperties.YAlign.Value;
                if (val == VerticalAlignmentValues.Bottom)
                    alignment = VerticalPositionAlignment.Bottom;
                else if (val == VerticalAlignmentValues.Center)
                    alignment = VerticalPositionAlignment.Center;
                else if (val == VerticalAlignmentValues.Inline)
                {
                    // An Inline alignment forces the frame to be in line with text, which also
                    // stops the aligned vertical position from being set below.
                    alignment = VerticalPositionAlignment.Top;
                    frame.TextWrappingStyle = TextWrappingStyle.InLineWithText;
                }
                else if (val == VerticalAlignmentValues.Inside)
                    alignment = VerticalPositionAlignment.Inside;
                else if (val == VerticalAlignmentValues.Outside)
                    alignment = VerticalPositionAlignment.Outside;
                else if (val == VerticalAlignmentValues.Top)
                    alignment = VerticalPositionAlignment.Top;
                else
                    alignment = VerticalPositionAlignment.Top;

                // Any inline frame gets no aligned vertical position. That includes one made
                // inline because Wrap was absent, so YAlign is then ignored completely.
                if (frame.TextWrappingStyle != TextWrappingStyle.InLineWithText)
                    frame.VerticalPosition = VerticalPosition.Aligned(alignment, positionRelativeTo);
            }
            else if (frameProperties.Y is { HasValue: true })
            {
                // As with X, an unparsable Y gives a zero offset. The offset is applied whatever
                // the wrapping style.
                if (!TryParseNumber(frameProperties.Y.Value, out var framePropertiesY))
                    framePropertiesY = 0d;

                frame.VerticalPosition = VerticalPosition.AbsoluteOffset(Length.FromTwips(framePropertiesY), positionRelativeTo);
            }

            return frame;
        }

        /// <summary>
        /// Builds an absolute-position tab only when alignment, anchor and leader all map to a
        /// known value. A missing or unrecognised value in any of the three returns without adding
        /// anything. A null Alignment, RelativeTo or Leader leaves the nullable value null, which
        /// matches no branch.
        /// </summary>
        private void ConvertPositionalTab(PositionalTab positionalTab)
        {
            var alignmentValue = positionalTab.Alignment?.Value;
            AbsolutePositionTabStopAlignment alignment;
            if (alignmentValue == AbsolutePositionTabAlignmentValues.Left)
                alignment = AbsolutePositionTabStopAlignment.Left;
            else if (alignmentValue == AbsolutePositionTabAlignmentValues.Center)
                alignment = AbsolutePositionTabStopAlignment.Center;
            else if (alignmentValue == AbsolutePositionTabAlignmentValues.Right)
                alignment = AbsolutePositionTabStopAlignment.Right;
            else
                return;

            AbsolutePositionTabPositioningBase relativeTo;
            var relativeToValue = positionalTab.RelativeTo?.Value;
            if (relativeToValue == AbsolutePositionTabPositioningBaseValues.Indent)
                relativeTo = AbsolutePositionTabPositioningBase.Indent;
            else if (relativeToValue == AbsolutePositionTabPositioningBaseValues.Margin)
                relativeTo = AbsolutePositionTabPositioningBase.Margin;
            else
                return;

            AbsolutePositionTabLeader leader;
            var leaderValue = positionalTab.Leader?.Value;
            if (leaderValue == AbsolutePositionTabLeaderCharValues.Dot)
                leader = AbsolutePositionTabLeader.Dot;
            else if (leaderValue == AbsolutePositionTabLeaderCharValues.Hyphen)
                leader = AbsolutePositionTabLeader.Hyphen;
            else if (leaderValue == AbsolutePositionTabLeaderCharValues.MiddleDot)
                leader = AbsolutePositionTabLeader.MiddleDot;
            else if (leaderValue == AbsolutePositionTabLeaderCharValues.None)
                leader = AbsolutePositionTabLeader.None;
            else if (leaderValue == AbsolutePositionTabLeaderCharValues.Underscore)
                leader = AbsolutePositionTabLeader.Underscore;
            else
                return;

            var positTab = new AbsolutePositionTab(alignment, relativeTo, leader);
            collectionStack.Peek().Add(positTab);
        }

        /// <summary>
        /// Like ConvertParagraph, the run is added first and then filled from its children.
        /// </summary>
        private void ConvertRun(Wordprocessing.Run run)
        {
            var cyledexRun = new Documents.Run();
            collectionStack.Peek().Add(cyledexRun);
            ConvertChildren(run.ChildElements, cyledexRun);
        }

        /// <summary>
        /// Normalises line breaks in the text and, unless spaces are marked to be preserved, trims
        /// it before adding a Text element.
        /// </summary>
        private void ConvertText(Wordprocessing.Text openXmlLeafTextElement)
        {
            var text = openXmlLeafTextElement.Text;
            var index = text.IndexOf('\n');
            if (index > -1)
            {
                // Only the character before the first line feed decides which replacement runs on
                // the whole string.
                if (index > 0 && text[index - 1] == '\r')
                    text = text.Replace("\r\n", @"\r\n  ");
                else
                    text = text.Replace('\n', ' ');
            }

            // Trimming applies when xml:space is absent or Default. Preserved text keeps its
            // spaces.
            if ((openXmlLeafTextElement as TextType)?.Space == null ||
                !((TextType) openXmlLeafTextElement).Space.HasValue ||
                ((TextType)openXmlLeafTextElement).Space.Value == SpaceProcessingModeValues.Default)
            {
                var l = text.Length;
                if (l != 0)
                {
                    int i;
                    for (i = 0; i < l; i++)
                    {
                        var ch = text[i];
                        if (ch != ' ' && ch != '\t')
                            break;
                    }

                    // A string made only of spaces and tabs becomes empty, but an empty Text
                    // element is still added.
                    if (i == l)
                        text = string.Empty;
                    else
                    {
                        int j;
                        for (j = l - 1; j >= 0; j--)
                        {
                            char ch = text[j];
                            if (ch != ' ' && ch != '\t')
                                break;
                        }

                        // Copies the span from i to j inclusive, turning any line feed, carriage
                        // return or tab inside it into a space. For example "  a\tb  " gives i = 2
                        // and j = 4, a 3-character buffer, and the result "a b".
                        var data = new char[j - i + 1];
                        for (int k = i; k <= j; k++)
                        {
                            var ch = text[k];
                            switch (ch)
                            {
                                case '\n':
                                case '\r':
                                case '\t':
                                    data[k - i] = ' ';
                                    continue;
                            }

                            data[k - i] = ch;
                        }

                        text = new string(data);
                    }
                }
            }

            var cyledexText = new Documents.Text(text);
            collectionStack.Peek().Add(cyledexText);
        }

        /// <summary>
        /// The table is added to the current collection and to owner.tables before its children are
        /// converted. Its TableContext is on tableStack only while those children are converted, so
        /// nested tables get their own context.
        /// </summary>
        private void ConvertTable(Wordprocessing.Table ooTable)
        {
            var table = new Documents.Tables.Table();
            collectionStack.Peek().Add(table);
            owner.tables.Add(table);

            tableStack.Push(new TableContext
            {
                ImportedTable = table
            });

            ConvertChildren(ooTable.ChildElements, table);
            tableStack.Pop();

            // A table whose rows were all skipped, for example because every row was deleted, is
            // taken out of the current collection again.
            if (table.Rows.Count == 0)
                collectionStack.Peek().Remove(table);
        }

        /// <summary>
        /// Adds one TableColumn per gridCol to the table on top of elementStack. If that top
        /// element is not a Table, the method returns without adding any columns.
        /// </summary>
        private void ConvertTableGrid(Wordprocessing.TableGrid tableGrid)
        {
            foreach (var ooColumn in tableGrid.Elements<GridColumn>())
            {
                var table = elementStack.Count > 0 ? elementStack.Peek() as Documents.Tables.Table : null;
                if (table == null)
                    return;

                TableWidth columnWidth;

                // A gridCol without a width becomes an auto-width column. A width that cannot be
                // parsed throws instead of being skipped. For example w="2880" gives a fixed width
                // of 2880 twips, which is 2 inches.
                if (ooColumn.Width is not { HasValue: true})
                    columnWidth = TableWidth.Auto();
                else
                {
                    if (!TryParseNumber(ooColumn.Width.Value, out double gridWidth))
                        throw new Exception(string.Format(@"Invalid OOX document: Unsupported table grid column width value: {0}", ooColumn.Width.Value));

                    columnWidth = TableWidth.Fixed(Length.FromTwips(gridWidth));
                }

                var tableColumn = new TableColumn(columnWidth);
                table.Columns.Add(tableColumn);
            }
        }

        /// <summary>
        /// Converts one row, padding it with placeholder cells for gridBefore and gridAfter. The
        /// row counter in the current TableContext advances once per kept row.
        /// </summary>
        private void ConvertTableRow(Wordprocessing.TableRow tableRow)
        {
            // A row marked as deleted is skipped entirely, so it neither adds a row nor advances
            // RowIndex.
            if (tableRow.TableRowProperties != null &&
                tableRow.TableRowProperties.GetFirstChild<Deleted>() != null)
            { //Deleted table row.
                return;
            }

            var row = new Documents.Tables.TableRow();
            collectionStack.Peek().Add(row);

            // The column counter restarts for each row before any leading placeholder is counted.
            tableStack.Peek().ColumnIndex = 0;

            if (tableRow.TableRowProperties != null)
            {
                var ooGridBefore = tableRow.TableRowProperties.GetFirstChild<GridBefore>();
                if (ooGridBefore is not null)
                {
                    // A gridBefore without a value counts as one column. With a value of 2, one
                    // cell spanning 2 columns is added, sized from wBefore, and ColumnIndex
                    // becomes 2 before the row's own cells are converted.
                    var columnsCount = ooGridBefore.Val is {HasValue: true} ? ooGridBefore.Val.Value : 1;

                    var ooWidthBefore = tableRow.TableRowProperties.GetFirstChild<WidthBeforeTableRow>();
                    TableWidth? width = owner.ReadTableWidth(ooWidthBefore);
                    row.Elements.Add(TableCell.CreateCell(columnsCount, width));
                    tableStack.Peek().ColumnIndex += columnsCount;
                }
            }

            // The placeholder for gridBefore is added before the children and the one for
            // gridAfter after them, so they end up at the start and end of the row.
            ConvertChildren(tableRow.ChildElements, row);

            if (tableRow.TableRowProperties != null)
            {
                var ooGridAfter = tableRow.TableRowProperties.GetFirstChild<GridAfter>();
                if (ooGridAfter is not null)
                {
                    // The trailing placeholder is sized from wAfter, defaults to one column, and
                    // does not advance ColumnIndex.
                    var columnsCount = ooGridAfter.Val is {HasValue: true} ? ooGridAfter.Val.Value : 1;

                    var ooWidthAfter = tableRow.TableRowProperties.GetFirstChild<WidthAfterTableRow>();
                    TableWidth? width = owner.ReadTableWidth(ooWidthAfter);
                    row.Elements.Add(TableCell.CreateCell(columnsCount, width));
                }
            }

            tableStack.Peek().RowIndex++;
        }

        /// <summary>
        /// Applies only when the top of elementStack is a TableRow, replacing its row format with
        /// one converted from the trPr element. Otherwise it does nothing.
        /// </summary>
        private void ApplyRowProperties(TableRowProperties ooRowProperties)
        {
            var row = elementStack.Count > 0 ? elementStack.Peek() as Documents.Tables.TableRow : null;
            if (row == null)
                return;

            row.TableRowFormat = owner.ConvertTableRowFormat(ooRowProperties);
        }
        
        /// <summary>
        /// Stores the table-level overrides from tblPrEx on the row at the top of elementStack, and
        /// does nothing when that top element is not a TableRow.
        /// </summary>
        private void ApplyRowExceptions(TablePropertyExceptions ooTblPrEx)
        {
            var table = elementStack.Count > 0 ? elementStack.Peek() as Documents.Tables.TableRow : null;
            if (table == null)
                return;

            table.TableFormatOverrides = owner.ReadTableFormat(ooTblPrEx);
        }
    }
}
