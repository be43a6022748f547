/*
 * Pixel formats as uint values. The second byte of each equals the bits per pixel in its name,
 * e.g. 0x00021808 holds 0x18 = 24, and the low byte counts from 1 to 0x0E in list order. The
 * undefined format is zero.
 */
using System;

namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.EmfPlus.Records
{
    internal partial class Enums
    {
        [Flags]
        internal enum PixelFormat : uint
        {
            PixelFormatUndefined = 0x00000000,

            PixelFormat1bppIndexed = 0x00030101,
            PixelFormat4bppIndexed = 0x00030402,
            PixelFormat8bppIndexed = 0x00030803,
            PixelFormat16bppGrayScale = 0x00101004,
            PixelFormat16bppRGB555 = 0x00021005,
            PixelFormat16bppRGB565 = 0x00021006,
            PixelFormat16bppARGB1555 = 0x00061007,
            PixelFormat24bppRGB = 0x00021808,
            PixelFormat32bppRGB = 0x00022009,
            PixelFormat32bppARGB = 0x0026200a,
            PixelFormat32bppPARGB = 0x000E200B,
            PixelFormat48bppRGB = 0x0010300C,
            PixelFormat64bppARGB = 0x0034400D,
            PixelFormat64bppPARGB = 0x001A400E,
        }
    }
}
