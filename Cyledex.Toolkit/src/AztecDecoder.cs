internal sealed partial class AztecDecoder {
 /// <summary>
 /// Each Decode call overwrites this with its detector result, and CorrectBits and ExtractBits read
 /// it, so those two methods only work after Decode has stored it.
 /// </summary>
 private RegionResult region;
 /// <summary>
 /// Holds 32 entries, one for each 5-bit code. It is the table in force at the start of every
 /// GetEncodedData call.
 /// </summary>
 private static readonly string[] upperTable = new string[] {
  ResourceStrings2.GetString(1197405511),
  ResourceStrings2.GetString(1197405521),
  ResourceStrings2.GetString(1197406889),
  ResourceStrings2.GetString(1197406881),
  ResourceStrings2.GetString(1197406905),
  ResourceStrings2.GetString(1197406897),
  ResourceStrings2.GetString(1197406857),
  ResourceStrings2.GetString(1197406849),
  ResourceStrings2.GetString(1197406873),
  ResourceStrings2.GetString(1197406865),
  ResourceStrings2.GetString(1197406953),
  ResourceStrings2.GetString(1197406945),
  ResourceStrings2.GetString(1197406969),
  ResourceStrings2.GetString(1197406961),
  ResourceStrings2.GetString(1197406921),
  ResourceStrings2.GetString(1197406162),
  ResourceStrings2.GetString(1197406913),
  ResourceStrings2.GetString(1197406937),
  ResourceStrings2.GetString(1197406929),
  ResourceStrings2.GetString(1197406761),
  ResourceStrings2.GetString(1197406753),
  ResourceStrings2.GetString(1197406777),
  ResourceStrings2.GetString(1197406769),
  ResourceStrings2.GetString(1197406729),
  ResourceStrings2.GetString(1197406721),
  ResourceStrings2.GetString(1197405994),
  ResourceStrings2.GetString(1197405986),
  ResourceStrings2.GetString(1197406010),
  ResourceStrings2.GetString(1197406745),
  ResourceStrings2.GetString(1197406827),
  ResourceStrings2.GetString(1197406821),
  ResourceStrings2.GetString(1197406839)
 };
 /// <summary>
 /// Holds 32 entries, indexed by a 5-bit code once a switch entry selects the Lower table through
 /// codeTables.
 /// </summary>
 private static readonly string[] lowerTable = new string[] {
  ResourceStrings2.GetString(1197405511),
  ResourceStrings2.GetString(1197405521),
  ResourceStrings2.GetString(1197406785),
  ResourceStrings2.GetString(1197406809),
  ResourceStrings2.GetString(1197406801),
  ResourceStrings2.GetString(1197407145),
  ResourceStrings2.GetString(1197407137),
  ResourceStrings2.GetString(1197407161),
  ResourceStrings2.GetString(1197407153),
  ResourceStrings2.GetString(1197407113),
  ResourceStrings2.GetString(1197407105),
  ResourceStrings2.GetString(1197407129),
  ResourceStrings2.GetString(1197407121),
  ResourceStrings2.GetString(1197407209),
  ResourceStrings2.GetString(1197407201),
  ResourceStrings2.GetString(1197407225),
  ResourceStrings2.GetString(1197407217),
  ResourceStrings2.GetString(1197407177),
  ResourceStrings2.GetString(1197407169),
  ResourceStrings2.GetString(1197407193),
  ResourceStrings2.GetString(1197407185),
  ResourceStrings2.GetString(1197407017),
  ResourceStrings2.GetString(1197407009),
  ResourceStrings2.GetString(1197407033),
  ResourceStrings2.GetString(1197407025),
  ResourceStrings2.GetString(1197406985),
  ResourceStrings2.GetString(1197406977),
  ResourceStrings2.GetString(1197407001),
  ResourceStrings2.GetString(1197406993),
  ResourceStrings2.GetString(1197406827),
  ResourceStrings2.GetString(1197406821),
  ResourceStrings2.GetString(1197406839)
 };
 /// <summary>
 /// Holds 32 entries, indexed by a 5-bit code once a switch entry selects the Mixed table.
 /// </summary>
 private static readonly string[] mixedTable = new string[] {
  ResourceStrings2.GetString(1197405511),
  ResourceStrings2.GetString(1197405521),
  ResourceStrings2.GetString(1197407075),
  ResourceStrings2.GetString(1197407099),
  ResourceStrings2.GetString(1197407091),
  ResourceStrings2.GetString(1197407051),
  ResourceStrings2.GetString(1197407043),
  ResourceStrings2.GetString(1197407067),
  ResourceStrings2.GetString(1197407059),
  ResourceStrings2.GetString(1197406379),
  ResourceStrings2.GetString(1197406371),
  ResourceStrings2.GetString(1197406395),
  ResourceStrings2.GetString(1197406387),
  ResourceStrings2.GetString(1197406347),
  ResourceStrings2.GetString(1197406339),
  ResourceStrings2.GetString(1197406363),
  ResourceStrings2.GetString(1197406355),
  ResourceStrings2.GetString(1197406443),
  ResourceStrings2.GetString(1197406435),
  ResourceStrings2.GetString(1197406459),
  ResourceStrings2.GetString(1197406451),
  ResourceStrings2.GetString(1197406411),
  ResourceStrings2.GetString(1197405228),
  ResourceStrings2.GetString(1197406403),
  ResourceStrings2.GetString(1197406427),
  ResourceStrings2.GetString(1197406419),
  ResourceStrings2.GetString(1197406251),
  ResourceStrings2.GetString(1197406243),
  ResourceStrings2.GetString(1197406745),
  ResourceStrings2.GetString(1197406267),
  ResourceStrings2.GetString(1197406261),
  ResourceStrings2.GetString(1197406839)
 };
 /// <summary>
 /// Holds 32 entries read with 5-bit codes. Its first entry is the string that GetEncodedData
 /// compares against, so code 0 read while this table is in force starts the count-and-digits
 /// sequence instead of producing text.
 /// </summary>
 private static readonly string[] punctTable = new string[] {
  ResourceStrings2.GetString(1197406215),
  ResourceStrings2.GetString(1197406339),
  ResourceStrings2.GetString(1197406224),
  ResourceStrings2.GetString(1197406313),
  ResourceStrings2.GetString(1197406310),
  ResourceStrings2.GetString(1197406335),
  ResourceStrings2.GetString(1197406324),
  ResourceStrings2.GetString(1197406284),
  ResourceStrings2.GetString(1197406276),
  ResourceStrings2.GetString(1197405220),
  ResourceStrings2.GetString(1197406300),
  ResourceStrings2.GetString(1197406292),
  ResourceStrings2.GetString(1197405337),
  ResourceStrings2.GetString(1197405404),
  ResourceStrings2.GetString(1197405396),
  ResourceStrings2.GetString(1197406636),
  ResourceStrings2.GetString(1197406628),
  ResourceStrings2.GetString(1197406652),
  ResourceStrings2.GetString(1197406644),
  ResourceStrings2.GetString(1197406604),
  ResourceStrings2.GetString(1197406596),
  ResourceStrings2.GetString(1197406620),
  ResourceStrings2.GetString(1197406612),
  ResourceStrings2.GetString(1197405566),
  ResourceStrings2.GetString(1197406700),
  ResourceStrings2.GetString(1197405519),
  ResourceStrings2.GetString(1197406692),
  ResourceStrings2.GetString(1197406716),
  ResourceStrings2.GetString(1197406708),
  ResourceStrings2.GetString(1197406668),
  ResourceStrings2.GetString(1197406660),
  ResourceStrings2.GetString(1197406267)
 };
 /// <summary>
 /// Holds only 16 entries, because GetEncodedData reads 4-bit codes while the Digit table is in
 /// force, giving values 0 to 15.
 /// </summary>
 private static readonly string[] digitTable = new string[] {
  ResourceStrings2.GetString(1197405511),
  ResourceStrings2.GetString(1197405521),
  ResourceStrings2.GetString(1197406684),
  ResourceStrings2.GetString(1197406676),
  ResourceStrings2.GetString(1197406508),
  ResourceStrings2.GetString(1197406500),
  ResourceStrings2.GetString(1197406524),
  ResourceStrings2.GetString(1197406516),
  ResourceStrings2.GetString(1197406476),
  ResourceStrings2.GetString(1197406468),
  ResourceStrings2.GetString(1197406492),
  ResourceStrings2.GetString(1197406484),
  ResourceStrings2.GetString(1197406652),
  ResourceStrings2.GetString(1197406604),
  ResourceStrings2.GetString(1197406267),
  ResourceStrings2.GetString(1197406993)
 };
 /// <summary>
 /// Turns the buffered bytes into text until a digit sequence in GetEncodedData picks another
 /// encoding. That change lasts only for the rest of that one call.
 /// </summary>
 private static System.Text.Encoding defaultEncoding = Charsets.adty;
 /// <summary>
 /// Binary maps to null because the binary branch of GetEncodedData reads raw bytes and never
 /// indexes a table. A lookup for Binary therefore only gives a table variable that goes unused
 /// until the next switch.
 /// </summary>
 private static readonly System.Collections.Generic.IDictionary<CharacterTable, string[]> codeTables = new System.Collections.Generic.Dictionary<CharacterTable, string[]> {
  {
   CharacterTable.Upper,
   upperTable
  },
  {
   CharacterTable.Lower,
   lowerTable
  },
  {
   CharacterTable.Mixed,
   mixedTable
  },
  {
   CharacterTable.Punct,
   punctTable
  },
  {
   CharacterTable.Digit,
   digitTable
  },
  {
   CharacterTable.Binary,
   null as string[]
  }
 };
 /// <summary>
 /// Maps the letter found at position 5 of a switch entry to the table it selects. GetTable falls
 /// back to Upper for any letter that is not here.
 /// </summary>
 private static readonly System.Collections.Generic.IDictionary<char, CharacterTable> codeTableMap = new System.Collections.Generic.Dictionary<char, CharacterTable> {
  {
   'U',
   CharacterTable.Upper
  },
  {
   'L',
   CharacterTable.Lower
  },
  {
   'M',
   CharacterTable.Mixed
  },
  {
   'P',
   CharacterTable.Punct
  },
  {
   'D',
   CharacterTable.Digit
  },
  {
   'B',
   CharacterTable.Binary
  }
 };
 /// <summary>
 /// Runs the steps in order: take the matrix from the detector result, read its bits layer by
 /// layer, correct them as codewords, then turn the corrected bits into text. A null from any step
 /// ends the call with null.
 /// </summary>
 public BarcodeResult Decode(RegionResult detectorResult) {
  region = detectorResult;
  TextStyle matrix = detectorResult.aedt();
  bool[] rawBits = ExtractBits(matrix);
  if (rawBits == null) {
   return null;
  }
  DecodeResult decodeResult = CorrectBits(rawBits);
  if (decodeResult == null) {
   return null;
  }
  string text = GetEncodedData(decodeResult.bits);
  if (text == null) {
   return null;
  }
  // The corrected bit count is passed beside the packed bytes because PackBytes pads the last
  // byte. For example, 20 bits give 3 bytes, and only the count tells that the last 4 bits are
  // padding.
  return new BarcodeResult(PackBytes(decodeResult.bits), decodeResult.bits.Length, text, null, string.Format(ResourceStrings2.GetString(1197406572), decodeResult.eccPercent), null, null, null, decodeResult.errorCount);
 }
 /// <summary>
 /// Decodes a bit stream that has already been corrected. It skips detection and error correction,
 /// so no region is needed.
 /// </summary>
 public static string DecodeBits(bool[] bits) {
  return GetEncodedData(bits);
 }
 /// <summary>
 /// Works as a state machine. latchTable is the table that decoding returns to after a one-code
 /// shift, shiftTable is the table for the next code, and table is the array for shiftTable. Before
 /// each read the code checks how many bits remain, so a short stream ends the loop and returns the
 /// text decoded so far instead of reading past the end.
 /// </summary>
 private static string GetEncodedData(bool[] bits) {
  int index = 0;
  int endIndex = bits.Length;
  CharacterTable latchTable = CharacterTable.Upper;
  CharacterTable shiftTable = CharacterTable.Upper;
  string[] table = upperTable;
  // Capacity is only an estimate of about one character per 4 bits. For example, 85 bits give
  // (85-5)/4 = 20.
  System.Text.StringBuilder result = new System.Text.StringBuilder((bits.Length - 5) / 4);
  // Table characters and binary bytes go into the same buffer. The buffer is decoded with the
  // current encoding only when a digit sequence may change that encoding, and once more at the
  // end.
  using (System.IO.MemoryStream decodedBytes = new System.IO.MemoryStream()) {
   System.Text.Encoding encoding = defaultEncoding;
   while (index < endIndex) {
    if (shiftTable == CharacterTable.Binary) {
     if (endIndex - index < 5) {
      break;
     }
     // Binary length: a nonzero 5-bit value is the byte count itself. The value 0 means an 11-bit
     // count follows, plus 31. For example, 0 followed by an 11-bit value of 10 gives 41 bytes.
     int length = ReadCode(bits, index, 5);
     index += 5;
     if (length == 0) {
      if (endIndex - index < 11) {
       break;
      }
      length = ReadCode(bits, index, 11) + 31;
      index += 11;
     }
     for (int j = 0; j < length; j++) {
      // If the bits run out inside the byte run, index is set to the end so that the outer loop
      // stops as well.
      if (endIndex - index < 8) {
       index = endIndex;
       break;
      }
      int byteValue = ReadCode(bits, index, 8);
      decodedBytes.WriteByte((byte)byteValue);
      index += 8;
     }
     // After a binary run, decoding always returns to the latch table, even if the run was cut
     // short.
     shiftTable = latchTable;
     table = codeTables[shiftTable];
    } else {
     // Digit codes are 4 bits wide. Codes for every other table are 5 bits wide.
     int size = (shiftTable != CharacterTable.Digit) ? 5 : 4;
     if (endIndex - index < size) {
      break;
     }
     int code = ReadCode(bits, index, size);
     index += size;
     string text = GetCharacter(table, code);
     if (ResourceStrings2.GetString(1197406215).Equals(text)) {
      if (endIndex - index < 3) {
       break;
      }
      int count = ReadCode(bits, index, 3);
      index += 3;
      // Bytes read so far are decoded before the encoding can change, so they use the encoding
      // that was in force when they were read.
      if (decodedBytes.Length > 0) {
       byte[] bytes = decodedBytes.ToArray();
       result.Append(encoding.GetString(bytes, 0, bytes.Length));
       decodedBytes.SetLength(0L);
      }
      switch (count) {
      case 0:
       // Count 0 appends a fixed resource string. Count 7 is rejected with an exception.
       result.Append(ResourceStrings2.GetString(1197406221));
       break;
      case 7:
       throw new DecodingException(ResourceStrings2.GetString(1197406586));
      default: {
        // Counts 1 to 6 read that many 4-bit digits. Each digit must be 2 to 11 and stands for 0
        // to 9. For example, count 2 with digits 3 and 8 gives (3-2)*10 + (8-2) = 16.
        int eci = 0;
        // If too few bits remain for all the digits, the switch is left without reading any of
        // them and the encoding stays as it was.
        if (endIndex - index < 4 * count) {
         break;
        }
        while (count-- > 0) {
         int digit = ReadCode(bits, index, 4);
         index += 4;
         if (digit < 2 || digit > 11) {
          throw new DecodingException(ResourceStrings2.GetString(1197406559));
         }
         eci = eci * 10 + (digit - 2);
        }
        // If the number resolves to no encoding, an exception is thrown that includes the number.
        encoding = agp.olo(agp.oll(eci));
        if (encoding == null) {
         throw new DecodingException(ResourceStrings2.GetString(1197407909) + eci + ResourceStrings2.GetString(1197407885));
        }
        break;
       }
      }
      // The count-and-digits sequence acts like a shifted character, so decoding returns to the
      // latch table afterwards.
      shiftTable = latchTable;
      table = codeTables[shiftTable];
     } else if (text.StartsWith(ResourceStrings2.GetString(1197407978))) {
      latchTable = shiftTable;
      shiftTable = GetTable(text[5]);
      table = codeTables[shiftTable];
      if (text[6] == 'L') {
       latchTable = shiftTable;
      }
     } else {
      // Table text is encoded as ASCII and buffered with any binary bytes, so both are decoded
      // together through the current encoding.
      byte[] textBytes = System.Text.Encoding.ASCII.GetBytes(text);
      decodedBytes.Write(textBytes, 0, textBytes.Length);
      shiftTable = latchTable;
      table = codeTables[shiftTable];
     }
    }
   }
   // Decodes whatever bytes are still buffered when the bits run out.
   if (decodedBytes.Length > 0) {
    byte[] remainingBytes = decodedBytes.ToArray();
    result.Append(encoding.GetString(remainingBytes, 0, remainingBytes.Length));
   }
  }
  return result.ToString();
 }
 private static CharacterTable GetTable(char tableChar) {
  if (!codeTableMap.ContainsKey(tableChar)) {
   return codeTableMap['U'];
  }
  return codeTableMap[tableChar];
 }
 /// <summary>
 /// The code comes from ReadCode at 5 bits (0 to 31) or 4 bits (0 to 15), which matches the
 /// 32-entry and 16-entry tables. In the binary state the table is null, but that branch never
 /// calls this method.
 /// </summary>
 private static string GetCharacter(string[] table, int code) {
  return table[code];
 }
 /// <summary>
 /// The layer count from Penalty() sets the codeword width and field: up to 2 layers use 6 bits, up
 /// to 8 use 8, up to 22 use 10, and more use 12. Dimension() gives the number of data words. For
 /// example, 104 bits with 6-bit words give 17 words, and the first 104 % 6 = 2 bits are skipped.
 /// </summary>
 private DecodeResult CorrectBits(bool[] rawBits) {
  int codewordSize;
  GfFieldType fieldType;
  if (region.Penalty() <= 2) {
   codewordSize = 6;
   fieldType = GfFieldType.kun;
  } else if (region.Penalty() <= 8) {
   codewordSize = 8;
   fieldType = GfFieldType.kur;
  } else if (region.Penalty() <= 22) {
   codewordSize = 10;
   fieldType = GfFieldType.kum;
  } else {
   codewordSize = 12;
   fieldType = GfFieldType.kul;
  }
  int dataWords = region.Dimension();
  int wordCount = rawBits.Length / codewordSize;
  if (wordCount < dataWords) {
   return null;
  }
  int[] words = new int[wordCount];
  for (int i = 0; i < wordCount; i++) {
   words[i] = ReadCode(rawBits, rawBits.Length % codewordSize + i * codewordSize, codewordSize);
  }
  int errorCount = 0;
  ReedSolomonDecoder decoder = new ReedSolomonDecoder(fieldType);
  // The last wordCount - dataWords words are used as check words. If the decoder's check returns
  // false, the result is null.
  if (!decoder.adyx(words, wordCount - dataWords, out errorCount)) {
   return null;
  }
  // Data words of all zeros or all ones make the whole decode null. Words equal to 1 or mask-1
  // carry one bit fewer. For example, with 6-bit words and mask 63, the words 1 and 62 each give 5
  // bits.
  int mask = (1 << codewordSize) - 1;
  int stuffedBits = 0;
  for (int j = 0; j < dataWords; j++) {
   int dataWord = words[j];
   if (dataWord == 0 || dataWord == mask) {
    return null;
   }
   if (dataWord == 1 || dataWord == mask - 1) {
    stuffedBits++;
   }
  }
  bool[] correctedBits = new bool[dataWords * codewordSize - stuffedBits];
  int index = 0;
  for (int k = 0; k < dataWords; k++) {
   int dataWord = words[k];
   if (dataWord == 1 || dataWord == mask - 1) {
    // For a shortened word, the value passed is true for mask-1 and false for 1, and index then
    // moves on by codewordSize-1.
    ArrayUtil.qrd<bool>(correctedBits, index, index + codewordSize - 1, dataWord > 1);
    index += codewordSize - 1;
    continue;
   }
   // Other words are written most significant bit first, using their full width.
   for (int bit = codewordSize - 1; bit >= 0; bit--) {
    correctedBits[index++] = ((dataWord & (1 << bit)) != 0);
   }
  }
  // Both counting passes must agree on the total length. If they do not, the result is null.
  if (index != correctedBits.Length) {
   return null;
  }
  // The share of check words, rounded down. For example, 17 words with 10 data words give 100*7/17
  // = 41.
  int percent = 100 * (wordCount - dataWords) / wordCount;
  return new DecodeResult(correctedBits, errorCount, percent);
 }
 /// <summary>
 /// IsMirrored() chooses the compact form and Penalty() gives the layer count. Each layer starts at
 /// layer*2 from the outside edge and is read as four sides. Each side is two cells deep and
 /// rowSize cells long, so a layer gives 8*rowSize bits. For example, compact with 1 layer gives
 /// rowSize 13 and 104 bits, the same as TotalBitsInLayer.
 /// </summary>
 private bool[] ExtractBits(TextStyle matrix) {
  bool compact = region.IsMirrored();
  int layers = region.Penalty();
  int baseMatrixSize = (compact ? 11 : 14) + layers * 4;
  int[] alignmentMap = new int[baseMatrixSize];
  bool[] rawBits = new bool[TotalBitsInLayer(layers, compact)];
  if (compact) {
   for (int i = 0; i < alignmentMap.Length; i++) {
    alignmentMap[i] = i;
   }
  } else {
   int matrixSize = baseMatrixSize + 1 + 2 * ((baseMatrixSize / 2 - 1) / 15);
   int originalCenter = baseMatrixSize / 2;
   int center = matrixSize / 2;
   for (int j = 0; j < originalCenter; j++) {
    int offset = j + j / 15;
    alignmentMap[originalCenter - j - 1] = center - offset - 1;
    alignmentMap[originalCenter + j] = center + offset + 1;
   }
  }
  int layer = 0;
  int rowOffset = 0;
  while (layer < layers) {
   int rowSize = (layers - layer) * 4 + (compact ? 9 : 12);
   int low = layer * 2;
   int high = baseMatrixSize - 1 - low;
   for (int k = 0; k < rowSize; k++) {
    int columnOffset = k * 2;
    for (int l = 0; l < 2; l++) {
     rawBits[rowOffset + columnOffset + l] = matrix[alignmentMap[low + l], alignmentMap[low + k]];
     rawBits[rowOffset + 2 * rowSize + columnOffset + l] = matrix[alignmentMap[low + k], alignmentMap[high - l]];
     rawBits[rowOffset + 4 * rowSize + columnOffset + l] = matrix[alignmentMap[high - l], alignmentMap[high - k]];
     rawBits[rowOffset + 6 * rowSize + columnOffset + l] = matrix[alignmentMap[high - k], alignmentMap[low + l]];
    }
   }
   rowOffset += rowSize * 8;
   layer++;
  }
  return rawBits;
 }
 /// <summary>
 /// Reads the bits most significant first. For example, 1,0,1 gives 5. There is no bounds check, so
 /// callers must check the length first.
 /// </summary>
 private static int ReadCode(bool[] bits, int startIndex, int length) {
  int result = 0;
  for (int i = startIndex; i < startIndex + length; i++) {
   result <<= 1;
   if (bits[i]) {
    result |= 1;
   }
  }
  return result;
 }
 /// <summary>
 /// A final partial byte is left-aligned. For example, 3 remaining bits 101 become 101 shifted left
 /// by 5, which is 160.
 /// </summary>
 private static byte ReadByte(bool[] bits, int startIndex) {
  int remaining = bits.Length - startIndex;
  if (remaining >= 8) {
   return (byte)ReadCode(bits, startIndex, 8);
  }
  return (byte)(ReadCode(bits, startIndex, remaining) << 8 - remaining);
 }
 internal static byte[] PackBytes(bool[] bits) {
  byte[] result = new byte[(bits.Length + 7) / 8];
  for (int i = 0; i < result.Length; i++) {
   result[i] = ReadByte(bits, 8 * i);
  }
  return result;
 }
 private static int TotalBitsInLayer(int layers, bool compact) {
  // Each layer gives 88 (compact) or 112 (full) bits plus 16 per layer, multiplied by the layer
  // count. For example, full with 2 layers gives (112+32)*2 = 288, which equals the two layers'
  // rowSizes of 20 and 16 times 8.
  return (((!compact) ? 112 : 88) + 16 * layers) * layers;
 }
 /// <summary>
 /// Carries the corrected, unshortened data bits, the error count reported by the decoder, and the
 /// rounded-down percentage of words that were check words.
 /// </summary>
 internal sealed class DecodeResult {
  public bool[] bits;
  public int errorCount;
  public int eccPercent;
  public DecodeResult(bool[] bits, int errorCount, int eccPercent) {
   this.bits = bits;
   this.errorCount = errorCount;
   this.eccPercent = eccPercent;
  }
 }
}
