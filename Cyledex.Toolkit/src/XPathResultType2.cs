using System;

internal sealed class XPathResultType2 : ResultType
{
    private readonly Type targetType;

    private XPathResultType2(Type dataBindingType)
    {
        this.targetType = dataBindingType;
    }

    /// <summary>
    /// Each call creates a new instance, so two results for the same type are distinct objects.
    /// </summary>
    public static XPathResultType2 Of(Type dataBindingType)
    {
        return new XPathResultType2(dataBindingType);
    }

    /// <summary>
    /// Gets the .NET type of this result type.
    /// </summary>
    public Type GetTargetType()
    {
        return this.targetType;
    }

    /// <summary>
    /// Gets the primitive type for the .NET types <see langword="string" />, <see langword="bool" />,
    /// the numeric types <see langword="byte" />, <see langword="short" />, <see langword="int" />, <see langword="long" />,
    /// <see langword="float" />, <see langword="double" />, <see cref="T:System.Decimal" />,
    /// <see cref="T:System.DateTime" /> and <see cref="T:System.TimeSpan" /> and their nullable versions;
    /// any other type returns the default value.
    /// </summary>
    public ResultStyle GetStyle()
    {
        // Types are compared exactly, so enums, char and the unsigned or signed-byte numeric types
        // such as uint, sbyte, ushort and ulong fall through to ResultStyle.Unknown.
        if (targetType == typeof(string))
        { 
            return ResultStyle.String;
        }

        if (targetType == typeof(bool) || targetType == typeof(bool?))
        {
            return ResultStyle.Boolean;
        }

        if (targetType == typeof(byte) || targetType == typeof(byte?) ||
                targetType == typeof(short) || targetType == typeof(short?) ||
                targetType == typeof(int) || targetType == typeof(int?) ||
                targetType == typeof(long) || targetType == typeof(long?) ||
                targetType == typeof(float) || targetType == typeof(float?) ||
                targetType == typeof(double) || targetType == typeof(double?) ||
                targetType == typeof(decimal) || targetType == typeof(decimal?))
        {
            return ResultStyle.Number;
        }

        if (targetType == typeof(DateTime) || targetType == typeof(Nullable<DateTime>))
        {
            return ResultStyle.DateTime;
        }

        // TimeSpan maps to the same style as DateTime.
        if (targetType == typeof(TimeSpan) || targetType == typeof(Nullable<TimeSpan>))
        {
            return ResultStyle.DateTime;
        }

        return ResultStyle.Unknown;
    }
}

internal static class ResultTypeExtensions
{
    /// <summary>The .NET type of an XPath result type; null for no type or a Power Fx type.</summary>
    public static Type GetTargetTypeOrNull(this ResultType resultType) => (resultType as XPathResultType2)?.GetTargetType();
}
