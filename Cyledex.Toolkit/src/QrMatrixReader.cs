/*
 * Reads the format information, the version and the data codewords from a square QR module grid.
 * Create accepts only sizes a QR symbol can have. Results of ReadFormatInfo and ReadVersionInfo
 * are cached until SetTransposed changes the reading orientation. ReadCodewords needs both of
 * them, unmasks the grid in place, and then walks the data modules in the zigzag order of the
 * standard.
 */
using System;
using System.Diagnostics.CodeAnalysis;


internal sealed class QrMatrixReader
{

  private readonly TextStyle matrix;
  /// <summary>
  /// Cached results; null means not yet read, or cleared by SetTransposed.
  /// </summary>
  private QrVersion? version;
  private FormatInfo? formatInfo;
  private bool transposed;

  private QrMatrixReader(TextStyle matrix)
  {
    this.matrix = matrix;
  }

  internal static QrMatrixReader? Create(TextStyle matrix)
  {
    int dimension = matrix.GetHeight();
    // QR sizes are 21, 25, 29 and so on, four modules per version, so the size must be at least 21
    // and leave remainder 1 when divided by 4.
    if (dimension < 21 || (dimension & 3) != 1) return null;

    return new QrMatrixReader(matrix);
  }

  internal FormatInfo? ReadFormatInfo()
  {
    if (formatInfo != null) return formatInfo;

    // Format bits around the top-left finder pattern
    int formatInfoBits1 = 0;
    // The 15 bits around the top-left finder skip index 6, where the timing pattern lies.
    for (int i = 0; i < 6; i++)
      formatInfoBits1 = CopyBit(i, 8, formatInfoBits1);
    formatInfoBits1 = CopyBit(7, 8, formatInfoBits1);
    formatInfoBits1 = CopyBit(8, 8, formatInfoBits1);
    formatInfoBits1 = CopyBit(8, 7, formatInfoBits1);
    for (int j = 5; j >= 0; j--)
      formatInfoBits1 = CopyBit(8, j, formatInfoBits1);

    // Copy of the format bits next to the other two finder patterns
    int dimension = matrix.GetHeight();
    int formatInfoBits2 = 0;
    int jMin = dimension - 7;
    // The second copy: 7 bits along one edge and 8 along the other, again 15 bits. Both copies go
    // to Decode.
    for (int j = dimension - 1; j >= jMin; j--)
      formatInfoBits2 = CopyBit(8, j, formatInfoBits2);
    for (int i = dimension - 8; i < dimension; i++)
      formatInfoBits2 = CopyBit(i, 8, formatInfoBits2);

    formatInfo = FormatInfo.Decode(formatInfoBits1, formatInfoBits2);
    return formatInfo;
  }

  internal QrVersion? ReadVersionInfo()
  {
    if (version != null) return version;

    int dimension = matrix.GetHeight();
    // E.g. size 25 gives (25 - 17) >> 2 = 2. Versions up to 6 carry no version block, so the size
    // alone decides.
    int provisionalVersion = (dimension - 17) >> 2;
    if (provisionalVersion <= 6) return QrVersion.FromNumber(provisionalVersion);

    // Version block at the top right
    int versionBits = 0;
    // Each block is 6 × 3 = 18 bits. A parsed version is accepted only if its size matches the
    // grid.
    int ijMin = dimension - 11;
    for (int j = 5; j >= 0; j--)
    {
      for (int i = dimension - 9; i >= ijMin; i--)
        versionBits = CopyBit(i, j, versionBits);
    }

    version = QrVersion.ParseVersionInfo(versionBits);
    if (version != null && version.GetDimension() == dimension) return version;

    // Version block at the bottom left
    versionBits = 0;
    for (int i = 5; i >= 0; i--)
    {
      for (int j = dimension - 9; j >= ijMin; j--)
        versionBits = CopyBit(i, j, versionBits);
    }

    version = QrVersion.ParseVersionInfo(versionBits);
    if (version != null && version.GetDimension() == dimension) return version;

    return null;
  }

  private int CopyBit(int i, int j, int bits)
  {
    bool bit = transposed ? matrix[j, i] : matrix[i, j];
    // Shifts the running value left and appends the module at (i, j) as its lowest bit, swapping
    // the coordinates when transposed.
    return bit ? (bits << 1) | 1 : bits << 1;
  }

  internal byte[]? ReadCodewords()
  {
    FormatInfo? parsedFormatInfo = ReadFormatInfo();
    if (parsedFormatInfo == null) return null;

    QrVersion? parsedVersion = ReadVersionInfo();
    if (parsedVersion == null) return null;

    int dimension = matrix.GetHeight();
    // The grid itself is changed here, so a later call works on the unmasked modules.
    ModuleWriter.UnmaskBits(parsedFormatInfo.GetDataMask(), matrix, dimension);

    TextStyle functionPattern = parsedVersion.BuildFunctionPattern();

    int i, j;

    byte[] bits2 = new byte[parsedVersion.GetTotalCodewords()];
    int codewordsOffset = 0;
    int bitOffsetInByte = 0;
    int bitsOffset = 0;
    bool goingUp = true;

    for (j = dimension - 1; j > 0; j -= 2)
    {
      // Strips are two modules wide, moving right to left. Index 6 is stepped over because the
      // timing pattern occupies it.
      if (j == 6) j--;

      for (i = 0; i < dimension; i += 1)
      {
        int columnIndex = goingUp ? dimension - 1 - i : i;
        for (int columnCount = 0; columnCount < 2; columnCount++)
        {
          // Function modules such as finders, timing and format areas carry no data and are
          // skipped.
          if (!functionPattern[j - columnCount, columnIndex])
          {
            bitOffsetInByte++;

            bitsOffset <<= 1;
            if (matrix[j - columnCount, columnIndex])
              bitsOffset |= 1;

            // Bits are packed most significant first; every eighth data bit completes one
            // codeword.
            if (bitOffsetInByte == 8)
            {
              bits2[codewordsOffset++] = (byte)bitsOffset;
              bitOffsetInByte = 0;
              bitsOffset = 0;
            }
          }
        }
      }

      goingUp = !goingUp;
    }

    // A count that differs from the version's codeword total means the read failed, and null is
    // returned.
    if (codewordsOffset != parsedVersion.GetTotalCodewords()) return null;

    return bits2;
  }

  internal void ApplyFormatInfo()
  {
    if (formatInfo == null) return;

    int dimension = matrix.GetHeight();
    // Calls the same unmasking step as ReadCodewords on the cached format, and does nothing if the
    // format has not been read yet.
    ModuleWriter.UnmaskBits(formatInfo.GetDataMask(), matrix, dimension);
  }

  internal void SetTransposed(bool transposed)
  {
    // Both cached results depend on the reading orientation, so they are dropped and will be read
    // again.
    version = null;
    formatInfo = null;
    this.transposed = transposed;
  }

  internal void Transpose()
  {
    for (int i = 0; i < this.matrix.GetWidth(); i++)
    {
      // Only the cells above the diagonal are visited, and each differing pair is flipped, which
      // swaps them across the diagonal.
      for (int j = i + 1; j < this.matrix.GetHeight(); j++)
      {
        if (this.matrix[i, j] != this.matrix[j, i])
        {
          this.matrix.Flip(j, i);
          this.matrix.Flip(i, j);
        }
      }
    }
  }
}
