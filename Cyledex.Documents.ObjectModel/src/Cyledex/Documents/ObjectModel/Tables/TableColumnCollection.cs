namespace Cyledex.Documents.ObjectModel.Tables
{
    /// <summary>
    /// Type-specific collection of table columns.
    /// </summary>
    public class TableColumnCollection : DocumentObjectCollection<TableColumn>
    {
        /// <summary>
        /// Internal constructor: only the library creates column collections, each bound to its
        /// owning parent object.
        /// </summary>
        internal TableColumnCollection(DocumentObject parent)
            : base(parent)
        {
        }
    }
}
