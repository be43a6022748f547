using System;
using System.Runtime.InteropServices;

namespace Cyledex.Utilities
{
    /// <summary>
    /// The Windows hooks the message monitor installs on the host's UI thread.
    /// </summary>
    namespace NativeMethods
    {
        public delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);

        public enum HookType
        {
            WH_KEYBOARD = 2,
            WH_MOUSE = 7,
        }

        public enum WindowMessages
        {
            WM_LBUTTONUP = 0x0202,
            WM_MOUSEWHEEL = 0x020A,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MouseHookStructEx
        {
            public int X;
            public int Y;
            public IntPtr Hwnd;
            public uint HitTestCode;
            public IntPtr ExtraInfo;
            public int MouseData;
        }

        public static class User
        {
            [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
            public static extern IntPtr GetModuleHandle(string moduleName);

            [DllImport("kernel32.dll")]
            public static extern int GetCurrentThreadId();

            [DllImport("user32.dll")]
            public static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, uint dwThreadId);

            [DllImport("user32.dll")]
            public static extern bool UnhookWindowsHookEx(IntPtr hhk);

            [DllImport("user32.dll")]
            public static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

            [DllImport("user32.dll")]
            public static extern short GetKeyState(int nVirtKey);

            [DllImport("user32.dll")]
            public static extern short GetAsyncKeyState(int vKey);
        }
    }
}
