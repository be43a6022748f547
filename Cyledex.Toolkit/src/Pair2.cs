/*
 * Immutable two-value holder with value equality. Equals and GetHashCode both go through
 * EqualityComparer<T>.Default for each element, so pairs behave consistently as dictionary keys or
 * set members.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class Pair2<T0, T1>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly T0 first;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly T1 second;

  [DebuggerHidden]
  public Pair2(T0 first, T1 second)
  {
    this.first = first;
    this.second = second;
  }

  public T0 First() => this.first;

  public T1 Second() => this.second;

  [DebuggerHidden]
  public override bool Equals(object obj)
  {
    Pair2<T0, T1> other = obj as Pair2<T0, T1>;
    // The same reference returns true at once. A null obj, or a Pair2 with other type arguments,
    // makes the as-cast yield null, and the method returns false.
    return (object) this == (object) other || other != null && EqualityComparer<T0>.Default.Equals(this.first, other.first) && EqualityComparer<T1>.Default.Equals(this.second, other.second);
  }

  [DebuggerHidden]
  public override int GetHashCode()
  {
    // The combination is order-sensitive, so (a, b) and (b, a) usually hash differently. In an
    // unchecked context the arithmetic wraps on overflow.
    return (-1599010039 + EqualityComparer<T0>.Default.GetHashCode(this.first)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(this.second);
  }

  [DebuggerHidden]
  public override string ToString()
  {
    string format = ResourceStrings2.DecodeString(1197404925 /*0x48D85C3D*/);
    object[] args = new object[2];
    T0 firstValue = this.first;
    // A null element becomes a null argument, which string.Format writes as empty text.
    args[0] = (object) firstValue != null ? firstValue.ToString() : null;
    T1 secondValue = this.second;
    args[1] = (object) secondValue != null ? secondValue.ToString() : null;
    return string.Format((IFormatProvider) null, format, args);
  }
}
