namespace Cyledex.Documents.ObjectModel
{
  /// <summary>
  /// A collection of List objects.
  /// </summary>
  public class ListCollection : DocumentObjectCollection<List>
  {
    /// <summary>
    /// The owner is handed to the base collection, which owns the lists added here.
    /// </summary>
    internal ListCollection(DocumentObject owner) : base(owner)
    {
    }
  };
}
