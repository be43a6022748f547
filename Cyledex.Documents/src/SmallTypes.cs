using System;
using System.Collections.Generic;
using Cyledex.Documents.ObjectModel;

/// <summary>
/// A reference found while cloning whose target was not cloned yet: once the whole tree is cloned,
/// the owner's property is pointed at the target's clone.
/// </summary>
internal sealed class PendingReference
{
    public PendingReference(DocumentObject owner, FormatContext property, DocumentObject obj)
    {
        Owner = owner;
        Property = property;
        Obj = obj;
    }

    public DocumentObject Owner { get; private set; }
    public FormatContext Property { get; private set; }
    public DocumentObject Obj { get; private set; }
}

/// <summary>
/// A grid of items by row and column, holding only the positions that are set.
/// </summary>
internal sealed class SparseGrid<T>
{
    private readonly Dictionary<long, T> items = new Dictionary<long, T>();
    private readonly bool allowOverwrite;

    public SparseGrid(bool allowOverwrite)
    {
        this.allowOverwrite = allowOverwrite;
    }

    public T this[int row, int column]
    {
        get
        {
            T item;
            items.TryGetValue(Key(row, column), out item);
            return item;
        }
        set
        {
            if (!allowOverwrite && items.ContainsKey(Key(row, column)))
                throw new InvalidOperationException(string.Format("The grid position ({0}, {1}) is already set.", row, column));
            items[Key(row, column)] = value;
        }
    }

    private static long Key(int row, int column)
    {
        return ((long)row << 32) | (uint)column;
    }
}

/// <summary>Base of the errors raised while importing a document.</summary>
internal class ImportErrorBase : Exception
{
    public ImportErrorBase() { }
    public ImportErrorBase(string message) : base(message) { }
    public ImportErrorBase(string message, Exception innerException) : base(message, innerException) { }
}

/// <summary>Base of the errors raised while processing a document.</summary>
internal class ProcessingException : Exception
{
    public ProcessingException() { }
    public ProcessingException(string message) : base(message) { }
    public ProcessingException(string message, Exception innerException) : base(message, innerException) { }
}

/// <summary>Base of small immutable option values compared by value.</summary>
internal abstract class ValueBase
{
}

/// <summary>
/// Marks the start or end of a block of content (such as a content control) in a story; it has no
/// visible content of its own.
/// </summary>
internal sealed class BlockMarker : Element
{
}

/// <summary>
/// A colour as a 32-bit ARGB value: alpha in the top byte, then red, green and blue.
/// </summary>
internal struct ArgbColor
{
    private readonly long value;

    public ArgbColor(long value)
    {
        this.value = value;
    }

    public byte A { get { return (byte)(value >> 24); } }
    public byte R { get { return (byte)(value >> 16); } }
    public byte G { get { return (byte)(value >> 8); } }
    public byte B { get { return (byte)value; } }

    public static bool operator ==(ArgbColor a, ArgbColor b) { return a.value == b.value; }
    public static bool operator !=(ArgbColor a, ArgbColor b) { return a.value != b.value; }
    public override bool Equals(object obj) { return obj is ArgbColor && ((ArgbColor)obj).value == value; }
    public override int GetHashCode() { return value.GetHashCode(); }
    public override string ToString() { return value.ToString("X8"); }
}
