using System;
using System.Runtime.InteropServices;


namespace Cyledex.Toolkit.Documents.Shapes
{
    /// <summary>
    /// An outer shadow applied outside a shape.
    /// </summary>
    [ComVisible(true)]
    public class OuterShadowEffect : DocumentObject, IShapeEffect
    {
        internal static readonly PropertyKey<Color> ColorKey = new PropertyKey<Color>();
        internal static readonly PropertyKey<double> AngleKey = new PropertyKey<double>();
        internal static readonly PropertyKey<Length> DistanceKey = new PropertyKey<Length>();
        /// <summary>
        /// Size is stored as a plain double while distance and blur radius are Length values, so
        /// their units differ.
        /// </summary>
        internal static readonly PropertyKey<double> SizeKey = new PropertyKey<double>();
        internal static readonly PropertyKey<Length> BlurRadiusKey = new PropertyKey<Length>();
        internal static readonly PropertyKey<double> HorizontalScalingFactorKey = new PropertyKey<double>();
        internal static readonly PropertyKey<double> VerticalScalingFactorKey = new PropertyKey<double>();

        /// <summary>
        /// The color of the shadow.
        /// </summary>
        public Color Color
        {
            get { return GetValue(ColorKey); }
            set => SetValue(ColorKey, value);
        }
        
        /// <summary>
        /// The angle of the line of the Shadow.
        /// </summary>
        public double Angle
        {
            // The angle is stored as given with no range check or normalization.
            get { return GetValue(AngleKey); }
            set => SetValue(AngleKey, value);
        }
        
        /// <summary>
        /// The distance from the corresponding point on the shadowed object that the Shadow is cast.
        /// </summary>
        public Length Distance
        {
            get { return GetValue(DistanceKey); }
            set => SetValue(DistanceKey, value);
        }
        
        /// <summary>
        /// The size of the shadow.
        /// </summary>
        public double Size
        {
            get { return GetValue(SizeKey); }
            set => SetValue(SizeKey, value);
        }
        
        /// <summary>
        /// The blur radius of the shadow in EMUs.
        /// </summary>
        public Length BlurRadius
        {
            get { return GetValue(BlurRadiusKey); }
            set => SetValue(BlurRadiusKey, value);
        }
        
        /// <summary>
        /// Skew factor for the shadow.
        /// </summary>
        public double HorizontalScalingFactor
        {
            set => SetValue(HorizontalScalingFactorKey, value);
        }
        
        /// <summary>
        /// Kew factor for the shadow.
        /// </summary>
        public double VerticalScalingFactor
        {
            set => SetValue(VerticalScalingFactorKey, value);
        }
        
        /// <summary>
        /// Returns the extent that the shadow adds to the shape's bounding box.
        /// </summary>
        /// <param name="left">Extent on the left in pixels.</param>
        /// <param name="top">Extent on the top in pixels.</param>
        /// <param name="right">Extent on the right in pixels.</param>
        /// <param name="bottom">Extent on the bottom in pixels</param>
        public void GetEffectExtent(out double left, out double top, out double right, out double bottom)
        {
            throw new NotImplementedException();
        }

    }
}
