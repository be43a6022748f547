using System.Text;

namespace Cyledex.Toolkit.Documents.Fields
{
	/// <summary>
	/// Numbers written as letters or Roman numerals for field results.
	/// </summary>
	internal static class NumberText
	{
		private static readonly int[] RomanValues = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
		private static readonly string[] RomanSymbols = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

		/// <summary>
		/// 1 gives A, 26 gives Z, 27 gives AA: the letter repeats once per full cycle of 26. Zero
		/// gives an empty string.
		/// </summary>
		internal static string ToAlphabetic(int number, bool lowerCase)
		{
			return number <= 0 ? string.Empty : new string((char)((number - 1) % 26 + (lowerCase ? 'a' : 'A')), (number - 1) / 26 + 1);
		}

		/// <summary>
		/// Roman numerals by greedy subtraction, e.g. 1994 gives MCMXCIV. Zero gives an empty string.
		/// </summary>
		internal static string BuildInLatinNumbering(int number, bool lowerCase)
		{
			var builder = new StringBuilder();
			for (int i = 0; i < RomanValues.Length; i++)
			{
				for (; number >= RomanValues[i]; number -= RomanValues[i])
					builder.Append(RomanSymbols[i]);
			}
			return lowerCase ? builder.ToString().ToLowerInvariant() : builder.ToString();
		}
	}
}
