/*
 * Immutable pair compared by value: equality and hashing combine both components through their
 * default comparers, so equal pairs can serve as dictionary keys.
 */
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class Pair3<T0, T1>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T0 first;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T1 second;

    [DebuggerHidden]
    public Pair3(T0 first, T1 second)
    {
        this.first = first;
        this.second = second;
    }

    public T0 First()
    {
        return first;
    }

    public T1 Second()
    {
        return second;
    }

    [DebuggerHidden]
    public override bool Equals(object obj)
    {
        // The same reference returns true at once; null or another type returns false.
        return this == obj || (obj is Pair3<T0, T1> other && EqualityComparer<T0>.Default.Equals(first, other.first) && EqualityComparer<T1>.Default.Equals(second, other.second));
    }

    [DebuggerHidden]
    public override int GetHashCode()
    {
        // The first hash is mixed in by multiplication before the second is added, so swapped
        // components normally hash differently.
        return (-186916968 + EqualityComparer<T0>.Default.GetHashCode(first)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(second);
    }

    [DebuggerHidden]
    public override string ToString()
    {
        return string.Format(null, ResourceStrings2.DecodeString(1197404804), first?.ToString(), second?.ToString());
    }
}
