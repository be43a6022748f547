using System;
using System.Runtime.InteropServices;

// Written for this build: the GDI call the image builder makes to learn the display scaling.
namespace Cyledex.Utilities
{
    internal static class NativeMethods
    {
        /// <summary>GetDeviceCaps indexes (wingdi.h).</summary>
        internal enum DeviceCap
        {
            HORZRES = 8,
            VERTRES = 10,
            LOGPIXELSX = 88,
            LOGPIXELSY = 90,
            DESKTOPVERTRES = 117,
            DESKTOPHORZRES = 118,
        }

        internal static class Gdi
        {
            [DllImport("gdi32.dll")]
            internal static extern int GetDeviceCaps(IntPtr hdc, DeviceCap index);
        }
    }
}
