/*
 * Holds data source definitions and looks them up by their source's name or by the source object
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

internal sealed class DataSourceDefinitionCollection : List<DataSourceDefinition>
{
    public DataSourceDefinitionCollection() { }

    /// <summary>
    /// The indexer throws when no definition has the name; every name lookup here uses exact string
    /// equality.
    /// </summary>
    public DataSourceDefinition this[string name] => TryGetByName(name, out var definition) ? definition : throw new Exception(ResourceStrings2.DecodeString(1197415239) + name + ResourceStrings2.DecodeString(1197415239));

    public bool ContainsName(string name)
    {
        return this.Any(item => item.GetSource().GetName().Equals(name));
    }

    public bool TryGetByName(string name, [NotNullWhen(true)] out DataSourceDefinition? definition)
    {
        // SingleOrDefault throws if two definitions share the name, whereas ContainsName only
        // checks that at least one exists.
        definition = this.SingleOrDefault(item => item.GetSource().GetName().Equals(name));

        return definition != null;
    }

    public bool TryGetByReference(DataSourceModel model, [NotNullWhen(true)] out DataSourceDefinition? definition)
    {
        // Matches by object identity, not by name.
        definition = this.SingleOrDefault(item => ReferenceEquals(item.GetSource(), model));

        return definition != null;
    }
}
