/*
 * Reads Unicode code points from UTF-16 strings, merging a high and low surrogate into one value.
 * An out flag reports whether two chars were consumed.
 */
using System;
using System.Collections.Generic;

namespace Cyledex.Toolkit.Fonts
{
    internal static class UnicodeChar
    {
        public static int Get(string str, int charIndex, out bool isSurrogatePair)
        {
            isSurrogatePair = Char.IsSurrogatePair(str, charIndex);
            if (isSurrogatePair)
            {
                return Char.ConvertToUtf32(str, charIndex);
            }
            return str[charIndex];
        }

        public static int GetBackwards(string str, int charIndex, out bool isSurrogatePair)
        {
            // For backward scanning: if charIndex holds the low half of a pair, the code point is
            // decoded from the preceding high half, and the flag tells the caller to step back two
            // chars.
            if (Char.IsLowSurrogate(str, charIndex))
            {
                if (charIndex > 0)
                {
                    isSurrogatePair = Char.IsSurrogatePair(str, charIndex - 1);
                    if (isSurrogatePair)
                    {
                        return Char.ConvertToUtf32(str, charIndex - 1);
                    }
                    else
                    {
                        return str[charIndex];
                    }
                }
                else
                {
                    isSurrogatePair = false;
                    return str[charIndex];
                }
            }

            isSurrogatePair = false;
            return str[charIndex];
        }

        public static int[] ConvertStringToUtf32CodePoints(string str)
        {
            List<int> result = new List<int>(str.Length);
            for (int i = 0; i < str.Length; i++)
            {
                bool isSurrogatePair;
                int utf32 = UnicodeChar.Get(str, i, out isSurrogatePair);
                if (isSurrogatePair)
                {
                    i++;
                }
                result.Add(utf32);
            }

            return result.ToArray();
        }
    }
}
