namespace Cyledex.Documents.Reporting.Model.Definitions
{
    /// <summary>
    /// Contains classes and enumerations for document element definitions. <para/> Applies to Word documents only.
    /// </summary>
    class _NamespaceDoc
    {
    }
}
