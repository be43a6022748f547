/*
 * Maps each DateTimeComponents value to its serialized text, "date-time", "date" or "time",
 * through the generic enum serialization base.
 */
using Cyledex;
using Cyledex.Xml;
using Cyledex.Toolkit.Reporting.Data.Hdm;

internal sealed class DateTimeComponentsSerializer : EnumSerialization<DateTimeComponentsSerializer, DateTimeComponents>
{
    protected override string Map(DateTimeComponents val)
    {
        switch (val)
        {
            case DateTimeComponents.DateAndTime:
                return "date-time";
            case DateTimeComponents.DateOnly:
                return "date";
            case DateTimeComponents.TimeOnly:
                return "time";
            default:
                // Any value outside the three named members throws instead of writing text.
                throw new InvalidValueException<DateTimeComponents>(val);
        }
    }
}
