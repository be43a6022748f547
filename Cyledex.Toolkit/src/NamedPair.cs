/*
 * Immutable generic pair with value equality: two pairs are equal when both items match under
 * EqualityComparer<T>.Default, and the hash combines both items' hashes. ToString renders null
 * items as empty text, for example "<a, >".
 */
using System;
using System.Collections.Generic;

internal sealed class NamedPair<T0, T1>
{
    [System.Diagnostics.DebuggerHidden]
    public NamedPair(T0 item1, T1 item2)
    {
        this.first = item1;
        this.second = item2;
    }

    public T0 GetFirst()
    {
        return first;
    }

    public T1 GetSecond()
    {
        return second;
    }

    /// <inheritdoc/>
    [System.Diagnostics.DebuggerHidden]
    public override Boolean Equals(object obj)
    {
        NamedPair<T0, T1> other = obj as NamedPair<T0, T1>;
        // ReferenceEquals short-circuits identical instances; the as cast makes objects of any
        // other type unequal, including pairs with different type arguments.
        return ReferenceEquals(this, other) || (other != null) && EqualityComparer<T0>.Default.Equals(this.first, other.first) && EqualityComparer<T1>.Default.Equals(this.second, other.second);
    }

    /// <inheritdoc/>
    [System.Diagnostics.DebuggerHidden]
    public override Int32 GetHashCode()
    {
        // Equal pairs give equal hashes because each item is hashed by the same default comparer
        // that Equals uses.
        return (((-1521134295) * ((806171782) + EqualityComparer<T0>.Default.GetHashCode(this.first))) + EqualityComparer<T1>.Default.GetHashCode(this.second));
    }

    [global::System.Diagnostics.DebuggerHidden]
    public override System.String ToString()
    {
        return string.Format("<{0}, {1}>", this.first == null ? null : this.first.ToString(), this.second == null ? null : this.second.ToString());
    }

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 first;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T1 second;
}
