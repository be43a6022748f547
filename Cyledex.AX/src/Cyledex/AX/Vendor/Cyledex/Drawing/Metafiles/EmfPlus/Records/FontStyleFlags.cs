/*
 * Font style bits that combine, e.g. FontStyleBold | FontStyleItalic = 3; zero means no style set.
 */
using System;

namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.EmfPlus.Records
{
    internal partial class Enums
    {
        [Flags]
        internal enum FontStyleFlags
        {
            FontStyleBold = 1,
            FontStyleItalic = 2,
            FontStyleUnderline = 4,
            FontStyleStrikeout = 8,
        }
    }
}
