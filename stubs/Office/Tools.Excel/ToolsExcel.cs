// Plain stand-in for the VSTO Excel types, host side of the Excel add-in: the factory hands out one VSTO workbook per
// Excel workbook, and the VSTO workbook passes the members and events the add-in uses through to it.
using System;
using Microsoft.Office.Core;
using XL = Microsoft.Office.Interop.Excel;

namespace Microsoft.Office.Tools.Excel
{
    public class ApplicationFactory : Factory
    {
        public Workbook GetVstoObject(XL.Workbook workbook) => (Workbook)(workbook.VstoObject ?? (workbook.VstoObject = new Workbook(workbook)));
    }

    public class Workbook
    {
        internal Workbook(XL.Workbook innerObject) { InnerObject = innerObject; }

        public XL.Workbook InnerObject { get; }

        public event EventHandler Shutdown { add { InnerObject.Shutdown += value; } remove { InnerObject.Shutdown -= value; } }

        public event XL.WorkbookEvents_SheetSelectionChangeEventHandler SheetSelectionChange { add { InnerObject.SheetSelectionChange += value; } remove { InnerObject.SheetSelectionChange -= value; } }

        public event XL.WorkbookEvents_SheetActivateEventHandler SheetActivate { add { InnerObject.SheetActivate += value; } remove { InnerObject.SheetActivate -= value; } }

        public event XL.WorkbookEvents_SheetChangeEventHandler SheetChange { add { InnerObject.SheetChange += value; } remove { InnerObject.SheetChange -= value; } }

        public event XL.WorkbookEvents_WindowActivateEventHandler WindowActivate { add { InnerObject.WindowActivate += value; } remove { InnerObject.WindowActivate -= value; } }

        public string Name => InnerObject.Name;

        public string Path => InnerObject.Path;

        public bool Saved { get => InnerObject.Saved; set => InnerObject.Saved = value; }

        public XL.Sheets Sheets => InnerObject.Sheets;

        public XL.Sheets Worksheets => InnerObject.Worksheets;

        public object ActiveSheet => InnerObject.ActiveSheet;

        public CustomXMLParts CustomXMLParts => InnerObject.CustomXMLParts;

        public void SaveCopyAs(object Filename) => InnerObject.SaveCopyAs(Filename);
    }
}
