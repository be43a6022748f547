using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// Describes a color and an offset at which that color is located  along a gradient axis.
	/// </summary>
	[ComVisible(true)]
	public struct GradientStop
	{
		/// <summary>
		/// Because this is a struct, default(GradientStop) has an offset of 0 and the default
		/// Color.
		/// </summary>
		private double _offset;

		private Color _color;

		/// <summary>
		/// Defines the offset of this gradient stop
		/// along the gradient axis. Gradient offset values
		/// are in the range from 0.0 to 1.0.
		/// </summary>
		public double Offset => _offset;

		/// <summary>
		/// Gets the gradient stop color.
		/// </summary>
		public Color Color => _color;

		/// <summary>
		/// Initializes a new instance of <see cref="T:Cyledex.Toolkit.Documents.GradientStop" /> class with specified offset and color.
		/// </summary>
		/// <param name="offset">Offset of the newly created <see cref="T:Cyledex.Toolkit.Documents.GradientStop" />.</param>
		/// <param name="color">Color of the newly created <see cref="T:Cyledex.Toolkit.Documents.GradientStop" />.</param>
		public GradientStop(double offset, Color color)
		{
			// The offset is stored without checking the 0.0 to 1.0 range, so values such as 1.5 or
			// -0.2 are kept as given.
			_offset = offset;
			_color = color;
		}

		/// <summary>
		/// Returns a string that represents the current <see cref="T:Cyledex.Toolkit.Documents.GradientStop" />.
		/// </summary>
		/// <returns>The returned string is formed by the respective string values of <see cref="P:Cyledex.Toolkit.Documents.GradientStop.Color" /> and  <see cref="P:Cyledex.Toolkit.Documents.GradientStop.Offset" />.</returns>
		public override string ToString()
		{
			// The offset is appended using the current culture's number format, so 0.5 can render
			// as "0,5" under some cultures.
			return Color.ToString() + StringTable.GetString(1197347375) + _offset;
		}

		/// <summary>
		/// Compares this instance of <see cref="T:Cyledex.Toolkit.Documents.GradientStop" /> and the specified object for equality.
		/// The equal condition is <c>this.Offset</c> equals <paramref name="obj" />.<c>Offset</c> and
		/// <c>this.Color</c> equals <paramref name="obj" />.<c>Color</c>.
		/// </summary>
		/// <param name="obj">A value to compare.</param>
		/// <returns>
		/// <c>true</c> if the condition in the above remarks is true; otherwise <c>false</c>.
		/// </returns>
		public override bool Equals(object obj)
		{
			if (!(obj is GradientStop))
			{
				return false;
			}
			// Offsets are compared exactly as doubles. 0.0 equals -0.0, and a NaN offset makes a
			// stop unequal even to itself.
			if (_offset != ((GradientStop)obj)._offset)
			{
				return false;
			}
			return Color == ((GradientStop)obj).Color;
		}

		/// <summary>
		/// Returns the hash code for this instance of <see cref="T:Cyledex.Toolkit.Documents.GradientStop" />.
		/// </summary>
		/// <returns>
		/// Implementation is merely calls the base method (<see cref="M:System.Object.GetHashCode" />).
		/// </returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Compares two <see cref="T:Cyledex.Toolkit.Documents.GradientStop" />s for equality.
		/// </summary>
		/// <param name="gs1">A value to compare.</param>
		/// <param name="gs2">A value to compare.</param>
		/// <returns><c>true</c> if the condition <paramref name="gs1" />.<c>Equals</c>(<paramref name="gs2" />) is true; otherwise <c>false</c>.</returns>
		public static bool operator ==(GradientStop gs1, GradientStop gs2)
		{
			// Both operators pass their operands to Equals(object), boxing the second one, so they
			// follow exactly the same rule as Equals.
			return gs1.Equals(gs2);
		}

		/// <summary>
		/// Compares two <see cref="T:Cyledex.Toolkit.Documents.GradientStop" />s for inequality.
		/// </summary>
		/// <param name="gs1">A value to compare.</param>
		/// <param name="gs2">A value to compare.</param>
		/// <returns><c>true</c> if the condition not <paramref name="gs1" />.<c>Equals</c>(<paramref name="gs2" />) is true; otherwise <c>false</c>.</returns>
		public static bool operator !=(GradientStop gs1, GradientStop gs2)
		{
			return !gs1.Equals(gs2);
		}
	}
}
