/*
 * Carries one mouse message from the mouse hook, limited there to left-button-up and wheel
 * messages, together with the hook structure holding its details.
 */
using System;
using System.Reflection;

namespace Cyledex.Utilities
{
    [Obfuscation(Exclude = true)]
    internal class MouseEventOccuredEventArgs : EventArgs
    {
        public MouseEventOccuredEventArgs(NativeMethods.WindowMessages message, NativeMethods.MouseHookStructEx mouseHookStruct)
        {
            Message = message;
            MouseHookStruct = mouseHookStruct;
        }

        public NativeMethods.WindowMessages Message { get; private set; }

        public NativeMethods.MouseHookStructEx MouseHookStruct { get; private set; }
    }
}
