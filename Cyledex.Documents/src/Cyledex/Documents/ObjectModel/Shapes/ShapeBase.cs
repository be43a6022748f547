/*
 * Holds a shape's placement, size, wrapping and appearance values under static property keys, and
 * derives from them a wrap polygon that layout reads. GetWrapPolygon builds the polygon on first
 * use through BuildWrapPolygon and keeps it in cachedPolygon. OnPropertyChanged drops it when one
 * of five keys changes, and SetHeightPoints drops it when the effective height moves.
 * GetBoundingBox and GetExpandedBounds both start from the bounds of that polygon. The polygon
 * uses effectiveHeight rather than Height, and effectiveHeight stays 0 until SetHeightPoints runs,
 * so that call should come before the polygon or either bounds method is read.
 */
using System;
using System.Runtime.InteropServices;
using Cyledex.Documents.ObjectModel.Geometry;

namespace Cyledex.Documents.ObjectModel.Shapes
{
	[ComVisible(true)]
	public abstract class ShapeBase : Element, IPlaceable
	{
		/// <summary>
		/// The defaults go through the ordinary setters, so they are stored under the same keys as
		/// values set later by callers.
		/// </summary>
		public ShapeBase()
		{
			TextWrappingStyle = TextWrappingStyle.InLineWithText;
			TextWrappingSides = TextWrappingSides.Both;
		}

		/// <summary>
		/// Each public setter here only hands its value to acjl under the matching static key; any
		/// refresh of the wrap polygon happens in OnPropertyChanged, not in the setter itself.
		/// </summary>
		public HorizontalPosition HorizontalPosition
		{
			set
			{
				acjl(ShapeBase.HorizontalPositionKey, value);
			}
		}

		public VerticalPosition VerticalPosition
		{
			set
			{
				acjl(ShapeBase.VerticalPositionKey, value);
			}
		}

		public Length OffsetX
		{
			set
			{
				acjl(ShapeBase.OffsetXKey, value);
			}
		}

		public Length OffsetY
		{
			set
			{
				acjl(ShapeBase.OffsetYKey, value);
			}
		}

		public uint ZIndex
		{
			set
			{
				acjl(ShapeBase.ZIndexKey, value);
			}
		}

		public FlipOrientation FlipOrientation
		{
			set
			{
				acjl(ShapeBase.FlipOrientationKey, value);
			}
		}

		public double Rotation
		{
			set
			{
				acjl(ShapeBase.RotationKey, value);
			}
		}

		public ShapeEffects Effects
		{
			set
			{
				acjl(ShapeBase.EffectsKey, value);
			}
		}

		public Margin DistanceFromText
		{
			set
			{
				acjl(ShapeBase.DistanceFromTextKey, value);
			}
		}

		public TextWrappingSides TextWrappingSides
		{
			set
			{
				acjl(ShapeBase.TextWrappingSidesKey, value);
			}
		}

		public TextWrappingStyle TextWrappingStyle
		{
			set
			{
				acjl(ShapeBase.TextWrappingStyleKey, value);
			}
		}

		public Polygon WrapPolygon
		{
			set
			{
				acjl(ShapeBase.WrapPolygonKey, value);
			}
		}

		/// <summary>
		/// Builds the wrap polygon lazily and keeps it until width, height, wrap polygon, rotation,
		/// wrapping style or the effective height changes.
		/// </summary>
		internal Polygon GetWrapPolygon()
		{
			if (this.cachedPolygon == null)
			{
				this.BuildWrapPolygon();
			}
			return this.cachedPolygon;
		}

		public Length Width
		{
			set
			{
				acjl(ShapeBase.WidthKey, value);
			}
		}

		public Length Height
		{
			set
			{
				acjl(ShapeBase.HeightKey, value);
			}
		}

		/// <summary>
		/// Sets effectiveHeight to Height in points plus additionalHeight, and drops the polygon
		/// only when that sum changes. For example, Height 100 pt with additionalHeight 20 gives
		/// 120, and a second call with 20 leaves the cache in place. The test is exact double
		/// equality. Changing Height alone does not update effectiveHeight until this method is
		/// called again.
		/// </summary>
		internal void SetHeightPoints(double additionalHeight)
		{
			if (this.effectiveHeight == this.Height.Points + additionalHeight)
			{
				return;
			}
			this.effectiveHeight = this.Height.Points + additionalHeight;
			this.cachedPolygon = null;
		}

		public ShapeOutline Outline
		{
			set
			{
				acjl(ShapeBase.OutlineKey, value);
			}
		}

		public Brush Fill
		{
			set
			{
				acjl(ShapeBase.FillKey, value);
			}
		}

		internal bool IsLocked
		{
			set
			{
				acjl(ShapeBase.IsLockedKey, value);
			}
		}

		/// <summary>
		/// Wrap polygon, width, height, rotation and wrapping style changes drop the cached polygon.
		/// </summary>
		protected override void OnPropertyChanged(string propertyName, object oldValue)
		{
			// Only WrapPolygon, Width, Height, Rotation and TextWrappingStyle feed
			// BuildWrapPolygon, so other keys such as DistanceFromText or Fill keep the cache. The
			// base notification runs whether or not the cache was dropped.
			if (this.cachedPolygon != null && (propertyName.Equals(ShapeBase.WrapPolygonKey.__n1849b8c2d66caed63eb4528a()) || propertyName.Equals(ShapeBase.WidthKey.__n1849b8c2d66caed63eb4528a()) || propertyName.Equals(ShapeBase.HeightKey.__n1849b8c2d66caed63eb4528a()) || propertyName.Equals(ShapeBase.RotationKey.__n1849b8c2d66caed63eb4528a()) || propertyName.Equals(ShapeBase.TextWrappingStyleKey.__n1849b8c2d66caed63eb4528a())))
			{
				this.cachedPolygon = null;
			}
			base.OnPropertyChanged(propertyName, oldValue);
		}

		internal LayoutRect GetBoundingBox()
		{
			// Negates the rwa and rwb values of the polygon's bounds and adds Width and
			// effectiveHeight to them. For example, rwa -10 and rwb -5 with width 100 and
			// effective height 50 give the rectangle (10, 5, 110, 55).
			LayoutRect bounds = this.GetWrapPolygon().acrd();
			return new LayoutRect(-bounds.rwa(), -bounds.rwb(), -bounds.rwa() + Width.Points, -bounds.rwb() + this.effectiveHeight);
		}

		internal LayoutRect GetExpandedBounds()
		{
			LayoutRect bounds = this.GetWrapPolygon().acrd();
			// The distance from text is read on every call rather than cached, so it needs no
			// invalidation. Left and top are passed negated, and right and bottom as they are.
			if (TryGetValue<Margin>(ShapeBase.DistanceFromTextKey, out var distance))
			{
				bounds.rwh(-distance.Left.Points, distance.Right.Points, -distance.Top.Points, distance.Bottom.Points);
			}
			// Only a Shape lying inline with text also adds its stroke margin to the bounds, using
			// the same sign convention; GetStrokeMargin is called once per side.
			if (this is Shape && TextWrappingStyle == TextWrappingStyle.InLineWithText)
			{
				Shape shape = (Shape)this;
				Margin margin = shape.GetStrokeMargin();
				double left = -margin.Left.Points;
				margin = shape.GetStrokeMargin();
				double right = margin.Right.Points;
				margin = shape.GetStrokeMargin();
				double top = -margin.Top.Points;
				margin = shape.GetStrokeMargin();
				bounds.rwh(left, right, top, margin.Bottom.Points);
			}
			return bounds;
		}

		private void BuildWrapPolygon()
		{
			// Falls back to the value from the key's put() when no wrapping style is stored.
			if (!TryGetValue<TextWrappingStyle>(ShapeBase.TextWrappingStyleKey, out var wrappingStyle))
			{
				wrappingStyle = ShapeBase.TextWrappingStyleKey.put();
			}
			// A custom polygon is used only for Through or Tight wrapping, and only when one is
			// stored and non-null; it goes through acrg with the current width and effective
			// height. Every other case gets the plain rectangle (0,0), (w,0), (w,h), (0,h).
			if ((wrappingStyle == TextWrappingStyle.Through || wrappingStyle == TextWrappingStyle.Tight) && TryGetValue<Polygon>(ShapeBase.WrapPolygonKey, out var customPolygon) && customPolygon != null)
			{
				this.cachedPolygon = customPolygon.acrg(Width.Points, this.effectiveHeight);
			}
			else
			{
				this.cachedPolygon = new Polygon(new Point[] { new Point(0.0, 0.0), new Point(Width.Points, 0.0), new Point(Width.Points, this.effectiveHeight), new Point(0.0, this.effectiveHeight) });
			}
			// Rotation is stored in degrees and converted to radians, then applied around the
			// centre (w/2, h/2); 90 degrees becomes about 1.5708. A missing or zero rotation
			// leaves the polygon unrotated.
			if (TryGetValue<double>(ShapeBase.RotationKey, out var rotation) && rotation != 0.0)
			{
				this.cachedPolygon.acrj(Width.Points / 2.0, this.effectiveHeight / 2.0, rotation * 3.1415926535897931 / 180.0);
			}
		}

		/// <summary>
		/// Null means the polygon must be rebuilt on the next GetWrapPolygon call.
		/// </summary>
		private Polygon cachedPolygon;

		/// <summary>
		/// Height in points plus the extra height last passed to SetHeightPoints; 0 until that
		/// method is first called.
		/// </summary>
		private double effectiveHeight;

		/// <summary>
		/// Static keys under which the setters store their values; OnPropertyChanged matches
		/// changes against the names taken from five of them.
		/// </summary>
		internal static readonly PropertyKey<HorizontalPosition> HorizontalPositionKey;

		internal static readonly PropertyKey<VerticalPosition> VerticalPositionKey;

		internal static readonly PropertyKey<Length> OffsetXKey;

		internal static readonly PropertyKey<Length> OffsetYKey;

		internal static readonly PropertyKey<uint> ZIndexKey;

		internal static readonly PropertyKey<FlipOrientation> FlipOrientationKey;

		internal static readonly PropertyKey<double> RotationKey;

		internal static readonly PropertyKey<ShapeEffects> EffectsKey;

		internal static readonly PropertyKey<Margin> DistanceFromTextKey;

		internal static readonly PropertyKey<TextWrappingSides> TextWrappingSidesKey;

		internal static readonly PropertyKey<TextWrappingStyle> TextWrappingStyleKey;

		internal static readonly PropertyKey<Polygon> WrapPolygonKey;

		internal static readonly PropertyKey<Length> WidthKey;

		internal static readonly PropertyKey<Length> HeightKey;

		internal static readonly PropertyKey<ShapeOutline> OutlineKey;

		internal static readonly PropertyKey<Brush> FillKey;

		internal static readonly PropertyKey<bool> IsLockedKey;
	}
}
