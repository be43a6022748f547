/*
 * Stores a two-dimensional table of T in a backing array that is usually larger than the used
 * region and grows in blocks. In auto-grow mode the indexer widens both the storage and the used
 * row and column counts to cover the requested cell, on reads as well as writes. Without
 * auto-grow, the used region changes only through Resize, and any access outside it throws.
 * ToArray copies out just the used region.
 */
using System;

internal sealed class Grid2D<T>
{
    private bool _autoGrow;
    private int _rowCount;
    private int _columnCount;
    private T[,] _cells;

    public Grid2D() : this(true)
    {
    }

    /// <summary>
    /// These initializers run before either constructor body, so the first backing array is always
    /// 5 by 5.
    /// </summary>
    private int _rowCapacity = 5;
    private int _columnCapacity = 5;

    public Grid2D(bool autoGrow)
    {
        _autoGrow = autoGrow;
        _cells = new T[_rowCapacity, _columnCapacity];
        _rowCount = 0;
        _columnCount = 0;
    }

    public T this[int row, int column]
    {
        get
        {
            if (_autoGrow)
                EnsureCapacity(row, column);

            if (row >= _rowCount || column >= _columnCount)
                throw new Exception(string.Format(ResourceStrings2.DecodeString(1197352236), row, column));

            return _cells[row, column];
        }
        set
        {
            if (_autoGrow)
                EnsureCapacity(row, column);

            if (row >= _rowCount || column >= _columnCount)
                throw new Exception(string.Format(ResourceStrings2.DecodeString(1197352236), row, column));

            _cells[row, column] = value;
        }
    }

    public int GetRowCount()
    {
        return _rowCount;
    }

    public int GetColumnCount()
    {
        return _columnCount;
    }

    private void EnsureCapacity(int row, int column)
    {
        // Capacity grows to the next multiple of the current capacity above the index: with
        // capacity 5, row 12 gives (12 / 5 + 1) * 5 = 15 rows.
        if (row >= _rowCapacity)
            Reallocate((row / _rowCapacity + 1) * _rowCapacity, _columnCapacity);

        if (column >= _columnCapacity)
            Reallocate(_rowCapacity, (column / _columnCapacity + 1) * _columnCapacity);

        // The used counts grow to include the requested index but are never reduced here.
        if (row >= _rowCount)
            _rowCount = row + 1;

        if (column >= _columnCount)
            _columnCount = column + 1;
    }

    public void Resize(int rowCount, int columnCount)
    {
        if (rowCount > _rowCapacity)
            Reallocate((rowCount / _rowCapacity + 1) * rowCount, _columnCapacity);

        if (columnCount > _columnCapacity)
            Reallocate(_rowCapacity, (columnCount / _columnCapacity + 1) * _columnCapacity);

        // Counts are taken as given even when smaller than before, while capacity is never
        // reduced, so the storage keeps its size.
        _rowCount = rowCount;
        _columnCount = columnCount;
    }

    private void Reallocate(int rowCapacity, int columnCapacity)
    {
        T[,] cells = new T[rowCapacity, columnCapacity];
        // Only the overlap of the old and new sizes is copied, and every new cell outside it
        // starts as default(T).
        CopyCells(_cells, cells);
        _cells = cells;
        _rowCapacity = rowCapacity;
        _columnCapacity = columnCapacity;
    }

    private static void CopyCells(T[,] source, T[,] target)
    {
        int rows = source.GetLength(0) < target.GetLength(0) ? source.GetLength(0) : target.GetLength(0);
        int columns = source.GetLength(1) < target.GetLength(1) ? source.GetLength(1) : target.GetLength(1);

        for (int row = 0; row < rows; row++)
        {
            for (int column = 0; column < columns; column++)
                target[row, column] = source[row, column];
        }
    }

    public T[,] ToArray()
    {
        T[,] result = new T[_rowCount, _columnCount];

        for (int row = 0; row < _rowCount; row++)
        {
            for (int column = 0; column < _columnCount; column++)
                result[row, column] = _cells[row, column];
        }

        return result;
    }

    public override string ToString()
    {
        return string.Format(ResourceStrings2.DecodeString(1197352300), typeof(T).Name, _rowCount, _columnCount);
    }
}
