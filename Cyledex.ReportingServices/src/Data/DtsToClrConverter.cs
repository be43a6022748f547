/*
 * Converts values in both directions between DTS simple values and plain CLR values. Convert
 * unwraps a DtsSimpleValue into its ClrValue. ConvertBack wraps a string, decimal, bool or
 * DateTime in a new instance of the matching simple type from the TypeManager passed to the
 * constructor. Both methods pass null through as null and throw for any other input.
 */
using System;
using Cyledex.Dml;
using Cyledex.CyledexTypeSystem.Data;
using Cyledex.CyledexTypeSystem.Framework;
using Cyledex.CyledexTypeSystem.Metadata;
using Cyledex.CyledexTypeSystem.Metadata.Converters;

namespace Cyledex.ReportingServices.Data
{
    internal class DtsToClrConverter : IValueConverter
    {
        private TypeManager _dtsTypeManager;

        public DtsToClrConverter(TypeManager dtsTypeManager)
        {
            _dtsTypeManager = dtsTypeManager;
        }

        /// <summary>
        /// targetType appears only in the error message and parameter is never read; the result
        /// depends only on the runtime type of value.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter)
        {
            if (value == null) return null;

            var dtsSimpleValue = value as DtsSimpleValue;
            if (dtsSimpleValue != null)
            {
                return dtsSimpleValue.ClrValue;
            }

            throw new Exception(string.Format("Cannot implicitly convert DTS type '{0}' to '{1}'", value.GetType(),
                targetType));
        }

        public object ConvertBack(object value, Type targetType, object parameter)
        {
            if (value == null) return null;
            // Matching is by exact runtime type. For example, the decimal 3.5 becomes
            // SimpleTypeNumber.CreateInstance(3.5), while an int or a double matches no branch and
            // reaches the exception.
            if (value is string)
                return _dtsTypeManager.SimpleTypeText.CreateInstance(value);
            if (value is decimal)
                return _dtsTypeManager.SimpleTypeNumber.CreateInstance(value);
            if (value is bool || value is bool?)
                return _dtsTypeManager.SimpleTypeBinary.CreateInstance(value);
            if (value is DateTime || value is DateTime?)
                return _dtsTypeManager.SimpleTypeDateTime.CreateInstance(value);

            throw new Exception(string.Format("Cannot implicitly convert DTS type '{0}' to '{1}'", targetType,
                value.GetType()));
        }
    }
}
