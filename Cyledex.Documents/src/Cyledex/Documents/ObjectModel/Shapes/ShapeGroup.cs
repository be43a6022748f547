/*
 * A composite shape that adds no members of its own beyond CompositeShapeBase.
 */
using System.Runtime.InteropServices;

namespace Cyledex.Documents.ObjectModel.Shapes
{
	[ComVisible(true)]
	public class ShapeGroup : CompositeShapeBase
	{
		public ShapeGroup()
		{
		}
	}
}
