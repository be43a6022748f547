/*
 * Wraps one OpenXML spreadsheet cell as a positioned item, parsing its reference into a position
 * and turning the stored text into a typed value chosen by the cell's data type, alongside its
 * formula, style index and annotations. The position is kept twice: Address and Anchor start
 * equal, Offset moves only the anchor, ShiftBy moves both, and CloneShifted moves only the
 * address. CreateCell builds a blank cell with no OpenXML element behind it. CloneAt and
 * CloneShifted build their copies through the private constructor.
 */
using System;
using System.Collections.Generic;
using Cyledex.Toolkit.Compatibility;
using DocumentFormat.OpenXml.Spreadsheet;

internal sealed class CellModel : PositionedItem
{
    /// <summary>
    /// Zero when the cell has no style index; a non-zero value alone keeps IsEmpty false.
    /// </summary>
    private uint _styleIndex;

    /// <summary>
    /// Both fields start at the parsed reference; see Offset, ShiftBy and CloneShifted for which
    /// one each moves.
    /// </summary>
    private CellAddress2 _address;
    private CellAddress2 _anchor;

    private readonly DocumentFormat.OpenXml.Spreadsheet.Cell _cell;
    private readonly FormulaContext _extent;
    private object _cellValue;
    private string _formula;
    private CellValueKind _type;
    private List<CellAnnotation> _annotations;

    public CellModel(DocumentFormat.OpenXml.Spreadsheet.Cell openXmlCell, SharedStringTable sharedStringTable)
    {
        _cell = openXmlCell;

        _styleIndex = _cell?.StyleIndex?.Value ?? 0;

        if (_cell.CellReference?.Value == null)
            throw new Exception(Resources.OpenXmlMissingCellReference);
        int x, y;
        if (!RangeParser.TryParseCell(_cell.CellReference.Value, out x, out y))
            throw new Exception($@"{Resources.InvalidCellReference}{_cell.CellReference.Value}{Resources.InvalidCellReferenceSecond}");
        CellAddress2 cellPos = new CellAddress2(x, y);
        _anchor = cellPos;
        _address = cellPos;

        // A cell read from OpenXML always starts with a 1 by 1 extent.
        _extent = new FormulaContext(1, 1);

        if (_cell.CellValue != null)
        {
            // A cell with no data type is read as a number.
            var cellvalType = _cell.DataType?.Value ?? CellValues.Number;
            if (cellvalType == CellValues.Boolean)
            {
                // SpreadsheetML writes booleans as 1 and 0.
                _cellValue = _cell.CellValue.Text == "1";
                _type = CellValueKind.Boolean;
            }
            else if (cellvalType == CellValues.InlineString)
            {
                _cellValue = _cell.CellValue.Text;
                _type = CellValueKind.Text;
            }
            else if (cellvalType == CellValues.String)
            {
                _cellValue = _cell.CellValue.Text;
                _type = CellValueKind.Text;
            }
            else if (cellvalType == CellValues.SharedString)
            {
                int id;
                if (Int32.TryParse(_cell.CellValue.Text, out id))
                {
                    // If the index text does not parse, the value stays null but the kind is still
                    // Text.
                    _cellValue = sharedStringTable.GetSharedString(id);
                }
                _type = CellValueKind.Text;
            }
            else if (cellvalType == CellValues.Number)
            {
                Decimal res;
                // Float style with the invariant culture accepts exponent forms, so "1.5E3" yields
                // 1500; on failure the value stays null and the kind is still Number.
                if (Decimal.TryParse(_cell.CellValue.Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out res))
                {
                    _cellValue = res;
                }
                _type = CellValueKind.Number;
            }
            else if (cellvalType == CellValues.Date)
            {
                DateTime res;
                // As with numbers, unparsable text leaves the value null while the kind is Date.
                if (DateTime.TryParse(_cell.CellValue.Text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out res))
                {
                    _cellValue = res;
                }

                _type = CellValueKind.Date;
            }
            else
            {
                // Any other data type, such as an error cell, stops loading with an exception.
                throw new Exception(string.Format(Resources.CellTypeNotSupported, Resources.Cell, cellvalType));
            }
        }

        if (_cell.CellFormula != null)
        {
            // The formula is kept as raw text, separate from the cached value read above.
            _formula = _cell.CellFormula.InnerText;
        }
    }

    private CellModel(DocumentFormat.OpenXml.Spreadsheet.Cell cell, CellAddress2 address, CellAddress2 anchor, FormulaContext extent, object value, CellValueKind type)
    {
        _cell = cell;
        _styleIndex = _cell?.StyleIndex?.Value ?? 0;
        _address = address;
        _anchor = anchor;
        _extent = extent;
        _cellValue = value;
        _type = type;
    }

    public static CellModel CreateCell(CellAddress2 cellPosition, FormulaContext extent)
    {
        // With no OpenXML cell the style index is 0 and the value and formula are null, so the new
        // cell reports IsEmpty until something is set.
        return new CellModel(null, cellPosition, cellPosition, extent, null, CellValueKind.Text);
    }

    public DocumentFormat.OpenXml.Spreadsheet.Cell GetCell() { return _cell; }

    public uint GetStyleIndex() { return _styleIndex; }

    public void SetStyleIndex(uint styleIndex) { _styleIndex = styleIndex; }

    public CellAddress2 Address { get { return _address; } }

    private void SetAddress(CellAddress2 address) { _address = address; }

    public override CellAddress2 Anchor { get { return _anchor; } }

    private void SetAnchor(CellAddress2 anchor) { _anchor = anchor; }

    public FormulaContext Extent { get { return _extent; } }

    public override CellAddress Region => new CellAddress(Anchor, Extent);

    public object GetValue() { return _cellValue; }

    public void SetValue(object cellValue)
    {
        if (_cellValue == cellValue)
            return;

        _cellValue = cellValue;
    }

    public string GetFormula() { return _formula; }

    public void SetFormula(string formula) { _formula = formula; }

    /// <summary>
    /// A cell counts as empty only when it has no value, no formula and the default style 0.
    /// </summary>
    public bool IsEmpty() { return _cellValue == null && GetFormula() == null && GetStyleIndex() == 0; }

    public CellValueKind GetValueType() { return _type; }

    public void SetValueType(CellValueKind type) { _type = type; }

    public List<CellAnnotation> Annotations
    {
        // Created on first read, so merely reading this property makes HasAnnotations return true
        // even if nothing is added.
        get { return _annotations ?? (_annotations = new List<CellAnnotation>()); }
    }

    public bool HasAnnotations()
    {
        return _annotations != null;
    }

    public CellModel CloneShifted(FormulaContext offset)
    {
        // The address becomes Address minus offset while the anchor stays put; style index is
        // re-read from the OpenXML cell, and the formula and annotations are not carried over.
        return new CellModel(GetCell(), Address - offset, Anchor, Extent, GetValue(), GetValueType());
    }

    public void Offset(int numRows, int numCols)
    {
        // Zero offsets leave the anchor untouched.
        if (numRows == 0 && numCols == 0)
            return;

        SetAnchor(Anchor.Offset(numRows, numCols));
    }

    /// <summary>
    /// A copy (value, formula, format and kind; no pictures) written at <paramref name="anchor"/>,
    /// whose template position is that same place.
    /// </summary>
    public CellModel CloneAt(CellAddress2 anchor)
    {
        var copy = new CellModel(GetCell(), anchor, anchor, Extent, GetValue(), GetValueType());
        // Needed because the constructor takes the style from the OpenXML cell, which would lose a
        // style set later through SetStyleIndex.
        copy.SetStyleIndex(GetStyleIndex());
        copy.SetFormula(GetFormula());
        return copy;
    }

    /// <summary>Unlike Offset, this moves both the address and the anchor.</summary>
    internal void ShiftBy(int numRows, int numCols)
    {
        SetAnchor(Anchor.Offset(numRows, numCols));
        SetAddress(Address.Offset(numRows, numCols));
    }

    public override string ToString()
    {
        return $@"[{Region}]";
    }
}
