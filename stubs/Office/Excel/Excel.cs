// Plain stand-in for the Excel interop types, the host of the Excel add-in: workbooks, sheets, cell values, sheet-level
// names, pictures, custom properties and custom XML parts held in memory; SaveCopyAs writes them as an .xlsx file and
// Workbooks.Open reads one back (pictures are not written). Cells measure 48 x 15 points; there is no screen (window
// handle 0, 96 dpi). Events are raised where Excel raises them for the members here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.Office.Core;
using X = DocumentFormat.OpenXml.Spreadsheet;

namespace Microsoft.Office.Interop.Excel
{
    public delegate void AppEvents_WorkbookOpenEventHandler(Workbook Wb);
    public delegate void AppEvents_WorkbookActivateEventHandler(Workbook Wb);
    public delegate void AppEvents_WorkbookDeactivateEventHandler(Workbook Wb);
    public delegate void AppEvents_WorkbookBeforeSaveEventHandler(Workbook Wb, bool SaveAsUI, ref bool Cancel);
    public delegate void AppEvents_SheetBeforeDeleteEventHandler(object Sh);
    public delegate void WorkbookEvents_SheetSelectionChangeEventHandler(object Sh, Range Target);
    public delegate void WorkbookEvents_SheetActivateEventHandler(object Sh);
    public delegate void WorkbookEvents_SheetChangeEventHandler(object Sh, Range Target);
    public delegate void WorkbookEvents_WindowActivateEventHandler(Window Wn);

    public interface _Application
    {
        Window ActiveWindow { get; }
    }

    public class Application : _Application
    {
        public Application() { Workbooks = new Workbooks(this); }

        public event AppEvents_WorkbookOpenEventHandler WorkbookOpen;
        public event AppEvents_WorkbookActivateEventHandler WorkbookActivate;
        public event AppEvents_WorkbookDeactivateEventHandler WorkbookDeactivate;
        public event AppEvents_WorkbookBeforeSaveEventHandler WorkbookBeforeSave;
        public event AppEvents_SheetBeforeDeleteEventHandler SheetBeforeDelete;

        public Workbooks Workbooks { get; }

        /// <summary>Null when no workbook is open.</summary>
        public Workbook ActiveWorkbook { get; private set; }

        public Window ActiveWindow => ActiveWorkbook?.Window;

        /// <summary>The active workbook's selection: a Range, a Picture (a selected shape) or null.</summary>
        public object Selection => ActiveWorkbook?.Selection;

        public bool Interactive { get; set; } = true;

        public bool ScreenUpdating { get; set; } = true;

        public Range Union(Range Arg1, Range Arg2) => new Range(Arg1.Worksheet, Arg1.AreaList.Concat(Arg2.AreaList).ToArray());

        internal void Activate(Workbook workbook)
        {
            var previous = ActiveWorkbook;
            if (previous == workbook) return;
            ActiveWorkbook = workbook;
            if (previous != null) WorkbookDeactivate?.Invoke(previous);
            if (workbook == null) return;
            WorkbookActivate?.Invoke(workbook);
            workbook.OnWindowActivate();
        }

        internal void OnOpen(Workbook workbook)
        {
            WorkbookOpen?.Invoke(workbook);
            Activate(workbook);
        }
    }

    public class Workbooks : Items<Workbook>
    {
        private readonly Application _application;

        internal Workbooks(Application application) { _application = application; }

        /// <summary>A new workbook with one empty sheet, made active.</summary>
        public Workbook Add(object Template = null)
        {
            var workbook = new Workbook(_application, "Book" + (List.Count + 1));
            workbook.Sheets.Add("Sheet1");
            List.Add(workbook);
            _application.Activate(workbook);
            return workbook;
        }

        /// <summary>Reads an .xlsx file: cells, sheet-level names, sheet custom properties, custom XML parts; the other arguments are ignored.</summary>
        public Workbook Open(string Filename, params object[] options)
        {
            var workbook = Workbook.Load(_application, Filename);
            List.Add(workbook);
            _application.OnOpen(workbook);
            return workbook;
        }
    }

    public class Workbook
    {
        internal readonly Application Application;
        internal readonly Window Window;
        internal object Selection;
        internal EventHandler Shutdown;
        internal object VstoObject;
        private Worksheet _activeSheet;

        internal Workbook(Application application, string name)
        {
            Application = application;
            Name = name;
            Sheets = new Sheets(this);
            Window = new Window(this);
        }

        public event WorkbookEvents_SheetSelectionChangeEventHandler SheetSelectionChange;
        public event WorkbookEvents_SheetActivateEventHandler SheetActivate;
        public event WorkbookEvents_SheetChangeEventHandler SheetChange;
        public event WorkbookEvents_WindowActivateEventHandler WindowActivate;

        public string Name { get; private set; }

        /// <summary>The folder of the workbook's file; empty until it has one.</summary>
        public string Path { get; private set; } = "";

        public bool Saved { get; set; } = true;

        public Sheets Sheets { get; }

        public Sheets Worksheets => Sheets;

        public object ActiveSheet => _activeSheet;

        public CustomXMLParts CustomXMLParts { get; } = new CustomXMLParts();

        public void SaveCopyAs(object Filename)
        {
            using (var document = SpreadsheetDocument.Create((string)Filename, SpreadsheetDocumentType.Workbook))
            {
                var workbookPart = document.AddWorkbookPart();
                var sharedStrings = new List<string>();
                var sheets = new X.Sheets();
                var definedNames = new X.DefinedNames();
                foreach (Worksheet sheet in Sheets)
                {
                    var worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                    var rows = sheet.Values.GroupBy(c => c.Key.Row).OrderBy(r => r.Key).Select(r => new X.Row(r.OrderBy(c => c.Key.Column).Select(c => WriteCell(c.Key, c.Value, sharedStrings))) { RowIndex = (uint)r.Key });
                    worksheetPart.Worksheet = new X.Worksheet(new X.SheetData(rows));
                    if (sheet.CustomProperties.Count > 0)
                        worksheetPart.Worksheet.Append(new X.CustomProperties(sheet.CustomProperties.List.Select(p =>
                        {
                            var propertyPart = worksheetPart.AddCustomPropertyPart(CustomPropertyPartType.Spreadsheet);
                            using (var stream = propertyPart.GetStream()) { var bytes = Encoding.Unicode.GetBytes(p.Value.ToString()); stream.Write(bytes, 0, bytes.Length); }
                            return new X.CustomProperty { Name = p.Name, Id = worksheetPart.GetIdOfPart(propertyPart) };
                        })));
                    uint index = (uint)sheets.ChildElements.Count;
                    sheets.Append(new X.Sheet { Name = sheet.Name, SheetId = index + 1, Id = workbookPart.GetIdOfPart(worksheetPart) });
                    foreach (Name name in sheet.Names)
                        definedNames.Append(new X.DefinedName(name.Value.Substring(1)) { Name = ((NameItem)name).LocalName, LocalSheetId = index, Hidden = !name.Visible, Comment = name.Comment });
                }
                workbookPart.Workbook = new X.Workbook(sheets);
                if (definedNames.HasChildren) workbookPart.Workbook.Append(definedNames);
                workbookPart.AddNewPart<SharedStringTablePart>().SharedStringTable = new X.SharedStringTable(sharedStrings.Select(s => new X.SharedStringItem(new X.Text(s) { Space = SpaceProcessingModeValues.Preserve })));
                // Excel's default styles: one font, the two required fills, one border, one cell format.
                workbookPart.AddNewPart<WorkbookStylesPart>().Stylesheet = new X.Stylesheet(
                    new X.Fonts(new X.Font(new X.FontSize { Val = 11 }, new X.FontName { Val = "Calibri" })),
                    new X.Fills(new X.Fill(new X.PatternFill { PatternType = X.PatternValues.None }), new X.Fill(new X.PatternFill { PatternType = X.PatternValues.Gray125 })),
                    new X.Borders(new X.Border(new X.LeftBorder(), new X.RightBorder(), new X.TopBorder(), new X.BottomBorder(), new X.DiagonalBorder())),
                    new X.CellStyleFormats(new X.CellFormat()),
                    new X.CellFormats(new X.CellFormat()));
                foreach (CustomXMLPart part in CustomXMLParts)
                    using (var writer = new StreamWriter(workbookPart.AddCustomXmlPart(CustomXmlPartType.CustomXml).GetStream())) writer.Write(part.XML);
            }
        }

        private static X.Cell WriteCell((int Row, int Column) at, object value, List<string> sharedStrings)
        {
            var cell = new X.Cell { CellReference = A1.Name(at.Row, at.Column) };
            if (value is string text && text.StartsWith("=")) cell.CellFormula = new X.CellFormula(text.Substring(1));
            else if (value is string s)
            {
                cell.DataType = X.CellValues.SharedString;
                cell.CellValue = new X.CellValue(sharedStrings.Count.ToString(CultureInfo.InvariantCulture));
                sharedStrings.Add(s);
            }
            else if (value is bool b)
            {
                cell.DataType = X.CellValues.Boolean;
                cell.CellValue = new X.CellValue(b ? "1" : "0");
            }
            else cell.CellValue = new X.CellValue(Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture));
            return cell;
        }

        internal static Workbook Load(Application application, string filename)
        {
            var fullName = System.IO.Path.GetFullPath(filename);
            var workbook = new Workbook(application, System.IO.Path.GetFileName(fullName)) { Path = System.IO.Path.GetDirectoryName(fullName) };
            using (var document = SpreadsheetDocument.Open(fullName, false))
            {
                var workbookPart = document.WorkbookPart;
                var sharedStrings = workbookPart.SharedStringTablePart?.SharedStringTable.Elements<X.SharedStringItem>().Select(i => i.InnerText).ToList();
                foreach (var sheetEntry in workbookPart.Workbook.Sheets.Elements<X.Sheet>())
                {
                    var sheet = workbook.Sheets.Add(sheetEntry.Name);
                    var worksheetPart = (WorksheetPart)workbookPart.GetPartById(sheetEntry.Id);
                    foreach (var cell in worksheetPart.Worksheet.Descendants<X.Cell>())
                        sheet.Values[A1.Parse(cell.CellReference)] = ReadCell(cell, sharedStrings);
                    foreach (var property in worksheetPart.Worksheet.Descendants<X.CustomProperty>())
                        using (var reader = new StreamReader(worksheetPart.GetPartById(property.Id).GetStream(), Encoding.Unicode)) sheet.CustomProperties.Add(property.Name, reader.ReadToEnd());
                }
                foreach (var definedName in workbookPart.Workbook.DefinedNames?.Elements<X.DefinedName>().Where(n => n.LocalSheetId != null && !n.Text.Contains("#REF!")) ?? Enumerable.Empty<X.DefinedName>())
                {
                    var sheet = workbook.Sheets.List[(int)definedName.LocalSheetId.Value];
                    var name = sheet.Names.Add(definedName.Name, sheet.get_Range(definedName.Text.Substring(definedName.Text.LastIndexOf('!') + 1)));
                    name.Visible = !(definedName.Hidden?.Value ?? false);
                    name.Comment = definedName.Comment;
                }
                foreach (var part in workbookPart.CustomXmlParts)
                    using (var reader = new StreamReader(part.GetStream())) workbook.CustomXMLParts.Add(reader.ReadToEnd());
            }
            return workbook;
        }

        private static object ReadCell(X.Cell cell, List<string> sharedStrings)
        {
            if (cell.CellValue == null) return cell.CellFormula != null ? "=" + cell.CellFormula.Text : cell.InlineString?.InnerText;
            var text = cell.CellValue.Text;
            if (cell.DataType == null || cell.DataType.Value == X.CellValues.Number) return double.Parse(text, CultureInfo.InvariantCulture);
            if (cell.DataType.Value == X.CellValues.SharedString) return sharedStrings[int.Parse(text, CultureInfo.InvariantCulture)];
            if (cell.DataType.Value == X.CellValues.Boolean) return text == "1";
            return text;
        }

        /// <summary>As in Excel, activating the active sheet changes nothing and raises no event.</summary>
        internal void ActivateSheet(Worksheet sheet)
        {
            if (_activeSheet == sheet) return;
            _activeSheet = sheet;
            Selection = sheet.get_Range("A1");
            SheetActivate?.Invoke(sheet);
        }

        /// <summary>A selected range raises SheetSelectionChange; a selected shape does not (as in Excel).</summary>
        internal void Select(object selection, Range range)
        {
            Selection = selection;
            if (range != null) SheetSelectionChange?.Invoke(range.Worksheet, range);
        }

        internal void OnChange(Range range)
        {
            Saved = false;
            SheetChange?.Invoke(range.Worksheet, range);
        }

        internal void OnWindowActivate() => WindowActivate?.Invoke(Window);
    }

    public class Sheets : Items<Worksheet>
    {
        private readonly Workbook _workbook;

        internal Sheets(Workbook workbook) { _workbook = workbook; }

        /// <summary>By 1-based position or by name.</summary>
        public object this[object Index] => Index is string name ? List.First(s => s.Name == name) : List[Convert.ToInt32(Index) - 1];

        internal Worksheet Add(string name)
        {
            var sheet = new Worksheet(_workbook, name);
            List.Add(sheet);
            if (_workbook.ActiveSheet == null) _workbook.ActivateSheet(sheet);
            return sheet;
        }
    }

    public class Worksheet
    {
        internal readonly Workbook Workbook;
        internal readonly Dictionary<(int Row, int Column), object> Values = new Dictionary<(int Row, int Column), object>();

        internal Worksheet(Workbook workbook, string name)
        {
            Workbook = workbook;
            Name = name;
            Names = new Names(this);
            Shapes = new Shapes(this);
        }

        public string Name { get; set; }

        public object Parent => Workbook;

        /// <summary>The 1-based position among the workbook's sheets.</summary>
        public int Index => Workbook.Sheets.List.IndexOf(this) + 1;

        public Names Names { get; }

        public Shapes Shapes { get; }

        public CustomProperties CustomProperties { get; } = new CustomProperties();

        public void Activate() => Workbook.ActivateSheet(this);

        /// <summary>A range by address ("B2", "A1:C3", with or without $) or by its two corner cells.</summary>
        public Range get_Range(object Cell1, object Cell2 = null)
        {
            var corners = ((string)Cell1 + (Cell2 == null ? "" : ":" + Cell2)).Split(':');
            var first = A1.Parse(corners[0]);
            var last = A1.Parse(corners[corners.Length - 1]);
            return new Range(this, new[] { (first.Row, first.Column, last.Row, last.Column) });
        }
    }

    public class Range
    {
        internal const double ColumnWidth = 48, RowHeight = 15;
        internal readonly (int Row1, int Column1, int Row2, int Column2)[] AreaList;
        private readonly int? _count;

        internal Range(Worksheet worksheet, (int, int, int, int)[] areas, int? count = null)
        {
            Worksheet = worksheet;
            AreaList = areas;
            _count = count;
        }

        public Worksheet Worksheet { get; }

        public Areas Areas => new Areas(this);

        public int Row => AreaList[0].Row1;

        public int Column => AreaList[0].Column1;

        private int RowCount => AreaList[0].Row2 - AreaList[0].Row1 + 1;

        private int ColumnCount => AreaList[0].Column2 - AreaList[0].Column1 + 1;

        public Range Rows => new Range(Worksheet, new[] { AreaList[0] }, RowCount);

        public Range Columns => new Range(Worksheet, new[] { AreaList[0] }, ColumnCount);

        public Range Cells => new Range(Worksheet, AreaList);

        public int Count => _count ?? AreaList.Sum(a => (a.Row2 - a.Row1 + 1) * (a.Column2 - a.Column1 + 1));

        // Variant properties: the interop types give them as dynamic, so callers convert them with a plain cast.
        public dynamic Left => (Column - 1) * ColumnWidth;

        public dynamic Top => (Row - 1) * RowHeight;

        public dynamic Width => ColumnCount * ColumnWidth;

        public dynamic Height => RowCount * RowHeight;

        /// <summary>A single cell's value (null when empty); setting writes every cell and raises SheetChange.</summary>
        public object Value
        {
            get
            {
                if (Count != 1) throw new NotSupportedException("The stand-in reads the value of single cells only.");
                return Worksheet.Values.TryGetValue((Row, Column), out var value) ? value : null;
            }
            set
            {
                foreach (var a in AreaList)
                    for (int row = a.Row1; row <= a.Row2; row++)
                        for (int column = a.Column1; column <= a.Column2; column++)
                            if (value == null || value as string == "") Worksheet.Values.Remove((row, column));
                            else Worksheet.Values[(row, column)] = value;
                Worksheet.Workbook.OnChange(this);
            }
        }

        internal string Address => string.Join(",", AreaList.Select(a => A1.Name(a.Row1, a.Column1, "$") + (a.Row1 == a.Row2 && a.Column1 == a.Column2 ? "" : ":" + A1.Name(a.Row2, a.Column2, "$"))));

        public void Select() => Worksheet.Workbook.Select(this, this);
    }

    public class Areas
    {
        private readonly Range _range;

        internal Areas(Range range) { _range = range; }

        public int Count => _range.AreaList.Length;

        public Range this[int Index] => new Range(_range.Worksheet, new[] { _range.AreaList[Index - 1] });
    }

    public class Names : Items<Name>
    {
        private readonly Worksheet _worksheet;

        internal Names(Worksheet worksheet) { _worksheet = worksheet; }

        /// <summary>Adds a name scoped to the worksheet: its Name reads "Sheet1!name".</summary>
        public Name Add(string Name, object RefersTo)
        {
            var name = new NameItem(_worksheet, Name, (Range)RefersTo);
            List.Add(name);
            return name;
        }
    }

    public interface Name
    {
        string Name { get; }
        string Value { get; }
        Range RefersToRange { get; }
        string Comment { get; set; }
        bool Visible { get; set; }
        void Delete();
    }

    internal class NameItem : Name
    {
        private readonly Worksheet _worksheet;
        internal readonly string LocalName;

        internal NameItem(Worksheet worksheet, string localName, Range refersTo)
        {
            _worksheet = worksheet;
            LocalName = localName;
            RefersToRange = refersTo;
        }

        /// <summary>The sheet name is quoted when it holds a character other than a letter, digit, '_' or '.'; quotes inside it are then doubled.</summary>
        private string SheetName => _worksheet.Name.Any(c => !char.IsLetterOrDigit(c) && c != '_' && c != '.') ? "'" + _worksheet.Name.Replace("'", "''") + "'" : _worksheet.Name;

        public string Name => SheetName + "!" + LocalName;

        public string Value => "=" + SheetName + "!" + RefersToRange.Address;

        public Range RefersToRange { get; }

        public string Comment { get; set; }

        public bool Visible { get; set; } = true;

        public void Delete() => _worksheet.Names.List.Remove(this);
    }

    public class Shapes : Items<Shape>
    {
        private readonly Worksheet _worksheet;
        private int _lastId;

        internal Shapes(Worksheet worksheet) { _worksheet = worksheet; }

        /// <summary>Places a picture shape; the file itself is not read.</summary>
        public Shape AddPicture(string Filename, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width, float Height)
        {
            var shape = new Shape(_worksheet, ++_lastId) { Left = Left, Top = Top, Width = Width, Height = Height };
            List.Add(shape);
            return shape;
        }
    }

    public class Shape
    {
        private readonly Worksheet _worksheet;

        internal Shape(Worksheet worksheet, int id)
        {
            _worksheet = worksheet;
            ID = id;
        }

        public int ID { get; }

        public object Parent => _worksheet;

        public float Left { get; set; }

        public float Top { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }

        public MsoTriState LockAspectRatio { get; set; }

        public Range TopLeftCell
        {
            get
            {
                int row = (int)(Top / Range.RowHeight) + 1, column = (int)(Left / Range.ColumnWidth) + 1;
                return new Range(_worksheet, new[] { (row, column, row, column) });
            }
        }

        public void Delete() => _worksheet.Shapes.List.Remove(this);

        /// <summary>The selection becomes a Picture; as in Excel, no SheetSelectionChange is raised.</summary>
        public void Select(object Replace = null) => _worksheet.Workbook.Select(new Picture(this), null);
    }

    /// <summary>What Excel's selection is while a picture shape is selected.</summary>
    public class Picture
    {
        internal Picture(Shape shape) { ShapeRange = new ShapeRange(shape); }

        public ShapeRange ShapeRange { get; }
    }

    public class ShapeRange
    {
        private readonly Shape[] _shapes;

        internal ShapeRange(params Shape[] shapes) { _shapes = shapes; }

        public Shape Item(object Index) => _shapes[Convert.ToInt32(Index) - 1];
    }

    public class CustomProperties : Items<CustomProperty>
    {
        public CustomProperty Add(string Name, object Value)
        {
            var property = new CustomProperty(Name, Value);
            List.Add(property);
            return property;
        }
    }

    public class CustomProperty
    {
        internal CustomProperty(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public object Value { get; }
    }

    public class Pane
    {
        public int PointsToScreenPixelsX(int Points) => Points * 4 / 3;

        public int PointsToScreenPixelsY(int Points) => Points * 4 / 3;
    }

    /// <summary>A workbook window with no screen: handle 0, zoom 100 %, 96 dpi, one pane.</summary>
    public class Window : Pane
    {
        private readonly Workbook _workbook;

        internal Window(Workbook workbook) { _workbook = workbook; }

        public int Hwnd => 0;

        public object Zoom => 100.0;

        public Pane ActivePane => this;

        public Range VisibleRange => ((Worksheet)_workbook.ActiveSheet).get_Range("A1:T40");

        public double UsableWidth => 20 * Range.ColumnWidth;

        public double UsableHeight => 40 * Range.RowHeight;
    }

    internal static class A1
    {
        internal static string Name(int row, int column, string absolute = "")
        {
            var name = "";
            for (; column > 0; column = (column - 1) / 26) name = (char)('A' + (column - 1) % 26) + name;
            return absolute + name + absolute + row.ToString(CultureInfo.InvariantCulture);
        }

        internal static (int Row, int Column) Parse(string address)
        {
            address = address.Replace("$", "");
            int i = 0, column = 0;
            for (; char.IsLetter(address[i]); i++) column = column * 26 + char.ToUpperInvariant(address[i]) - 'A' + 1;
            return (int.Parse(address.Substring(i), CultureInfo.InvariantCulture), column);
        }
    }
}
