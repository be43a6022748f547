/*
 * Stores cell containers by column and row in a sparse two-level grid: a first-level array of
 * 50-by-50 blocks whose empty slots stay null. Add finds or creates the ParentCollection at an
 * element's address and hands the element to it, while Remove checks that the slot still holds
 * that very element before clearing it. Place first inserts a row at the address, choosing the
 * kind of insertion from the element type, then adds. FindPosition works backwards, scanning the
 * blocks to recover an entry's coordinates.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

internal sealed partial class ElementGrid
{
	/// <summary>
	/// Side length of each square block; a coordinate splits into a block index (value / 50) and an
	/// offset inside the block (value - index * 50).
	/// </summary>
	const int ArrayInitialLength = 50;
	/// <summary>
	/// Starting and minimum first-level size in blocks, which covers 1250 rows and 250 columns of
	/// cells before any growth.
	/// </summary>
	const int MinFirstLevelArrayRowCount = 25;
	const int MinFirstLevelArrayColumnCount = 5;

	readonly asm document;

	/// <summary>
	/// The first level is indexed [row block, column block], and each non-null item is a block
	/// indexed [row offset, column offset].
	/// </summary>
	private ParentCollection[,][,] siteArray= new ParentCollection[MinFirstLevelArrayRowCount, MinFirstLevelArrayColumnCount][,];

	public ElementGrid(asm document)
	{
		this.document= document;
	}

	public void Add(ICellContainer element)
	{
		CellAddress address= element.__nbf5669a72a489c85ced557be();
		// Taken by ref so that a ParentCollection created below is stored in the grid slot itself
		// rather than in a local copy.
		ref ParentCollection entry= ref GetSite(address.abjx(), address.abjw());
		if (entry == null)
		{
			entry= new ParentCollection(this);
		}

		entry.dep<ICellContainer>(element);
	}

	public void AddRange(IEnumerable<ICellContainer> collection)
	{
		foreach (var element in collection)
		{
			Add(element);
		}
	}

	public void Remove(ICellContainer element)
	{
		string exceptionMessage= string.Format(ResourceStrings2.DecodeString(1197416823), element.GetType().Name, element.__n3f6b7b3b834bcd69cd027322());

		CellAddress address= element.__nbf5669a72a489c85ced557be();

		ParentCollection entry;
		if (!TryGetSite(address.abjx(), address.abjw(), out entry))
		{
			throw new Exception(exceptionMessage);
		}

		// Each element kind is compared and cleared through its own pair of calls (del/dem or
		// den/deo); the ParentCollection stays in its slot even after it is emptied.
		if (element is PositionedItem)
		{
			if (entry.del() != element)
			{
				throw new Exception(exceptionMessage);
			}

			entry.dem(null);
		}
		else if (element is TableItem)
		{
			if (entry.den() != element)
			{
				throw new Exception(exceptionMessage);
			}

			entry.deo(null);
		}
		else
		{
			throw new Exception(string.Format(ResourceStrings2.DecodeString(1197418126), element.GetType()));
		}
	}

	public void RemoveRange(IEnumerable<ICellContainer> collection)
	{
		foreach (var element in collection)
		{
			Remove(element);
		}
	}

	/// <summary>
	/// Clears every entry through dem(null), the call Remove uses for positioned items; blocks,
	/// ParentCollection objects and the first-level size all stay as they are.
	/// </summary>
	public void Clear()
	{
		int secondLevelArrayRowCount= siteArray.GetLength(0);
		int secondLevelArrayColumnCount= siteArray.GetLength(1);
		for (int topIndex= 0; topIndex < secondLevelArrayRowCount; topIndex++)
		{
			for (int leftIndex= 0; leftIndex < secondLevelArrayColumnCount; leftIndex++)
			{
				var secondLevelArray= siteArray[topIndex, leftIndex];
				if (secondLevelArray == null)
				{
					continue;
				}

				for (int topSubIndex= 0; topSubIndex < ArrayInitialLength; topSubIndex++)
				{
					for (int leftSubIndex= 0; leftSubIndex < ArrayInitialLength; leftSubIndex++)
					{
						var entry= secondLevelArray[topSubIndex, leftSubIndex];
						if (entry != null)
						{
							entry.dem(null);
						}
					}
				}
			}
		}
	}

	internal void Place(ICellContainer element, CellAddress address)
	{
		// The element type decides which kind of row is inserted before the element is added; any
		// other ICellContainer throws before the grid is touched.
		if (element is PositionedItem)
		{
			InsertSiteRow(address);
		}
		else if (element is TableItem)
		{
			InsertTableRow(address);
		}
		else
		{
			throw new Exception(string.Format(ResourceStrings2.DecodeString(1197418026), element.GetType()));
		}

		Add(element);
	}

	/// <summary>
	/// Example: column 123, row 77 gives block [1, 2] and offset [27, 23]. Returns false when the
	/// block lies outside the first level, was never created, or the slot is null.
	/// </summary>
	private bool TryGetSite(int column, int row, [NotNullWhen(true)] out ParentCollection result)
	{
		int leftIndex = column / ArrayInitialLength;
		int topIndex = row / ArrayInitialLength;
		if (!TryGetSecondLevelArray(column, row, out ParentCollection[,] leaf))
		{
			result = null;
			return false;
		}

		int topSubIndex= row - topIndex * ArrayInitialLength;
		int leftSubIndex= column - leftIndex * ArrayInitialLength;
		result= leaf[topSubIndex, leftSubIndex];
		return result != null;
	}

	private bool TryGetSecondLevelArray(int column, int row, [NotNullWhen(true)] out ParentCollection[,] result)
	{
		int leftIndex = column / ArrayInitialLength;
		int topIndex = row / ArrayInitialLength;

		int rowCount= siteArray.GetLength(0);
		int columnCount= siteArray.GetLength(1);
		if (leftIndex >= columnCount || topIndex >= rowCount)
		{
			result= null;
			return false;
		}

		result= siteArray[topIndex, leftIndex];
		return result != null;
	}

	/// <summary>
	/// Grows only the axis that is too small, to IncreaseSize's doubling of the minimum; old block
	/// references keep their positions, so blocks are shared rather than copied and their cells
	/// keep their coordinates.
	/// </summary>
	void EnsureSize(int column, int row)
	{
		// find parameters for creating new arrays if necessary
		int leftIndex = column / ArrayInitialLength;
		int topIndex = row / ArrayInitialLength;
		int oldRowCount = siteArray.GetLength(0);
		int oldColumnCount = siteArray.GetLength(1);
		if (leftIndex < oldColumnCount && topIndex < oldRowCount)
		{
			return;
		}

		int columnCount;
		if (leftIndex >= oldColumnCount)
		{
			int newColumnCount= leftIndex + 1;
			columnCount = IncreaseSize(MinFirstLevelArrayColumnCount, newColumnCount) ;
		}
		else
		{
			columnCount = oldColumnCount;
		}

		int rowCount;
		if (topIndex >= oldRowCount)
		{
			int newRowCount= topIndex + 1;
			rowCount = IncreaseSize(MinFirstLevelArrayRowCount, newRowCount) ;
		}
		else
		{
			rowCount = oldRowCount;
		}

		// create new arrays and copy any existing data from old arrays
		var newArray =
			new ParentCollection[rowCount, columnCount][,];

		for (int currentRow= 0; currentRow < oldRowCount; ++currentRow)
		{
			for (int currentColumn= 0; currentColumn < oldColumnCount; ++currentColumn)
			{
				newArray[currentRow, currentColumn] = siteArray[currentRow, currentColumn];
			}
		}

		// assign the new array as instance array field
		siteArray= newArray;
	}

	/// <summary>
	/// Returns the smallest minLength * 2^k not below minCapacity: for columns, minCapacity 6 and
	/// minLength 5 give log2(1.2) ≈ 0.26, rounded up to 1, hence 10 blocks. EnsureSize passes a
	/// value above the old size, which is never below the minimum, so k is at least 1.
	/// </summary>
	private int IncreaseSize(int minLength, int minCapacity)
	{
		int exponent= (int) Math.Ceiling(Math.Log((double) minCapacity / minLength, 2d));
		return (int) (minLength * Math.Pow(2d, exponent));
	}

	/// <summary>
	/// Linear search comparing references across every allocated block, so its cost follows the
	/// allocated area; coordinates are rebuilt as block * 50 + offset, and an absent entry throws.
	/// </summary>
	internal void FindPosition(ParentCollection entry, out int columnIndexOut, out int rowIndexOut)
	{
		int secondLevelArrayRowCount= siteArray.GetLength(0);
		int secondLevelArrayColumnCount= siteArray.GetLength(1);
		for (int topIndex= 0; topIndex < secondLevelArrayRowCount; topIndex++)
		{
			for (int leftIndex= 0; leftIndex < secondLevelArrayColumnCount; leftIndex++)
			{
				var secondLevelArray= siteArray[topIndex, leftIndex];
				if (secondLevelArray == null)
				{
					continue;
				}

				for (int topSubIndex= 0; topSubIndex < ArrayInitialLength; topSubIndex++)
				{
					for (int leftSubIndex= 0; leftSubIndex < ArrayInitialLength; leftSubIndex++)
					{
						if (secondLevelArray[topSubIndex, leftSubIndex] == entry)
						{
							columnIndexOut= leftIndex*ArrayInitialLength + leftSubIndex;
							rowIndexOut= topIndex*ArrayInitialLength + topSubIndex;
							return;
						}
					}
				}
			}
		}

		throw new Exception(ResourceStrings2.DecodeString(1197417997));
	}
}

// Moved here from LayoutContracts.cs: the interfaces of this (unused) Excel cell grid, which the
// Excel renderer no longer uses (see Reporting/Excel/Execution/SheetModel.cs).
internal interface ICellContainer
{
    CellAddress2 GetCellRange();
    CellAddress2 GetRowRange();
    FormulaContext GetRow();
    CellAddress GetSheet();
    ParentCollection GetMode();
    void SetMode(ParentCollection mode);
    void SetRowSpan(int first, int last);
    void SetColumnSpan(int first, int last);
}

/// <summary>
/// Because it is a PositionedItem, an instance takes the positioned-item branch in Place and
/// Remove.
/// </summary>
internal interface IExcelRowSource : PositionedItem, ICellContainer
{
    FormulaContext GetRow2();
    Cyledex.Toolkit.Reporting.Excel.Model.RepeatModeCode GetRepeatMode();
}

