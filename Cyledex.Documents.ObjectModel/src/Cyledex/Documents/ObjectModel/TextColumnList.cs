/*
 * Collects TextColumn objects under the parent object given at construction; only this assembly
 * can construct one.
 */
#pragma warning disable 1591

namespace Cyledex.Documents.ObjectModel
{
    public class TextColumnList : DocumentObjectCollection<TextColumn>
    {
        internal TextColumnList(DocumentObject parent)
            : base(parent)
        {
        }
    }
}
#pragma warning restore 1591
