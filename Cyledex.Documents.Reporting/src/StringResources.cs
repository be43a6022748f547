extern alias toolkit;

/// <summary>
/// The hidden-string decoder under the name the files in Cyledex.Documents.Reporting call it by: it is Cyledex.Toolkit's ResourceStrings2.GetString.
/// </summary>
internal static class StringResources
{
    internal static string GetString(int id) { return toolkit::ResourceStrings2.GetString(id); }
}
