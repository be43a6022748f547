/*
 * Categories of formatted value types; Unknown comes first, so it is the default value zero.
 */
namespace Cyledex.Toolkit.Reporting.Office.AddIn;

public enum FormattedValueTypeCategory
{
    Unknown,

    String,

    Number,

    DateTime
}
