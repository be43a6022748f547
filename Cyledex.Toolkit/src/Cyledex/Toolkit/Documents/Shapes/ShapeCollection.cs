/*
 * A collection that holds any kind of ShapeBase and is created with its parent document object.
 */
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Shapes
{
    /// <summary>
    /// A collection of shapes.
    /// </summary>
    [ComVisible(true)]
    public class ShapeCollection : DocumentObjectCollection<ShapeBase>
    {
        internal ShapeCollection(DocumentObject parent)
            : base(parent)
        {
        }
    }
}
