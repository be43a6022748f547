namespace Cyledex.AX.ResourceFiles
{
    /// <summary>
    /// The folders of Cyledex.AX.ResourceFiles that embedded resources are named after.
    /// </summary>
    internal enum ResourceNamespaceMarker
    {
        Fonts,
        IccProfiles,
        Images,
        Xml
    }
}
