/*
 * Encodes a string of printable ASCII for a Code128 barcode font: StringToBarcode chooses a start
 * character, packs digit runs two per symbol, copies other characters singly, then appends a
 * weighted modulo-103 check character and a stop character. IsNumber tells it whether enough
 * digits start at a given position.
 */
using System.Web;

namespace EvalReport
{
    public class BarcodeConverter
    {
        public static string StringToBarcode(string value)
        {
            // Code128 encoder.

            int CheckSum, TempValue;
            // True means characters are copied one at a time; false means digits are packed in
            // pairs until fewer than two digits follow.
            bool InCTable = true;
            bool IsValidString = true;

            string value128 = string.Empty;
            // Empty input, or any character outside 32 to 126, returns an empty string.
            if (value.Length > 0)
            {
                for (int i = 0; i < value.Length; i++)
                {
                    TempValue = char.Parse(value.Substring(i, 1));
                    if (TempValue < 32 || TempValue > 126)
                    {
                        IsValidString = false;
                        break;
                    }
                }
                if (IsValidString)
                {
                    int j = 0;
                    while (j < value.Length)
                    {
                        if (InCTable)
                        {
                            // Four digits are needed at the start or when exactly four characters
                            // remain, otherwise six; for "1234AB" START C is written, then "12"
                            // and "34" are packed.
                            int MinNum = (j == 0 || (j + 4) == value.Length) ? 4 : 6;
                            int t = IsNumber(value, j, MinNum);
                            if (t < 0)
                            {
                                if (j == 0) value128 = 'Í'.ToString(); // START C
                                else value128 += 'Ç'.ToString(); // C
                                InCTable = false;
                            }
                            else
                            {
                                if (j == 0) value128 = 'Ì'.ToString(); // START B
                            }
                        }
                        if (!InCTable)
                        {
                            int t = 2;
                            t = IsNumber(value, j, 2);
                            if (t < 0)
                            {
                                TempValue = int.Parse(value.Substring(j, 2));
                                // Pair values map to characters by the rule the checksum later
                                // undoes: "07" becomes 39.
                                TempValue = (TempValue < 95) ? TempValue + 32 : TempValue + 100;
                                value128 += ((char)TempValue).ToString();
                                j = j + 2;
                            }
                            else
                            {
                                value128 += 'È'.ToString();
                                InCTable = true;
                            }
                        }
                        if (InCTable)
                        {
                            value128 += value.Substring(j, 1);
                            j++;
                        }
                    }
                    CheckSum = 0;
                    // The start value counts once and each later symbol is weighted by its
                    // position, mod 103, before the result is mapped back by the pair rule.
                    for (int i = 0; i < value128.Length; i++)
                    {
                        TempValue = char.Parse(value128.Substring(i, 1));
                        TempValue = (TempValue < 127) ? TempValue - 32 : TempValue - 100;
                        if (i == 0) CheckSum = TempValue;
                        else CheckSum = (CheckSum + (i * TempValue)) % 103;
                    }
                    CheckSum = (CheckSum < 95) ? CheckSum + 32 : CheckSum + 100;
                    value128 = value128 + ((char)CheckSum).ToString() + 'Î'.ToString();
                }
            }
            return value128;
        }

        /// <summary>
        /// Returns -1 only when all MinCharPos characters from CharPos are digits; otherwise it
        /// returns a non-negative value, e.g. "12a4" at 0 with 4 returns 2, the offset of the
        /// non-digit.
        /// </summary>
        private static int IsNumber(string InputValue, int CharPos, int MinCharPos)
        {
            MinCharPos -= 1;
            if ((CharPos + MinCharPos) < InputValue.Length)
            {
                while (MinCharPos >= 0)
                {
                    if (char.Parse(InputValue.Substring(CharPos + MinCharPos, 1)) < '0' ||
                     char.Parse(InputValue.Substring(CharPos + MinCharPos, 1)) > '9')
                    {
                        break;
                    }
                    MinCharPos -= 1;
                }
            }
            return MinCharPos;
        }
    }
}
