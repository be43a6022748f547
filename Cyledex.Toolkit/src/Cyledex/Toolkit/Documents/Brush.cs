using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Base class of the brushes that fill text, shapes and backgrounds.
    /// </summary>
    [ComVisible(true)]
    public abstract class Brush
    {
        internal Brush()
        {
        }

        internal abstract Brush LightenBrush(float percentage);

        internal abstract Brush DarkenBrush(float percentage);

        /// <summary>
        /// Lets a Color be passed wherever a Brush is expected; each conversion makes a new
        /// SolidColorBrush.
        /// </summary>
        public static implicit operator Brush(Color color)
        {
            return new SolidColorBrush(color);
        }
    }
}
