/*
 * Ties the generic list element base to this concrete list element type.
 */
namespace Cyledex.Word.AddIn.Model
{
    internal class ListElement : ListElementBase<ListElement>
    {        
    }
}
