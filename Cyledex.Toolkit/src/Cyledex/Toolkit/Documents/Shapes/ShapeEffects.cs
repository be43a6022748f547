/*
 * Holds a shape's optional outer shadow and glow as keyed properties and works out how far these
 * effects reach beyond the shape. EnumerateEffects yields the shadow first and then the glow,
 * skipping either one when it is unset or null. GetEffectExtents walks those effects and keeps the
 * largest extent on each side.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Shapes
{
	[ComVisible(true)]
	public class ShapeEffects : DocumentObject
	{
		static internal readonly PropertyKey<OuterShadowEffect> OuterShadowProperty = new PropertyKey<OuterShadowEffect>();
		static internal readonly PropertyKey<GlowEffect> GlowProperty = new PropertyKey<GlowEffect>();

		public ShapeEffects()
		{
		}

		public OuterShadowEffect OuterShadow
		{
			get { return GetValue(OuterShadowProperty); }
			set {base.SetValue(OuterShadowProperty, value); }
		}
		
		public GlowEffect Glow
		{
			get { return GetValue(GlowProperty); }
			set { base.SetValue(GlowProperty, value); }
		}

		internal void GetEffectExtents(out double left, out double top, out double right, out double bottom)
		{
			left = 0;
			top = 0;
			right = 0;
			bottom = 0;

			foreach (IShapeEffect shapeEffect in this.EnumerateEffects())
			{
				double l, t, r, b;
				shapeEffect.GetEffectExtent(out l, out t, out r, out b);

				// Each side starts at zero and takes the largest value over all effects, so no
				// effects gives all zeros and a negative extent never shrinks the result; e.g.
				// shadow right 4 and glow right 6 give right 6.
				if (l > left) left = l;
				if (t > top) top = t;
				if (r > right) right = r;
				if (b > bottom) bottom = b;
			}
		}

		internal IEnumerable<IShapeEffect> EnumerateEffects()
		{
			OuterShadowEffect outerShadow;
			if(TryGetValue3<OuterShadowEffect>(OuterShadowProperty, out outerShadow) && outerShadow != null)
			{
				yield return outerShadow;
			}

			GlowEffect glow;
			if(TryGetValue3<GlowEffect>(GlowProperty, out glow) && glow != null)
			{
				yield return glow;
			}
		}
	}
}
