/*
 * Array helpers: HasValues tells whether an array has elements, and ValueOrDefault returns its
 * first element or the type's default. Both throw ArgumentNullException on null.
 */
using System;

internal static class TypeExtensions
{
    internal static bool HasValues<T>(T[] sourceCollection)
    {
        if (sourceCollection == null)
            throw new ArgumentNullException();

        return sourceCollection.Length > 0;
    }

    internal static T ValueOrDefault<T>(T[] sourceCollection)
    {
        if (sourceCollection == null)
            throw new ArgumentNullException();
        
        if (sourceCollection.Length == 0)
            return default(T);

        return sourceCollection[0];
    }
}
