/*
 * Holds a shape's outline settings as keyed document-object properties, each read and written
 * through GetValue and SetValue, with defaults of single compound, solid dash, miter joint, zero
 * width and a black brush. HasVisibleOutline lets internal callers decide whether an outline
 * should be drawn at all.
 */
namespace Cyledex.Documents.ObjectModel.Shapes
{
	public class ShapeOutline : DocumentObject
	{
		internal static readonly PropertyKey<ShapeBorderCompoundType> CompoundTypeKey = CreateProperty<ShapeOutline, ShapeBorderCompoundType>(p => p.CompoundType, ShapeBorderCompoundType.Single);
		internal static readonly PropertyKey<ShapeBorderDashType> DashTypeKey = CreateProperty<ShapeOutline, ShapeBorderDashType>(p => p.DashType, ShapeBorderDashType.Solid);
		internal static readonly PropertyKey<ShapeBorderJointType> JointTypeKey = CreateProperty<ShapeOutline, ShapeBorderJointType>(p => p.JointType, ShapeBorderJointType.Miter);
		internal static readonly PropertyKey<Length> WidthKey = CreateProperty<ShapeOutline, Length>(p => p.Width, Length.Zero);
		internal static readonly PropertyKey<Brush> BrushKey = CreateProperty<ShapeOutline, Brush>(p => p.Brush, Brushes.Black);

		public ShapeOutline()
            : base()
        {
        }

		public ShapeBorderCompoundType CompoundType
		{
			get { return GetValue(CompoundTypeKey); }
			set { SetValue(CompoundTypeKey, value); }
		}

		public ShapeBorderDashType DashType
		{
			get { return GetValue(DashTypeKey); }
			set { SetValue(DashTypeKey, value); }
		}

		public ShapeBorderJointType JointType
		{
			get { return GetValue(JointTypeKey); }
			set { SetValue(JointTypeKey, value); }
		}

		public Length Width
		{
			get { return GetValue(WidthKey); }
			set { SetValue(WidthKey, value); }
		}

		public Brush Brush
		{
			get { return GetValue(BrushKey); }
			set { SetValue(BrushKey, value); }
		}

		internal bool HasVisibleOutline()
		{
			// The width must be reported by HasValue, so the Length.Zero default alone never
			// counts; a brush not reported by HasValue passes, but one reported and null makes
			// this false.
			return HasValue(WidthKey) && Width != null && (!HasValue(BrushKey) || Brush != null);
		}
    }
}
