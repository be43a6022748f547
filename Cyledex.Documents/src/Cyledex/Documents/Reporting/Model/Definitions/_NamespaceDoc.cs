namespace Cyledex.Documents.Reporting.Model.Definitions;

/// <summary>
/// The <see cref="N:Cyledex.Documents.Reporting.Model.Definitions" /> namespace contains the definitions of the
/// elements contained in the Cyledex Documents report templates.
/// </summary>
internal class _NamespaceDoc
{
}
