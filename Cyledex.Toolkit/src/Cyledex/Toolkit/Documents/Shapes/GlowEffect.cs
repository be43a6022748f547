using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Shapes
{
    /// <summary>
    /// Glowing effect applied to a shape.
    /// </summary>
    [ComVisible(true)]
    public class GlowEffect : DocumentObject, IShapeEffect
    {
        /// <summary>
        /// Static keys used by SetValue to store this effect's properties.
        /// </summary>
        internal static readonly PropertyKey<Color> ColorKey = new PropertyKey<Color>();
        internal static readonly PropertyKey<Length> SizeKey = new PropertyKey<Length>();

        /// <summary>
        /// The color of the glow.
        /// </summary>
        public Color Color
        {
            get { return GetValue(ColorKey); }
            set => SetValue(ColorKey, value);
        }
        
        /// <summary>
        /// The size of the glow in EMU.
        /// Value must be between 0 and 9'144'000 inclusive.
        /// </summary>
        public Length Size
        {
            // The documented range of 0 to 9144000 is not checked in this setter, so callers must
            // keep values within it.
            get { return GetValue(SizeKey); }
            set => SetValue(SizeKey, value);
        }

        /// <summary>
        /// Returns the extent that the glow adds to the shape's bounding box.
        /// </summary>
        /// <param name="left">Extent on the left in pixels.</param>
        /// <param name="top">Extent on the top in pixels.</param>
        /// <param name="right">Extent on the right in pixels.</param>
        /// <param name="bottom">Extent on the bottom in pixels</param>
        public void GetEffectExtent(out double left, out double top, out double right, out double bottom)
        {
            throw new System.NotImplementedException();
        }
    }
}
