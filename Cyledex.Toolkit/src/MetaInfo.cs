/*
 * Builds a lookup of key metadata by reflecting over the public static fields of a type, inherited
 * ones included, and storing an entry for each field marked with exactly one KeyInfoAttribute,
 * keyed by that field's string value. The indexer then returns the entry for a name, or null when
 * none exists.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Cyledex.Pdf.Pdf;

internal sealed class MetaInfo
{
    internal readonly Dictionary<string, KeyInfoEntry> Entries = new Dictionary<string, KeyInfoEntry>();

    public MetaInfo(Type keysType)
    {
        foreach (FieldInfo fi in keysType.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy))
        {
            object[] attr = fi.GetCustomAttributes(typeof(KeyInfoAttribute), false);
            // Fields without the attribute are skipped, and because inherit is false, only
            // attributes declared on the field itself count.
            if (attr.Length == 1)
            {
                KeyInfoEntry key = new KeyInfoEntry((KeyInfoAttribute)attr[0]);
                // The cast means a marked field whose value is not a string throws
                // InvalidCastException while the constructor runs.
                key.SetName((string)fi.GetValue(null));
                // The indexer assignment never throws on a repeated name; a later field with the
                // same name replaces the earlier entry.
                Entries[key.GetName()] = key;
            }
        }
    }

    [IndexerName("Entry")]
    public KeyInfoEntry this[string name]
    {
        get
        {
            KeyInfoEntry key;
            // On a miss, TryGetValue leaves key null, so callers must check the result; a null
            // name throws ArgumentNullException.
            Entries.TryGetValue(name, out key);
            return key;
        }
    }
}
