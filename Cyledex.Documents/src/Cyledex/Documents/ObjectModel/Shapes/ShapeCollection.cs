/*
 * Holds ShapeBase items for a parent DocumentObject; its constructor is internal to the assembly.
 */
using System.Runtime.InteropServices;

namespace Cyledex.Documents.ObjectModel.Shapes
{
	[ComVisible(true)]
	public class ShapeCollection : DocumentObjectCollection<ShapeBase>
	{
		internal ShapeCollection(DocumentObject parent)
			: base(parent)
		{
		}
	}
}
