/*
 * Parses cell references and ranges into zero-based rows and columns, and formats a zero-based
 * position back into column letters and a one-based row number.
 */
using System.Text.RegularExpressions;

internal static class RangeParser
{
	private static readonly Regex cellPattern = new Regex(ResourceStrings2.DecodeString(1197415197), RegexOptions.Compiled);

	public static bool TryParseRange(string text, out CellAddress range)
	{
		// A range is one cell, or two cells separated by a single colon. The counts are inclusive:
		// a start at row 1, column 1 and an end at row 4, column 3 give 3 columns and 4 rows.
		string[] parts = text.Split(':');
		if ((parts.Length == 1 || parts.Length == 2) && TryParseCell(parts[0], out int startRow, out int startColumn))
		{
			int columnCount;
			int rowCount;
			if (parts.Length == 2)
			{
				if (!TryParseCell(parts[1], out int endRow, out int endColumn))
				{
					range = default(CellAddress);
					return false;
				}
				columnCount = endColumn - startColumn + 1;
				rowCount = endRow - startRow + 1;
			}
			else
			{
				columnCount = 1;
				rowCount = 1;
			}
			range = new CellAddress(startRow, startColumn, columnCount, rowCount);
			return true;
		}
		range = default(CellAddress);
		return false;
	}

	public static bool TryParseCell(string text, out int row, out int column)
	{
		row = 0;
		column = 0;
		Match match = cellPattern.Match(text);
		if (!match.Success)
		{
			return false;
		}
		Group columnGroup = match.Groups[ResourceStrings2.DecodeString(1197415283)];
		// A missing column group leaves column 0 and a missing row group gives row 0. A row that
		// is present is taken as one-based, so "5" becomes 4. Each failure resets both outputs to
		// 0.
		if (columnGroup.Success && !IntParser.TryParseColumn(columnGroup.Value, out column))
		{
			row = 0;
			column = 0;
			return false;
		}
		Group rowGroup = match.Groups[ResourceStrings2.DecodeString(1197415241)];
		if (rowGroup.Success)
		{
			if (!int.TryParse(rowGroup.Value, out row))
			{
				row = 0;
				column = 0;
				return false;
			}
			row = row - 1;
		}
		else
		{
			row = 0;
		}
		return true;
	}

	public static string FormatAddress(int row, int column)
	{
		string letters = string.Empty;
		// Uses bijective base 26 with no zero digit: column 0 gives "A" and 25 gives "Z". Column
		// 26 starts with remaining 27, which gives digit 0 ("A") and then remaining 1, giving
		// "AA".
		for (int remaining = column + 1; remaining > 0; remaining = (remaining - 1) / 26)
		{
			int digit = (remaining - 1) % 26;
			letters = ((char)(digit + 'A')).ToString() + letters;
		}
		return letters + (row + 1).ToString();
	}
}
