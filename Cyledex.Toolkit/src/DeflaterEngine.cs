/*
 * Compresses input in the deflate manner through a 64 KiB sliding window. SetInput hands over a
 * buffer, and each Deflate call runs FillWindow, which copies input after the current position and
 * feeds it to the Adler-32 checksum. Deflate then passes the window to the stored, fast or lazy
 * routine that SetLevel selected from the DeflateBase tables. The two matching routines find
 * earlier occurrences through hash chains in headTable and prevTable. They send literals, matches
 * and block spans to the BlockWriter, which shares the LargeBuffer given to the constructor. A new
 * buffer is accepted only after the previous one has been fully copied into the window.
 */
using System;

internal sealed class DeflaterEngine : DeflateBase
{
    /// <summary>
    /// Rolling hash at stringStart. UpdateHash seeds it from two bytes, and each InsertString folds
    /// in a third.
    /// </summary>
    private int hashValue;
    /// <summary>
    /// headTable maps a 15-bit hash to the latest window position with that hash. prevTable,
    /// indexed by position &amp; 32767, links each position to the earlier one with the same hash.
    /// Positions are stored in shorts and read back with &amp; 65535, and 0 means no entry.
    /// </summary>
    private short[] headTable;
    private short[] prevTable;
    private int matchStart;
    private int matchLength;
    /// <summary>
    /// Set in lazy mode when the byte just before stringStart was passed over but not yet written
    /// as a literal.
    /// </summary>
    private bool previousAvailable;
    /// <summary>
    /// blockStart is where data not yet handed to a block begins, and stringStart is the current
    /// position. lookahead counts the bytes after it that are in the window but not yet processed.
    /// </summary>
    private int blockStart;
    private int stringStart;
    private int lookahead;
    private byte[] slidingWindow;
    private PresetDictionary strategy;
    private int maxChain;
    private int maxLazy;
    private int niceLength;
    private int goodLength;
    /// <summary>
    /// Values 0, 1 and 2 select DeflateStored, DeflateFast and DeflateSlow. The field stays at 0
    /// until SetLevel changes it.
    /// </summary>
    private int compressionFunction;
    private byte[] inputBuffer;
    private long totalIn;
    private int inputOffset;
    private int inputEnd;
    private LargeBuffer pending;
    private BlockWriter huffman;
    private Adler32Checksum adler;
    public DeflaterEngine(LargeBuffer optimization)
    {
        pending = optimization;
        huffman = new BlockWriter(optimization);
        adler = new Adler32Checksum();
        // The window has two halves of 32768 bytes. SlideWindow drops the lower half once the
        // position nears the end.
        slidingWindow = new byte[65536];
        headTable = new short[32768];
        prevTable = new short[32768];
        // Positions start at 1 so that a zero in the hash tables can mean no earlier position.
        blockStart = stringStart = 1;
    }
    public bool Deflate(bool b1, bool b2)
    {
        bool b, flag;
        // The loop repeats only while pending.ema() and the chosen routine both return true, and
        // the last routine result is returned.
        do
        {
          FillWindow();
          // Finishing applies only once all input has been copied into the window.
          b = b1 && inputOffset == inputEnd;
          switch (compressionFunction)
          {
            case 0:
              flag = DeflateStored(b, b2);
              break;
            case 1:
              flag = DeflateFast(b, b2);
              break;
            case 2:
              flag = DeflateSlow(b, b2);
              break;
            default:
              throw new InvalidOperationException(ResourceStrings2.GetString(1197362352));
          }
        }
        while (pending.ema() && flag);
        return flag;
    }
    public void SetInput(byte[] b, int off, int len)
    {
        if (b == null)
            throw new ArgumentNullException(ResourceStrings2.GetString(1197362326));
        if (off < 0)
            throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(1197362413));
        if (len < 0)
            throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(1197362424));
        // New input is refused while part of the previous buffer hasn't been copied into the
        // window. NeedsInput tells when it has.
        if (inputOffset < inputEnd)
            throw new InvalidOperationException(ResourceStrings2.GetString(1197362423));
        int num = off + len;
        // off > num catches an int overflow of off + len, such as off 10 with len int.MaxValue.
        if (off > num || num > b.Length)
            throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(1197362208));
        inputBuffer = b;
        inputOffset = off;
        inputEnd = num;
    }
    public bool NeedsInput()
    {
        return (inputEnd == inputOffset);
    }
    public void PrimeWindow(byte[] dict, int start, int end)
    {
        // The checksum is given the untrimmed arguments before the window copy below.
        adler.__nb183320f5de1c24375a3679a(dict, start, end);
        // With fewer than 3 bytes no string can be hashed, so the window and the tables stay as
        // they are.
        if (end < 3)
            return;
        // end is used as a length here. A longer dictionary keeps only its last 32506 bytes, so a
        // 40000-byte dictionary starts 7494 bytes in.
        if (end > 32506)
        {
            start += end - 32506;
            end = 32506;
        }
        Array.Copy(dict, start, slidingWindow, stringStart, end);
        UpdateHash();
        // The loop inserts end - 2 strings, one for each position that still has three bytes in
        // the copy, and stringStart then moves to the copy's end. blockStart follows it, so the
        // dictionary is never emitted as data.
        end--;
        while ((end = end - 1) > 0)
        {
          InsertString();
          stringStart++;
        }
        stringStart += 2;
        blockStart = stringStart;
    }
    /// <summary>
    /// Clears positions, counters, the checksum and both hash tables. The level parameters,
    /// compressionFunction and strategy are kept, so the next stream uses the same settings.
    /// </summary>
    public void Reset()
    {
        huffman.hes();
        adler.__n747baa08921e337c15564f99();
        blockStart = stringStart = 1;
        lookahead = 0;
        totalIn = 0L;
        previousAvailable = false;
        matchLength = 2;
        for (int i = 0; i < 32768; i++)
          headTable[i] = 0;
        for (int j = 0; j < 32768; j++)
          prevTable[j] = 0;
    }
    public void ResetChecksum()
    {
        adler.__n747baa08921e337c15564f99();
    }
    public int GetChecksum()
    {
        return (int) adler.__nc768216f54964d94e3a5ef30();
    }
    public long GetTotalInput()
    {
        return (totalIn);
    }
    public PresetDictionary GetStrategy()
    {
        return (strategy);
    }
    public void SetStrategy(PresetDictionary strat)
    {
        strategy = strat;
    }
    public void SetLevel(int level)
    {
        if (level < 0 || level > 9)
            throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(1197362239));
        goodLength = DeflateBase.mrm[level];
        maxLazy = DeflateBase.mrn[level];
        niceLength = DeflateBase.mro[level];
        maxChain = DeflateBase.mrp[level];
        // When the routine changes, the span already processed under the old one is handed to the
        // block writer with final false. This lets the new routine start at a block boundary.
        if (DeflateBase.mrq[level] != compressionFunction)
        {
          switch (compressionFunction)
          {
            case 0:
              if (stringStart > blockStart)
              {
                huffman.hev(slidingWindow, blockStart, stringStart - blockStart, false);
                blockStart = stringStart;
              }
              // Stored mode doesn't maintain the hash, so it is seeded here before a matching
              // routine takes over.
              UpdateHash();
              break;
            case 1:
              if (stringStart > blockStart)
              {
                huffman.hew(slidingWindow, blockStart, stringStart - blockStart, false);
                blockStart = stringStart;
              }
              break;
            case 2:
              // A pending lazy literal is written first, and the lazy state is then cleared.
              if (previousAvailable)
                huffman.hey(slidingWindow[stringStart - 1] & 255);
              if (stringStart > blockStart)
              {
                huffman.hew(slidingWindow, blockStart, stringStart - blockStart, false);
                blockStart = stringStart;
              }
              previousAvailable = false;
              matchLength = 2;
              break;
          }
          compressionFunction = DeflateBase.mrq[level];
        }
    }
    public void FillWindow()
    {
        // 65274 is 65536 - 262, so sliding here keeps more than 262 bytes of room after
        // stringStart.
        if (stringStart >= 65274)
        {
          SlideWindow();
        }
        // Copying stops once lookahead reaches 262. That is the least DeflateFast and DeflateSlow
        // need unless they are finishing.
        while (lookahead < 262 && inputOffset < inputEnd)
        {
          // num is the free space between the end of the lookahead and the end of the window,
          // limited to the input left.
          int num = 65536 - lookahead - stringStart;
          if (num > inputEnd - inputOffset)
            num = inputEnd - inputOffset;
          Array.Copy(inputBuffer, inputOffset, slidingWindow, stringStart + lookahead, num);
          adler.__nb183320f5de1c24375a3679a(inputBuffer, inputOffset, num);
          inputOffset += num;
          totalIn += (long) num;
          lookahead += num;
        }
        // The hash is seeded from the two bytes at stringStart once three bytes are available.
        if (lookahead >= 3)
          UpdateHash();
    }
    private void UpdateHash()
    {
        hashValue = ((int) slidingWindow[stringStart] << 5) ^ (int) slidingWindow[stringStart + 1];
    }
    private int InsertString()
    {
        // Folding shifts by 5 and masks to 15 bits, so after three inserts only the last three
        // bytes count. For bytes 97, 98 and 99 the seed is 3138 and h is 2083.
        int h = (hashValue << 5 ^ slidingWindow[stringStart + 2]) & 32767;
        short w2;
        // The old head becomes this position's predecessor and is returned, or 0 when the hash had
        // no earlier position.
        prevTable[stringStart & 32767] = w2 = headTable[h];
        headTable[h] = (short) stringStart;
        hashValue = h;
        return (int) w2 & 65535;
    }
    private void SlideWindow()
    {
        // The upper half moves down and every stored position drops by 32768. Table entries that
        // would land at or below 0 become 0, meaning no entry, so chains end at the slide.
        Array.Copy(slidingWindow, 32768, slidingWindow, 0, 32768);
        matchStart -= 32768;
        stringStart -= 32768;
        blockStart -= 32768;
        int num1 = 0;
        int num2;
        while (num1 < 32768) {
          num2 = ((int) headTable[num1]) & 65535;
          headTable[num1] = (short) (num2 >= 32768 ? num2 - 32768 : 0);
          num1++;
        }
        for (int num3 = 0; num3 < 32768; num3++)
        {
          num2 = (int) prevTable[num3] & 65535;
          prevTable[num3] = (short) (num2 >= 32768 ? num2 - 32768 : 0);
        }
    }
    private bool FindLongestMatch(int curMatch)
    {
      // Walks the chain from curMatch for a match longer than matchLength, which holds the length
      // to beat on entry. matchStart and matchLength change only on a longer match, and
      // matchLength is then capped at lookahead.
      int chainLength = maxChain;
      int nice = niceLength;
      short[] prev = prevTable;
      int scan = stringStart;
      int bestEnd = stringStart + matchLength;
      int bestLength = Math.Max(matchLength, 2);
      // Positions at or below limit are more than 32506 bytes back and end the walk. 32506 is
      // 32768 - 262.
      int limit = Math.Max(stringStart - 32506, 0);
      // The eight-at-a-time loop stops at strEnd, which keeps a reported length at 258 or less.
      int strEnd = stringStart + 258 - 1;
      byte scanEnd1 = slidingWindow[bestEnd - 1];
      byte scanEnd = slidingWindow[bestEnd];
      // When the length to beat already reaches goodLength, only a quarter of maxChain links are
      // followed. nice is cut to lookahead so the walk can stop once a match covers all the data
      // left.
      if (bestLength >= goodLength)
        chainLength >>= 2;
      if (nice > lookahead)
        nice = lookahead;
      do
      {
        // A longer match must also agree at the current best end, so those two bytes are checked
        // first, then the first two bytes, before the full compare.
        if (slidingWindow[curMatch + bestLength] == scanEnd && slidingWindow[curMatch + bestLength - 1] == scanEnd1 && slidingWindow[curMatch] == slidingWindow[scan] && slidingWindow[curMatch + 1] == slidingWindow[scan + 1])
        {
          int match = curMatch + 2;
          scan += 2;
          while (slidingWindow[++scan] == slidingWindow[++match] &&
                 slidingWindow[++scan] == slidingWindow[++match] &&
                 slidingWindow[++scan] == slidingWindow[++match] &&
                 slidingWindow[++scan] == slidingWindow[++match] &&
                 slidingWindow[++scan] == slidingWindow[++match] &&
                 slidingWindow[++scan] == slidingWindow[++match] &&
                 slidingWindow[++scan] == slidingWindow[++match] &&
                 slidingWindow[++scan] == slidingWindow[++match] &&
                 scan < strEnd)
          {
          }
          if (scan > bestEnd)
          {
            matchStart = curMatch;
            bestEnd = scan;
            bestLength = scan - stringStart;
            if (bestLength >= nice)
              break;
            scanEnd1 = slidingWindow[bestEnd - 1];
            scanEnd = slidingWindow[bestEnd];
          }
          scan = stringStart;
        }
        // A chain ending at 0 also stops the walk, since 0 is never above limit.
        if ((curMatch = prev[curMatch & 32767] & 65535) <= limit)
          break;
      }
      while (--chainLength != 0);
      matchLength = Math.Min(bestLength, lookahead);
      return matchLength >= 3;
    }
    private bool DeflateStored(bool isFinishing, bool flaDeflater)
    {
        // All lookahead is taken into the block at once, without hashing.
        if (!isFinishing && lookahead == 0)
            return (false);
        stringStart += lookahead;
        lookahead = 0;
        int num = stringStart - blockStart;
        // A block is handed over in three cases: it has reached DeflateBase.mrl bytes, or it has
        // reached 32506 bytes while it still starts in the lower half, or the caller is finishing.
        // The second case writes it before SlideWindow would discard its start.
        if ((num >= DeflateBase.mrl || blockStart < 32768 && num >= 32506) | isFinishing)
        {
          bool final = flaDeflater;
          // An oversized block is cut to DeflateBase.mrl and can't be final. The rest goes out on
          // a later call.
          if (num > DeflateBase.mrl)
          {
            num = DeflateBase.mrl;
            final = false;
          }
          huffman.hev(slidingWindow, blockStart, num, final);
          blockStart += num;
          if (final)
            return (false);
        }
        return (true);
    }
    private bool DeflateFast(bool isFinishing, bool flaDeflater)
    {
        // Unless finishing, work waits until 262 bytes of lookahead are available.
        if (lookahead < 262 && !isFinishing)
            return (false);
        while (lookahead >= 262 || isFinishing)
        {
          // With no data left, the remaining span goes to the block writer with the caller's final
          // flag, and the routine reports no more work.
          if (lookahead == 0)
          {
            huffman.hew(slidingWindow, blockStart, stringStart - blockStart, flaDeflater);
            blockStart = stringStart;
            return (false);
          }
          if (stringStart > 65274)
            SlideWindow();
          int curMatch;
          // A match is tried only with three bytes ahead, a nonzero chain head, a strategy other
          // than HuffmanOnly and a head within 32506 bytes. Because matchLength is 2 here, any
          // match of 3 or more bytes is recorded.
          if (lookahead >= 3 && (curMatch = InsertString()) != 0 && strategy != PresetDictionary.HuffmanOnly && stringStart - curMatch <= 32506 && FindLongestMatch(curMatch))
          {
            bool _final = huffman.hez(stringStart - matchStart, matchLength);
            lookahead -= matchLength;
            // Matches up to maxLazy bytes insert every position inside them into the hash, so a
            // length of 4 inserts three more positions and advances 4. Longer matches skip
            // insertion and only reseed the hash.
            if (matchLength <= maxLazy && lookahead >= 3)
            {
              while (--matchLength > 0)
              {
                stringStart++;
                InsertString();
              }
              stringStart++;
            }
            else
            {
              stringStart += matchLength;
              if (lookahead >= 2)
                UpdateHash();
            }
            matchLength = 2;
            // When hez returns false, the block check below is skipped.
            if (!_final)
              continue;
          }
          else
          {
            huffman.hey(slidingWindow[stringStart] & 255);
            stringStart++;
            lookahead--;
          }
          // When hex() returns true, the span so far is handed over. It is final only if the
          // caller asked for that and no lookahead remains.
          if (huffman.hex())
          {
            bool last = flaDeflater && lookahead == 0;
            huffman.hew(slidingWindow, blockStart, stringStart - blockStart, last);
            blockStart = stringStart;
            return (!last);
          }
        }
        return (true);
    }
    private bool DeflateSlow(bool isFinishing, bool flaDeflater)
    {
        if (lookahead < 262 && !isFinishing)
            return (false);
        while (lookahead >= 262 || isFinishing)
        {
          if (lookahead == 0)
          {
            // A pending literal is written before the last span.
            if (previousAvailable)
              huffman.hey(slidingWindow[stringStart - 1] & 255);
            previousAvailable = false;
            huffman.hew(slidingWindow, blockStart, stringStart - blockStart, flaDeflater);
            blockStart = stringStart;
            return (false);
          }
          if (stringStart >= 65274)
            SlideWindow();
          // num2 and num1 keep the match found at the previous position, which began one byte
          // before stringStart.
          int num2 = matchStart;
          int num1 = matchLength;
          if (lookahead >= 3)
          {
            int curMatch = InsertString();
            // A new match of 5 bytes or less is dropped by setting matchLength to 2. That happens
            // under the Filtered strategy, or when the match is 3 bytes long and more than 4096
            // bytes back.
            if (strategy != PresetDictionary.HuffmanOnly && curMatch != 0 && stringStart - curMatch <= 32506 && (FindLongestMatch(curMatch) && matchLength <= 5) && (strategy == PresetDictionary.Filtered || matchLength == 3 && stringStart - matchStart > 4096))
                matchLength = 2;
          }
          // The previous match is written unless the current position found a longer one.
          // Otherwise the previous byte becomes a literal and the current position is held as
          // pending.
          if (num1 >= 3 && matchLength <= num1)
          {
            huffman.hez(stringStart - 1 - num2, num1);
            // The match began at stringStart - 1, so it advances num1 - 1 more positions. For num1
            // of 5 the loop runs 3 times and one more step follows, ending at the match's end.
            int num4 = num1 - 2;
            do
            {
              stringStart++;
              lookahead--;
              if (lookahead >= 3)
                InsertString();
            }
            while (--num4 > 0);
            stringStart++;
            lookahead--;
            previousAvailable = false;
            matchLength = 2;
          }
          else
          {
            if (previousAvailable)
            {
              huffman.hey(slidingWindow[stringStart - 1] & 255);
            }
            previousAvailable = true;
            stringStart++;
            lookahead--;
          }
          if (huffman.hex())
          {
            // A pending literal is left out of the span so it goes with the next block. The block
            // is final only when nothing is pending and no lookahead remains.
            int num6 = stringStart - blockStart;
            if (previousAvailable)
                --num6;
            bool _final = flaDeflater && lookahead == 0 && !previousAvailable;
            huffman.hew(slidingWindow, blockStart, num6, _final);
            blockStart += num6;
            return (!_final);
          }
        }
        return (true);
    }
}
