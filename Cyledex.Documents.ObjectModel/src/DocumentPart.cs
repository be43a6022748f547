/// <summary>
/// Tells a document's body apart from its header and footer parts.
/// </summary>
internal enum DocumentPart
{
    Body = 0,
    Header = 1,
    Footer = 2,
}
