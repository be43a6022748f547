/*
 * Declares the native Windows printing calls that the printing code uses. The spooler functions
 * find, open and query printers and their DEVMODE settings. The XPS print function starts a job
 * and returns COM streams for the document and the print ticket. The print ticket functions turn a
 * DEVMODE into a print ticket stream or read capabilities. Handles from OpenPrinter and
 * PTOpenProvider must be released with ClosePrinter and PTCloseProvider, and the structs and flags
 * mirror native layouts, so their order and values must not change.
 */
using System;
using System.Runtime.InteropServices;

namespace Cyledex.Documents.ObjectModel.Printing
{
	/// <summary>
	/// Bits match the native DEVMODE field flags and combine with OR, e.g. Orientation | Copies
	/// gives 0x101, to mark which DEVMODE fields hold valid values.
	/// </summary>
	[Flags]
	internal enum DevModeFlags : int
	{
		Orientation = 0x00000001, // orientation
		PaperSize = 0x00000002,  // paper size
		PaperLength = 0x00000004, // paper length
		PaperWidth = 0x00000008, // paper width
		Scale = 0x00000010, // scale
		Position = 0x00000020,  // position
		NUP = 0x00000040,  // number of pages per sheet
		DisplayOrientation = 0x00000080,  // display orientation
		Copies = 0x00000100,  // copies
		DefaultSource = 0x00000200, // default source
		PrintQuality = 0x00000400,
		Color = 0x00000800, // color enable/disable
		Duplex = 0x00001000, // duplex enable
		YResolution = 0x00002000, // x and y resolution
		TTOption = 0x00004000, // TrueType options
		Collate = 0x00008000, // collate
		FormName = 0x00010000, // form name
		LogPixels = 0x00020000, // log pixels
		BitsPerPixel = 0x00040000, // bits per pixel
		PelsWidth = 0x00080000, // pels width
		PelsHeight = 0x00100000, // pels height
		DisplayFlags = 0x00200000, // display flags (NTDDI_WIN2K, NTDDI_WINXP)
		DisplayFrequency = 0x00400000, // display frequency (NTDDI_WIN2K, NTDDI_WINXP)
		ICMMethod = 0x00800000, // ICM method (NTDDI_WIN2K, NTDDI_WINXP)
		ICMIntent = 0x01000000, // ICM intent (NTDDI_WIN2K, NTDDI_WINXP)
		MediaType = 0x02000000, // media type (NTDDI_WIN2K, NTDDI_WINXP)
		DitherType = 0x04000000, // dither type (NTDDI_WIN2K, NTDDI_WINXP)
		PanningWidth = 0x08000000,
		PanningHeight = 0x10000000,
		DisplayFixedOutput = 0x20000000, // display fixed output
	}

	/// <summary>
	/// COM binds these methods by their position in the vtable after the IUnknown slots, so their
	/// declaration order must not change.
	/// </summary>
	[ComImport]
	[Guid("5AB89B06-8194-425F-AB3B-D7A96E350161")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IXpsPrintJob
	{
		void Cancel();
		IntPtr GetJobStatus();
	}

	[ComImport]
	[Guid("0C733A30-2A1C-11CE-ADE5-00AA0044773D")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IXpsPrintJobStream
	{
		/// <summary>
		/// In Read, pcbRead returns the number of bytes actually transferred, which can be smaller
		/// than cb.
		/// </summary>
		void Read([MarshalAs(UnmanagedType.LPArray)]byte[] pv, uint cb, out uint pcbRead);
		void Write([MarshalAs(UnmanagedType.LPArray)]byte[] pv, uint cb, out uint pcbWritten);
		void Close();
	}

	internal static class NativeMethods
	{
		/// <summary>
		/// 0x80070057 is above int.MaxValue, so unchecked reinterprets the bits as the negative
		/// HRESULT -2147024809.
		/// </summary>
		public const int E_INVALIDARG = unchecked((int)0x80070057);

		/// <summary>
		/// Returns nonzero on success; SetLastError lets Marshal.GetLastWin32Error report why a
		/// call returned zero.
		/// </summary>
		[DllImport("winspool.drv", SetLastError = true)]
		public static extern int OpenPrinter(string pPrinterName, out IntPtr phPrinter, IntPtr pDefault);

		[DllImport("winspool.drv", SetLastError = true)]
		public static extern int ClosePrinter(IntPtr hPrinter);

		/// <summary>
		/// pcchBuffer gives the buffer size in characters; if the buffer is too small, the call
		/// returns false and writes the required size back.
		/// </summary>
		[DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern bool GetDefaultPrinter(System.Text.StringBuilder pszBuffer, ref int pcchBuffer);

		/// <summary>
		/// A call with dwBuf 0 fails and fills dwNeeded with the byte size to allocate for a second
		/// call.
		/// </summary>
		[DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern bool GetPrinter(IntPtr hPrinter, uint dwLevel, IntPtr pPrinter, uint dwBuf, ref uint dwNeeded);

		/// <summary>
		/// With fMode 0, the return value is the byte size that this printer's DEVMODE needs; a
		/// negative value means failure.
		/// </summary>
		[DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false)]
		public static extern int DocumentProperties(IntPtr hwnd, IntPtr hPrinter, string pDeviceName, IntPtr pDevModeOutput, IntPtr pDevModeInput, int fMode);

		[DllImport("kernel32.dll", ExactSpelling = true)]
		public static extern int GlobalSize(IntPtr handle);

		/// <summary>
		/// Returns an HRESULT; on success the job and both streams come back through the out
		/// parameters.
		/// </summary>
		[DllImport("XpsPrint.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
		public static extern int StartXpsPrintJob(string printerName, string jobName, string outputFileName, IntPtr progressEvent, Microsoft.Win32.SafeHandles.SafeWaitHandle completionEvent, [MarshalAs(UnmanagedType.LPArray)]byte[] printablePagesOn, int printablePagesOnCount, out IXpsPrintJob xpsPrintJob, out IXpsPrintJobStream documentStream, out IXpsPrintJobStream printTicketStream);

		[DllImport("Prntvpt.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
		public static extern int PTOpenProvider(string printerName, int version, out IntPtr phProvider);

		[DllImport("Prntvpt.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
		public static extern int PTCloseProvider(IntPtr phProvider);

		[DllImport("Prntvpt.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
		public static extern int PTGetPrintCapabilities(IntPtr hProvider, System.Runtime.InteropServices.ComTypes.IStream pPrintTicket, System.Runtime.InteropServices.ComTypes.IStream pCapabilities, [MarshalAs(UnmanagedType.BStr)] out string errorMessage);

		/// <summary>
		/// cbDevmode must cover the driver-specific data after the public DEVMODE fields, not only
		/// the public part.
		/// </summary>
		[DllImport("Prntvpt.dll", ExactSpelling = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern int PTConvertDevModeToPrintTicket(IntPtr hProvider, uint cbDevmode, IntPtr pDevmode, int scope, System.Runtime.InteropServices.ComTypes.IStream pPrintTicket);

		/// <summary>
		/// Passing IntPtr.Zero for hGlobal allocates new memory; with fDeleteOnRelease true, that
		/// memory is freed when the stream is released.
		/// </summary>
		[DllImport("ole32.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
		public static extern int CreateStreamOnHGlobal(IntPtr hGlobal, bool fDeleteOnRelease, out System.Runtime.InteropServices.ComTypes.IStream ppstm);
	}

	internal struct POINTL
	{
		public int x;
		public int y;
	};

	/// <summary>
	/// CharSet.Auto gives the LPTStr fields the same character width as the CharSet.Auto GetPrinter
	/// import.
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
		/// Kept as a raw pointer into native memory, so it is usable only while that memory stays
		/// allocated.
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
