/*
 * Lists the kinds of node a DML document can hold.
 */
namespace Cyledex.Dml
{
    public enum DmlNodeType
    {
        Object,

        Collection,

        Member,

        MarkupExtension,

        StringValue,

        Xml
    }
}
