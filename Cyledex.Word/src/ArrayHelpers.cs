/*
 * Returns an array's first element, or the element type's default value when the array is empty.
 */
using System;
using System.Xml.Schema;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

internal static class ArrayHelpers
{
    internal static T FirstOrDefaultItem<T>(T[] e)
    {
        if (e == null) throw new ArgumentNullException();
        return e.Length == 0 ? default(T) : e[0];
    }
}
