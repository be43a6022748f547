/*
 * Holds three static string-to-index dictionaries, keyed by name, alias and code.
 */
using System.Collections.Generic;

internal sealed class FieldTypeCache
{
    internal static Dictionary<string, int> NameToIndex;
    internal static Dictionary<string, int> AliasToIndex;
    internal static Dictionary<string, int> CodeToIndex;
}
