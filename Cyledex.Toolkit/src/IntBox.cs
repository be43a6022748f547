/*
 * Wraps one immutable int so it can be written through ObjectWriter and converted with
 * IConvertible. Widening conversions return the value directly, while narrower and unsigned
 * targets go through Convert, which throws OverflowException when the value does not fit.
 */
using System;
using System.Globalization;

internal sealed class IntBox : WriteableBase, IConvertible
{
    private readonly int value;
    /// <summary>
    /// Leaves value at the int default of 0.
    /// </summary>
    public IntBox()
    {
    }
    public IntBox(int value)
    {
        this.value = value;
    }
    public int GetValue()
    {
        return value;
    }
    /// <summary>
    /// Uses the invariant culture so output never depends on the current thread culture, unlike the
    /// IConvertible ToString, which honours the provider passed in.
    /// </summary>
    public override string ToString()
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }
    internal override void WriteObject(ObjectWriter writer)
    {
        writer.ybb(this);
    }
    /// <summary>
    /// Negative values throw OverflowException, since they have no unsigned equivalent.
    /// </summary>
    ulong IConvertible.ToUInt64(IFormatProvider provider)
    {
        return Convert.ToUInt64(value);
    }
    sbyte IConvertible.ToSByte(IFormatProvider provider)
    {
        throw new InvalidCastException();
    }
    double IConvertible.ToDouble(IFormatProvider provider)
    {
        return value;
    }
    DateTime IConvertible.ToDateTime(IFormatProvider provider)
    {
        return default(DateTime);
    }
    /// <summary>
    /// Implicit conversion can round: 16777217 becomes 16777216f because float has 24 significant
    /// bits.
    /// </summary>
    float IConvertible.ToSingle(IFormatProvider provider)
    {
        return value;
    }
    /// <summary>
    /// Any nonzero value gives true.
    /// </summary>
    bool IConvertible.ToBoolean(IFormatProvider provider)
    {
        return Convert.ToBoolean(value);
    }
    int IConvertible.ToInt32(IFormatProvider provider)
    {
        return value;
    }
    ushort IConvertible.ToUInt16(IFormatProvider provider)
    {
        return Convert.ToUInt16(value);
    }
    short IConvertible.ToInt16(IFormatProvider provider)
    {
        return Convert.ToInt16(value);
    }
    string IConvertible.ToString(IFormatProvider provider)
    {
        return value.ToString(provider);
    }
    byte IConvertible.ToByte(IFormatProvider provider)
    {
        return Convert.ToByte(value);
    }
    char IConvertible.ToChar(IFormatProvider provider)
    {
        return Convert.ToChar(value);
    }
    long IConvertible.ToInt64(IFormatProvider provider)
    {
        return value;
    }
    /// <summary>
    /// Reports Int32, so callers that dispatch on TypeCode treat the box as a plain int.
    /// </summary>
    public TypeCode GetTypeCode()
    {
        return TypeCode.Int32;
    }
    decimal IConvertible.ToDecimal(IFormatProvider provider)
    {
        return value;
    }
    object IConvertible.ToType(Type conversionType, IFormatProvider provider)
    {
        return null;
    }
    uint IConvertible.ToUInt32(IFormatProvider provider)
    {
        return Convert.ToUInt32(value);
    }
}
