using System;
using System.Runtime.InteropServices;

namespace Cyledex.Wpf.Shared
{
	/// <summary>
	/// The user32 calls the WPF helpers make.
	/// </summary>
	public static class Win32Helpers
	{
		[DllImport("user32.dll")]
		public static extern IntPtr GetActiveWindow();

		[DllImport("user32.dll")]
		public static extern IntPtr SetFocus(IntPtr hWnd);
	}
}
