/*
 * Describes a named record type whose fields are looked up by name, with optional options and a
 * collection type built from the record type on demand.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Data.Hdm;

[ComVisible(true)]
[DebuggerDisplay("\\{{ToString(),nq}\\}")]
public class RecordType : IType
{
    /// <summary>
    /// Keys come from each field's Name. AddField throws on a duplicate name, and the indexer
    /// throws for an unknown name, while TryGetField returns false instead.
    /// </summary>
    private readonly Dictionary<string, Field> fields = new();
    private CollectionType collectionType;
    private readonly string name;
    private readonly RecordTypeOptions options;

    public RecordType(string name)
        : this(name, null)
    {
    }

    public RecordType(string name, RecordTypeOptions options)
    {
        this.name = name;
        this.options = options;
    }

    public Field this[string fieldName] => this.fields[fieldName];

    public string Name => this.name;

    public RecordTypeOptions Options => this.options;

    public IReadOnlyCollection<Field> Fields => this.fields.Values;

    public CollectionType ConstructCollectionType()
    {
        // Builds the collection type on the first call and caches it, so later calls return that
        // same instance.
        return this.collectionType ?? (this.collectionType = new CollectionType(this));
    }

    public void AddField(Field field)
    {
        this.fields.Add(field.Name, field);
    }

    public bool TryGetField(string fieldName, [NotNullWhen(true)] out Field field)
    {
        return this.fields.TryGetValue(fieldName, out field);
    }

    /// <summary>
    /// A null name gives an empty string, which the debugger display shows inside braces.
    /// </summary>
    public override string ToString() => Name ?? string.Empty;
}
