// Does Word's and the VSTO runtime's part for the toolkit's Word add-in: creates ThisAddIn on the stand-in Word, starts
// it as the host does (Initialize, data bindings, the ribbon, Startup) and shuts it down.
using System;
using System.ComponentModel.Design;
using Cyledex.Toolkit.Reporting.Word.AddIn;
using Microsoft.Office.Core;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Word = Microsoft.Office.Interop.Word;

internal static class Program
{
    private static void Main()
    {
        var word = new Word.Application();
        var services = new ServiceContainer();
        services.AddService(typeof(Word.Application), word);
        var thisAddIn = new ThisAddIn(new Microsoft.Office.Tools.Word.ApplicationFactory(), services);
        IEntryPoint addIn = thisAddIn;
        addIn.Initialize();
        addIn.InitializeDataBindings();
        var ribbon = (IRibbonExtensibility)addIn.RequestService(typeof(IRibbonExtensibility).GUID);
        Console.WriteLine("Ribbon XML loaded: {0}", ribbon.GetCustomUI("Microsoft.Word.Document")?.Length > 0);
        // Startup checks the licence first: without one the add-in does not start.
        try
        {
            addIn.FinishInitialization();
        }
        catch (Exception e)
        {
            Console.WriteLine("Startup stopped: {0}: {1}", e.GetType().Name, e.Message);
        }
        Console.WriteLine("Application controller created: {0}", thisAddIn.ApplicationController != null);
        addIn.OnShutdown();
    }
}
