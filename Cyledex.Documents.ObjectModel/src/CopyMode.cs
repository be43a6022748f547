/// <summary>
/// Lists three copy modes: subtree cloning, whole-document cloning, and importing.
/// </summary>
internal enum CopyMode
{
    SubTreeCloning = 0,
    DocumentCloning = 1,
    Importing = 2,
}
