/*
 * Describes the 40 QR code symbol versions as a table of alignment positions and error-correction
 * block layouts, finds a version by number, by module count or by a read version-information
 * value, and marks a symbol's fixed regions on a BitMatrix. Next to it, a dispatcher handles
 * unsupported-content messages according to the active mode, and a layout box holds child boxes,
 * annotations and its own width and height. A tracker records the first and last canvas each
 * element lands on during pagination and answers whether earlier content ended on the same section
 * canvas. Each element stores its index into the tracker's span list, so RecordCanvases must run
 * for an element before ResetFrom, HasPrecedingOnSameCanvas or the IsIn queries use it. Last, a
 * provider checks that a group's value binding yields a Power Fx table and then wraps it in a
 * group record type.
 */
using System;
using System.Collections.Generic;
using Microsoft.PowerFx.Types;
using Cyledex.Toolkit.PowerFx;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.PowerFx;
using Cyledex.Toolkit.Reporting.Model.PowerFx.PowerFxRecords;
using Diagnostic = Cyledex.Toolkit.Reporting.Model.Diagnostic;

/// <summary>
/// Every lookup returns the same shared entry from Versions, and the getters hand out the stored
/// arrays themselves, so callers must not modify them.
/// </summary>
internal sealed class QrVersion {
    /// <summary>
    /// Lies between 1 and 40 for every entry built by BuildVersions; GetDimension and
    /// BuildFunctionPattern derive sizes from it.
    /// </summary>
    private readonly int versionNumber;
    /// <summary>
    /// The same coordinates serve both axes in BuildFunctionPattern; version 1 has an empty array,
    /// so it gets no alignment regions.
    /// </summary>
    private readonly int[] alignmentPositions;
    /// <summary>
    /// BuildVersions gives each version four entries, and GetEccBlocks picks one by a level's
    /// ordinal.
    /// </summary>
    private readonly QrVersion.EccBlocks[] eccBlocks;
    /// <summary>
    /// Computed once in the constructor and never changed.
    /// </summary>
    private readonly int totalCodewords;

    /// <summary>
    /// Builds one version entry. eccBlocks holds one EccBlocks per error-correction level and must not be
    /// empty. The total is taken from eccBlocks[0] alone, so every entry of eccBlocks must describe the same number
    /// of codewords.
    /// </summary>
    private QrVersion(int versionNumber, int[] alignmentPositions, params QrVersion.EccBlocks[] eccBlocks) {
        this.versionNumber = versionNumber;
        this.alignmentPositions = alignmentPositions;
        this.eccBlocks = eccBlocks;
        int total = 0;
        // The error-correction count is per block, so each block in every group adds it on top of
        // its data codewords.
        int eccCodewordsPerBlock = eccBlocks[0].GetCodewordsPerBlock();
        // Worked example: version 5's first entry gives 1 × (108 + 26) = 134, and its third entry
        // gives 2 × (15 + 18) + 2 × (16 + 18) = 134 as well, which is why eccBlocks[0] alone is
        // enough.
        foreach (QrVersion.EccBlockGroup item in eccBlocks[0].GetGroups()) {
            total += item.GetBlockCount() * (item.GetDataCodewordsPerBlock() + eccCodewordsPerBlock);
        }
        this.totalCodewords = total;
    }

    /// <summary>
    /// Has 34 entries, and ParseVersionInfo maps index i to version i + 7, so the table covers
    /// versions 7 to 40 in order.
    /// </summary>
    private static readonly int[] VersionInfoBits = new int[34]
    {
        31892, 34236, 39577, 42195, 48118, 51042, 55367, 58893, 63784, 68472,
        70749, 76311, 79154, 84390, 87683, 92361, 96236, 102084, 102881, 110507,
        110734, 117786, 119615, 126325, 127568, 133589, 136944, 141498, 145311, 150283,
        152622, 158308, 161089, 167017
    };

    /// <summary>
    /// Built once when the class is first used, with one entry per version in ascending order.
    /// </summary>
    private static readonly QrVersion[] Versions = BuildVersions();

    public int GetVersionNumber() {
        return this.versionNumber;
    }

    public int[] GetAlignmentPositions() {
        return this.alignmentPositions;
    }

    public int GetTotalCodewords() {
        return this.totalCodewords;
    }

    /// <summary>
    /// Each version adds 4 modules per side: version 1 gives 21 and version 40 gives 177.
    /// </summary>
    public int GetDimension() {
        return 17 + (4 * this.versionNumber);
    }

    /// <summary>
    /// The ordinal indexes straight into the four entries, so it must be 0 to 3 or the array access
    /// throws.
    /// </summary>
    public QrVersion.EccBlocks GetEccBlocks(ErrorCorrectionLevel level) {
        return this.eccBlocks[level.ordinal()];
    }

    public static QrVersion TryFromDimension(int dimension) {
        // Only sizes of the form 4k + 1 pass; 22 returns null here, and so does -3, because C# %
        // keeps the sign of the dividend (-3 % 4 is -3).
        if (dimension % 4 != 1) {
            return null;
        }
        try {
            // For example, 21 gives (4 >> 2) = 1 and 177 gives 40; 17 gives 0 and 181 gives 41,
            // and FromNumber rejects both.
            return FromNumber((dimension - 17) >> 2);
        }
        catch (System.ArgumentException) {
            return null;
        }
    }

    /// <summary>
    /// Valid numbers are 1 to 40; anything else throws ArgumentException with no message.
    /// Versions[versionNumber - 1] relies on BuildVersions listing versions in ascending order.
    /// </summary>
    public static QrVersion FromNumber(int versionNumber) {
        if (versionNumber < 1 || versionNumber > 40) {
            throw new System.ArgumentException();
        }
        return Versions[versionNumber - 1];
    }

    /// <summary>
    /// Maps a read version-information value to a version. An exact match returns at once.
    /// Otherwise the entry with the smallest FormatInfo.NumBitsDiffering result is taken, but only if that
    /// result is 3 or less; if nothing is that close, the result is null.
    /// </summary>
    internal static QrVersion ParseVersionInfo(int versionBits) {
        // Starting at int.MaxValue makes the first table entry the provisional best.
        int bestDifference = int.MaxValue;
        int bestVersion = 0;
        // Only versions 7 to 40 can come out of this search; a version from 1 to 6 is never
        // returned.
        for (int i = 0; i < VersionInfoBits.Length; i++) {
            int targetBits = VersionInfoBits[i];
            if (targetBits == versionBits) {
                return FromNumber(i + 7);
            }
            int bitsDifference = FormatInfo.NumBitsDiffering(versionBits, targetBits);
            // The comparison is strict, so on a tie the lower version found first is kept.
            if (bitsDifference < bestDifference) {
                bestVersion = i + 7;
                bestDifference = bitsDifference;
            }
        }
        // For example, a value 2 bits away from one entry and farther from all others gives that
        // entry's version, while a value 4 or more bits away from every entry gives null.
        if (bestDifference <= 3) {
            return FromNumber(bestVersion);
        }
        return null;
    }

    /// <summary>
    /// Marks the fixed regions of a symbol on a new BitMatrix of size GetDimension(). The three
    /// corner regions each reach the edge; for example, a start of GetDimension() - 8 with extent 8
    /// ends exactly there.
    /// </summary>
    internal BitMatrix BuildFunctionPattern() {
        // Each call makes a fresh matrix with GetDimension() modules per side, so callers may
        // change it freely.
        BitMatrix bitMatrix = new BitMatrix(GetDimension());
        // The three corner regions come first: a 9 by 9 one at the origin, then two more whose
        // start on one axis is GetDimension() - 8, which is 13 for version 1.
        bitMatrix.setRegion(0, 0, 9, 9);
        bitMatrix.setRegion(GetDimension() - 8, 0, 8, 9);
        bitMatrix.setRegion(0, GetDimension() - 8, 9, 8);
        // x picks the alignment value passed as the second coordinate and y the one passed as the
        // first; each 5 by 5 region starts 2 before its position, so it is centred on it.
        int x = 0;
        int count = alignmentPositions.Length;
        while (x < count) {
            int position = alignmentPositions[x] - 2;
            int y = 0;
            while (y < count) {
                // Skips the three position pairs that fall in corner regions. For version 2 ({6,
                // 18}) only the pair (1, 1) remains, giving one region starting at 16, 16; for
                // version 7 (three positions) 6 of the 9 pairs are marked.
                if ((x == 0 && (y == 0 || y == count - 1)) || (x == count - 1 && y == 0)) {
                    y++;
                    continue;
                }
                bitMatrix.setRegion(alignmentPositions[y] - 2, position, 5, 5);
                y++;
            }
            x++;
        }
        // The two strips start at 9 and run GetDimension() - 17 modules; for version 1 that is 4
        // modules, ending at 13 where the far corner regions begin.
        bitMatrix.setRegion(6, 9, 1, GetDimension() - 17);
        bitMatrix.setRegion(9, 6, GetDimension() - 17, 1);
        // Only versions 7 and above get these two 3 by 6 and 6 by 3 regions, the same range
        // ParseVersionInfo can return; for version 7 (dimension 45) they start at 34.
        if (versionNumber > 6) {
            bitMatrix.setRegion(GetDimension() - 11, 0, 3, 6);
            bitMatrix.setRegion(0, GetDimension() - 11, 6, 3);
        }
        return bitMatrix;
    }

    public override string ToString() {
        // Gives only the version number, for example "7".
        return System.Convert.ToString(versionNumber);
    }

    /// <summary>
    /// Order matters: FromNumber reads entry n at index n - 1. Each entry lists its number, its
    /// alignment positions and four EccBlocks, each with an error-correction count per block and
    /// one or two groups of (block count, data codewords per block) that must add up to the same
    /// total.
    /// </summary>
    private static QrVersion[] BuildVersions() {
        return new QrVersion[40]
        {
            new QrVersion(1, new int[0], new QrVersion.EccBlocks(7, new QrVersion.EccBlockGroup(1, 19)), new QrVersion.EccBlocks(10, new QrVersion.EccBlockGroup(1, 16)), new QrVersion.EccBlocks(13, new QrVersion.EccBlockGroup(1, 13)), new QrVersion.EccBlocks(17, new QrVersion.EccBlockGroup(1, 9))),
            new QrVersion(2, new int[2] { 6, 18 }, new QrVersion.EccBlocks(10, new QrVersion.EccBlockGroup(1, 34)), new QrVersion.EccBlocks(16, new QrVersion.EccBlockGroup(1, 28)), new QrVersion.EccBlocks(22, new QrVersion.EccBlockGroup(1, 22)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(1, 16))),
            new QrVersion(3, new int[2] { 6, 22 }, new QrVersion.EccBlocks(15, new QrVersion.EccBlockGroup(1, 55)), new QrVersion.EccBlocks(26, new QrVersion.EccBlockGroup(1, 44)), new QrVersion.EccBlocks(18, new QrVersion.EccBlockGroup(2, 17)), new QrVersion.EccBlocks(22, new QrVersion.EccBlockGroup(2, 13))),
            new QrVersion(4, new int[2] { 6, 26 }, new QrVersion.EccBlocks(20, new QrVersion.EccBlockGroup(1, 80)), new QrVersion.EccBlocks(18, new QrVersion.EccBlockGroup(2, 32)), new QrVersion.EccBlocks(26, new QrVersion.EccBlockGroup(2, 24)), new QrVersion.EccBlocks(16, new QrVersion.EccBlockGroup(4, 9))),
            new QrVersion(5, new int[2] { 6, 30 }, new QrVersion.EccBlocks(26, new QrVersion.EccBlockGroup(1, 108)), new QrVersion.EccBlocks(24, new QrVersion.EccBlockGroup(2, 43)), new QrVersion.EccBlocks(18, new QrVersion.EccBlockGroup(2, 15), new QrVersion.EccBlockGroup(2, 16)), new QrVersion.EccBlocks(22, new QrVersion.EccBlockGroup(2, 11), new QrVersion.EccBlockGroup(2, 12))),
            new QrVersion(6, new int[2] { 6, 34 }, new QrVersion.EccBlocks(18, new QrVersion.EccBlockGroup(2, 68)), new QrVersion.EccBlocks(16, new QrVersion.EccBlockGroup(4, 27)), new QrVersion.EccBlocks(24, new QrVersion.EccBlockGroup(4, 19)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(4, 15))),
            new QrVersion(7, new int[3] { 6, 22, 38 }, new QrVersion.EccBlocks(20, new QrVersion.EccBlockGroup(2, 78)), new QrVersion.EccBlocks(18, new QrVersion.EccBlockGroup(4, 31)), new QrVersion.EccBlocks(18, new QrVersion.EccBlockGroup(2, 14), new QrVersion.EccBlockGroup(4, 15)), new QrVersion.EccBlocks(26, new QrVersion.EccBlockGroup(4, 13), new QrVersion.EccBlockGroup(1, 14))),
            new QrVersion(8, new int[3] { 6, 24, 42 }, new QrVersion.EccBlocks(24, new QrVersion.EccBlockGroup(2, 97)), new QrVersion.EccBlocks(22, new QrVersion.EccBlockGroup(2, 38), new QrVersion.EccBlockGroup(2, 39)), new QrVersion.EccBlocks(22, new QrVersion.EccBlockGroup(4, 18), new QrVersion.EccBlockGroup(2, 19)), new QrVersion.EccBlocks(26, new QrVersion.EccBlockGroup(4, 14), new QrVersion.EccBlockGroup(2, 15))),
            new QrVersion(9, new int[3] { 6, 26, 46 }, new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(2, 116)), new QrVersion.EccBlocks(22, new QrVersion.EccBlockGroup(3, 36), new QrVersion.EccBlockGroup(2, 37)), new QrVersion.EccBlocks(20, new QrVersion.EccBlockGroup(4, 16), new QrVersion.EccBlockGroup(4, 17)), new QrVersion.EccBlocks(24, new QrVersion.EccBlockGroup(4, 12), new QrVersion.EccBlockGroup(4, 13))),
            new QrVersion(10, new int[3] { 6, 28, 50 }, new QrVersion.EccBlocks(18, new QrVersion.EccBlockGroup(2, 68), new QrVersion.EccBlockGroup(2, 69)), new QrVersion.EccBlocks(26, new QrVersion.EccBlockGroup(4, 43), new QrVersion.EccBlockGroup(1, 44)), new QrVersion.EccBlocks(24, new QrVersion.EccBlockGroup(6, 19), new QrVersion.EccBlockGroup(2, 20)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(6, 15), new QrVersion.EccBlockGroup(2, 16))),
            new QrVersion(11, new int[3] { 6, 30, 54 }, new QrVersion.EccBlocks(20, new QrVersion.EccBlockGroup(4, 81)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(1, 50), new QrVersion.EccBlockGroup(4, 51)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(4, 22), new QrVersion.EccBlockGroup(4, 23)), new QrVersion.EccBlocks(24, new QrVersion.EccBlockGroup(3, 12), new QrVersion.EccBlockGroup(8, 13))),
            new QrVersion(12, new int[3] { 6, 32, 58 }, new QrVersion.EccBlocks(24, new QrVersion.EccBlockGroup(2, 92), new QrVersion.EccBlockGroup(2, 93)), new QrVersion.EccBlocks(22, new QrVersion.EccBlockGroup(6, 36), new QrVersion.EccBlockGroup(2, 37)), new QrVersion.EccBlocks(26, new QrVersion.EccBlockGroup(4, 20), new QrVersion.EccBlockGroup(6, 21)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(7, 14), new QrVersion.EccBlockGroup(4, 15))),
            new QrVersion(13, new int[3] { 6, 34, 62 }, new QrVersion.EccBlocks(26, new QrVersion.EccBlockGroup(4, 107)), new QrVersion.EccBlocks(22, new QrVersion.EccBlockGroup(8, 37), new QrVersion.EccBlockGroup(1, 38)), new QrVersion.EccBlocks(24, new QrVersion.EccBlockGroup(8, 20), new QrVersion.EccBlockGroup(4, 21)), new QrVersion.EccBlocks(22, new QrVersion.EccBlockGroup(12, 11), new QrVersion.EccBlockGroup(4, 12))),
            new QrVersion(14, new int[4] { 6, 26, 46, 66 }, new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(3, 115), new QrVersion.EccBlockGroup(1, 116)), new QrVersion.EccBlocks(24, new QrVersion.EccBlockGroup(4, 40), new QrVersion.EccBlockGroup(5, 41)), new QrVersion.EccBlocks(20, new QrVersion.EccBlockGroup(11, 16), new QrVersion.EccBlockGroup(5, 17)), new QrVersion.EccBlocks(24, new QrVersion.EccBlockGroup(11, 12), new QrVersion.EccBlockGroup(5, 13))),
            new QrVersion(15, new int[4] { 6, 26, 48, 70 }, new QrVersion.EccBlocks(22, new QrVersion.EccBlockGroup(5, 87), new QrVersion.EccBlockGroup(1, 88)), new QrVersion.EccBlocks(24, new QrVersion.EccBlockGroup(5, 41), new QrVersion.EccBlockGroup(5, 42)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(5, 24), new QrVersion.EccBlockGroup(7, 25)), new QrVersion.EccBlocks(24, new QrVersion.EccBlockGroup(11, 12), new QrVersion.EccBlockGroup(7, 13))),
            new QrVersion(16, new int[4] { 6, 26, 50, 74 }, new QrVersion.EccBlocks(24, new QrVersion.EccBlockGroup(5, 98), new QrVersion.EccBlockGroup(1, 99)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(7, 45), new QrVersion.EccBlockGroup(3, 46)), new QrVersion.EccBlocks(24, new QrVersion.EccBlockGroup(15, 19), new QrVersion.EccBlockGroup(2, 20)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(3, 15), new QrVersion.EccBlockGroup(13, 16))),
            new QrVersion(17, new int[4] { 6, 30, 54, 78 }, new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(1, 107), new QrVersion.EccBlockGroup(5, 108)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(10, 46), new QrVersion.EccBlockGroup(1, 47)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(1, 22), new QrVersion.EccBlockGroup(15, 23)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(2, 14), new QrVersion.EccBlockGroup(17, 15))),
            new QrVersion(18, new int[4] { 6, 30, 56, 82 }, new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(5, 120), new QrVersion.EccBlockGroup(1, 121)), new QrVersion.EccBlocks(26, new QrVersion.EccBlockGroup(9, 43), new QrVersion.EccBlockGroup(4, 44)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(17, 22), new QrVersion.EccBlockGroup(1, 23)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(2, 14), new QrVersion.EccBlockGroup(19, 15))),
            new QrVersion(19, new int[4] { 6, 30, 58, 86 }, new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(3, 113), new QrVersion.EccBlockGroup(4, 114)), new QrVersion.EccBlocks(26, new QrVersion.EccBlockGroup(3, 44), new QrVersion.EccBlockGroup(11, 45)), new QrVersion.EccBlocks(26, new QrVersion.EccBlockGroup(17, 21), new QrVersion.EccBlockGroup(4, 22)), new QrVersion.EccBlocks(26, new QrVersion.EccBlockGroup(9, 13), new QrVersion.EccBlockGroup(16, 14))),
            new QrVersion(20, new int[4] { 6, 34, 62, 90 }, new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(3, 107), new QrVersion.EccBlockGroup(5, 108)), new QrVersion.EccBlocks(26, new QrVersion.EccBlockGroup(3, 41), new QrVersion.EccBlockGroup(13, 42)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(15, 24), new QrVersion.EccBlockGroup(5, 25)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(15, 15), new QrVersion.EccBlockGroup(10, 16))),
            new QrVersion(21, new int[5] { 6, 28, 50, 72, 94 }, new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(4, 116), new QrVersion.EccBlockGroup(4, 117)), new QrVersion.EccBlocks(26, new QrVersion.EccBlockGroup(17, 42)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(17, 22), new QrVersion.EccBlockGroup(6, 23)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(19, 16), new QrVersion.EccBlockGroup(6, 17))),
            new QrVersion(22, new int[5] { 6, 26, 50, 74, 98 }, new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(2, 111), new QrVersion.EccBlockGroup(7, 112)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(17, 46)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(7, 24), new QrVersion.EccBlockGroup(16, 25)), new QrVersion.EccBlocks(24, new QrVersion.EccBlockGroup(34, 13))),
            new QrVersion(23, new int[5] { 6, 30, 54, 78, 102 }, new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(4, 121), new QrVersion.EccBlockGroup(5, 122)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(4, 47), new QrVersion.EccBlockGroup(14, 48)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(11, 24), new QrVersion.EccBlockGroup(14, 25)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(16, 15), new QrVersion.EccBlockGroup(14, 16))),
            new QrVersion(24, new int[5] { 6, 28, 54, 80, 106 }, new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(6, 117), new QrVersion.EccBlockGroup(4, 118)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(6, 45), new QrVersion.EccBlockGroup(14, 46)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(11, 24), new QrVersion.EccBlockGroup(16, 25)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(30, 16), new QrVersion.EccBlockGroup(2, 17))),
            new QrVersion(25, new int[5] { 6, 32, 58, 84, 110 }, new QrVersion.EccBlocks(26, new QrVersion.EccBlockGroup(8, 106), new QrVersion.EccBlockGroup(4, 107)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(8, 47), new QrVersion.EccBlockGroup(13, 48)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(7, 24), new QrVersion.EccBlockGroup(22, 25)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(22, 15), new QrVersion.EccBlockGroup(13, 16))),
            new QrVersion(26, new int[5] { 6, 30, 58, 86, 114 }, new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(10, 114), new QrVersion.EccBlockGroup(2, 115)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(19, 46), new QrVersion.EccBlockGroup(4, 47)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(28, 22), new QrVersion.EccBlockGroup(6, 23)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(33, 16), new QrVersion.EccBlockGroup(4, 17))),
            new QrVersion(27, new int[5] { 6, 34, 62, 90, 118 }, new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(8, 122), new QrVersion.EccBlockGroup(4, 123)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(22, 45), new QrVersion.EccBlockGroup(3, 46)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(8, 23), new QrVersion.EccBlockGroup(26, 24)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(12, 15), new QrVersion.EccBlockGroup(28, 16))),
            new QrVersion(28, new int[6] { 6, 26, 50, 74, 98, 122 }, new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(3, 117), new QrVersion.EccBlockGroup(10, 118)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(3, 45), new QrVersion.EccBlockGroup(23, 46)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(4, 24), new QrVersion.EccBlockGroup(31, 25)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(11, 15), new QrVersion.EccBlockGroup(31, 16))),
            new QrVersion(29, new int[6] { 6, 30, 54, 78, 102, 126 }, new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(7, 116), new QrVersion.EccBlockGroup(7, 117)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(21, 45), new QrVersion.EccBlockGroup(7, 46)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(1, 23), new QrVersion.EccBlockGroup(37, 24)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(19, 15), new QrVersion.EccBlockGroup(26, 16))),
            new QrVersion(30, new int[6] { 6, 26, 52, 78, 104, 130 }, new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(5, 115), new QrVersion.EccBlockGroup(10, 116)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(19, 47), new QrVersion.EccBlockGroup(10, 48)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(15, 24), new QrVersion.EccBlockGroup(25, 25)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(23, 15), new QrVersion.EccBlockGroup(25, 16))),
            new QrVersion(31, new int[6] { 6, 30, 56, 82, 108, 134 }, new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(13, 115), new QrVersion.EccBlockGroup(3, 116)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(2, 46), new QrVersion.EccBlockGroup(29, 47)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(42, 24), new QrVersion.EccBlockGroup(1, 25)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(23, 15), new QrVersion.EccBlockGroup(28, 16))),
            new QrVersion(32, new int[6] { 6, 34, 60, 86, 112, 138 }, new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(17, 115)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(10, 46), new QrVersion.EccBlockGroup(23, 47)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(10, 24), new QrVersion.EccBlockGroup(35, 25)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(19, 15), new QrVersion.EccBlockGroup(35, 16))),
            new QrVersion(33, new int[6] { 6, 30, 58, 86, 114, 142 }, new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(17, 115), new QrVersion.EccBlockGroup(1, 116)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(14, 46), new QrVersion.EccBlockGroup(21, 47)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(29, 24), new QrVersion.EccBlockGroup(19, 25)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(11, 15), new QrVersion.EccBlockGroup(46, 16))),
            new QrVersion(34, new int[6] { 6, 34, 62, 90, 118, 146 }, new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(13, 115), new QrVersion.EccBlockGroup(6, 116)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(14, 46), new QrVersion.EccBlockGroup(23, 47)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(44, 24), new QrVersion.EccBlockGroup(7, 25)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(59, 16), new QrVersion.EccBlockGroup(1, 17))),
            new QrVersion(35, new int[7] { 6, 30, 54, 78, 102, 126, 150 }, new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(12, 121), new QrVersion.EccBlockGroup(7, 122)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(12, 47), new QrVersion.EccBlockGroup(26, 48)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(39, 24), new QrVersion.EccBlockGroup(14, 25)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(22, 15), new QrVersion.EccBlockGroup(41, 16))),
            new QrVersion(36, new int[7] { 6, 24, 50, 76, 102, 128, 154 }, new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(6, 121), new QrVersion.EccBlockGroup(14, 122)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(6, 47), new QrVersion.EccBlockGroup(34, 48)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(46, 24), new QrVersion.EccBlockGroup(10, 25)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(2, 15), new QrVersion.EccBlockGroup(64, 16))),
            new QrVersion(37, new int[7] { 6, 28, 54, 80, 106, 132, 158 }, new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(17, 122), new QrVersion.EccBlockGroup(4, 123)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(29, 46), new QrVersion.EccBlockGroup(14, 47)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(49, 24), new QrVersion.EccBlockGroup(10, 25)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(24, 15), new QrVersion.EccBlockGroup(46, 16))),
            new QrVersion(38, new int[7] { 6, 32, 58, 84, 110, 136, 162 }, new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(4, 122), new QrVersion.EccBlockGroup(18, 123)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(13, 46), new QrVersion.EccBlockGroup(32, 47)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(48, 24), new QrVersion.EccBlockGroup(14, 25)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(42, 15), new QrVersion.EccBlockGroup(32, 16))),
            new QrVersion(39, new int[7] { 6, 26, 54, 82, 110, 138, 166 }, new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(20, 117), new QrVersion.EccBlockGroup(4, 118)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(40, 47), new QrVersion.EccBlockGroup(7, 48)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(43, 24), new QrVersion.EccBlockGroup(22, 25)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(10, 15), new QrVersion.EccBlockGroup(67, 16))),
            new QrVersion(40, new int[7] { 6, 30, 58, 86, 114, 142, 170 }, new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(19, 118), new QrVersion.EccBlockGroup(6, 119)), new QrVersion.EccBlocks(28, new QrVersion.EccBlockGroup(18, 47), new QrVersion.EccBlockGroup(31, 48)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(34, 24), new QrVersion.EccBlockGroup(34, 25)), new QrVersion.EccBlocks(30, new QrVersion.EccBlockGroup(20, 15), new QrVersion.EccBlockGroup(61, 16)))
        };
    }

    /// <summary>
    /// A run of blocks that share one data length; where an entry has two groups, the second
    /// group's blocks hold one more data codeword in every table entry.
    /// </summary>
    public sealed class EccBlockGroup {
        
        /// <summary>
        /// How many blocks in this group have the data length below.
        /// </summary>
        private readonly int blockCount;

        /// <summary>
        /// Data codewords in each block of this group; the error-correction codewords are counted
        /// separately in EccBlocks.
        /// </summary>
        private readonly int dataCodewordsPerBlock;

        internal EccBlockGroup(int blockCount, int dataCodewordsPerBlock) {
            this.blockCount = blockCount;
            this.dataCodewordsPerBlock = dataCodewordsPerBlock;
        }

        public int GetBlockCount() {
            return this.blockCount;
        }

        public int GetDataCodewordsPerBlock() {
            return this.dataCodewordsPerBlock;
        }
    }

    /// <summary>
    /// One error-correction layout for a version: a single per-block error-correction count shared
    /// by all its groups.
    /// </summary>
    public sealed class EccBlocks {
        
        /// <summary>
        /// QrVersion's constructor adds this to each block's data count to get the version total.
        /// </summary>
        private readonly int codewordsPerBlock;

        private readonly QrVersion.EccBlockGroup[] groups;

        internal EccBlocks(int codewordsPerBlock, params QrVersion.EccBlockGroup[] groups) {
            this.codewordsPerBlock = codewordsPerBlock;
            this.groups = groups;
        }

        public int GetCodewordsPerBlock() {
            return this.codewordsPerBlock;
        }

        /// <summary>
        /// Adds the block counts of all groups; for version 5's third entry that is 2 + 2 = 4.
        /// </summary>
        public int GetTotalBlockCount() {
            int num = 0;
            QrVersion.EccBlockGroup[] array = this.groups;
            foreach (QrVersion.EccBlockGroup group in array) {
                num += group.GetBlockCount();
            }
            return num;
        }

        /// <summary>
        /// Counts error-correction codewords only, never data: version 5's third entry gives 18 × 4
        /// = 72, while that version's GetTotalCodewords is 134.
        /// </summary>
        public int GetTotalCodewords() {
            return this.codewordsPerBlock * this.GetTotalBlockCount();
        }

        /// <summary>
        /// Returns the stored array, not a copy.
        /// </summary>
        public QrVersion.EccBlockGroup[] GetGroups() {
            return this.groups;
        }
    }
}

/// <summary>
/// Routes a description of unsupported content according to the mode held by ActiveContextHolder.
/// </summary>
internal static class LogDispatcher {
    public static void Dispatch(string description) {
        // A resource prefix goes before the caller's text, which is appended unchanged.
        string message = ResourceStrings2.GetString(1197377838) + description;
        // The mode is read on every call, so a change to the active context affects the next
        // message.
        switch (ActiveContextHolder.GetCurrent()) {
        case UnsupportedContentMode.Ignore:
            return;
        case UnsupportedContentMode.Log:
            // In log mode the message is written and control returns, so processing goes on.
            UnsupportedContentLog.Write(message, Array.Empty<object>());
            return;
        case UnsupportedContentMode.Throw:
            // ThrowUnsupported never returns, so this return is not reached.
            ThrowUnsupported(message);
            return;
        // Any mode without a case here throws ArgumentOutOfRangeException, so a new UnsupportedContentMode
        // value needs its own case.
        default:
            throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Always throws NotImplementedException carrying the given message.
    /// </summary>
    public static void ThrowUnsupported(string message) {
        throw new NotImplementedException(message);
    }
}

/// <summary>
/// A layout box that keeps its own content width and height apart from the box size given to the
/// base, plus child boxes, annotations and a BreakCode.
/// </summary>
internal sealed class BlockContainer : LayoutBox, CellContent
{
    /// <summary>
    /// Set only by the constructor; these are separate from the boxWidth and boxHeight passed to
    /// the base.
    /// </summary>
    private double width;
    private double height;
    /// <summary>
    /// Stored by reference: the list passed in is the one GetChildren and GetItems return.
    /// </summary>
    private List<LayoutBox>? children;
    private List<BrushedShape>? annotations;
    private BreakCode borders;

    /// <summary>
    /// x, y, boxWidth and boxHeight go to the base, while width and height become this box's width and height.
    /// </summary>
    public BlockContainer
    (Cyledex.Toolkit.Documents.Element element, Cyledex.Toolkit.Documents.Pagination.Canvas canvas, double x, double y, double e, double boxWidth, double boxHeight, double width, double height, List<LayoutBox> children, List<BrushedShape> annotations, BreakCode borders)
    : base(element, canvas, x, y, boxWidth, boxHeight) {
        // The setters are private, so these values stay fixed once construction ends.
        SetWidth(width);
        SetHeight(height);
        SetChildren(children);
        SetAnnotations(annotations);
        SetBorders(borders);
    }

    
    public double GetWidth() {
        return this.width;
    }

    private void SetWidth(double value)
    {
        this.width = value;
        return;
    }

    public double GetHeight() {
        return this.height;
    }

    private void SetHeight(double value)
    {
        this.height = value;
        return;
    }

    public List<LayoutBox>? GetChildren() {
        return this.children;
    }

    private void SetChildren(List<LayoutBox>? value)
    {
        this.children = value;
        return;
    }

    public List<BrushedShape>? GetAnnotations() {
        return this.annotations;
    }

    private void SetAnnotations(List<BrushedShape>? value)
    {
        this.annotations = value;
        return;
    }

    public BreakCode GetBorders() {
        return this.borders;
    }

    private void SetBorders(BreakCode value)
    {
        this.borders = value;
        return;
    }

    /// <summary>
    /// Returns the same list as GetChildren, so a change through either one shows in both.
    /// </summary>
    public IList<LayoutBox> GetItems() {
        return this.GetChildren();
    }

    /// <summary>
    /// Builds a debug string from the text of the direct children.
    /// </summary>
    public override string ToString() {
        string text = string.Empty;
        for (int i = 0; i < GetChildren().Count; i++) {
            // Only direct TextFragment children add text; other boxes, including nested
            // containers, are skipped without being searched.
            if (GetChildren()[i] is TextFragment) {
                text+=((TextFragment)GetChildren()[i]).GetFragmentText();
            }
        }
        // With no TextFragment children the result is just the two resource strings with nothing
        // between them.
        return ResourceStrings2.GetString(1197270536) + text + ResourceStrings2.GetString(1197270561);
    }
}

internal sealed partial class CanvasTracker {
    /// <summary>
    /// Supplies the story type and the repeating-header flag that gate recording and resetting.
    /// </summary>
    private CanvasContext context;

    /// <summary>
    /// The capacity only presizes the list, which grows as needed; a span's position always equals
    /// its element's cached index.
    /// </summary>
    private List<CanvasTracker.ElementCanvasSpan> spans = new List<CanvasTracker.ElementCanvasSpan>(500);

    /// <summary>
    /// ClearCachedIndexes runs before any span exists.
    /// </summary>
    public CanvasTracker(CanvasContext context) {
        this.context = context;
        ClearCachedIndexes();
    }

    /// <summary>
    /// Records startCanvas as element's start canvas and endCanvas as its end canvas. Either may be null to keep the stored
    /// value, but not both, because the check below dereferences startCanvas ?? endCanvas.
    /// </summary>
    public void RecordCanvases(Cyledex.Toolkit.Documents.Element element, Cyledex.Toolkit.Documents.Pagination.Canvas? startCanvas, Cyledex.Toolkit.Documents.Pagination.Canvas? endCanvas) {
        // Nothing is recorded outside the body story or while table headers are repeated.
        if (context.GetStoryType() != 0) {
            return;
        }
        if (context.IsRepeatingHeader()) {
            return;
        }
        // Checks startCanvas when given, otherwise endCanvas; a canvas with no ChildCanvas
        // ancestor or self leaves the element unrecorded.
        if ((startCanvas ?? endCanvas).GetAncestorCanvasOrSelf<ChildCanvas>() == null) {
            return;
        }
        // The index lives on the element itself, and -1 means it has no span yet.
        int cachedIndex = element.GetCachedIndex();
        CanvasTracker.ElementCanvasSpan span;
        if (cachedIndex == -1) {
            // The index is set to Count before Add, so it is exactly the new span's position.
            element.SetCachedIndex(this.spans.Count);
            span = new CanvasTracker.ElementCanvasSpan(element);
            this.spans.Add(span);
        }
        else {
            span = this.spans[cachedIndex];
        }
        // A null argument keeps the stored value, so start and end can come from separate calls,
        // such as (e, start, null) and later (e, null, end).
        if (startCanvas != null) {
            span.SetStartCanvas(startCanvas);
        }
        if (endCanvas != null) {
            span.SetEndCanvas(endCanvas);
        }
    }

    /// <summary>
    /// Clears the canvases of element and of every span recorded after it, relying on spans being in
    /// first-recorded order. This applies only to elements inside a Body story. Spans stay in the
    /// list, so cached indices still point at them and later recording reuses them. element must already
    /// be recorded, since an index of -1 fails on spans[-1].
    /// </summary>
    public void ResetFrom(Cyledex.Toolkit.Documents.Element element) {
        // Unlike RecordCanvases, this test looks for a Body ancestor story rather than reading the
        // context's story type.
        if (!(element.GetAncestor<Cyledex.Toolkit.Documents.Story>() is Cyledex.Toolkit.Documents.Body)) {
            return;
        }
        if (context.IsRepeatingHeader()) {
            return;
        }
        // For example, with spans 0 to 9 and element at index 4, spans 4 to 9 lose both canvases
        // and spans 0 to 3 keep theirs.
        for (int num = element.GetCachedIndex(); num < this.spans.Count; num++) {
            CanvasTracker.ElementCanvasSpan span = this.spans[num];
            span.SetStartCanvas(null);
            span.SetEndCanvas(null);
        }
    }

    /// <summary>
    /// Decides whether an earlier paragraph or table row ended on the ChildCanvas that element starts on.
    /// element must be recorded with a start canvas set.
    /// </summary>
    public bool HasPrecedingOnSameCanvas(Cyledex.Toolkit.Documents.Element element) {
        // The element must have been recorded, or an index of -1 makes this access throw.
        CanvasTracker.ElementCanvasSpan span = this.spans[element.GetCachedIndex()];
        Cyledex.Toolkit.Documents.Pagination.Canvas canvas = span.GetStartCanvas();
        ChildCanvas childCanvas = canvas.GetAncestorCanvasOrSelf<ChildCanvas>();
        // The level comes from the start canvas and is the depth that earlier spans are compared
        // against.
        int level = span.GetLevel();
        // A section canvas below another one on the page has content before it, so the answer is
        // true without any search.
        if (!childCanvas.GetContainer().IsFirst()) {
            return true;
        }
        // The search walks backwards from element's own position through spans recorded before it.
        int index = element.GetCachedIndex();
        while (index > 0) {
            index--;
            CanvasTracker.ElementCanvasSpan previous = this.spans[index];
            // Only paragraphs and table rows are candidates; spans for any other element type are
            // passed over.
            if (!(previous.GetElement() is Cyledex.Toolkit.Documents.Paragraph) && !(previous.GetElement() is Cyledex.Toolkit.Documents.Tables.TableRow)) {
                continue;
            }
            // Spans with no end canvas (never ended or reset), spans that ended inside a
            // ShapeOutlineInfo, and spans deeper than the current level are passed over, and the
            // search goes on.
            if (previous.GetEndCanvas() != null && previous.GetEndCanvas().GetAncestorCanvasOrSelf<ShapeOutlineInfo>() == null && previous.GetLevel() <= level) {
                // && binds tighter than ||, so this holds in two cases. Either element starts in a table
                // cell and a same-level span ended on a different canvas, or a preceding row
                // contains element. In both cases the search jumps to that span's enclosing row
                // and continues one canvas level up. The loop's decrement then resumes just before
                // the row's span.
                if (canvas.Type == BreakScope.TableCell && previous.GetLevel() == level && !object.ReferenceEquals(previous.GetEndCanvas(), canvas) || previous.GetElement() is Cyledex.Toolkit.Documents.Tables.TableRow row && row.IsAncestorOf(element)) {
                    // The continue skips the decrement in this block, but the loop's own decrement
                    // runs next.
                    index = previous.GetElement().GetAncestorOrSelf<Cyledex.Toolkit.Documents.Tables.TableRow>().GetCachedIndex();
                    // Only canvas and level move up one step; childCanvas stays the one found for
                    // element's start canvas.
                    canvas = canvas.ParentCanvas;
                    level = canvas.Level;
                    continue;
                }
                // The first candidate that gets this far decides: if it ended on element's
                // ChildCanvas the answer is true, otherwise the search stops.
                if (object.ReferenceEquals(previous.GetEndCanvas().GetAncestorCanvasOrSelf<ChildCanvas>(), childCanvas)) {
                    return true;
                }
                break;
            }
        }
        // Also reached when the walk passes index 0 without finding a candidate that decides.
        return false;
    }

    /// <summary>
    /// Compares by reference the ChildCanvas around element's start canvas with childCanvas. element must be recorded
    /// with its start canvas set; after ResetFrom that canvas is null and this throws.
    /// </summary>
    public bool IsInStartCanvas(Cyledex.Toolkit.Documents.Element element, ChildCanvas childCanvas) {
        return object.ReferenceEquals(this.spans[element.GetCachedIndex()].GetStartCanvas().GetAncestorCanvasOrSelf<ChildCanvas>(), childCanvas);
    }

    /// <summary>
    /// Needs a recorded element with its end canvas set; it is null before the end is recorded and
    /// after ResetFrom, and then this throws.
    /// </summary>
    public bool IsInEndCanvas(Cyledex.Toolkit.Documents.Element element, ChildCanvas childCanvas) {
        return object.ReferenceEquals(this.spans[element.GetCachedIndex()].GetEndCanvas().GetAncestorCanvasOrSelf<ChildCanvas>(), childCanvas);
    }

    /// <summary>
    /// One element's recorded start and end canvases; both are null until set and become null again
    /// after ResetFrom.
    /// </summary>
    private sealed class ElementCanvasSpan {
        private Cyledex.Toolkit.Documents.Element element;

        private Cyledex.Toolkit.Documents.Pagination.Canvas? startCanvas;

        private Cyledex.Toolkit.Documents.Pagination.Canvas? endCanvas;

        public ElementCanvasSpan(Cyledex.Toolkit.Documents.Element element) {
            SetElement(element);
        }

        public Cyledex.Toolkit.Documents.Element GetElement() {
            return this.element;
        }

        private void SetElement(Cyledex.Toolkit.Documents.Element element)
        {
            this.element = element;
            return;
        }

        /// <summary>
        /// Reads the start canvas, so it needs one set; HasPrecedingOnSameCanvas compares spans by
        /// this value.
        /// </summary>
        public int GetLevel() {
            return this.GetStartCanvas().Level;
        }

        public Cyledex.Toolkit.Documents.Pagination.Canvas? GetStartCanvas() {
            return this.startCanvas;
        }

        public void SetStartCanvas(Cyledex.Toolkit.Documents.Pagination.Canvas? canvas)
        {
            this.startCanvas = canvas;
            return;
        }

        public Cyledex.Toolkit.Documents.Pagination.Canvas? GetEndCanvas() {
            return this.endCanvas;
        }

        public void SetEndCanvas(Cyledex.Toolkit.Documents.Pagination.Canvas? canvas)
        {
            this.endCanvas = canvas;
            return;
        }

        /// <summary>
        /// Builds a debug line of level, element and both canvases, with a resource placeholder for
        /// each missing canvas.
        /// </summary>
        public override string ToString() {
            string text = string.Empty;
            text += (GetStartCanvas()?.ToString() ?? ResourceStrings2.GetString(1197374189));
            text += ResourceStrings2.GetString(1197446181) + (GetEndCanvas()?.ToString() ?? ResourceStrings2.GetString(1197374189));
            // When neither canvas is set, another resource string takes the place of the level
            // number.
            string level = (GetStartCanvas() ?? GetEndCanvas()) == null ? ResourceStrings2.GetString(1197446193) : (ResourceStrings2.GetString(1197446156) + GetLevel());
            return level + ResourceStrings2.GetString(1197402010) + GetElement().ToString() + ResourceStrings2.GetString(1197402010) + text;
        }
    }
}

/// <summary>
/// Produces the Power Fx result for a group element, which must be bound to a table-typed value.
/// </summary>
internal sealed class PowerFxGroupResultProvider : GroupResultProvider {
    public PowerFxGroupResultProvider(GroupElement element) : base(element) {}
    
    protected override Result GenerateResult() {
        // This lookup runs before the binding is checked; its return value is not kept.
        this.GetGroupElement().OwnerTemplate.GetResultProviderDependenciesGraphValidator().GetDataContextProvider(this.GetGroupElement());
        // With no binding the result is erroneous, and its diagnostic names the element's runtime
        // type.
        if (this.GetGroupElement().ValueBinding == null) {
            return PowerFxResult.CreateErroneous(new Diagnostic[] {
                Diagnostic.Error(ResourceStrings2.GetString(1197268578) + this.GetGroupElement().GetType().Name + ResourceStrings2.GetString(1197268559))
            });
        }
        // The binding's result is converted to Power Fx, and its formula type decides the outcome.
        FormulaType valueType = this.GetGroupElement().ValueBinding.Result.AsPowerFx().Type;
        TableType tableType = valueType as TableType;
        // Any type that is not a TableType, such as a record or a number, gives an erroneous
        // result with that type in the message.
        if (tableType == null) {
            return PowerFxResult.CreateErroneous(new Diagnostic[] {
                Diagnostic.Error(string.Format(ResourceStrings2.GetString(1197268907), valueType) + ResourceStrings2.GetString(1197268868))
            });
        }
        // The cast throws InvalidCastException if the template's scripting artifacts are of
        // another type.
        PowerFxEngine powerFxEngine = ((PowerFxScriptingEngineArtifacts)this.GetGroupElement().OwnerTemplate.ScriptingEngineArtifacts).PowerFxEngine;
        // Builds a record type from the group element, the table type and the engine, and returns
        // it as a correct result.
        return PowerFxResult.CreateCorrect(new GroupRecordType(this.GetGroupElement(), tableType, powerFxEngine));
    }
}
