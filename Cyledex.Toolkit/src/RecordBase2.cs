/// <summary>
/// Holds a label and four integer values, exposed only through get/set method pairs, and gives them
/// value semantics. Equals, GetHashCode and the operators compare the five fields together with the
/// type returned by GetEqualityType, so derived types can keep their instances apart. ToString
/// builds text through the overridable AppendFields hook. Derived types must supply CreateCopy.
/// </summary>
internal abstract class RecordBase2 : System.IEquatable<RecordBase2>
{
    private string mName;
    private int mStart;
    private int mEnd;
    private int mLength;
    private int mPosition;
    public abstract RecordBase2 CreateCopy();
    protected RecordBase2(string aName, int aStart, int aEnd, int aLength, int aPosition)
    {
        mName = aName;
        mStart = aStart;
        mEnd = aEnd;
        mLength = aLength;
        mPosition = aPosition;
    }
    /// <summary>
    /// Copies the five fields straight from the given instance; a null original throws when its
    /// fields are read.
    /// </summary>
    protected RecordBase2(RecordBase2 original)
    {
        mName = original.mName;
        mStart = original.mStart;
        mEnd = original.mEnd;
        mLength = original.mLength;
        mPosition = original.mPosition;
    }
    /// <summary>
    /// Both Equals and GetHashCode use this value, so a derived type that returns its own type here
    /// is never equal to a base or sibling instance, even with identical fields.
    /// </summary>
    protected virtual System.Type GetEqualityType()
    {
        return typeof(RecordBase2);
    }
    public string GetLabel()
    {
        return mName;
    }
    public void SetLabel(string value)
    {
        mName = value;
    }
    public int GetFirstValue()
    {
        return mStart;
    }
    public void SetFirstValue(int value)
    {
        mStart = value;
    }
    public int GetSecondValue()
    {
        return mEnd;
    }
    public void SetSecondValue(int value)
    {
        mEnd = value;
    }
    public int GetThirdValue()
    {
        return mLength;
    }
    public void SetThirdValue(int value)
    {
        mLength = value;
    }
    public int GetFourthValue()
    {
        return mPosition;
    }
    public void SetFourthValue(int value)
    {
        mPosition = value;
    }
    public override string ToString()
    {
        // Text pieces come from ResourceStrings2 by numeric id; the space before the closing brace
        // is added only when AppendFields reports that it wrote something.
        System.Text.StringBuilder builder = new System.Text.StringBuilder(ResourceStrings2.GetString(1197419094));
        builder.Append(ResourceStrings2.GetString(1197425651));
        if (AppendFields(builder))
        {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }
    protected virtual bool AppendFields(System.Text.StringBuilder builder)
    {
        // Throws InsufficientExecutionStackException when the stack is nearly exhausted, which
        // guards long chains of overrides that call back into formatting.
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append(ResourceStrings2.GetString(1197419455));
        builder.Append(GetLabel());
        builder.Append(ResourceStrings2.GetString(1197419394));
        builder.Append(GetFirstValue().ToString());
        builder.Append(ResourceStrings2.GetString(1197419414));
        builder.Append(GetSecondValue().ToString());
        builder.Append(ResourceStrings2.GetString(1197419513));
        builder.Append(GetThirdValue().ToString());
        builder.Append(ResourceStrings2.GetString(1197419471));
        builder.Append(GetFourthValue().ToString());
        // Returning true tells ToString that fields were written; an override can call this base
        // version and then append its own fields.
        return true;
    }
    public static bool operator !=(RecordBase2 left, RecordBase2 right)
    {
        return !(left == right);
    }
    public static bool operator ==(RecordBase2 left, RecordBase2 right)
    {
        // ReferenceEquals makes two nulls equal; a null left with a non-null right gives false
        // without calling Equals.
        return System.Object.ReferenceEquals(left, right) || (left is object && left.Equals(right));
    }
    public override int GetHashCode()
    {
        // Starts from the hash of the equality type, then for each field multiplies the running
        // value by -1521134295 and adds that field's hash. For example, type hash 1 and name hash
        // 0 give -1521134295 after the first step. In the default unchecked context, overflow
        // wraps.
        return (((((System.Collections.Generic.EqualityComparer<System.Type>.Default.GetHashCode(GetEqualityType()) * -1521134295 + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(mName)) * -1521134295 + System.Collections.Generic.EqualityComparer<int>.Default.GetHashCode(mStart)) * -1521134295 + System.Collections.Generic.EqualityComparer<int>.Default.GetHashCode(mEnd)) * -1521134295 + System.Collections.Generic.EqualityComparer<int>.Default.GetHashCode(mLength)) * -1521134295 + System.Collections.Generic.EqualityComparer<int>.Default.GetHashCode(mPosition));
    }
    public override bool Equals(object obj)
    {
        // Any object that is not a RecordBase2 becomes null and so compares unequal.
        return Equals(obj as RecordBase2);
    }
    public virtual bool Equals(RecordBase2 other)
    {
        // Checks the equality type before any field, so instances of different equality types
        // never compare equal; two null labels count as equal.
        return System.Object.ReferenceEquals(this, other) || (other is object && GetEqualityType() == other.GetEqualityType() && System.Collections.Generic.EqualityComparer<string>.Default.Equals(mName, other.mName) && System.Collections.Generic.EqualityComparer<int>.Default.Equals(mStart, other.mStart) && System.Collections.Generic.EqualityComparer<int>.Default.Equals(mEnd, other.mEnd) && System.Collections.Generic.EqualityComparer<int>.Default.Equals(mLength, other.mLength) && System.Collections.Generic.EqualityComparer<int>.Default.Equals(mPosition, other.mPosition));
    }
    public void Unpack(out string outName, out int outStart, out int outEnd, out int outLength, out int outPosition)
    {
        outName = GetLabel();
        outStart = GetFirstValue();
        outEnd = GetSecondValue();
        outLength = GetThirdValue();
        outPosition = GetFourthValue();
    }
}
