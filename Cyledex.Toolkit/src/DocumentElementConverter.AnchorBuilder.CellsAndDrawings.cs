/*
 * Converts one table row's cells and one shape into WordprocessingML elements. AppendCell creates
 * a Word cell for each document cell and records the pair in cellMap. BuildRowCells later reads
 * cellMap to fill the grid slots that cells from earlier rows cover. CreateDrawing wraps a
 * picture, shape, group or canvas in a graphic. It places that graphic in an inline element built
 * by CreateInline or in an anchor element, depending on the shape's wrapping style.
 */
using System;
using System.Linq;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Shapes;
using Cyledex.Toolkit.Documents.Tables;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Office2010.Word.DrawingCanvas;
using DocumentFormat.OpenXml.Office2010.Word.DrawingGroup;
using DocumentFormat.OpenXml.Office2010.Word.DrawingShape;
using Drawing = DocumentFormat.OpenXml.Drawing;
using Paragraph = DocumentFormat.OpenXml.Wordprocessing.Paragraph;
using WP = DocumentFormat.OpenXml.Drawing.Wordprocessing;

/// <summary>
/// Provides methods for generating word documents.
/// </summary>
internal sealed partial class DocumentElementConverter
{
    private sealed partial class AnchorBuilder
    {
        /// <summary>
        /// Walks the table grid left to right along this row and adds a placeholder Word cell
        /// wherever the slot belongs to a cell from an earlier row. Every cell that covers a slot
        /// must already be in cellMap. Example with three grid columns, where cell A starts in the
        /// previous row at column 0 with a column span of 2, and this row has cell B at column 2.
        /// At colIndex 0, A gets a placeholder with GridSpan 2 at the start of the row. At colIndex
        /// 2, B's own Word cell becomes cellContainer. At colIndex 3 the loop ends.
        /// </summary>
        private void BuildRowCells(TableRow docRow, DocumentFormat.OpenXml.Wordprocessing.TableRow wordRow)
        {
            Table table = docRow.GetAncestor<Table>();

            int rowIndex = table.Rows.IndexOf(docRow);
            int colIndex = 0;

            // Tracks the last Word element placed in this row, so each placeholder goes right
            // after it and the cells keep their grid order.
            OpenXmlElement cellContainer = null;

            for (; rowIndex < table.Rows.Count && colIndex < table.GetColumns().Length;)
            {
                TableCell docCell = table.GetCellAt(rowIndex, colIndex);
                // A grid slot that no cell covers stops the conversion.
                if (docCell == null)
                {
                    throw new Exception(string.Format(ResourceStrings2.DecodeString(1197443355),
                        rowIndex, colIndex));
                }

                if (docCell.GetAncestor<TableRow>() == docRow)
                {
                    DocumentFormat.OpenXml.Wordprocessing.TableCell wordCell = cellMap[docCell];
                    // The mapped Word cell may sit inside another element. In that case the
                    // ancestor that is a direct child of the row is the element to insert after.
                    cellContainer = wordCell.Parent == wordRow
                        ? wordCell
                        : (from n in wordCell.Ancestors()
                            where n.Parent == wordRow
                            select n).First();
                }
                else
                {
                    DocumentFormat.OpenXml.Wordprocessing.TableCell virtualWordCell =
                        new DocumentFormat.OpenXml.Wordprocessing.TableCell();
                    DocumentFormat.OpenXml.Wordprocessing.TableCell tgCell = cellMap[docCell];
                    virtualWordCell.TableCellProperties =
                        (DocumentFormat.OpenXml.Wordprocessing.TableCellProperties)tgCell.TableCellProperties.CloneNode(true);

                    // A VerticalMerge with no value marks this cell as continuing the merge
                    // started in an earlier row.
                    virtualWordCell.TableCellProperties.VerticalMerge =
                        new DocumentFormat.OpenXml.Wordprocessing.VerticalMerge();

                    if (docCell.ColumnSpan > 1)
                    {
                        virtualWordCell.TableCellProperties.GridSpan =
                            new DocumentFormat.OpenXml.Wordprocessing.GridSpan { Val = docCell.ColumnSpan };
                    }

                    // WordprocessingML requires every cell to hold at least one block-level
                    // element, so the placeholder gets an empty paragraph.
                    virtualWordCell.Append(new Paragraph());

                    if (cellContainer == null)
                    {
                        // Row properties must come before all cells, so the first placeholder goes
                        // after them, or at index 0 when there are none.
                        if (wordRow.TableRowProperties != null)
                        {
                            wordRow.TableRowProperties.InsertAfterSelf(virtualWordCell);
                        }
                        else
                        {
                            wordRow.InsertAt(virtualWordCell, 0);
                        }
                    }
                    else
                    {
                        cellContainer.InsertAfterSelf(virtualWordCell);
                    }

                    cellContainer = virtualWordCell;
                }

                // Moves past every grid column the cell spans, so each cell is visited only once
                // per row.
                colIndex += docCell.ColumnSpan;
            }
        }

        private void AppendCell(TableCell docCell)
        {
            DocumentFormat.OpenXml.Wordprocessing.TableCell wordCell =
                new DocumentFormat.OpenXml.Wordprocessing.TableCell();
            // The new cell goes into the element on top of the stack, which is the row being
            // built.
            elementStack.Peek().AppendChild(wordCell);
            // Registers the pair before the children are processed, so BuildRowCells in later rows
            // can find this cell.
            cellMap.Add(docCell, wordCell);
            wordCell.TableCellProperties = owner.BuildTableCellProperties(docCell);
            ProcessChildren(docCell.Elements, wordCell);
        }

        private DocumentFormat.OpenXml.Wordprocessing.Drawing CreateDrawing(ShapeBase shapeBase)
        {
            DocumentFormat.OpenXml.Wordprocessing.Drawing drawing = new DocumentFormat.OpenXml.Wordprocessing.Drawing();
            Drawing.Graphic graphic = new Drawing.Graphic();
            Drawing.GraphicData graphicData = new Drawing.GraphicData();
            graphic.GraphicData = graphicData;
            // Each branch adds the matching content element and sets the URI that identifies the
            // kind of graphic data.
            if (shapeBase is Picture)
            {
                Drawing.Pictures.Picture picture = BuildPicture((Picture)shapeBase);
                graphicData.AppendChild(picture);
                graphicData.Uri = ResourceStrings2.DecodeString(1197443394);
            }
            else if (shapeBase is Shape)
            {
                WordprocessingShape wordprocessingShape = BuildWordprocessingShape((Shape)shapeBase);
                graphicData.AppendChild(wordprocessingShape);
                graphicData.Uri = ResourceStrings2.DecodeString(1197444749);
            }
            else if (shapeBase is ShapeGroup)
            {
                WordprocessingGroup wordprocessingGroup = BuildGroup((ShapeGroup) shapeBase);
                graphicData.AppendChild(wordprocessingGroup);
                graphicData.Uri = ResourceStrings2.DecodeString(1197444805);
            }
            else if (shapeBase is DrawingCanvas)
            {
              WordprocessingCanvas wordprocessingCanvas = BuildCanvas((DrawingCanvas)shapeBase);
              graphicData.AppendChild(wordprocessingCanvas);
              graphicData.Uri = ResourceStrings2.DecodeString(1197444637);
            }
            else
                throw new Exception(string.Format(ResourceStrings2.DecodeString(1197445034),
                    shapeBase.GetType()));

            // Shapes in line with text use an inline element. All other wrapping styles use an
            // anchor that BuildAnchor positions.
            if (shapeBase.TextWrappingStyle == TextWrappingStyle.InLineWithText)
            {
                WP.Inline inline = CreateInline(shapeBase);
                drawing.Inline = inline;
                inline.Graphic = graphic;
            }
            else
            {
                WP.Anchor anchor = BuildAnchor(shapeBase);
                drawing.Anchor = anchor;
                anchor.AppendChild(graphic);
            }

            return drawing;
        }

        private WP.Inline CreateInline(ShapeBase shape)
        {
            // The id comes from a counter shared on the owner and is incremented after each use,
            // so drawings built through the same owner get increasing ids.
            WP.Inline inline = new WP.Inline(
                new WP.DocProperties { Id = owner.nextImageId++, Name = string.Empty });

            // Distances to the surrounding text, converted to EMUs, where one inch is 914400 EMUs.
            inline.DistanceFromLeft = (UInt32Value)(uint)shape.DistanceFromText.Left.ToEmu();
            inline.DistanceFromTop = (UInt32Value)(uint)shape.DistanceFromText.Top.ToEmu();
            inline.DistanceFromRight = (UInt32Value)(uint)shape.DistanceFromText.Right.ToEmu();
            inline.DistanceFromBottom = (UInt32Value)(uint)shape.DistanceFromText.Bottom.ToEmu();

            inline.Extent = new WP.Extent
            {
                Cx = (Int64Value)(long)shape.Width.ToEmu(),
                Cy = (Int64Value)(long)shape.Height.ToEmu(),
            };

            // When the shape has a non-null outline, the outline width is added as effect extent
            // on all four sides to make room for the stroke.
            if (shape.TryGetValue3(ShapeBase.OutlineProperty, out ShapeOutline outline) && outline != null)
            {
                inline.EffectExtent = new WP.EffectExtent
                {
                    LeftEdge = (Int64Value)(long)outline.Width.ToEmu(),
                    TopEdge = (Int64Value)(long)outline.Width.ToEmu(),
                    RightEdge = (Int64Value)(long)outline.Width.ToEmu(),
                    BottomEdge = (Int64Value)(long)outline.Width.ToEmu(),
                };
            }

            // The caller sets the graphic on the returned inline.
            return inline;
        }
    }
}
