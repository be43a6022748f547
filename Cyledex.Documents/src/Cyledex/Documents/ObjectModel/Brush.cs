/*
 * Abstract brush base that only this assembly can subclass. A Color converts implicitly to a
 * SolidColorBrush.
 */
using System.Drawing;

namespace Cyledex.Documents.ObjectModel
{
	/// <exclude />
	[System.Runtime.InteropServices.ComVisible(true)]
    public abstract class Brush
    {
        internal Brush()
        {
        }

        internal abstract Brush Lighten(float lightningFactor);
        internal abstract Brush Darken(float darkeningFactor);

        /// <summary>
        /// Lets a Color be passed wherever a Brush is expected.
        /// </summary>
        public static implicit operator Brush(Color color)
        {
            return new SolidColorBrush(color);
        }
    }
}
