/// <summary>
/// Groups the enumerations for EMF+ records: record type codes, image and bitmap data kinds, path
/// point types and flags, units, hatch styles and string alignment. The members carry the numeric
/// codes of the EMF+ binary format, so their values matter as much as their names. Several nested
/// enum names differ from the prefixes of their members: Frame holds hatch styles, Point3 holds
/// string alignments, Channel holds image data types and SurfaceKind holds units. Code has to refer
/// to them by the enum names as declared. The nested types hold no logic.
/// </summary>
internal static class BinaryRecordKind
{
    /// <summary>
    /// Because of [Flags], Channel's ToString on the value 3 prints "ImageDataTypeBitmap,
    /// ImageDataTypeMetafile" rather than a number, and 0 prints ImageDataTypeUnknown.
    /// </summary>
    [System.Flags]
    internal enum Channel : uint
    {
        ImageDataTypeUnknown = 0u,
        ImageDataTypeBitmap = 1u,
        ImageDataTypeMetafile = 2u,
    }

    /// <summary>
    /// There are two bitmap data kinds: uncompressed pixel data is 0 and compressed data is 1.
    /// </summary>
    internal enum ShapeKind : uint
    {
        BitmapDataTypePixel = 0u,
        BitmapDataTypeCompressed = 1u,
    }

    /// <summary>
    /// These are byte-sized point types. The value 2 has no member, so 0, 1 and 3 are the only
    /// named values.
    /// </summary>
    internal enum LowKind : byte
    {
        PathPointTypeStart = 0,
        PathPointTypeLine = 1,
        PathPointTypeBezier = 3,
    }

    /// <summary>
    /// Units run from 0 to 6 in EMF+ UnitType order. World is 0, so a zeroed field reads as
    /// UnitTypeWorld.
    /// </summary>
    internal enum SurfaceKind : uint
    {
        UnitTypeWorld = 0u,
        UnitTypeDisplay = 1u,
        UnitTypePixel = 2u,
        UnitTypePoint = 3u,
        UnitTypeInch = 4u,
        UnitTypeDocument = 5u,
        UnitTypeMillimeter = 6u,
    }

    /// <summary>
    /// This [Flags] byte uses the bits 1, 2 and 8, and the bit 4 is not used. Members combine with
    /// OR, so DashMode | CloseSubpath is 9. A test such as (value &amp;
    /// HighKind.PathPointTypeCloseSubpath) != 0 checks one flag whatever the other bits hold.
    /// </summary>
    [System.Flags]
    internal enum HighKind : byte
    {
        PathPointTypeDashMode = 1,
        PathPointTypePathMarker = 2,
        PathPointTypeCloseSubpath = 8,
    }

    /// <summary>
    /// The hatch styles are numbered without gaps from 0 to 52, which makes 53 members, in EMF+
    /// HatchStyle order. Any value above 52 has no name.
    /// </summary>
    internal enum Frame : uint
    {
        HatchStyleHorizontal = 0u,
        HatchStyleVertical = 1u,
        HatchStyleForwardDiagonal = 2u,
        HatchStyleBackwardDiagonal = 3u,
        HatchStyleLargeGrid = 4u,
        HatchStyleDiagonalCross = 5u,
        HatchStyle05Percent = 6u,
        HatchStyle10Percent = 7u,
        HatchStyle20Percent = 8u,
        HatchStyle25Percent = 9u,
        HatchStyle30Percent = 10u,
        HatchStyle40Percent = 11u,
        HatchStyle50Percent = 12u,
        HatchStyle60Percent = 13u,
        HatchStyle70Percent = 14u,
        HatchStyle75Percent = 15u,
        HatchStyle80Percent = 16u,
        HatchStyle90Percent = 17u,
        HatchStyleLightDownwardDiagonal = 18u,
        HatchStyleLightUpwardDiagonal = 19u,
        HatchStyleDarkDownwardDiagonal = 20u,
        HatchStyleDarkUpwardDiagonal = 21u,
        HatchStyleWideDownwardDiagonal = 22u,
        HatchStyleWideUpwardDiagonal = 23u,
        HatchStyleLightVertical = 24u,
        HatchStyleLightHorizontal = 25u,
        HatchStyleNarrowVertical = 26u,
        HatchStyleNarrowHorizontal = 27u,
        HatchStyleDarkVertical = 28u,
        HatchStyleDarkHorizontal = 29u,
        HatchStyleDashedDownwardDiagonal = 30u,
        HatchStyleDashedUpwardDiagonal = 31u,
        HatchStyleDashedHorizontal = 32u,
        HatchStyleDashedVertical = 33u,
        HatchStyleSmallConfetti = 34u,
        HatchStyleLargeConfetti = 35u,
        HatchStyleZigZag = 36u,
        HatchStyleWave = 37u,
        HatchStyleDiagonalBrick = 38u,
        HatchStyleHorizontalBrick = 39u,
        HatchStyleWeave = 40u,
        HatchStylePlaid = 41u,
        HatchStyleDivot = 42u,
        HatchStyleDottedGrid = 43u,
        HatchStyleDottedDiamond = 44u,
        HatchStyleShingle = 45u,
        HatchStyleTrellis = 46u,
        HatchStyleSphere = 47u,
        HatchStyleSmallGrid = 48u,
        HatchStyleSmallCheckerBoard = 49u,
        HatchStyleLargeCheckerBoard = 50u,
        HatchStyleOutlinedDiamond = 51u,
        HatchStyleSolidDiamond = 52u,
    }

    /// <summary>
    /// These are alignments along a line of text: near is 0, center is 1 and far is 2.
    /// </summary>
    internal enum Point3 : uint
    {
        StringAlignmentNear = 0u,
        StringAlignmentCenter = 1u,
        StringAlignmentFar = 2u,
    }

    /// <summary>
    /// The EMF+ record type codes run without gaps from 16385 (0x4001, EmfPlusHeader) to 16441
    /// (0x4039, EmfPlusSetTSClip), 57 codes in all. Each of them has the bit 0x4000 set, and none
    /// reaches 0x8000.
    /// </summary>
    internal enum RecordType : uint
    {
        EmfPlusHeader = 16385u,
        EmfPlusEndOfFile = 16386u,
        EmfPlusComment = 16387u,
        EmfPlusGetDC = 16388u,
        EmfPlusMultiFormatStart = 16389u,
        EmfPlusMultiFormatSection = 16390u,
        EmfPlusMultiFormatEnd = 16391u,
        EmfPlusObject = 16392u,
        EmfPlusClear = 16393u,
        EmfPlusFillRects = 16394u,
        EmfPlusDrawRects = 16395u,
        EmfPlusFillPolygon = 16396u,
        EmfPlusDrawLines = 16397u,
        EmfPlusFillEllipse = 16398u,
        EmfPlusDrawEllipse = 16399u,
        EmfPlusFillPie = 16400u,
        EmfPlusDrawPie = 16401u,
        EmfPlusDrawArc = 16402u,
        EmfPlusFillRegion = 16403u,
        EmfPlusFillPath = 16404u,
        EmfPlusDrawPath = 16405u,
        EmfPlusFillClosedCurve = 16406u,
        EmfPlusDrawClosedCurve = 16407u,
        EmfPlusDrawCurve = 16408u,
        EmfPlusDrawBeziers = 16409u,
        EmfPlusDrawImage = 16410u,
        EmfPlusDrawImagePoints = 16411u,
        EmfPlusDrawString = 16412u,
        EmfPlusSetRenderingOrigin = 16413u,
        EmfPlusSetAntiAliasMode = 16414u,
        EmfPlusSetTextRenderingHint = 16415u,
        EmfPlusSetTextContrast = 16416u,
        EmfPlusSetInterpolationMode = 16417u,
        EmfPlusSetPixelOffsetMode = 16418u,
        EmfPlusSetCompositingMode = 16419u,
        EmfPlusSetCompositingQuality = 16420u,
        EmfPlusSave = 16421u,
        EmfPlusRestore = 16422u,
        EmfPlusBeginContainer = 16423u,
        EmfPlusBeginContainerNoParams = 16424u,
        EmfPlusEndContainer = 16425u,
        EmfPlusSetWorldTransform = 16426u,
        EmfPlusResetWorldTransform = 16427u,
        EmfPlusMultiplyWorldTransform = 16428u,
        EmfPlusTranslateWorldTransform = 16429u,
        EmfPlusScaleWorldTransform = 16430u,
        EmfPlusRotateWorldTransform = 16431u,
        EmfPlusSetPageTransform = 16432u,
        EmfPlusResetClip = 16433u,
        EmfPlusSetClipRect = 16434u,
        EmfPlusSetClipPath = 16435u,
        EmfPlusSetClipRegion = 16436u,
        EmfPlusOffsetClip = 16437u,
        EmfPlusDrawDriverstring = 16438u,
        EmfPlusStrokeFillPath = 16439u,
        EmfPlusSerializableObject = 16440u,
        EmfPlusSetTSGraphics = 16441u,
        EmfPlusSetTSClip = 16442u,
    }
}
