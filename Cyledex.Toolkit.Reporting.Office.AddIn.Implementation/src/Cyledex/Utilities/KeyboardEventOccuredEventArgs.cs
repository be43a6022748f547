/*
 * Carries one key transition from the keyboard hook: whether it is a key-down and the virtual-key
 * code taken from the hook's wParam.
 */
using System;
using System.Reflection;

namespace Cyledex.Utilities
{
    [Obfuscation(Exclude = true)]
    internal class KeyboardEventOccuredEventArgs : EventArgs
    {
        public KeyboardEventOccuredEventArgs(bool isKeyDown, int keyCode)
        {
            IsKeyDown = isKeyDown;
            KeyCode = keyCode;
        }

        public bool IsKeyDown { get; private set; }

        public int KeyCode { get; private set; }
    }
}
