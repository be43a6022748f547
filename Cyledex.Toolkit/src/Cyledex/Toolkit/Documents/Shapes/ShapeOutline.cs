/*
 * Stores a shape outline's compound, dash and joint types, its width and its brush as keyed
 * document properties, and decides whether any outline would be drawn.
 */
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Shapes
{
	[ComVisible(true)]
	public class ShapeOutline : DocumentObject
	{
		static internal readonly PropertyKey<ShapeBorderCompoundType> CompoundTypeProperty = new PropertyKey<ShapeBorderCompoundType>();
		static internal readonly PropertyKey<ShapeBorderDashType> DashTypeProperty = new PropertyKey<ShapeBorderDashType>();
		static internal readonly PropertyKey<ShapeBorderJointType> JointTypeProperty = new PropertyKey<ShapeBorderJointType>();
		static internal readonly PropertyKey<Length> WidthProperty = new PropertyKey<Length>();
		static internal readonly PropertyKey<Brush> BrushProperty = new PropertyKey<Brush>();

		public ShapeOutline() 
		{
		}

		public ShapeBorderCompoundType CompoundType
		{
			set { base.SetValue(CompoundTypeProperty, value); }
		}
		
		public ShapeBorderDashType DashType
		{
			get { return GetValue(DashTypeProperty); }
			set { base.SetValue(DashTypeProperty, value); }
		}
		
		public ShapeBorderJointType JointType
		{
			get { return GetValue(JointTypeProperty); }
			set { base.SetValue(JointTypeProperty, value); }
		}
		
		public Length Width
		{
			get { return GetValue(WidthProperty); }
			set { base.SetValue(WidthProperty, value); }
		}


		public Brush Brush
		{
			get { return GetValue(BrushProperty); }
			set { base.SetValue(BrushProperty, value); }
		}

		/// <summary>
		/// Returns true only when a width has been set and the brush is either never set or set to
		/// a non-null brush. For example, a width with no brush set gives true, a width with Brush
		/// set to null gives false, and no width always gives false.
		/// </summary>
		internal bool HasVisibleOutline()
		{
			if (base.IsValueSet(WidthProperty))
			{
				var width = this.Width;
				return !base.IsValueSet(BrushProperty) || this.Brush != null;
			}

			return false;
		}
	}
}
