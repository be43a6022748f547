using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Shapes
{
	[ComVisible(true)]
	public class ShapeOutline : DocumentObject
	{
		static internal readonly PropertyKey<ShapeBorderCompoundType> CompoundTypeProperty;
		static internal readonly PropertyKey<ShapeBorderDashType> DashTypeProperty;
		static internal readonly PropertyKey<ShapeBorderJointType> JointTypeProperty;
		static internal readonly PropertyKey<Length> WidthProperty;
		static internal readonly PropertyKey<Brush> BrushProperty;

		public ShapeOutline() 
		{
		}

		public ShapeBorderCompoundType CompoundType
		{
			set { base.SetValue(CompoundTypeProperty, value); }
		}
		
		public ShapeBorderDashType DashType
		{
			set { base.SetValue(DashTypeProperty, value); }
		}
		
		public ShapeBorderJointType JointType
		{
			set { base.SetValue(JointTypeProperty, value); }
		}
		
		public Length Width
		{
			set { base.SetValue(WidthProperty, value); }
		}


		public Brush Brush
		{
			set { base.SetValue(BrushProperty, value); }
		}

		/// <summary>
		/// An outline counts as visible only once a width is set; an unset brush is still visible,
		/// while a brush set to null is not.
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
