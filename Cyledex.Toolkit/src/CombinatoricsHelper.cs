/// <summary>
/// Computes the zero-based position of widths among all sequences with the same length and sum,
/// ordered element by element. At each position it adds, for every smaller positive value there,
/// the number of ways to finish the rest, C(rest-1, parts-1). Completions with an element above
/// maxWidth are subtracted, and with noNarrow so are those containing no 1. Combinations computes
/// C(n,r) in integers, multiplying down from n while dividing by 1, 2, ... in step, so every
/// division is exact. Example: {2,1} gives 1, after (1,2).
/// </summary>
internal static class CombinatoricsHelper
{
	public static int CountSequences(int[] widths, int maxWidth, bool noNarrow)
	{
		int elementCount = widths.Length;
		int remaining = 0;
		foreach (int width in widths)
		{
			remaining += width;
		}
		int value = 0;
		int narrowMask = 0;
		for (int element = 0; element < elementCount - 1; element++)
		{
			int elementWidth = 1;
			narrowMask |= 1 << element;
			while (elementWidth < widths[element])
			{
				int subValue = Combinations(remaining - elementWidth - 1, elementCount - element - 2);
				if (noNarrow && narrowMask == 0 && remaining - elementWidth - (elementCount - element - 1) >= elementCount - element - 1)
				{
					subValue -= Combinations(remaining - elementWidth - (elementCount - element), elementCount - element - 2);
				}
				if (elementCount - element - 1 > 1)
				{
					int lessValue = 0;
					for (int largest = remaining - elementWidth - (elementCount - element - 2); largest > maxWidth; largest--)
					{
						lessValue += Combinations(remaining - elementWidth - largest - 1, elementCount - element - 3);
					}
					subValue -= lessValue * (elementCount - 1 - element);
				}
				else if (remaining - elementWidth > maxWidth)
				{
					subValue--;
				}
				value += subValue;
				elementWidth++;
				narrowMask &= ~(1 << element);
			}
			remaining -= elementWidth;
		}
		return value;
	}

	private static int Combinations(int n, int r)
	{
		int minDenominator;
		int maxDenominator;
		if (n - r > r)
		{
			minDenominator = r;
			maxDenominator = n - r;
		}
		else
		{
			minDenominator = n - r;
			maxDenominator = r;
		}
		int result = 1;
		int divisor = 1;
		for (int factor = n; factor > maxDenominator; factor--)
		{
			result *= factor;
			if (divisor <= minDenominator)
			{
				result /= divisor;
				divisor++;
			}
		}
		while (divisor <= minDenominator)
		{
			result /= divisor;
			divisor++;
		}
		return result;
	}
}
