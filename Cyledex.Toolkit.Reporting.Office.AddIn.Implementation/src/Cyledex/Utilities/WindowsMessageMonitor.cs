/*
 * Installs thread-local Windows mouse and keyboard hooks and turns selected messages into static
 * .NET events. SetWindowsHooks registers both callbacks for the calling thread, and
 * UnhookWindowsHooks removes them, so the two belong together as a pair. The mouse callback
 * reports left-button releases and wheel turns; the keyboard callback reports first key presses
 * and releases. Handlers run synchronously inside the hook, with a null sender.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Cyledex.Utilities
{
    [Obfuscation(Exclude = true)]
    internal static class WindowsMessageMonitor
    {
        /// <summary>
        /// This is the hook call back function for the mouse hook.
        /// </summary>
        private static NativeMethods.HookProc _mouseProc;

        /// <summary>
        /// This is the hook call back function for the keyboard hook.
        /// </summary>
        private static NativeMethods.HookProc _keyboardProc;

        /// <summary>
        /// This holds the current hook id of the mouse hook.
        /// </summary>
        static IntPtr _hookIdMouse;
        
        /// <summary>
        /// This holds the current hook id of the keyboard hook.
        /// </summary>
        static IntPtr _hookIdKeyboard;

        /// <summary>
        /// Raised when a keyboard event has occured.
        /// </summary>
        public static event EventHandler<KeyboardEventOccuredEventArgs> KeyboardEventOccured;

        /// <summary>
        /// Raised when a mouse event has occured.
        /// </summary>
        public static event EventHandler<MouseEventOccuredEventArgs> MouseEventOccured;

        /// <summary>
        /// Constructor
        /// </summary>
        static WindowsMessageMonitor()
        {
            // Holding the delegates in static fields keeps them from being garbage collected while
            // native code still calls them.
            _mouseProc = MouseHookCallback;
            _keyboardProc = KeyboardHookCallback;
        }

        public static void SetWindowsHooks()
        {
            IntPtr moduleHandle =
                NativeMethods.User.GetModuleHandle(Process.GetCurrentProcess().MainModule.ModuleName);
            uint threadId = (uint)NativeMethods.User.GetCurrentThreadId();

            // A null module handle with a thread id scopes each hook to this thread's messages.
            _hookIdMouse = NativeMethods.User.SetWindowsHookEx(
                (int)NativeMethods.HookType.WH_MOUSE, _mouseProc, 
                IntPtr.Zero,
                threadId);
            _hookIdKeyboard = NativeMethods.User.SetWindowsHookEx(
                (int)NativeMethods.HookType.WH_KEYBOARD, _keyboardProc, 
                IntPtr.Zero,
                threadId);
        }

        public static void UnhookWindowsHooks()
        {
            NativeMethods.User.UnhookWindowsHookEx(_hookIdKeyboard);
            NativeMethods.User.UnhookWindowsHookEx(_hookIdMouse);
        }

        private static IntPtr MouseHookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            // Zero is HC_ACTION, the only code for which lParam holds message data; other codes
            // are just passed on.
            if(nCode == 0) //OK
            {
                NativeMethods.MouseHookStructEx hookStruct =
                    (NativeMethods.MouseHookStructEx)Marshal.PtrToStructure(lParam,
                                                                            typeof(
                                                                                NativeMethods.MouseHookStructEx));
                // For WH_MOUSE, wParam is the mouse message id and lParam points to the structure
                // copied above.
                NativeMethods.WindowMessages message = (NativeMethods.WindowMessages)(int)wParam;

                if (message == NativeMethods.WindowMessages.WM_LBUTTONUP
                    || message == NativeMethods.WindowMessages.WM_MOUSEWHEEL)
                {
                    OnMouseEventOccured(new MouseEventOccuredEventArgs(message, hookStruct));
                }
            }

            // Every call ends by passing the message to the next hook so other hooks and the
            // target window still see it.
            return NativeMethods.User.CallNextHookEx(
                _hookIdKeyboard, nCode, wParam, lParam);
        }


        private static IntPtr KeyboardHookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if(nCode == 0)
            {
                // For WH_KEYBOARD, wParam is the virtual-key code.
                int vkCode = (int) wParam;

                // Bit 30 of lParam is the previous key state and bit 31 the transition state: bit
                // 30 clear means a first press, bits 30 and 31 both set mean a release, and
                // auto-repeat messages, with bit 30 set and bit 31 clear, raise nothing.
                bool isKeyDown = ((long)lParam & 0x40000000) == 0;
                if(isKeyDown)
                {
                    OnKeyboardEventOccured(new KeyboardEventOccuredEventArgs(isKeyDown, vkCode));
                }
                else if((lParam.ToInt64() & 0x80000000) == 0x80000000)
                {
                    OnKeyboardEventOccured(new KeyboardEventOccuredEventArgs(isKeyDown, vkCode));
                }
            }
            return NativeMethods.User.CallNextHookEx(
                _hookIdKeyboard, nCode, wParam, lParam);
        }

        public static bool GetIsKeyDown(System.Windows.Forms.Keys keys)
        {
            // The high-order bit of GetKeyState is set when the key was down as of the last
            // message this thread read from its queue.
            return (NativeMethods.User.GetKeyState((int)keys) & 0x8000) == 0x8000;
        }

        public static bool GetIsAsyncKeyDown(System.Windows.Forms.Keys keys)
        {
            // GetAsyncKeyState instead reports the physical key state at the moment of the call.
            return (NativeMethods.User.GetAsyncKeyState((int)keys) & 0x8000) == 0x8000;
        }

        private static void OnMouseEventOccured(MouseEventOccuredEventArgs e)
        {
            MouseEventOccured?.Invoke(null, e);
        }

        private static void OnKeyboardEventOccured(KeyboardEventOccuredEventArgs e)
        {
            KeyboardEventOccured?.Invoke(null, e);
        }
    }
}
