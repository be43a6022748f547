/*
 * Sets a WPF window's owner to the handle returned by Win32Helpers.GetActiveWindow, when that
 * handle is nonzero.
 */
using System.Windows;
using System.Windows.Interop;

namespace Cyledex.Wpf.Shared
{
	public static class WindowHelpers
	{
		public static void SetOwnerForWindow(Window childWindow)
		{
			var parentHWND = Win32Helpers.GetActiveWindow();
			// On a zero handle, the child window's owner is left unchanged.
			if (parentHWND != System.IntPtr.Zero)
			{
				WindowInteropHelper helper = new WindowInteropHelper(childWindow);
				helper.Owner = parentHWND;
			}
		}
	}
}
