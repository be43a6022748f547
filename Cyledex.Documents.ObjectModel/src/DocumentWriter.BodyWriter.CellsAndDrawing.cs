/*
 * Converts table rows, table cells and shapes into Open XML wordprocessing elements. VisitCell
 * creates each Open XML cell, appends it to the container on top of containerStack and records it
 * in cellMap. VisitRow then reads cellMap for this row's cells and for owner cells in upper rows,
 * so those cells must already be visited when it runs. CreateDrawing builds the graphic for a
 * picture or a text box shape and wraps it either inline or anchored. CreateInlineShape fills in
 * the inline's id, spacing and size.
 */
using System;
using System.Linq;

using Cyledex.Documents.ObjectModel.Shapes;
using Cyledex.Documents.ObjectModel.Tables;

using DocumentFormat.OpenXml;

using Graphic = DocumentFormat.OpenXml.Drawing.Graphic;
using GraphicData = DocumentFormat.OpenXml.Drawing.GraphicData;
using DocProperties = DocumentFormat.OpenXml.Drawing.Wordprocessing.DocProperties;
using OxmlBlock = DocumentFormat.OpenXml.Wordprocessing.Paragraph;
using OxmlTableCell = DocumentFormat.OpenXml.Wordprocessing.TableCell;
using TableCellProperties = DocumentFormat.OpenXml.Wordprocessing.TableCellProperties;
using VerticalMerge = DocumentFormat.OpenXml.Wordprocessing.VerticalMerge;
using GridSpan = DocumentFormat.OpenXml.Wordprocessing.GridSpan;


internal sealed partial class DocumentWriter
{
    /// <summary>
    /// Instances of this class write DOM content such as tables and shapes to Open XML elements.
    /// </summary>
    private sealed partial class BodyWriter
    {
        /// <summary>
        ///Processes <see cref="TableRow" /> instance.
        ///</summary>
        ///<param name="rowObj">The <see cref="TableRow" /> to convert.</param>
        ///<param name="row">The <see cref="DocumentFormat.OpenXml.Wordprocessing.TableRow" />, which will be placed inside a document after conversion is performed.</param>
        private void VisitRow(TableRow rowObj, DocumentFormat.OpenXml.Wordprocessing.TableRow row)
        {
            OxmlTableCell oxmlCell;
            int i, j;
            Table table = rowObj.FindAncestor<Table>();

            // i stays fixed at this row's index while j walks across the grid, so the loop ends
            // only through the break once j reaches the column count.
            i = table.Rows.IndexOf(rowObj);
            j = 0;

            // Holds the last element placed in this row, so each continuation cell is inserted
            // after it and the cells keep grid column order.
            OpenXmlElement emptyCellParent = null;
            while (i < table.Rows.Count)
            {
                if (j >= table.GetColumns().Length)
                    break;
                // The cell covering this grid position can belong to an upper row when it is
                // vertically merged down into this one.
                TableCell cell = table.GetCell(i, j);
                // A grid position that no cell covers cannot be written, so conversion stops here.
                if (cell == null)
                    throw new Exception(string.Format(StringTable.GetString(-527945972), i, j));

                if (ReferenceEquals(cell.FindAncestor<TableRow>(), rowObj))
                {
                    oxmlCell = cellMap[cell];

                    // A cell that is not a direct child of the row is located through its ancestor
                    // that is one. First throws if no such ancestor exists.
                    if (ReferenceEquals(oxmlCell.Parent, row))
                    {
                        emptyCellParent = oxmlCell;
                    }
                    else
                    {
                        emptyCellParent = cellMap[cell].Ancestors().First(delegate(OpenXmlElement element)
                        {
                            return ReferenceEquals(element.Parent, row);
                        });
                    }
                }
                else
                {
                    /* A cell covered by a vertical merge from an upper row gets
                     * a continuation cell in this row.
                     */
                    OxmlTableCell emptyCell = new OxmlTableCell();
                    OxmlTableCell ownerCell = cellMap[cell];
                    // A deep clone gives the continuation the owner's cell properties as its own
                    // separate node.
                    emptyCell.TableCellProperties = (TableCellProperties)ownerCell.TableCellProperties.CloneNode(true);
                    // A vMerge element with no value marks the cell as continuing the merge
                    // started above.
                    emptyCell.TableCellProperties.VerticalMerge = new VerticalMerge();
                    // For example, an owner spanning 2 columns gets a continuation with GridSpan
                    // 2, so both cover the same grid columns.
                    if (cell.ColumnSpan > 1)
                        emptyCell.TableCellProperties.GridSpan = new GridSpan() { Val = cell.ColumnSpan };
                    // A table cell must hold at least one block element, so an empty paragraph is
                    // added.
                    emptyCell.Append(new OxmlBlock());

                    // With no earlier cell in the row, the continuation goes right after the row
                    // properties, which must stay first, or at position 0 if the row has none.
                    if (emptyCellParent == null)
                    {
                        if (row.TableRowProperties != null)
                            row.TableRowProperties.InsertAfterSelf(emptyCell);
                        else
                            row.InsertAt(emptyCell, 0);
                    }
                    else
                    {
                        emptyCellParent.InsertAfterSelf(emptyCell);
                    }
                    emptyCellParent = emptyCell;
                }

                // Advances by the span rather than by 1. A cell spanning 3 columns at j = 0 makes
                // the next lookup start at j = 3.
                j += cell.ColumnSpan;
            }
        }

        /// <summary>
        /// Processes <see cref="TableCell" /> instance.
        /// </summary>
        /// <param name="cell">The <see cref="TableCell" /> to convert.</param>
        private void VisitCell(TableCell cell)
        {
            OxmlTableCell oxmlCell;

            oxmlCell = new OxmlTableCell();
            containerStack.Peek().AppendChild(oxmlCell);
            // Registering the cell here lets VisitRow look it up later, for this row or as the
            // owner of a vertical merge below.
            cellMap.Add(cell, oxmlCell);

            oxmlCell.TableCellProperties = builder.CreateTableCellProperties(cell);
            // The cell's content is written into the new cell after its properties, so the
            // properties stay the cell's first child.
            WriteElements(cell.Elements, oxmlCell);
        }

#pragma warning disable 1591
        /// <summary>
        /// Creates <see cref="DocumentFormat.OpenXml.Wordprocessing.Drawing" /> for <see cref="ShapeBase"/>.
        /// </summary>
        /// <param name="shape">The <see cref="ShapeBase"/>.</param>
        /// <returns>The <see cref="DocumentFormat.OpenXml.Wordprocessing.Drawing" /> holding the shape inline or anchored.</returns>
        private DocumentFormat.OpenXml.Wordprocessing.Drawing CreateDrawing(ShapeBase shape)
        {
            OpenXmlElement child;
            Graphic graphic;
            GraphicData graphicData;
            DocumentFormat.OpenXml.Wordprocessing.Drawing oxmlDrawing;

            oxmlDrawing = new DocumentFormat.OpenXml.Wordprocessing.Drawing();

            graphic = new Graphic();
            graphicData = new GraphicData();
            graphic.GraphicData = graphicData;

            if (shape is Picture)
            {
                child = CreatePicture((Picture)shape);
                graphicData.AppendChild(child);
                // The URI tells readers which kind of content the graphic data holds. Each branch
                // sets the value that matches the child it appends.
                graphicData.Uri = StringTable.GetString(-527945733);
            }
            else if (shape is Shape)
            {
                child = CreateTextBoxShape((Shape)shape);

                graphicData.AppendChild(child);
                graphicData.Uri = StringTable.GetString(-527945798);
            }
            else
            {
                // Any ShapeBase that is neither a Picture nor a Shape is unsupported and ends
                // conversion.
                throw new Exception(string.Format(StringTable.GetString(-527947662), shape.GetType()));
            }

            // An inline drawing takes the graphic through its Graphic property. An anchored one
            // gets it appended after the anchor's other children.
            if (shape.TextWrappingStyle == ShapeTextWrapping.Inline)
            {
                DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline oxmlInline;
                oxmlInline = CreateInlineShape(shape);

                oxmlDrawing.Inline = oxmlInline;
                oxmlInline.Graphic = graphic;
            }
            else
            {
                DocumentFormat.OpenXml.Drawing.Wordprocessing.Anchor oxmlAnchor;
                oxmlAnchor = CreateAnchor(shape);

                oxmlDrawing.Anchor = oxmlAnchor;

                oxmlAnchor.AppendChild(graphic);
            }

            return oxmlDrawing;
        }

        /// <summary>
        /// Creates <see cref="DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline" /> for <see cref="ShapeBase"/>.
        /// </summary>
        /// <param name="shape">The <see cref="ShapeBase"/>.</param>
        /// <returns><see cref="DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline" /> for <see cref="ShapeBase"/>.</returns>
        private DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline CreateInlineShape(ShapeBase shape)
        {
            DocProperties imageProperties;
            DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline result;
            ShapeOutline outline;

            result = new DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline(
                imageProperties = new DocProperties()
                                      {
                                          Id = (UInt32Value)builder.nextNumberingId++,
                                          Name = string.Empty
                                      });

            // ToEmus converts the spacing to English Metric Units, where 914400 EMU make one inch.
            // A 0.125-inch distance becomes 114300.
            result.DistanceFromLeft = (UInt32Value)shape.DistanceFromText.Left.ToEmus();
            result.DistanceFromTop = (UInt32Value)shape.DistanceFromText.Top.ToEmus();
            result.DistanceFromRight = (UInt32Value)shape.DistanceFromText.Right.ToEmus();
            result.DistanceFromBottom = (UInt32Value)shape.DistanceFromText.Bottom.ToEmus();

            // The size is also in EMUs. A 2-inch-wide shape gives Cx = 1828800.
            result.Extent = new DocumentFormat.OpenXml.Drawing.Wordprocessing.Extent()
                                {
                                    Cx = (Int64Value)shape.Width.ToEmus(),
                                    Cy = (Int64Value)shape.Height.ToEmus(),
                                };
            // The effect extent is set only when an outline is present and non-null. Each of its
            // four edges uses the outline width, which leaves room for the stroke around the
            // shape.
            if (shape.TryGetValue2(ShapeBase.OutlineProperty, out outline) && outline != null)
            {
                result.EffectExtent = new DocumentFormat.OpenXml.Drawing.Wordprocessing.EffectExtent()
                                          {
                                              LeftEdge = (Int64Value)outline.Width.ToEmus(),
                                              TopEdge = (Int64Value)outline.Width.ToEmus(),
                                              RightEdge = (Int64Value)outline.Width.ToEmus(),
                                              BottomEdge = (Int64Value)outline.Width.ToEmus(),
                                          };
            }
            return result;
        }
#pragma warning restore 1591
    }
}
