/*
 * A canvas tied to a single TableCell and created with BreakScope.TableCell. Beyond the base
 * canvas, it stores the cell, a TableCellLayout box and a numeric offset, all set by callers.
 * ToString describes where the canvas sits for diagnostics.
 */
using System.Collections.Generic;
using System.Linq;
using Cyledex.Toolkit.Documents.Pagination;
using Cyledex.Toolkit.Documents.Tables;

internal sealed partial class CellCanvas : Canvas
{
	private TableCell cell;

	private double offset;

	/// <summary>
	/// The height argument goes in the base slot after the 0.0, not in the slot right after width.
	/// </summary>
	internal CellCanvas(ProviderHost host, LinkedList<Canvas> canvases, Canvas parentCanvas, TableCell tableCell, double x, double y, double width, double height)
		: base(host, canvases, parentCanvas, BreakScope.TableCell, x, y, width, 0.0, height)
	{
		SetCell(tableCell);
	}

	public TableCell GetCell()
	{
		return cell;
	}

	private void SetCell(TableCell value)
	{
		cell = value;
	}

	public TableCellLayout GetCellBox()
	{
		return cellBox;
	}

	internal void SetCellBox(TableCellLayout value)
	{
		cellBox = value;
	}

	public double GetOffset()
	{
		return offset;
	}

	public void SetOffset(double value)
	{
		offset = value;
	}

	public override string ToString()
	{
		Table ancestor = GetCell().GetAncestor<Table>();
		string result;
		// A position is described only when there is both a parent canvas and an enclosing Table;
		// otherwise a fixed resource string is returned. The third value is this canvas's index in
		// the parent's child list, or -1 if it isn't listed there.
		if (ParentCanvas != null && ancestor != null)
		{
			GetCell().GetAncestor<Table>().GetCellPosition(GetCell(), out var row, out var column);
			result = string.Format(ResourceStrings2.GetString(1197448494), new object[4]
			{
				row,
				column,
				Enumerable.ToList<Canvas>(ParentCanvas.ChildCanvases).IndexOf(this),
				ParentCanvas.ToString()
			});
		}
		else
		{
			result = ResourceStrings2.GetString(1197448450);
		}
		return result;
	}
}
