/*
 * Wraps a path string that must start with '/', serving as a ContentItem that an ObjectWriter
 * writes through WriteNumericValue. Equality, hashing, the == and != operators against strings,
 * and the nested comparer all work on that path text.
 */
using System;
using System.Collections.Generic;

internal sealed class NumericValue2 : ContentItem
{
    private readonly string _path;

    /// <summary>
    /// Root and the parameterless constructor use one resource path and skip the '/' check the
    /// string constructor makes.
    /// </summary>
    public static readonly NumericValue2 Root = new NumericValue2(ResourceStrings2.GetString(1197406596));

    public NumericValue2()
    {
        _path = ResourceStrings2.GetString(1197406596);
    }

    public NumericValue2(string path)
    {
        if (path == null)
        {
            throw new ArgumentNullException(ResourceStrings2.GetString(1197360436));
        }
        if (path.Length == 0 || path[0] != '/')
        {
            throw new ArgumentException(ResourceStrings.GetMessage19());
        }
        _path = path;
    }

    public override bool Equals(object obj)
    {
        NumericValue2 other = obj as NumericValue2;
        // Against anything that isn't a NumericValue2, the path is compared with obj itself, so a
        // plain string with the same text counts as equal and null gives false.
        return ReferenceEquals(other, null) ? _path.Equals(obj) : _path.Equals(other._path);
    }

    public override int GetHashCode()
    {
        return _path.GetHashCode();
    }

    public string GetPathString()
    {
        return _path;
    }

    public override string ToString()
    {
        return _path;
    }

    public static bool operator ==(NumericValue2 value, string path)
    {
        if (ReferenceEquals(value, null))
        {
            return path == null;
        }
        return value._path == path;
    }

    public static bool operator !=(NumericValue2 value, string path)
    {
        if (ReferenceEquals(value, null))
        {
            return path != null;
        }
        return value._path != path;
    }

    internal override void WriteObject(ObjectWriter writer)
    {
        writer.WriteNumericValue(this);
    }

    public static PackUriComparer CreateComparer()
    {
        return new PackUriComparer();
    }

    public sealed class PackUriComparer : IComparer<NumericValue2>
    {
        public int Compare(NumericValue2 x, NumericValue2 y)
        {
            if (x != null)
            {
                if (y != null)
                {
                    // Non-null sorts before null, two nulls tie, and paths compare ordinally, so
                    // "/B" comes before "/a".
                    return string.Compare(x._path, y._path, StringComparison.Ordinal);
                }
                return -1;
            }
            if (y != null)
            {
                return 1;
            }
            return 0;
        }
    }
}
