using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using XLParser;
using Cyledex.Toolkit.Reporting.Excel.Model;
using Cyledex.Toolkit.Reporting.Execution;
using DocumentsColor = Cyledex.Toolkit.Documents.Color;

// The in-memory model a worksheet is filled in before it is written back: the cells (with the
// template position each came from and the position it ends up at), the tables, and the
// selections the renderer fills (the sheet, repeater items and conditional sections).
//
// Coordinates: CellAddress2 is a zero-based (row, column) point, FormulaContext a (column, row)
// size or offset, CellAddress a rectangle. A cell's Address is where it was in the template (for
// the sheet selection) and stays fixed; its Anchor is where it will be written and moves when
// repeaters insert items.

/// <summary>How a cell value is written.</summary>
internal enum CellValueKind
{
    Text,
    Number,
    Boolean,
    DateTime,
    Date,
}

/// <summary>A rectangle of cells: its top-left cell and its size.</summary>
internal readonly struct CellAddress
{
    private readonly CellAddress2 _anchor;
    private readonly FormulaContext _size;

    public CellAddress(int row, int column, int columnCount, int rowCount)
        : this(new CellAddress2(row, column), new FormulaContext(columnCount, rowCount))
    {
    }

    public CellAddress(CellAddress2 anchor, FormulaContext size)
    {
        _anchor = anchor;
        _size = size;
    }

    public CellAddress2 GetAnchor() => _anchor;

    public FormulaContext GetSize() => _size;

    public int GetRow() => _anchor.GetRow();

    public int GetColumn() => _anchor.GetColumn();

    public int GetRowCount() => _size.GetRow();

    public int GetColumnCount() => _size.GetColumn();

    public int GetLastRow() => (int)Math.Min(int.MaxValue, (long)GetRow() + GetRowCount() - 1);

    public int GetLastColumn() => (int)Math.Min(int.MaxValue, (long)GetColumn() + GetColumnCount() - 1);

    public bool Contains(CellAddress2 point)
    {
        return point.GetRow() >= GetRow() && point.GetRow() <= GetLastRow()
            && point.GetColumn() >= GetColumn() && point.GetColumn() <= GetLastColumn();
    }

    /// <summary>Whether <paramref name="other"/> lies wholly inside this rectangle.</summary>
    public bool Contains(CellAddress other)
    {
        return Contains(other.GetAnchor()) && Contains(new CellAddress2(other.GetLastRow(), other.GetLastColumn()));
    }

    /// <summary>All points of the rectangle, row by row.</summary>
    public IEnumerable<CellAddress2> GetPoints()
    {
        for (int row = GetRow(); row <= GetLastRow(); row++)
            for (int column = GetColumn(); column <= GetLastColumn(); column++)
                yield return new CellAddress2(row, column);
    }

    /// <summary>Reads "A1:B3" or "A1" (the form <see cref="ToReference"/> writes).</summary>
    public static bool TryParse(string text, out CellAddress range) => RangeParser.TryParseRange(text, out range);

    /// <summary>"A1:B3", or "A1" for a single cell.</summary>
    public string ToReference()
    {
        string first = RangeParser.FormatAddress(GetRow(), GetColumn());
        if (GetRowCount() == 1 && GetColumnCount() == 1)
            return first;
        return first + ":" + RangeParser.FormatAddress(GetLastRow(), GetLastColumn());
    }

    public override string ToString() => _anchor + " " + _size.GetColumn().ToString(CultureInfo.InvariantCulture) + "x" + _size.GetRow().ToString(CultureInfo.InvariantCulture);
}

/// <summary>Something placed on a worksheet: a cell or a table.</summary>
internal abstract class PositionedItem
{
    /// <summary>Where the item is written (its top-left cell).</summary>
    public abstract CellAddress2 Anchor { get; }

    /// <summary>The cells the item covers where it is written.</summary>
    public abstract CellAddress Region { get; }
}

/// <summary>A table (list object) of the worksheet; its reference follows the rows inserted into it.</summary>
internal sealed class TableItem : PositionedItem
{
    private readonly TableDefinitionPart _tablePart;
    private CellAddress _region;

    public TableItem(TableDefinitionPart tablePart)
    {
        _tablePart = tablePart;
        string reference = tablePart.Table?.Reference?.Value ?? throw new Exception("The table part has no reference.");
        if (!RangeParser.TryParseRange(reference.Replace("$", string.Empty), out _region))
            throw new Exception("The table reference '" + reference + "' is not valid.");
    }

    public TableDefinitionPart GetTablePart() => _tablePart;

    public override CellAddress2 Anchor => _region.GetAnchor();

    public override CellAddress Region => _region;

    /// <summary>Rows (or columns) were inserted at <paramref name="at"/>: grow or move the table.</summary>
    internal void OnInserted(bool rows, int at, int count, int firstOther, int lastOther)
    {
        int first = rows ? _region.GetRow() : _region.GetColumn();
        int last = rows ? _region.GetLastRow() : _region.GetLastColumn();
        int otherFirst = rows ? _region.GetColumn() : _region.GetRow();
        int otherLast = rows ? _region.GetLastColumn() : _region.GetLastRow();
        if (otherLast < firstOther || otherFirst > lastOther)
            return;
        if (at > first && at <= last + 1)
        {
            _region = rows
                ? new CellAddress(_region.GetAnchor(), new FormulaContext(_region.GetColumnCount(), _region.GetRowCount() + count))
                : new CellAddress(_region.GetAnchor(), new FormulaContext(_region.GetColumnCount() + count, _region.GetRowCount()));
        }
        else if (at <= first)
        {
            _region = new CellAddress(rows ? _region.GetAnchor().Offset(count, 0) : _region.GetAnchor().Offset(0, count), _region.GetSize());
        }
    }
}

/// <summary>A picture to place at a cell: an image element's image or a barcode drawn as SVG.</summary>
internal sealed class ImageItem : CellAnnotation
{
    private readonly ElementInstance _instance;
    private readonly bool _isSvg;

    public ImageItem(int shapeId, ElementInstance instance, byte[] imageData, bool isSvg) : base(shapeId)
    {
        _instance = instance;
        ImageData = imageData;
        _isSvg = isSvg;
    }

    public byte[] ImageData { get; }

    /// <summary>The id of the template picture (shape) the image replaces.</summary>
    public int GetElementId() => GetIndex();

    public bool IsSvg() => _isSvg;

    public ElementInstance GetInstance() => _instance;
}

/// <summary>The cells and tables of one worksheet.</summary>
internal sealed class SheetModel
{
    private readonly List<CellModel> _cells = new List<CellModel>();
    private readonly List<TableItem> _tables;

    public SheetModel(List<TableItem> tables)
    {
        _tables = tables;
    }

    public IEnumerable<PositionedItem> GetItems() => _cells;

    public IEnumerable<CellModel> GetCells() => _cells;

    public IEnumerable<TableItem> GetTables() => _tables;

    public void Add(CellModel cell) => _cells.Add(cell);

    public void Remove(CellModel cell) => _cells.Remove(cell);

    /// <summary>The cell written at <paramref name="anchor"/>, if any.</summary>
    public CellModel FindAt(CellAddress2 anchor) => _cells.FirstOrDefault(c => c.Anchor == anchor);

    /// <summary>
    /// Moves down by <paramref name="count"/> rows every cell at or below <paramref name="fromRow"/>
    /// in columns <paramref name="firstColumn"/>..<paramref name="lastColumn"/> (negative count
    /// moves up).
    /// </summary>
    public void ShiftRows(int fromRow, int count, int firstColumn, int lastColumn)
    {
        foreach (CellModel cell in _cells)
        {
            if (cell.Anchor.GetRow() >= fromRow && cell.Anchor.GetColumn() >= firstColumn && cell.Anchor.GetColumn() <= lastColumn)
                cell.Offset(count, 0);
        }
        foreach (TableItem table in _tables)
            table.OnInserted(true, fromRow, count, firstColumn, lastColumn);
    }

    /// <summary>As <see cref="ShiftRows"/>, for columns right of <paramref name="fromColumn"/>.</summary>
    public void ShiftColumns(int fromColumn, int count, int firstRow, int lastRow)
    {
        foreach (CellModel cell in _cells)
        {
            if (cell.Anchor.GetColumn() >= fromColumn && cell.Anchor.GetRow() >= firstRow && cell.Anchor.GetRow() <= lastRow)
                cell.Offset(0, count);
        }
        foreach (TableItem table in _tables)
            table.OnInserted(false, fromColumn, count, firstRow, lastRow);
    }
}

/// <summary>One worksheet being filled: its model and the selection of the whole sheet.</summary>
internal sealed class ExportContext2
{
    private readonly Worksheet _worksheet;
    private readonly SheetModel _sheet;
    private readonly SheetSelection _root;

    private ExportContext2(Worksheet worksheet, SheetModel sheet)
    {
        _worksheet = worksheet;
        _sheet = sheet;
        _root = new SheetSelection(this);
    }

    /// <summary>Reads the cells of the worksheet into a new model.</summary>
    public static ExportContext2 Create(Worksheet worksheet, SharedStringTable sharedStringTable, List<TableItem> tables)
    {
        var context = new ExportContext2(worksheet, new SheetModel(tables));
        SheetData sheetData = worksheet.GetFirstChild<SheetData>();
        if (sheetData != null)
        {
            foreach (Cell cell in sheetData.Descendants<Cell>())
                context._root.AddTemplateCell(new CellModel(cell, sharedStringTable));
        }
        return context;
    }

    public Worksheet GetTarget() => _worksheet;

    public SheetModel GetSheetModel() => _sheet;

    public SheetModel GetSheet() => _sheet;

    public SheetSelection GetRootSelection() => _root;

    /// <summary>Makes sure every cell of <paramref name="region"/> (template coordinates) has a model.</summary>
    public void EnsureTemplateCells(CellAddress region)
    {
        foreach (CellAddress2 point in region.GetPoints())
            _root.GetCell(point);
    }

    /// <summary>Called once all elements are placed.</summary>
    public void Complete()
    {
    }
}

/// <summary>
/// A part of the sheet elements are placed in, with its own coordinates: the whole sheet, one
/// item of a repeater, or a conditional section.
/// </summary>
internal abstract class CellSelection
{
    protected CellSelection(ExportContext2 context, CellSelection parent)
    {
        Context = context;
        Parent = parent;
    }

    public ExportContext2 Context { get; }

    public CellSelection Parent { get; }

    protected SheetModel Sheet => Context.GetSheetModel();

    /// <summary>The cell at <paramref name="address"/> (selection coordinates), or null.</summary>
    public abstract CellModel FindCell(CellAddress2 address);

    /// <summary>Where a cell at <paramref name="address"/> of this selection is written.</summary>
    public abstract CellAddress2 MapToSheet(CellAddress2 address);

    /// <summary>Records a cell made for this selection.</summary>
    protected abstract void AddCell(CellAddress2 address, CellModel cell);

    /// <summary>The size of the selection (unbounded for the sheet).</summary>
    public abstract FormulaContext GetSize();

    /// <summary>The cells of <paramref name="region"/> (selection coordinates), made where missing.</summary>
    public IEnumerable<CellModel> GetCellsIn(CellAddress region)
    {
        return region.GetPoints().Select(GetCell).ToList();
    }

    /// <summary>The cell at <paramref name="address"/>, made when missing.</summary>
    public CellModel GetCell(CellAddress2 address)
    {
        CellModel cell = FindCell(address);
        if (cell == null)
        {
            cell = CellModel.CreateCell(MapToSheet(address), FormulaContext.One());
            Sheet.Add(cell);
            AddCell(address, cell);
            RegisterWithAncestors(cell);
        }
        return cell;
    }

    /// <summary>Lets the enclosing items know a cell was made inside them.</summary>
    protected void RegisterWithAncestors(CellModel cell)
    {
        for (CellSelection selection = Parent; selection != null; selection = selection.Parent)
            (selection as RepeaterItemSelection)?.Own(cell);
    }

    /// <summary>A repeater over <paramref name="size"/> cells at <paramref name="position"/>.</summary>
    public RepeaterSelection CreateRepeater(CellAddress2 position, FormulaContext size, CellAddress2 templateOrigin, RepeatDirectionCode direction, RepeatModeCode mode)
    {
        return new RepeaterSelection(this, new CellAddress(position, size), templateOrigin, direction, mode);
    }

    /// <summary>A conditional section over <paramref name="size"/> cells at <paramref name="position"/>.</summary>
    public SectionSelection CreateSection(CellAddress2 position, FormulaContext size, CellAddress2 templateOrigin)
    {
        return new SectionSelection(this, new CellAddress(position, size));
    }

    /// <summary>This selection or the nearest enclosing one of type <typeparamref name="T"/>.</summary>
    public bool TryFindAncestor<T>(out T found) where T : CellSelection
    {
        for (CellSelection selection = this; selection != null; selection = selection.Parent)
        {
            if (selection is T typed)
            {
                found = typed;
                return true;
            }
        }
        found = null;
        return false;
    }
}

/// <summary>The whole worksheet; its coordinates are the template's.</summary>
internal sealed class SheetSelection : CellSelection
{
    private readonly Dictionary<CellAddress2, CellModel> _cells = new Dictionary<CellAddress2, CellModel>();

    public SheetSelection(ExportContext2 context) : base(context, null)
    {
    }

    internal void AddTemplateCell(CellModel cell)
    {
        Sheet.Add(cell);
        _cells[cell.Address] = cell;
    }

    public override CellModel FindCell(CellAddress2 address) => _cells.TryGetValue(address, out CellModel cell) ? cell : null;

    /// <summary>
    /// A template position is written where the cells around it went: a cell in the same column
    /// above it (or, failing that, in the same row left of it) tells how far it moved.
    /// </summary>
    public override CellAddress2 MapToSheet(CellAddress2 address)
    {
        CellModel above = _cells.Values.Where(c => c.Address.GetColumn() == address.GetColumn() && c.Address.GetRow() < address.GetRow())
            .OrderByDescending(c => c.Address.GetRow()).FirstOrDefault();
        if (above != null)
            return new CellAddress2(address.GetRow() + above.Anchor.GetRow() - above.Address.GetRow(), address.GetColumn() + above.Anchor.GetColumn() - above.Address.GetColumn());
        return address;
    }

    protected override void AddCell(CellAddress2 address, CellModel cell) => _cells[address] = cell;

    public override FormulaContext GetSize() => FormulaContext.Infinite();
}

/// <summary>A conditional section; it shares its parent's coordinates.</summary>
internal sealed class SectionSelection : CellSelection
{
    private readonly CellAddress _region;

    public SectionSelection(CellSelection parent, CellAddress region) : base(parent.Context, parent)
    {
        _region = region;
    }

    public override CellModel FindCell(CellAddress2 address) => Parent.FindCell(address);

    public override CellAddress2 MapToSheet(CellAddress2 address) => Parent.MapToSheet(address);

    protected override void AddCell(CellAddress2 address, CellModel cell)
    {
        // Parent.GetCell would make a second cell: record through the parent's own bookkeeping.
        if (Parent.FindCell(address) == null)
            Parent.GetCell(address).SetValue(cell.GetValue());
    }

    public override FormulaContext GetSize() => Parent.GetSize();

    /// <summary>The condition is false: the section's cells are emptied (their formats stay).</summary>
    public void Clear()
    {
        foreach (CellModel cell in GetCellsIn(_region))
        {
            cell.SetValue(null);
            cell.SetFormula(null);
            if (cell.HasAnnotations())
                cell.Annotations.Clear();
        }
    }
}

/// <summary>
/// A repeater: each item gets a copy of the template block (the block itself for the first
/// item), placed below (or right of) the previous item.
/// </summary>
internal sealed class RepeaterSelection : CellSelection
{
    private readonly CellAddress _block;
    private readonly CellAddress2 _templateOrigin;
    private readonly RepeatDirectionCode _direction;
    private readonly RepeatModeCode _mode;
    private readonly List<(CellAddress2 Address, CellModel Snapshot)> _template = new List<(CellAddress2, CellModel)>();
    private readonly List<(CellAddress2 Address, CellModel Cell)> _firstItemCells = new List<(CellAddress2, CellModel)>();
    private readonly CellAddress2 _firstAnchor;
    private RepeaterItemSelection _lastItem;
    private int _itemCount;

    public RepeaterSelection(CellSelection parent, CellAddress block, CellAddress2 templateOrigin, RepeatDirectionCode direction, RepeatModeCode mode)
        : base(parent.Context, parent)
    {
        _block = block;
        _templateOrigin = templateOrigin;
        _direction = direction;
        _mode = mode;
        // The block's cells, in item coordinates (relative to the block's top-left), with a
        // snapshot taken before the first item changes them.
        foreach (CellAddress2 address in block.GetPoints())
        {
            CellModel cell = parent.GetCell(address);
            var itemAddress = new CellAddress2(address.GetRow() - block.GetRow(), address.GetColumn() - block.GetColumn());
            _firstItemCells.Add((itemAddress, cell));
            _template.Add((itemAddress, cell.CloneAt(cell.Anchor)));
        }
        _firstAnchor = parent.MapToSheet(block.GetAnchor());
    }

    /// <summary>The template position of the repeater, from which its children are placed.</summary>
    public CellAddress2 GetOrigin() => _templateOrigin;

    public override CellModel FindCell(CellAddress2 address) => null;

    public override CellAddress2 MapToSheet(CellAddress2 address) => Parent.MapToSheet(address);

    protected override void AddCell(CellAddress2 address, CellModel cell)
    {
    }

    public override FormulaContext GetSize() => _block.GetSize();

    private bool TopDown => _direction == RepeatDirectionCode.TopDown;

    /// <summary>The selection of the next item.</summary>
    public RepeaterItemSelection NextItem()
    {
        RepeaterItemSelection item;
        if (_itemCount == 0)
        {
            item = new RepeaterItemSelection(this, _firstAnchor, _block.GetSize());
            foreach ((CellAddress2 address, CellModel cell) in _firstItemCells)
                item.Adopt(address, cell);
        }
        else
        {
            (int firstRow, int lastRow, int firstColumn, int lastColumn) = _lastItem.GetExtent();
            CellAddress2 anchor = TopDown ? new CellAddress2(lastRow + 1, _firstAnchor.GetColumn()) : new CellAddress2(_firstAnchor.GetRow(), lastColumn + 1);
            int count = TopDown ? _block.GetRowCount() : _block.GetColumnCount();
            switch (_mode)
            {
                case RepeatModeCode.Push:
                    if (TopDown)
                        Sheet.ShiftRows(anchor.GetRow(), count, _firstAnchor.GetColumn(), _firstAnchor.GetColumn() + _block.GetColumnCount() - 1);
                    else
                        Sheet.ShiftColumns(anchor.GetColumn(), count, _firstAnchor.GetRow(), _firstAnchor.GetRow() + _block.GetRowCount() - 1);
                    break;
                case RepeatModeCode.FullPush:
                    if (TopDown)
                        Sheet.ShiftRows(anchor.GetRow(), count, 0, int.MaxValue);
                    else
                        Sheet.ShiftColumns(anchor.GetColumn(), count, 0, int.MaxValue);
                    break;
                case RepeatModeCode.Overwrite:
                    break;
                default:
                    throw new Cyledex.InvalidValueException<RepeatModeCode>(_mode);
            }
            item = new RepeaterItemSelection(this, anchor, _block.GetSize());
            foreach ((CellAddress2 address, CellModel snapshot) in _template)
            {
                CellAddress2 target = anchor.Offset(address.GetRow(), address.GetColumn());
                // Overwrite mode writes over what is there.
                CellModel existing = Sheet.FindAt(target);
                if (existing != null)
                    Sheet.Remove(existing);
                CellModel copy = snapshot.CloneAt(target);
                Sheet.Add(copy);
                item.Adopt(address, copy);
                RegisterWithAncestors(copy);
            }
        }
        _lastItem = item;
        _itemCount++;
        return item;
    }

    /// <summary>
    /// Called after the last item. A repeater without items removes its block (and, pushing,
    /// closes the gap).
    /// </summary>
    public void Complete()
    {
        if (_itemCount > 0)
            return;
        foreach ((CellAddress2 _, CellModel cell) in _firstItemCells)
            Sheet.Remove(cell);
        int count = TopDown ? _block.GetRowCount() : _block.GetColumnCount();
        int after = TopDown ? _firstAnchor.GetRow() + count : _firstAnchor.GetColumn() + count;
        switch (_mode)
        {
            case RepeatModeCode.Push:
                if (TopDown)
                    Sheet.ShiftRows(after, -count, _firstAnchor.GetColumn(), _firstAnchor.GetColumn() + _block.GetColumnCount() - 1);
                else
                    Sheet.ShiftColumns(after, -count, _firstAnchor.GetRow(), _firstAnchor.GetRow() + _block.GetRowCount() - 1);
                break;
            case RepeatModeCode.FullPush:
                if (TopDown)
                    Sheet.ShiftRows(after, -count, 0, int.MaxValue);
                else
                    Sheet.ShiftColumns(after, -count, 0, int.MaxValue);
                break;
        }
    }
}

/// <summary>One item of a repeater; its coordinates are relative to the repeater's block.</summary>
internal sealed class RepeaterItemSelection : CellSelection
{
    private readonly CellAddress2 _anchor;
    private readonly FormulaContext _size;
    private readonly Dictionary<CellAddress2, CellModel> _cells = new Dictionary<CellAddress2, CellModel>();
    private readonly List<CellModel> _owned = new List<CellModel>();

    public RepeaterItemSelection(RepeaterSelection repeater, CellAddress2 anchor, FormulaContext size) : base(repeater.Context, repeater)
    {
        _anchor = anchor;
        _size = size;
    }

    internal void Adopt(CellAddress2 address, CellModel cell)
    {
        _cells[address] = cell;
        _owned.Add(cell);
    }

    /// <summary>A cell made by a selection nested in this item.</summary>
    internal void Own(CellModel cell) => _owned.Add(cell);

    /// <summary>The rows and columns the item's cells (with what nested repeaters added) are written at.</summary>
    internal (int FirstRow, int LastRow, int FirstColumn, int LastColumn) GetExtent()
    {
        if (_owned.Count == 0)
            return (_anchor.GetRow(), _anchor.GetRow() + _size.GetRow() - 1, _anchor.GetColumn(), _anchor.GetColumn() + _size.GetColumn() - 1);
        return (_owned.Min(c => c.Anchor.GetRow()), _owned.Max(c => c.Anchor.GetRow()), _owned.Min(c => c.Anchor.GetColumn()), _owned.Max(c => c.Anchor.GetColumn()));
    }

    public override CellModel FindCell(CellAddress2 address) => _cells.TryGetValue(address, out CellModel cell) ? cell : null;

    public override CellAddress2 MapToSheet(CellAddress2 address)
    {
        // The item's first cell tells where the item now is (nested items may have pushed it).
        CellModel reference = _cells.Count > 0 ? _cells.OrderBy(p => p.Key.GetRow()).ThenBy(p => p.Key.GetColumn()).First().Value : null;
        if (reference != null)
        {
            CellAddress2 referenceAddress = _cells.First(p => ReferenceEquals(p.Value, reference)).Key;
            return reference.Anchor.Offset(address.GetRow() - referenceAddress.GetRow(), address.GetColumn() - referenceAddress.GetColumn());
        }
        return _anchor.Offset(address.GetRow(), address.GetColumn());
    }

    protected override void AddCell(CellAddress2 address, CellModel cell)
    {
        _cells[address] = cell;
        _owned.Add(cell);
    }

    public override FormulaContext GetSize() => _size;
}

/// <summary>A defined name tagging an element: the element's id and the cells it covers.</summary>
internal sealed class NamedRangeEntry
{
    public NamedRangeEntry(string elementId, string name, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        ElementId = elementId;
        Name = name;
        FirstRow = firstRow;
        FirstColumn = firstColumn;
        LastRow = lastRow;
        LastColumn = lastColumn;
    }

    public string ElementId { get; }

    public string Name { get; }

    public int FirstRow { get; }

    public int FirstColumn { get; }

    public int LastRow { get; }

    public int LastColumn { get; }

    public CellAddress ToRegion() => new CellAddress(FirstRow, FirstColumn, LastColumn - FirstColumn + 1, LastRow - FirstRow + 1);

    public override string ToString() => Name;
}

/// <summary>The strings of the workbook's shared string table.</summary>
internal sealed class SharedStringTable
{
    private readonly List<string> _strings = new List<string>();

    public SharedStringTable(WorkbookPart workbookPart)
    {
        SharedStringTablePart part = workbookPart.SharedStringTablePart;
        if (part?.SharedStringTable == null)
            return;
        foreach (SharedStringItem item in part.SharedStringTable.Elements<SharedStringItem>())
            _strings.Add(item.Text?.Text ?? string.Concat(item.Descendants<Text>().Select(t => t.Text)));
    }

    public string GetSharedString(int index) => index >= 0 && index < _strings.Count ? _strings[index] : null;

    /// <summary>Filled cells are written with inline strings, so the table is left as it was.</summary>
    public void Save()
    {
    }
}

/// <summary>Looks up worksheets and parses column letters and defined names.</summary>
internal static class IntParser
{
    /// <summary>The custom worksheet property the Excel add-in stores each sheet's identifier in.</summary>
    internal const string WorksheetIdentifierPropertyName = "__CYLEDEX__ID__";

    /// <summary>
    /// The worksheet whose identifier (custom property written by the add-in) is
    /// <paramref name="identifier"/>; a sheet without the property is matched by its name.
    /// </summary>
    public static bool TryGetWorksheetPart(SpreadsheetDocument document, string identifier, out WorksheetPart worksheetPart)
    {
        WorkbookPart workbookPart = document.WorkbookPart;
        worksheetPart = null;
        if (workbookPart?.Workbook?.Sheets == null)
            return false;
        foreach (Sheet sheet in workbookPart.Workbook.Sheets.Elements<Sheet>())
        {
            if (sheet.Id?.Value == null || !(workbookPart.GetPartById(sheet.Id.Value) is WorksheetPart part))
                continue;
            string sheetIdentifier = GetWorksheetIdentifier(part);
            if (sheetIdentifier != null ? sheetIdentifier == identifier : sheet.Name?.Value == identifier)
            {
                worksheetPart = part;
                return true;
            }
        }
        return false;
    }

    /// <summary>The identifier stored by the add-in in the worksheet's custom properties, or null.</summary>
    public static string GetWorksheetIdentifier(WorksheetPart worksheetPart)
    {
        CustomProperties properties = worksheetPart.Worksheet?.GetFirstChild<CustomProperties>();
        CustomProperty property = properties?.Elements<CustomProperty>().FirstOrDefault(p => p.Name?.Value == WorksheetIdentifierPropertyName);
        if (property?.Id?.Value == null || !(worksheetPart.GetPartById(property.Id.Value) is CustomPropertyPart part))
            return null;
        using (Stream stream = part.GetStream())
        using (var memory = new MemoryStream())
        {
            stream.CopyTo(memory);
            // Excel stores custom property values as UTF-16 text.
            return Encoding.Unicode.GetString(memory.ToArray()).TrimEnd('\0');
        }
    }

    /// <summary>"A" is 0, "Z" 25, "AA" 26.</summary>
    public static bool TryParseColumn(string letters, out int column)
    {
        column = 0;
        if (string.IsNullOrEmpty(letters))
            return false;
        long value = 0;
        foreach (char c in letters.ToUpperInvariant())
        {
            if (c < 'A' || c > 'Z')
                return false;
            value = value * 26 + (c - 'A' + 1);
            if (value > int.MaxValue)
                return false;
        }
        column = (int)value - 1;
        return true;
    }

    /// <summary>
    /// The sheet and cells of a defined name such as <c>'Sheet 1'!$A$1:$B$2</c>; names that refer
    /// to anything else (constants, formulas, several areas) give false.
    /// </summary>
    public static bool TryParseDefinedName(DefinedName definedName, out string sheetName, out int firstRow, out int firstColumn, out int lastRow, out int lastColumn)
    {
        sheetName = null;
        firstRow = firstColumn = lastRow = lastColumn = 0;
        string text = definedName.Text;
        if (string.IsNullOrEmpty(text) || text.Contains(","))
            return false;
        int separator = text.LastIndexOf('!');
        if (separator < 0)
            return false;
        sheetName = text.Substring(0, separator).Trim('\'').Replace("''", "'");
        if (!RangeParser.TryParseRange(text.Substring(separator + 1).Replace("$", string.Empty), out CellAddress range))
            return false;
        firstRow = range.GetRow();
        firstColumn = range.GetColumn();
        lastRow = range.GetLastRow();
        lastColumn = range.GetLastColumn();
        return true;
    }
}

/// <summary>A colour a format override sets, as written into the stylesheet.</summary>
internal sealed class CellColor : IEquatable<CellColor>
{
    private readonly DocumentsColor _color;

    public CellColor(DocumentsColor color)
    {
        _color = color;
    }

    /// <summary>The colour as SpreadsheetML ARGB hex ("FFRRGGBB").</summary>
    public HexBinaryValue GetChangedColor() => new HexBinaryValue(string.Format(CultureInfo.InvariantCulture, "FF{0:X2}{1:X2}{2:X2}", _color.R, _color.G, _color.B));

    public bool Equals(CellColor other) => other != null && other._color.R == _color.R && other._color.G == _color.G && other._color.B == _color.B;

    public override bool Equals(object obj) => Equals(obj as CellColor);

    public override int GetHashCode() => (_color.R << 16) | (_color.G << 8) | _color.B;
}

/// <summary>
/// The format overrides of one cell: the style it starts from and the font and fill properties
/// set on it. Equal descriptions share one new cell format.
/// </summary>
internal sealed class CellFormatDescription : IEquatable<CellFormatDescription>
{
    private readonly uint _baseStyleIndex;
    private CellColor _fontColor;
    private bool? _bold;
    private bool? _italics;
    private bool? _underline;
    private double? _fontSizePoints;
    private CellColor _fillColor;

    public CellFormatDescription(uint baseStyleIndex)
    {
        _baseStyleIndex = baseStyleIndex;
    }

    public void SetFontColor(DocumentsColor color) => _fontColor = new CellColor(color);

    public void SetFontBold(bool value) => _bold = value;

    public void SetFontItalics(bool value) => _italics = value;

    public void SetFontUnderline(bool value) => _underline = value;

    public void SetFontSizePoints(double value) => _fontSizePoints = value;

    public void SetFillColor(DocumentsColor color) => _fillColor = new CellColor(color);

    /// <summary>Whether any property is set.</summary>
    public bool HasChanges() => _fontColor != null || _bold.HasValue || _italics.HasValue || _underline.HasValue || _fontSizePoints.HasValue || _fillColor != null;

    public bool IsFontColorSet() => _fontColor != null;

    public bool IsFontBoldSet() => _bold.HasValue;

    public bool IsFontItalicsSet() => _italics.HasValue;

    public bool IsFontUnderlineSet() => _underline.HasValue;

    public bool IsFontSizePointsSet() => _fontSizePoints.HasValue;

    public bool IsFillColorSet() => _fillColor != null;

    public CellColor GetFontColor() => _fontColor;

    public bool GetFontBold() => _bold ?? false;

    public bool GetFontItalics() => _italics ?? false;

    public bool GetFontUnderline() => _underline ?? false;

    public double GetFontSizePoints() => _fontSizePoints ?? 0;

    public CellColor GetFillColor() => _fillColor;

    public bool Equals(CellFormatDescription other)
    {
        return other != null && other._baseStyleIndex == _baseStyleIndex && Equals(other._fontColor, _fontColor) && other._bold == _bold
            && other._italics == _italics && other._underline == _underline && other._fontSizePoints == _fontSizePoints && Equals(other._fillColor, _fillColor);
    }

    public override bool Equals(object obj) => Equals(obj as CellFormatDescription);

    public override int GetHashCode()
    {
        unchecked
        {
            int hash = (int)_baseStyleIndex;
            hash = hash * 31 + (_fontColor?.GetHashCode() ?? 0);
            hash = hash * 31 + (_bold?.GetHashCode() ?? 0);
            hash = hash * 31 + (_italics?.GetHashCode() ?? 0);
            hash = hash * 31 + (_underline?.GetHashCode() ?? 0);
            hash = hash * 31 + (_fontSizePoints?.GetHashCode() ?? 0);
            hash = hash * 31 + (_fillColor?.GetHashCode() ?? 0);
            return hash;
        }
    }
}

internal static partial class ImageInspector
{
    /// <summary>
    /// The image re-encoded as PNG, the format spreadsheet pictures are written in; null stays
    /// null.
    /// </summary>
    internal static byte[] ToPng(byte[] data)
    {
        if (data == null)
            return null;
        using (var image = SixLabors.ImageSharp.Image.Load(data))
        using (var stream = new System.IO.MemoryStream())
        {
            SixLabors.ImageSharp.ImageExtensions.SaveAsPng(image, stream);
            return stream.ToArray();
        }
    }
}
