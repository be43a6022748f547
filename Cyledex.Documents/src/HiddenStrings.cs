extern alias toolkit;

using System.Linq;
using System.Reflection;

/// <summary>
/// The hidden-string lookups this part calls under several names (ResourceStrings.hwa/GetString/Get,
/// StringLookup, NameLookup, StringTable): all are the decoder the code holds, Cyledex.Toolkit's
/// ResourceStrings2.GetString.
/// </summary>
internal static class ResourceStrings
{
    internal static string hwa(int id) { return toolkit::ResourceStrings2.GetString(id); }
    internal static string GetString(int id) { return toolkit::ResourceStrings2.GetString(id); }
    internal static string Get(int id) { return toolkit::ResourceStrings2.GetString(id); }

    /// <summary>Messages kept by name (not hidden): read from the message table (Cyledex/Documents/ObjectModel/Properties/Resources.resx).</summary>
    internal static string GetString(string name) { return Cyledex.Documents.ObjectModel.Properties.MessageTable.Get(name); }
}

internal static class StringLookup
{
    internal static string GetString(int id) { return toolkit::ResourceStrings2.GetString(id); }
    internal static string hwa(int id) { return toolkit::ResourceStrings2.GetString(id); }
}

internal static class NameLookup
{
    internal static string GetString(int id) { return toolkit::ResourceStrings2.GetString(id); }
}

internal static class StringTable
{
    internal static string Get(int id) { return toolkit::ResourceStrings2.GetString(id); }
    internal static string GetString(int id) { return toolkit::ResourceStrings2.GetString(id); }
    internal static string azt(int id) { return toolkit::ResourceStrings2.GetString(id); }
}

/// <summary>
/// Full manifest name of a resource embedded in this assembly, from its file name.
/// </summary>
internal static class ResourceUtil
{
    internal static string GetResourceFullName(string name)
    {
        return Assembly.GetExecutingAssembly().GetManifestResourceNames().First(n => n.EndsWith("." + name));
    }
}
