// Does Excel's and the VSTO runtime's part for the Excel add-in: creates ThisAddIn on the stand-in Excel, starts it as
// the host does (Initialize, data bindings, the ribbon and its onLoad, Startup) and shuts the add-in down.
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using Cyledex.Toolkit.Reporting.Excel.AddIn;
using Microsoft.Office.Core;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Excel = Microsoft.Office.Interop.Excel;

internal static class Program
{
    /// <summary>Excel's side of the ribbon: Invalidate makes Office ask the callbacks again.</summary>
    private sealed class RibbonUI : IRibbonUI
    {
        public void Invalidate() => Console.WriteLine("Ribbon invalidated");
    }

    private static void Main()
    {
        var excel = new Excel.Application();
        var services = new ServiceContainer();
        services.AddService(typeof(Excel.Application), excel);
        var addIn = new ThisAddIn(new Microsoft.Office.Tools.Excel.ApplicationFactory(), services);
        IEntryPoint entryPoint = addIn;
        entryPoint.Initialize();
        entryPoint.InitializeDataBindings();
        var ribbon = (AddInRibbon)entryPoint.RequestService(typeof(IRibbonExtensibility).GUID);
        Console.WriteLine("Ribbon XML loaded: {0}", ribbon.GetCustomUI("Microsoft.Excel.Workbook") != null);
        ribbon.AddInRibbon_Load(new RibbonUI());
        try
        {
            entryPoint.FinishInitialization();
            Console.WriteLine("Started: {0}", addIn.ApplicationController != null);
        }
        catch (LicenseException e)
        {
            Console.WriteLine("Start refused by the licence check: {0}", e.Message);
        }

        entryPoint.OnShutdown();
        Console.WriteLine("Shut down: {0}", addIn.HasShutdown);
    }
}
