/// <summary>
/// Pairs two sequences element by element through selector, lazily, and disposes both enumerators
/// when iteration ends or is abandoned.
/// </summary>
internal static class EnumerableExtensions {
	private static System.Collections.Generic.IEnumerable<T> Zip<A, B, T>(this System.Collections.Generic.IEnumerable<A> first, System.Collections.Generic.IEnumerable<B> second, System.Func<A, B, T> selector) {
		using (System.Collections.Generic.IEnumerator<A> firstEnumerator = first.GetEnumerator())
		{
			using (System.Collections.Generic.IEnumerator<B> secondEnumerator = second.GetEnumerator())
			{
				// The && stops at the shorter sequence, so the result has the shorter length.
				while (firstEnumerator.MoveNext() && secondEnumerator.MoveNext())
				{
					yield return selector(firstEnumerator.Current, secondEnumerator.Current);
				}
			}
		}
	}
}
