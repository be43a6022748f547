using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Reflection;

namespace Cyledex.ClrTypeSystem.Metadata
{
    /// <summary>
    /// The class is for internal use only. It may change at any time, and should not be used for anything else.
    /// </summary>
    internal static class HelperMethods
    {
        /// <summary>
        /// Gets the type of the collection item.
        /// </summary>
        /// <param name="collectionType">Type of the collection.</param>
        public static Type GetCollectionItemType(Type collectionType)
        {
            // Non-enumerable types yield null; any enumerable type yields a non-null result, at
            // worst object.
            if (!typeof(IEnumerable).IsAssignableFrom(collectionType))
                return null;

            // GetInterfaces includes inherited interfaces, so a class deriving from List<int>
            // still finds IEnumerable<int> here.
            IEnumerable<Type> interfaces = collectionType.GetInterfaces();

            // if the type is an interface, it doesn't list itself as one of its interfaces
            if (collectionType.IsInterface)
                interfaces = interfaces.Concat(new[] { collectionType });

            // if the type's GENERIC IMPLEMENTATION of IEnumerable<T> can be found, use that
            foreach (var i in interfaces)
            {
                // The first IEnumerable<T> in interface order wins, so a type implementing two of
                // them gets whichever reflection lists first.
                if (i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                    return i.GetGenericArguments().First();
            }

            // otherwise, find the indexer property, and use that
            PropertyInfo indexer = collectionType.GetProperties().FirstOrDefault(p =>
            {
                // Only a one-argument indexer counts; "Item" is the default indexer name, so a
                // renamed indexer or a two-dimensional one is skipped.
                if (p.Name == "Item")
                    return p.GetIndexParameters().Length == 1;
                return false;
            });
            if (indexer != null)
                return indexer.PropertyType;

            // A non-generic enumerable with no usable indexer, such as ArrayList without an Item
            // match, falls back to object.
            return typeof(object);
        }

        /// <summary>
        /// Gets the type of a member.
        /// </summary>
        /// <param name="member">The member that have a type.</param>
        public static Type GetMemberType(MemberInfo member)
        {
            PropertyInfo property = member as PropertyInfo;
            // Anything that is not a property is cast to FieldInfo, so a method or event throws
            // InvalidCastException.
            return property != null ? property.PropertyType : ((FieldInfo)member).FieldType;
        }
    }
}
