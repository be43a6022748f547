using System;

namespace Cyledex.CyledexTypeSystem.Framework
{
    /// <summary>
    /// Converts a value to a target type and back.
    /// </summary>
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter);

        object ConvertBack(object value, Type targetType, object parameter);
    }
}
