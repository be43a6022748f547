/*
 * Two shared static maps from strings to ints, null unless assigned.
 */
using System.Collections.Generic;

internal sealed class NodeIndexes
{
	internal static Dictionary<string, int> NameIndex;
	internal static Dictionary<string, int> AttributeIndex;
}
