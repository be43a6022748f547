/*
 * Numbers 53 hatch patterns as uint, running 0x00 to 0x34 with no gaps, so a value read from data
 * is a member exactly when it is at most 0x34.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.EmfPlus.Records
{
    internal partial class Enums
    {
        internal enum HatchStyle : uint
        {
            /// <summary>
            /// The first six are plain line and grid patterns; zero, horizontal lines, is also the
            /// default.
            /// </summary>
            HatchStyleHorizontal = 0x00000000,
            HatchStyleVertical = 0x00000001,
            HatchStyleForwardDiagonal = 0x00000002,
            HatchStyleBackwardDiagonal = 0x00000003,
            HatchStyleLargeGrid = 0x00000004,
            HatchStyleDiagonalCross = 0x00000005,
            /// <summary>
            /// Twelve percentage fills follow, 0x06 to 0x11, going from 5 to 90 percent.
            /// </summary>
            HatchStyle05Percent = 0x00000006,
            HatchStyle10Percent = 0x00000007,
            HatchStyle20Percent = 0x00000008,
            HatchStyle25Percent = 0x00000009,
            HatchStyle30Percent = 0x0000000a,
            HatchStyle40Percent = 0x0000000b,
            HatchStyle50Percent = 0x0000000c,
            HatchStyle60Percent = 0x0000000d,
            HatchStyle70Percent = 0x0000000e,
            HatchStyle75Percent = 0x0000000f,
            HatchStyle80Percent = 0x00000010,
            HatchStyle90Percent = 0x00000011,
            /// <summary>
            /// Light, dark and wide diagonals come next, then vertical and horizontal line weights
            /// up to 0x1D.
            /// </summary>
            HatchStyleLightDownwardDiagonal = 0x00000012,
            HatchStyleLightUpwardDiagonal = 0x00000013,
            HatchStyleDarkDownwardDiagonal = 0x00000014,
            HatchStyleDarkUpwardDiagonal = 0x00000015,
            HatchStyleWideDownwardDiagonal = 0x00000016,
            HatchStyleWideUpwardDiagonal = 0x00000017,
            HatchStyleLightVertical = 0x00000018,
            HatchStyleLightHorizontal = 0x00000019,
            HatchStyleNarrowVertical = 0x0000001a,
            HatchStyleNarrowHorizontal = 0x0000001b,
            HatchStyleDarkVertical = 0x0000001c,
            HatchStyleDarkHorizontal = 0x0000001d,
            /// <summary>
            /// Four dashed patterns take 0x1E to 0x21.
            /// </summary>
            HatchStyleDashedDownwardDiagonal = 0x0000001e,
            HatchStyleDashedUpwardDiagonal = 0x0000001f,
            HatchStyleDashedHorizontal = 0x00000020,
            HatchStyleDashedVertical = 0x00000021,
            /// <summary>
            /// The rest, 0x22 to 0x34, are textured patterns such as confetti, brick and
            /// checkerboards.
            /// </summary>
            HatchStyleSmallConfetti = 0x00000022,
            HatchStyleLargeConfetti = 0x00000023,
            HatchStyleZigZag = 0x00000024,
            HatchStyleWave = 0x00000025,
            HatchStyleDiagonalBrick = 0x00000026,
            HatchStyleHorizontalBrick = 0x00000027,
            HatchStyleWeave = 0x00000028,
            HatchStylePlaid = 0x00000029,
            HatchStyleDivot = 0x0000002a,
            HatchStyleDottedGrid = 0x0000002b,
            HatchStyleDottedDiamond = 0x0000002c,
            HatchStyleShingle = 0x0000002d,
            HatchStyleTrellis = 0x0000002e,
            HatchStyleSphere = 0x0000002f,
            HatchStyleSmallGrid = 0x00000030,
            HatchStyleSmallCheckerBoard = 0x00000031,
            HatchStyleLargeCheckerBoard = 0x00000032,
            HatchStyleOutlinedDiamond = 0x00000033,
            HatchStyleSolidDiamond = 0x00000034,
        }
    }
}
