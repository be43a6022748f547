using System;

namespace Cyledex.Dml
{
    internal static class TypeExtensions
    {
        /// <summary>
        /// True when a value of this type can be stored as a value of <paramref name="targetType"/>.
        /// </summary>
        internal static bool IsCastableTo(this Type type, Type targetType)
        {
            return targetType.IsAssignableFrom(type);
        }
    }
}
