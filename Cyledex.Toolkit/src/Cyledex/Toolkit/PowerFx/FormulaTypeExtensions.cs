/*
 * Maps Power Fx formula types to display names and sorts them into primitive or not. Both methods
 * are pure pattern checks on the runtime type and keep no state.
 */
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.PowerFx
{
    internal static class FormulaTypeExtensions
    {
        /// <summary>
        /// Retrieves the name of the formula type passed as an argument.
        /// </summary>
        /// <param name="formulaType">The type whose name to return.</param>
        /// <returns>A <see cref="String"/> object representing the name of the type.</returns>
        public static string GetName(this FormulaType formulaType)
        {
            // Arms are tried from top to bottom. Option sets use their set name, records use their
            // user-visible name, and tables use that name plus "[]". Any type not listed, such as
            // DateTimeNoTimeZoneType or BlankType, falls through to its CLR class name.
            return formulaType switch
            {
                DecimalType => "Decimal",
                NumberType => "Number",
                BooleanType => "Boolean",
                StringType => "String",
                DateType => "Date",
                DateTimeType => "DateTime",
                TimeType => "Time",
                HyperlinkType => "Hyperlink",
                ColorType => "Color",
                GuidType => "Guid",
                OptionSetValueType optionSetValue => (string)optionSetValue.OptionSetName,
                RecordType recordType => recordType.UserVisibleTypeName,
                TableType tableType => $"{tableType.UserVisibleTypeName}[]",
                BlobType => "Blob",
                _ => formulaType.GetType().Name,
            };
        }

        public static bool GetIsPrimitiveType(this FormulaType formulaType)
        {
            // Aggregate, option-set and blob types give false. This list also counts BlankType and
            // DateTimeNoTimeZoneType as primitive, although GetName has no special name for them.
            return formulaType is BlankType
                or BooleanType
                or NumberType
                or DecimalType
                or StringType
                or TimeType
                or DateType
                or DateTimeType
                or DateTimeNoTimeZoneType
                or HyperlinkType
                or ColorType
                or GuidType
                ? true
                : false;
        }
    }
}
