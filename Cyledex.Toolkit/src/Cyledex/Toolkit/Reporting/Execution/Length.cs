using System;
using System.Globalization;

namespace Cyledex.Toolkit.Reporting.Execution
{
	/// <summary>
	/// Represents a length measurement value expressed in points.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public struct Length
	{
		/// <summary>
		/// The default struct value, zero points; Zero returns this instance.
		/// </summary>
		private static readonly Length EmptyLength = new Length();
		/// <summary>
		/// Points are the only stored state and every unit is derived from them. Two lengths built
		/// from different units are equal when their point values match.
		/// </summary>
		private double _points;

		#region Construction implementation

		/// <summary>
		/// Bare numbers given through the implicit int, float and double conversions are taken as
		/// points. FromCentimeters uses 72/2.54 points per centimetre, so 2.54 cm gives 72 pt.
		/// FromPicas uses 12 points per pica, so 6 picas give 72 pt.
		/// </summary>
		private Length(double value)
		{
			_points = value;
		}

		#endregion

		#region Public static implementation

		/// <summary>Gets the predefined zero-sized Length.</summary>
		public static Length Zero => EmptyLength;

		/// <summary>Gets the length in points for this instance.</summary>
		/// <remarks>Each point is 1/72th of an inch.</remarks>
		public double Points => _points;

		/// <summary>Gets the length in centimeters for this instance.</summary>
		public double Centimeters => _points / 28.346456692913385;

		/// <summary>Gets the length in inches for this instance.</summary>
		public double Inches => _points / 72;

		/// <summary>Gets the length in millimeters for this instance.</summary>
		public double Millimeters => _points / 2.834645669291339;

		/// <summary>Gets the length in picas for this instance.</summary>
		/// <remarks>Each pica is 1/12th inch.</remarks>
		public double Picas => _points / (double)12;

		/// <summary>
		/// 20 twips per point; the int cast truncates toward zero, so 10.06 pt gives 201 twips.
		/// </summary>
		internal int ToTwips() => (int)(_points * 20);

		/// <summary>
		/// 11 pt gives 22 half-points.
		/// </summary>
		internal double ToHalfPoints() => _points * 2;

		/// <summary>
		/// 0.5 pt gives 4 eighths.
		/// </summary>
		internal double ToEighths() => _points * 8;

		/// <summary>Gets the length in EMUs (c.f. ECMA-376 Office part 1, paragraph 20.1.10.31) for this instance.</summary>
		public int Emus => (int)(_points * 12700);

		/// <summary> Creates a Length structure from a length specified in points-units. </summary>
		/// <param name="value">The number of points units for the new Length structure.</param>
		/// <returns>Length structure having the length specified in points-units.</returns>
		public static Length FromPoints(double value) => new Length(value);

		/// <summary> Creates a Length structure from a length specified in centimeters. </summary>
		/// <param name="value">The number of centimeters of the new Length structure.</param>
		/// <returns>Length structure having the length specified in centimeters.</returns>
		public static Length FromCentimeters(double value) => new Length(value * 28.346456692913385);

		/// <summary> Creates a Length structure from a length specified in millimeters. </summary>
		/// <param name="value">The number of millimeters units for the new Length structure.</param>
		/// <returns>Length structure having the length specified in millimeters.</returns>
		public static Length FromMillimeters(double value) => new Length(value * 2.834645669291339);

		/// <summary> Creates a Length structure from a length specified in inches. </summary>
		/// <param name="value">The number of inches of the new Length structure.</param>
		/// <returns>Length structure having the length specified in inches.</returns>
		public static Length FromInches(double value) => new Length(value * 72);

		/// <summary> Creates a Length structure from a length specified in picas. </summary>
		/// <param name="value">The number of picas of the new Length structure.</param>
		/// <returns>Length structure having the length specified in picas.</returns>
		public static Length FromPicas(double value) => new Length(value * 12);

		/// <exclude />
		public override string ToString()
		{
			// Invariant culture keeps a dot as the decimal separator on every locale, for example
			// 12.5pt.
			return Points.ToString(CultureInfo.InvariantCulture) + "pt";
		}

		#endregion

		#region Internal implementation
		internal static Length FromTwips(double value) => new Length(value / 20);
		internal static Length FromHalfPoints(double value) => new Length(value / 2);
		internal static Length FromEighths(double value) => new Length(value / 8);
		/// <summary>
		/// 12700 EMUs per point, so 914400 EMUs is one inch. The Emus getter truncates to int, so
		/// lengths above about 169,093 pt do not fit.
		/// </summary>
		internal static Length FromEmus(double value) => new Length(value / 12700);

		/// <summary>
		/// The resolution is in pixels per inch. 300 px at 150 dpi is 2 in, which is 144 pt. A zero
		/// resolution yields infinity or NaN rather than an exception.
		/// </summary>
		internal static Length FromRatioInInches(double pixels, double resolution)
		{
			return new Length(pixels / resolution * 72);
		}
		#endregion

		#region Operands overrides

		/// <exclude />
		public static implicit operator Length(int value) => new Length(value);

		/// <exclude />
		public static implicit operator Length(float value) => new Length(value);

		/// <exclude />
		public static implicit operator Length(double value) => new Length(value);

		/// <exclude />
		public static bool operator ==(Length length1, Length length2) => length1._points == length2._points;

		/// <exclude />
		public static bool operator !=(Length length1, Length length2) => !(length1 == length2);

		/// <exclude />
		public static bool operator <(Length length1, Length length2) => length1._points < length2._points;

		/// <exclude />
		public static bool operator <=(Length length1, Length length2) => length1._points <= length2._points;

		/// <exclude />
		public static bool operator >(Length length1, Length length2) => length1._points > length2._points;

		/// <exclude />
		public static bool operator >=(Length length1, Length length2) => length1._points >= length2._points;

		/// <exclude />
		public override bool Equals(object obj) => obj is Length && _points.Equals(((Length)obj)._points);

		/// <exclude />
		public override int GetHashCode() => _points.GetHashCode();

		/// <exclude />
		public static Length operator +(Length length1, Length length2) => new Length(length1._points + length2._points);

		/// <exclude />
		public static Length operator -(Length length1, Length length2) => new Length(length1._points - length2._points);

		/// <exclude />
		public static Length operator *(Length length1, double k) => new Length(length1._points * k);

		/// <exclude />
		public static Length operator /(Length length1, double k) => new Length(length1._points / k);

		/// <exclude />
		public static double operator /(Length length1, Length length2) => length1._points / length2.Points;

		/// <exclude />
		public static Length operator -(Length length1) => new Length(-length1._points);

		#endregion

	}
}
