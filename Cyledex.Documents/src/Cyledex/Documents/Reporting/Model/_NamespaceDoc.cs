/*
 * Declares an empty internal class with no members in this namespace.
 */
namespace Cyledex.Documents.Reporting.Model;

internal class _NamespaceDoc
{
}
