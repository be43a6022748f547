using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Shapes
{
	/// <summary>
	/// A shape made of child shapes placed in its own coordinate space.
	/// </summary>
	[ComVisible(true)]
	public abstract class CompositeShapeBase : ShapeBase
	{
		internal static readonly PropertyKey<ShapeCollection> ShapesProperty = new PropertyKey<ShapeCollection>(o => new ShapeCollection(o));

		/// <summary>
		/// Gets the child shapes.
		/// </summary>
		public ShapeCollection Shapes => GetValue(ShapesProperty);
	}

	/// <summary>
	/// A drawing canvas: a composite shape with its own background and outline.
	/// </summary>
	[ComVisible(true)]
	public class DrawingCanvas : CompositeShapeBase
	{
	}
}
