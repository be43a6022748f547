using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// Equality by reference, for maps keyed by objects that override Equals (clone maps).
/// </summary>
internal sealed class ComparerProvider<T> : IEqualityComparer<T> where T : class
{
    private static readonly ComparerProvider<T> comparer = new ComparerProvider<T>();

    public static IEqualityComparer<T> GetComparer() => comparer;

    public bool Equals(T x, T y) => ReferenceEquals(x, y);

    public int GetHashCode(T obj) => RuntimeHelpers.GetHashCode(obj);
}
