/*
 * Declares an empty internal _NamespaceDoc class in each of two namespaces, with nothing but a
 * public constructor.
 */
namespace Cyledex.Documents.Reporting.Model.Data.Xml
{
    internal class _NamespaceDoc
    {
        public _NamespaceDoc()
        {
        }
    }
}

namespace Cyledex.Documents.Reporting.Model.Data
{
    internal class _NamespaceDoc
    {
        public _NamespaceDoc()
        {
        }
    }
}
