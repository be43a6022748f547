/*
 * Marks image data as bitmap (1) or metafile (2); zero means unknown and is the default.
 */
using System;

namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.EmfPlus.Records
{
    internal partial class Enums
    {
        [Flags]
        internal enum ImageDataType : uint
        {
            ImageDataTypeUnknown = 0x00000000,
            ImageDataTypeBitmap = 0x00000001,
            ImageDataTypeMetafile = 0x00000002,
        }
    }
}
