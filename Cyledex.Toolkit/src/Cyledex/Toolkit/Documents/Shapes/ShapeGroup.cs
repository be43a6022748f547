/*
 * Declares a COM-visible shape group that adds no members to CompositeShapeBase.
 */
using System.Runtime.InteropServices;


namespace Cyledex.Toolkit.Documents.Shapes
{
	[ComVisible(true)]
	public class ShapeGroup : CompositeShapeBase
	{
		public ShapeGroup() 
		{
		}
	}
}
