using System;
using System.Drawing.Printing;
using System.IO;
using System.Printing;
using System.Runtime.InteropServices;
using System.Threading;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Printing;

/// <summary>
/// A Windows printer, reached through the spooler (winspool) and the XPS print API: its print
/// ticket, and XPS documents sent to it.
/// </summary>
internal sealed class PrinterSession
{
    private readonly string printerName;
    private int lastError;

    public PrinterSession(string printerName)
    {
        this.printerName = printerName ?? GetDefaultPrinterName();
    }

    public int GetLastError() { return lastError; }

    private static string GetDefaultPrinterName()
    {
        int size = 0;
        NativeMethods.GetDefaultPrinter(null, ref size);
        System.Text.StringBuilder name = new System.Text.StringBuilder(size);
        if (!NativeMethods.GetDefaultPrinter(name, ref size))
            throw new Exception(string.Format("No default printer is available. Error code: '{0}'.", Marshal.GetLastWin32Error()));
        return name.ToString();
    }

    /// <summary>The printer's current settings as a print ticket of the scope.</summary>
    public PrintTicket GetTicket(PrintTicketScope scope)
    {
        IntPtr printer;
        if (NativeMethods.OpenPrinter(printerName, out printer, IntPtr.Zero) == 0)
            throw new Exception(string.Format("Unable to open the printer '{0}'. Error code: '{1}'.", printerName, Marshal.GetLastWin32Error()));
        try
        {
            uint needed = 0;
            NativeMethods.GetPrinter(printer, 2, IntPtr.Zero, 0, ref needed);
            IntPtr buffer = Marshal.AllocHGlobal((int)needed);
            try
            {
                if (!NativeMethods.GetPrinter(printer, 2, buffer, needed, ref needed))
                    throw new Exception(string.Format("Unable to read the printer '{0}'. Error code: '{1}'.", printerName, Marshal.GetLastWin32Error()));
                PRINTER_INFO_2 info = (PRINTER_INFO_2)Marshal.PtrToStructure(buffer, typeof(PRINTER_INFO_2));
                int devModeSize = NativeMethods.DocumentProperties(IntPtr.Zero, printer, printerName, IntPtr.Zero, IntPtr.Zero, 0);
                IntPtr provider;
                Check(NativeMethods.PTOpenProvider(printerName, 1, out provider));
                try
                {
                    System.Runtime.InteropServices.ComTypes.IStream ticketStream;
                    Check(NativeMethods.CreateStreamOnHGlobal(IntPtr.Zero, true, out ticketStream));
                    Check(NativeMethods.PTConvertDevModeToPrintTicket(provider, (uint)devModeSize, info.pDevMode, (int)scope, ticketStream));
                    return new PrintTicket(ReadStream(ticketStream));
                }
                finally
                {
                    NativeMethods.PTCloseProvider(provider);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
        finally
        {
            NativeMethods.ClosePrinter(printer);
        }
    }

    /// <summary>Prints the XPS document with the ticket; false when the spooler refuses it.</summary>
    public bool PrintDocument(Stream xpsDocument, PrintTicket printTicket)
    {
        using (EventWaitHandle completed = new EventWaitHandle(false, EventResetMode.ManualReset))
        {
            IXpsPrintJob job;
            IXpsPrintJobStream documentStream;
            IXpsPrintJobStream ticketStream;
            lastError = NativeMethods.StartXpsPrintJob(printerName, "Document", null, IntPtr.Zero, completed.SafeWaitHandle, null, 0,
                out job, out documentStream, out ticketStream);
            if (lastError != 0)
                return false;
            WriteStream(ticketStream, printTicket.GetXmlStream());
            WriteStream(documentStream, xpsDocument);
            completed.WaitOne();
            return true;
        }
    }

    private static void WriteStream(IXpsPrintJobStream target, Stream source)
    {
        byte[] buffer = new byte[81920];
        int read;
        while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
        {
            uint written;
            target.Write(buffer, (uint)read, out written);
        }
        target.Close();
    }

    private static MemoryStream ReadStream(System.Runtime.InteropServices.ComTypes.IStream stream)
    {
        stream.Seek(0, 0, IntPtr.Zero);
        MemoryStream result = new MemoryStream();
        byte[] buffer = new byte[81920];
        IntPtr readPointer = Marshal.AllocHGlobal(sizeof(int));
        try
        {
            while (true)
            {
                stream.Read(buffer, buffer.Length, readPointer);
                int read = Marshal.ReadInt32(readPointer);
                if (read == 0)
                    break;
                result.Write(buffer, 0, read);
            }
        }
        finally
        {
            Marshal.FreeHGlobal(readPointer);
        }
        result.Position = 0;
        return result;
    }

    private static void Check(int hresult)
    {
        if (hresult < 0)
            Marshal.ThrowExceptionForHR(hresult);
    }
}

/// <summary>The GDI+ printer settings for printing page images.</summary>
internal static class PrinterSettingsFactory
{
    public static PrinterSettings CreatePrinterSettings(string printerName, PrintTicket printTicket, PrintPageSelection pageSelection)
    {
        PrinterSettings settings = new PrinterSettings();
        if (printerName != null)
            settings.PrinterName = printerName;
        if (printTicket != null && printTicket.CopyCount.HasValue)
            settings.Copies = (short)printTicket.CopyCount.Value;
        if (printTicket != null && printTicket.PageOrientation.HasValue)
            settings.DefaultPageSettings.Landscape = printTicket.PageOrientation.Value == PageOrientation.Landscape;
        return settings;
    }
}

/// <summary>Prints rendered page images, one image a sheet.</summary>
internal sealed class PrintImageJob
{
    private readonly SaveAsImageResult images;
    private readonly PrinterSettings settings;
    private readonly PrintPageSelection pageSelection;
    private readonly string documentName;
    private int nextPage;

    public PrintImageJob(SaveAsImageResult images, PrinterSettings settings, PrintPageSelection pageSelection, string documentName)
    {
        this.images = images;
        this.settings = settings;
        this.pageSelection = pageSelection;
        this.documentName = documentName;
    }

    public void Print()
    {
        using (PrintDocument document = new PrintDocument())
        {
            document.PrinterSettings = settings;
            if (documentName != null)
                document.DocumentName = documentName;
            document.PrintPage += PrintPage;
            nextPage = 0;
            document.Print();
        }
    }

    private void PrintPage(object sender, PrintPageEventArgs e)
    {
        using (MemoryStream data = new MemoryStream(images.Pages[nextPage].Data))
        using (System.Drawing.Image image = System.Drawing.Image.FromStream(data))
        {
            e.Graphics.DrawImage(image, e.PageBounds);
        }
        nextPage++;
        e.HasMorePages = nextPage < images.Pages.Count;
    }
}
