/*
 * Stores a shape outline's compound, dash and joint types, its width and its brush, each through
 * acjl under its own key, and tells callers whether the outline draws a line at all.
 */
using System.Runtime.InteropServices;

namespace Cyledex.Documents.ObjectModel.Shapes
{
	[ComVisible(true)]
	public class ShapeOutline : DocumentObject
	{
		public ShapeOutline()
		{
		}

		public ShapeBorderCompoundType CompoundType
		{
			set
			{
				acjl(ShapeOutline.CompoundTypeKey, value);
			}
		}

		public ShapeBorderDashType DashType
		{
			set
			{
				acjl(ShapeOutline.DashTypeKey, value);
			}
		}

		public ShapeBorderJointType JointType
		{
			set
			{
				acjl(ShapeOutline.JointTypeKey, value);
			}
		}

		public Length Width
		{
			set
			{
				acjl(ShapeOutline.WidthKey, value);
			}
		}

		public Brush Brush
		{
			set
			{
				acjl(ShapeOutline.BrushKey, value);
			}
		}

		/// <summary>
		/// True only when acjg reports true for WidthKey and, in addition, either acjg reports
		/// false for BrushKey or the brush is non-null. With no width it is always false, whatever
		/// the brush.
		/// </summary>
		internal bool HasVisibleLine()
		{
			if (acjg(ShapeOutline.WidthKey))
			{
				_ = Width;
				return !acjg(ShapeOutline.BrushKey) || Brush != null;
			}
			return false;
		}

		internal static readonly PropertyKey<ShapeBorderCompoundType> CompoundTypeKey;

		internal static readonly PropertyKey<ShapeBorderDashType> DashTypeKey;

		internal static readonly PropertyKey<ShapeBorderJointType> JointTypeKey;

		internal static readonly PropertyKey<Length> WidthKey;

		internal static readonly PropertyKey<Brush> BrushKey;
	}
}
