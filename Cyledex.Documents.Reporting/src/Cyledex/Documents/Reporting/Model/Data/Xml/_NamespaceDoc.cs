namespace Cyledex.Documents.Reporting.Model.Data.Xml
{
    /// <summary>
    /// Classes for working with document data sources based on XML. These classes expose properties and methods to enable content controls in documents to bind to XML data. <para/> Applies to Word documents only.
    /// </summary>
    class _NamespaceDoc
    {
    }
}
