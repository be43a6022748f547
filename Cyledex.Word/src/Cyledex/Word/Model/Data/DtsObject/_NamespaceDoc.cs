/*
 * Declares an empty internal class whose constructor does nothing.
 */
namespace Cyledex.Word.Model.Data.DtsObject
{
    internal class _NamespaceDoc
    {
        public _NamespaceDoc()
        {
        }
    }
}
