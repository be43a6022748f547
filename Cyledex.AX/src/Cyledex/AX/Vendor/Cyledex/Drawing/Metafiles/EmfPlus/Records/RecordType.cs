/*
 * Numbers the EMF+ record types as uint from 0x4001 to 0x403A with no gaps, so subtracting 0x4000
 * gives a 1-based index from 1 to 58; for example EmfPlusObject, 0x4008, becomes 8. These share
 * the EmfPlus Enums class with the other enums of that namespace, which is a separate type from
 * the EMF Enums class.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.EmfPlus.Records
{
    internal partial class Enums
    {
        internal enum RecordType : uint
        {
            /// <summary>
            /// Header and end-of-file records take the first two values.
            /// </summary>
            EmfPlusHeader = 0x00004001,
            EmfPlusEndOfFile = 0x00004002,

            EmfPlusComment = 0x00004003,

            EmfPlusGetDC = 0x00004004,

            EmfPlusMultiFormatStart = 0x00004005,
            EmfPlusMultiFormatSection = 0x00004006,
            EmfPlusMultiFormatEnd = 0x00004007,

            EmfPlusObject = 0x00004008,

            /// <summary>
            /// Drawing records run from 0x4009 to 0x401C, through clear, fill, draw, image and
            /// string records.
            /// </summary>
            EmfPlusClear = 0x00004009,
            EmfPlusFillRects = 0x0000400a,
            EmfPlusDrawRects = 0x0000400b,
            EmfPlusFillPolygon = 0x0000400c,
            EmfPlusDrawLines = 0x0000400d,
            EmfPlusFillEllipse = 0x0000400e,
            EmfPlusDrawEllipse = 0x0000400f,
            EmfPlusFillPie = 0x00004010,
            EmfPlusDrawPie = 0x00004011,
            EmfPlusDrawArc = 0x00004012,
            EmfPlusFillRegion = 0x00004013,
            EmfPlusFillPath = 0x00004014,
            EmfPlusDrawPath = 0x00004015,
            EmfPlusFillClosedCurve = 0x00004016,
            EmfPlusDrawClosedCurve = 0x00004017,
            EmfPlusDrawCurve = 0x00004018,
            EmfPlusDrawBeziers = 0x00004019,

            EmfPlusDrawImage = 0x0000401a,
            EmfPlusDrawImagePoints = 0x0000401b,
            EmfPlusDrawString = 0x0000401c,

            /// <summary>
            /// State-setting records for rendering and compositing take 0x401D to 0x4024.
            /// </summary>
            EmfPlusSetRenderingOrigin = 0x0000401d,
            EmfPlusSetAntiAliasMode = 0x0000401e,
            EmfPlusSetTextRenderingHint = 0x0000401f,
            EmfPlusSetTextContrast = 0x00004020,
            EmfPlusSetInterpolationMode = 0x00004021,
            EmfPlusSetPixelOffsetMode = 0x00004022,
            EmfPlusSetCompositingMode = 0x00004023,
            EmfPlusSetCompositingQuality = 0x00004024,

            /// <summary>
            /// Save, restore and container records take 0x4025 to 0x4029, named in save/restore and
            /// begin/end pairs.
            /// </summary>
            EmfPlusSave = 0x00004025,
            EmfPlusRestore = 0x00004026,
            EmfPlusBeginContainer = 0x00004027,
            EmfPlusBeginContainerNoParams = 0x00004028,
            EmfPlusEndContainer = 0x00004029,

            /// <summary>
            /// Transform records run 0x402A to 0x4030, and clip records follow at 0x4031 to 0x4035.
            /// </summary>
            EmfPlusSetWorldTransform = 0x0000402A,
            EmfPlusResetWorldTransform = 0x0000402B,
            EmfPlusMultiplyWorldTransform = 0x0000402C,
            EmfPlusTranslateWorldTransform = 0x0000402D,
            EmfPlusScaleWorldTransform = 0x0000402E,
            EmfPlusRotateWorldTransform = 0x0000402F,
            EmfPlusSetPageTransform = 0x00004030,

            EmfPlusResetClip = 0x00004031,
            EmfPlusSetClipRect = 0x00004032,
            EmfPlusSetClipPath = 0x00004033,
            EmfPlusSetClipRegion = 0x00004034,
            EmfPlusOffsetClip = 0x00004035,

            EmfPlusDrawDriverstring = 0x00004036,

            EmfPlusStrokeFillPath = 0x00004037,

            EmfPlusSerializableObject = 0x00004038,

            EmfPlusSetTSGraphics = 0x00004039,
            EmfPlusSetTSClip = 0x0000403a,
        }
    }
}
