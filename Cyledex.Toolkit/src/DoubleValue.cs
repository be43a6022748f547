/// <summary>
/// Wraps a double with implicit conversions both ways, so it can stand wherever a double is
/// expected. ToString throws InvalidUsageException instead of formatting the value.
/// </summary>
internal struct DoubleValue
{
    public double Value;

    public DoubleValue(double value)
    {
        Value = value;
    }

    public static implicit operator double(DoubleValue value)
    {
        return value.Value;
    }

    public static implicit operator DoubleValue(double value)
    {
        return new DoubleValue(value);
    }

    public override string ToString()
    {
        throw new InvalidUsageException(ResourceStrings2.DecodeString(1197128237));
    }
}
