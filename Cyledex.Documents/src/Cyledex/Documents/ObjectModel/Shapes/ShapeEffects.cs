/*
 * Holds a shape's outer shadow and glow effects and reports how far those effects reach past each
 * side of the shape. GetEffectExtents takes, per side, the largest extent among the effects that
 * EnumerateEffects yields. That enumeration yields only the outer shadow, so a glow never widens
 * the extents.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Cyledex.Documents.ObjectModel.Shapes
{
	[ComVisible(true)]
	public class ShapeEffects : DocumentObject
	{
		public ShapeEffects()
		{
		}

		public OuterShadowEffect OuterShadow
		{
			get { return GetValue(OuterShadowKey); }
			set
			{
				SetValue(ShapeEffects.OuterShadowKey, value);
			}
		}

		public GlowEffect Glow
		{
			get { return GetValue(GlowKey); }
			set
			{
				SetValue(ShapeEffects.GlowKey, value);
			}
		}

		/// <summary>
		/// Each side starts at 0 and only grows, so with no effects all four results stay 0, and
		/// negative extents never pull a side below 0. A shadow reporting 3, 0, 5, 2 gives left 3,
		/// top 0, right 5, bottom 2.
		/// </summary>
		internal void GetEffectExtents(out double left, out double top, out double right, out double bottom)
		{
			left = 0.0;
			top = 0.0;
			right = 0.0;
			bottom = 0.0;
			foreach (IEffect effect in EnumerateEffects())
			{
				effect.GetEffectExtent(out var effectLeft, out var effectTop, out var effectRight, out var effectBottom);
				if (effectLeft > left)
				{
					left = effectLeft;
				}
				if (effectTop > top)
				{
					top = effectTop;
				}
				if (effectRight > right)
				{
					right = effectRight;
				}
				if (effectBottom > bottom)
				{
					bottom = effectBottom;
				}
			}
		}

		internal IEnumerable<IEffect> EnumerateEffects()
		{
			// The stored value is checked through TryGetValue and against null before the property
			// getter's value is yielded.
			if (TryGetValue(ShapeEffects.OuterShadowKey, out var outerShadow) && outerShadow != null)
			{
				yield return OuterShadow;
			}
		}

		internal static readonly PropertyKey<OuterShadowEffect> OuterShadowKey = CreateProperty<ShapeEffects, OuterShadowEffect>(p => p.OuterShadow);

		internal static readonly PropertyKey<GlowEffect> GlowKey = CreateProperty<ShapeEffects, GlowEffect>(p => p.Glow);
	}
}
