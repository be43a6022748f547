// Does Word's and the VSTO runtime's part for the Word add-in: creates ThisAddIn on the stand-in Word, starts it as
// the host does (Initialize, data bindings, the ribbon, Startup), opens a document, and shuts the add-in down.
// Windows Forms needs an X display under Mono: run it with xvfb-run.
using System;
using System.ComponentModel.Design;
using Cyledex.Word.AddIn;
using Cyledex.Word.AddIn.ProductModel;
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
        IEntryPoint addIn = new ThisAddIn(new Microsoft.Office.Tools.Word.ApplicationFactory(), services);
        addIn.Initialize();
        addIn.InitializeDataBindings();
        var ribbon = (IRibbonExtensibility)addIn.RequestService(typeof(IRibbonExtensibility).GUID);
        addIn.FinishInitialization();
        Console.WriteLine("Started {0}; ribbon XML loaded: {1}", ProductInfo.This.Name, ribbon.GetCustomUI("Microsoft.Word.Document") != null);
        Console.WriteLine("Licence present: {0}", ProductInfo.This.LicenseRightsManager.LicenseExists);
        try
        {
            word.Documents.Add();
        }
        catch (NotImplementedException e)
        {
            // Word's DocumentChange handler hands the ribbon refresh to the WPF dispatcher, which Mono does not implement.
            Console.WriteLine("The document change stops in {0}.{1}: {2}", e.TargetSite.DeclaringType, e.TargetSite.Name, e.Message);
        }
        addIn.OnShutdown();
        Console.WriteLine("Shut down.");
    }
}
