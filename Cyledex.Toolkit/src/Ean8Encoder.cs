/*
 * Turns a 7- or 8-digit EAN-8 value into a 67-element bool array. A 7-digit value gets the check
 * digit from avx.wlf appended, an 8-digit value must pass avx.wle, and any other length throws.
 * Each digit then picks a pattern from avx.wky, and ContentBase.yxa writes the patterns one after
 * another.
 */
using System;
using System.Collections.Generic;

internal sealed class Ean8Encoder : RangeBase
{
  private static readonly IList<BarcodeFormat> SupportedSymbologies = new List<BarcodeFormat>()
  {
    BarcodeFormat.EAN_8
  };

  protected override IList<BarcodeFormat> GetSupportedSymbologies() => Ean8Encoder.SupportedSymbologies;

  public override bool[] __n888c3d7406168c2fafe8e732(string value)
  {
    switch (value.Length)
    {
      case 7:
        int? checksum = avx.wlf(value);
        if (!checksum.HasValue)
          throw new ArgumentException(ResourceStrings2.DecodeString(1197396895));
        // Appending the digit gives the 8 characters that the two digit loops below read.
        value += checksum.GetValueOrDefault().ToString();
        break;
      case 8:
        try
        {
          if (!avx.wle(value))
            throw new ArgumentException(ResourceStrings2.DecodeString(1197396978));
          break;
        }
        catch (ail ex)
        {
          // An ail raised while checking is rethrown as ArgumentException, with the ail kept as
          // the inner exception.
          throw new ArgumentException(ResourceStrings2.DecodeString(1197396950), (Exception) ex);
        }
      default:
        throw new ArgumentException(ResourceStrings2.DecodeString(1197396804) + value.Length.ToString());
    }
    ContentBase.ywz(value);
    // 67 = 3 + 4*7 + 5 + 4*7 + 3: avx.wkv, four digits, avx.wkw, four more digits, then avx.wkv
    // again.
    bool[] bits = new bool[3 + 4 * 7 + 5 + 4 * 7 + 3];
    int index = 0;
    // yxa returns how many positions it wrote, so adding it moves index to the next free slot.
    index += ContentBase.yxa(bits, index, avx.wkv, true);
    for (int index1 = 0; index1 <= 3; ++index1)
    {
      int pattern = int.Parse(value.Substring(index1, 1));
      index += ContentBase.yxa(bits, index, avx.wky[pattern], false);
    }
    index += ContentBase.yxa(bits, index, avx.wkw, false);
    for (int index2 = 4; index2 <= 7; ++index2)
    {
      int pattern = int.Parse(value.Substring(index2, 1));
      index += ContentBase.yxa(bits, index, avx.wky[pattern], true);
    }
    // This is the last write, so its returned length is not added to index.
    ContentBase.yxa(bits, index, avx.wkv, true);
    return bits;
  }
}
