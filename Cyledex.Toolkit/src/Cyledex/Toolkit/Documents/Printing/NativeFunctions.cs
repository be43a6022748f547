/*
 * Declares Win32 interop for printing: spooler calls that open, query and close printers, Print
 * Ticket provider calls, and helpers for global memory and COM streams. A handle from OpenPrinter
 * is used by GetPrinter and DocumentProperties and is released with ClosePrinter. A handle from
 * PTOpenProvider is used by the PT calls and is released with PTCloseProvider.
 */
using System;
using System.Text;
using System.Security;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Cyledex.Toolkit.Documents.Printing
{
    internal static class NativeMethods
    {
        /// <summary>
        /// HRESULT for an invalid argument; the cast is unchecked because 0x80070057 exceeds
        /// int.MaxValue and becomes a negative int.
        /// </summary>
        public const int E_INVALIDARG = unchecked((int)0x80070057L);

        /// <summary>
        /// Returns nonzero on success; because SetLastError is set, the failure code can be read
        /// through Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("winspool.drv", SetLastError=true)]
        public static extern int OpenPrinter(string pPrinterName, out IntPtr phPrinter, IntPtr pDefault);

        [DllImport("winspool.drv", SetLastError=true)]
        public static extern int ClosePrinter(IntPtr hPrinter);

        /// <summary>
        /// pcchBuffer is in and out: when the buffer is too small the call fails and writes back
        /// the needed length in characters.
        /// </summary>
        [DllImport("winspool.drv", CharSet=CharSet.Auto, SetLastError=true)]
        public static extern bool GetDefaultPrinter(StringBuilder pszBuffer, ref int pcchBuffer);

        /// <summary>
        /// Called with a zero-size buffer, it fails and reports the required byte count in
        /// dwNeeded, so a second call can pass a buffer of that size.
        /// </summary>
        [DllImport("winspool.drv", CharSet=CharSet.Auto, SetLastError=true)]
        public static extern bool GetPrinter(IntPtr hPrinter, uint dwLevel, IntPtr pPrinter, uint dwBuf, ref uint dwNeeded);

        /// <summary>
        /// With fMode 0 and no output buffer, the Win32 call returns the DEVMODE size in bytes.
        /// </summary>
        [DllImport("winspool.drv", CharSet=CharSet.Auto, SetLastError=true, BestFitMapping=false)]
        public static extern int DocumentProperties(IntPtr hwnd, IntPtr hPrinter, string pDeviceName, IntPtr pDevModeOutput, IntPtr pDevModeInput, int fMode);

        [DllImport("kernel32.dll", ExactSpelling=true)]
        public static extern int GlobalSize(IntPtr handle);

        [DllImport("Prntvpt.dll", ExactSpelling=true, CharSet=CharSet.Unicode)]
        public static extern int PTOpenProvider(string printerName, int version, out IntPtr phProvider);

        [DllImport("Prntvpt.dll", ExactSpelling=true, CharSet=CharSet.Unicode)]
        public static extern int PTCloseProvider(IntPtr phProvider);

        [DllImport("Prntvpt.dll", ExactSpelling=true, CharSet=CharSet.Unicode)]
        public static extern int PTGetPrintCapabilities(IntPtr hProvider, System.Runtime.InteropServices.ComTypes.IStream pPrintTicket, System.Runtime.InteropServices.ComTypes.IStream pCapabilities, [MarshalAs(UnmanagedType.BStr)] out string errorMessage);

        [DllImport("Prntvpt.dll", ExactSpelling = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTConvertDevModeToPrintTicket(IntPtr hProvider, uint cbDevmode, IntPtr pDevmode, int scope, System.Runtime.InteropServices.ComTypes.IStream pPrintTicket);

        /// <summary>
        /// With fDeleteOnRelease true, the stream frees its HGLOBAL when it is released.
        /// </summary>
        [DllImport("ole32.dll", ExactSpelling=true, CharSet=CharSet.Unicode)]
        public static extern int CreateStreamOnHGlobal(IntPtr hGlobal, bool fDeleteOnRelease, out System.Runtime.InteropServices.ComTypes.IStream ppstm);
    }

    internal struct POINTL
    {
        public int x;
        public int y;
    }

    /// <summary>
    /// Field order and CharSet must match the native PRINTER_INFO_2 so that the buffer filled by
    /// GetPrinter can be marshalled into this struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct PRINTER_INFO_2
    {
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pServerName;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pPrinterName;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pShareName;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pPortName;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pDriverName;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pComment;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pLocation;
        /// <summary>
        /// Points into the same buffer that GetPrinter filled, so it is valid only while that
        /// buffer is alive.
        /// </summary>
        public IntPtr pDevMode;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pSepFile;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pPrintProcessor;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pDatatype;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pParameters;
        public IntPtr pSecurityDescriptor;
        public uint Attributes;
        public uint Priority;
        public uint DefaultPriority;
        public uint StartTime;
        public uint UntilTime;
        public uint Status;
        public uint cJobs;
        public uint AveragePPM;
    }
}
