/*
 * Three uint modes, 0 to 2, for hotkey prefix display; none is zero and the default.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.EmfPlus.Records
{
    internal partial class Enums
    {
        internal enum HotkeyPrefix : uint
        {
            HotkeyPrefixNone = 0x00000000,
            HotkeyPrefixShow = 0x00000001,
            HotkeyPrefixHide = 0x00000002,
        }
    }
}
