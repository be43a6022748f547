using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Cyledex.AX.Framework.Extensions
{
    /// <summary>
    /// Contains extensions for working with Enum.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Gets the description text of an Enum Value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static string GetDescription(this Enum value)
        {
            // A combined flags value or an undefined numeric value has no field of that name, so
            // fieldInfo is null and the value's string form is returned.
            var fieldInfo = value.GetType().GetField(value.ToString());
            if (fieldInfo == null)
                return value.ToString();

            var attributes = (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
            // Only the first DescriptionAttribute is used; inherited attributes are not searched.
            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;

            // With no DescriptionAttribute the constant name is returned.
            return value.ToString();
        }

        /// <summary>
        /// Gets names of the constants in the specified enumeration.
        /// </summary>
        /// <param name="enumType">Type of the enumeration. </param>
        /// <returns></returns>
        public static string[] GetNames(Type enumType)
        {
            return Enum.GetNames(enumType);
        }

        /// <summary>
        /// Gets the name of the constant of the Enum Value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static string GetName(this Enum value)
        {
            return value.ToString();
        }

        /// <summary>
        /// Gets custom attribute of the Enum.
        /// </summary>
        /// <typeparam name="T">The type of the attribute.</typeparam>
        /// <param name="enumType">Type of the enum.</param>
        /// <returns></returns>
        public static T GetAttributeOfType<T>(this Enum enumType) where T : Attribute
        {
            // Stays null when the member has no attribute of type T.
            T resultAttribute = null;

            // Returns the first member with the value's name. An undefined value's ToString is a
            // number that matches no member, so null is returned and the method does not throw.
            var memberInfo = enumType.GetType().GetMember(enumType.ToString()).FirstOrDefault();
            if (memberInfo != null)
                resultAttribute = memberInfo.GetCustomAttribute<T>();

            return resultAttribute;
        }

        /// <summary>
        /// Case-sensitive parse; throws for a name that is not defined.
        /// </summary>
        public static object Parse(Type enumType, string enumValueName)
        {
            return Parse(enumType, enumValueName, false);
        }

        public static object Parse(Type enumType, string enumValueName, bool ignoreCase)
        {
            // Also accepts numeric strings and comma-separated flag names, as Enum.Parse does.
            return Enum.Parse(enumType, enumValueName, ignoreCase);
        }
    }
}
