/*
 * Helpers that move values to and from strings through TypeDescriptor converters, find the item
 * type of a collection type, and decide whether a property can be read back and written again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Cyledex.Dml.Annotations;

namespace Cyledex.Dml
{
    internal static class Utilities
    {
        /// <summary>
        /// Null counts as representable; any other value needs a converter that handles string in
        /// both directions, so it can be written and read back.
        /// </summary>
        internal static bool CanGetStringRepresentationOfValue(object value)
        {
            if (value == null)
                return true;

            var converter = TypeDescriptor.GetConverter(value);
            if (converter == null)
                return false;

            return converter.CanConvertTo(typeof(string)) && converter.CanConvertFrom(typeof(string));
        }

        internal static string GetStringRepresentationOfValue(object value)
        {
            // Assumes a converter exists, so call CanGetStringRepresentationOfValue first.
            if (value == null)
                return null;

            var converter = TypeDescriptor.GetConverter(value);
            return (string)converter.ConvertTo(value, typeof(string));
        }

        internal static bool TryGetValueFromStringRepresentation(TypeDescriptorContext typeDescriptorContext,
            Type type, string stringValue, out object result, out string errorMessage)
        {
            var converter = TypeDescriptor.GetConverter(type);
            // Validity is checked first, so invalid text yields false and an error message rather
            // than an exception from ConvertFrom.
            if (converter.IsValid(typeDescriptorContext, stringValue))
            {
                errorMessage = null;
                // Invariant culture keeps parsing the same on every machine, so "1.5" reads as one
                // and a half regardless of locale.
                result = converter.ConvertFrom(typeDescriptorContext, CultureInfo.InvariantCulture, stringValue);
                return true;
            }

            // For "abc" and Int32 this reads: 'abc' is not a valid value for 'System.Int32'.
            errorMessage = string.Format("'{0}' is not a valid value for '{1}'.", stringValue, type);
            result = null;
            return false;
        }

        /// <summary>
        /// Returns null for non-enumerable types. List&lt;string&gt; gives string, and a string
        /// gives char through IEnumerable&lt;char&gt;. An enumerable type with neither a generic
        /// interface nor an Item indexer gives object.
        /// </summary>
        public static Type GetCollectionItemType(Type collectionType)
        {
            if (!typeof(IEnumerable).IsAssignableFrom(collectionType))
            {
                return null;
            }
            IEnumerable<Type> interfaces = collectionType.GetInterfaces();
            // GetInterfaces on an interface omits the interface itself, so IEnumerable<int> must
            // be added to be found.
            if (collectionType.IsInterface)
            {
                interfaces = interfaces.Concat(new[] { collectionType });
            }
            foreach (var i in interfaces)
            {
                if (i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                {
                    return i.GetGenericArguments().First();
                }
            }
            // Non-generic collections fall back to the return type of their one-argument Item
            // indexer.
            PropertyInfo indexedProperty =
                collectionType.GetProperties()
                    .FirstOrDefault(p => p.Name == "Item" && p.GetIndexParameters().Length == 1);
            if (indexedProperty != null)
            {
                return indexedProperty.PropertyType;
            }
            return typeof(object);
        }

        /// <summary>
        /// Parameterless GetAccessors returns public accessors only, so two means a public getter
        /// and a public setter.
        /// </summary>
        internal static bool IsPropertyDmlRoundTrippable(PropertyInfo propertyInfo)
        {
            return propertyInfo.GetAccessors().Length == 2;
        }
    }
}
