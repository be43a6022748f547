/*
 * Stores a length as one double counted in points and converts it to and from centimeters,
 * millimeters, inches, picas, twips, half points, eighth points, EMUs and a DPI-scaled ratio. Each
 * factory and implicit conversion writes the point value into a default instance, and every
 * comparison and arithmetic operator works on that point value directly, so lengths built from
 * different units combine without further conversion. ToString prints the point value in invariant
 * culture with a "pt" suffix.
 */
using System.Globalization;

struct Length2
{
	/// <summary>
	/// Never assigned, so it stays at the default of zero points; GetZero returns it.
	/// </summary>
	private static readonly Length2 _Zero;

	/// <summary>
	/// Points at 72 per inch, so 1 inch is 72 and 1 cm is 72 / 2.54, about 28.3465.
	/// </summary>
	private double _Value;

	public static Length2 GetZero()
	{
		return _Zero;
	}

	public double ToPoints()
	{
		return _Value;
	}

	public double ToCentimeters()
	{
		return _Value / 28.346456692913385;
	}

	public double ToInches()
	{
		return _Value / 72.0;
	}

	public double ToMillimeters()
	{
		return _Value / 2.834645669291339;
	}

	public double ToPicas()
	{
		return _Value / 12.0;
	}

	internal int ToTwips()
	{
		// The int cast truncates toward zero: 10.49 pt gives 209.8 twips, returned as 209.
		return (int)(_Value * 20.0);
	}

	internal double ToHalfPoints()
	{
		return _Value * 2.0;
	}

	internal double ToEighthPoints()
	{
		return _Value * 8.0;
	}

	internal int ToEmus()
	{
		// One point is 12700 EMUs (914400 per inch divided by 72); the int cast drops any
		// fractional EMU.
		return (int)(_Value * 12700.0);
	}

	public static Length2 FromPoints(double value)
	{
		Length2 result = default(Length2);
		result._Value = value;
		return result;
	}

	public static Length2 FromCentimeters(double value)
	{
		Length2 result = default(Length2);
		result._Value = value * 28.346456692913385;
		return result;
	}

	public static Length2 FromMillimeters(double value)
	{
		Length2 result = default(Length2);
		result._Value = value * 2.834645669291339;
		return result;
	}

	public static Length2 FromInches(double value)
	{
		Length2 result = default(Length2);
		result._Value = value * 72.0;
		return result;
	}

	public static Length2 FromPicas(double value)
	{
		Length2 result = default(Length2);
		result._Value = value * 12.0;
		return result;
	}

	public override string ToString()
	{
		return _Value.ToString(CultureInfo.InvariantCulture) + "pt";
	}

	internal static Length2 FromTwips(double value)
	{
		Length2 result = default(Length2);
		result._Value = value / 20.0;
		return result;
	}

	internal static Length2 FromHalfPoints(double value)
	{
		Length2 result = default(Length2);
		result._Value = value / 2.0;
		return result;
	}

	internal static Length2 FromEighthPoints(double value)
	{
		Length2 result = default(Length2);
		result._Value = value / 8.0;
		return result;
	}

	internal static Length2 FromEmus(double value)
	{
		Length2 result = default(Length2);
		result._Value = value / 12700.0;
		return result;
	}

	internal static Length2 FromRatio(double value, double horizontalDpi)
	{
		Length2 result = default(Length2);
		// Dividing by the DPI gives inches and multiplying by 72 gives points: 96 at 96 DPI yields
		// 72 pt.
		result._Value = value / horizontalDpi * 72.0;
		return result;
	}

	public static implicit operator Length2(int value)
	{
		Length2 result = default(Length2);
		result._Value = value;
		return result;
	}

	public static implicit operator Length2(float value)
	{
		Length2 result = default(Length2);
		result._Value = value;
		return result;
	}

	public static implicit operator Length2(double value)
	{
		Length2 result = default(Length2);
		result._Value = value;
		return result;
	}

	public static bool operator ==(Length2 v1, Length2 v2)
	{
		// Exact double comparison, so values reached through different unit conversions can differ
		// by rounding and compare unequal.
		return v1._Value == v2._Value;
	}

	public static bool operator !=(Length2 v1, Length2 v2)
	{
		return !(v1 == v2);
	}

	public static bool operator <(Length2 v1, Length2 v2)
	{
		return v1._Value < v2._Value;
	}

	public static bool operator <=(Length2 v1, Length2 v2)
	{
		return v1._Value <= v2._Value;
	}

	public static bool operator >(Length2 v1, Length2 v2)
	{
		return v1._Value > v2._Value;
	}

	public static bool operator >=(Length2 v1, Length2 v2)
	{
		return v1._Value >= v2._Value;
	}

	public override bool Equals(object obj)
	{
		// Null or a boxed value of any other type returns false.
		if (!(obj is Length2))
		{
			return false;
		}
		return _Value.Equals(((Length2)obj)._Value);
	}

	public override int GetHashCode()
	{
		return _Value.GetHashCode();
	}

	public static Length2 operator +(Length2 v1, Length2 v2)
	{
		return FromPoints(v1._Value + v2._Value);
	}

	public static Length2 operator -(Length2 v1, Length2 v2)
	{
		return FromPoints(v1._Value - v2._Value);
	}

	public static Length2 operator *(Length2 v1, double v2)
	{
		return FromPoints(v1._Value * v2);
	}

	public static Length2 operator /(Length2 v1, double v2)
	{
		// Follows double rules, so dividing by zero gives infinity or NaN instead of throwing.
		return FromPoints(v1._Value / v2);
	}

	public static Length2 operator -(Length2 v)
	{
		return FromPoints(-v._Value);
	}
}
