namespace Cyledex.Toolkit.Documents
{
  using System.Runtime.InteropServices;

  /// <summary>
  /// Represents a collection of<see cref="List"/> objects within a <see cref="Document" />.
  /// </summary>
  [ComVisible(true)]
  public class ListCollection : DocumentObjectCollection<List>
  {
    /// <summary>
    /// Only the library creates this collection, which is bound to its parent document object.
    /// </summary>
    internal ListCollection(DocumentObject parent) : base(parent) { }
  }
}
