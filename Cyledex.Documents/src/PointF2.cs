/*
 * Holds a 2D point of doubles that can be set only through the constructor; Equals treats two
 * points as equal when each coordinate differs by at most 0.0000001, and == and != both defer to
 * Equals.
 */
using System;
using System.Diagnostics.CodeAnalysis;

internal struct PointF2
{
	#region Fields

	private double x;
	private double y;

	#endregion

	#region Constructor

	public PointF2(double x, double y)
	{
		// A struct constructor must assign every field before it may call instance methods such as
		// SetX, hence the zeroing first.
		this.x = 0;
		this.y = 0;
		SetX(x);
		SetY(y);
	}

	#endregion

	#region Properties

	public double GetX()
	{
		return x;
	}

	private void SetX(double value)
	{
		x = value;
	}

	public double GetY()
	{
		return y;
	}

	private void SetY(double value)
	{
		y = value;
	}

	#endregion

	#region Methods

	public override bool Equals(object a)
	{
		// Null or any non-PointF2 argument yields false.
		if (!(a is PointF2))
		{
			return false;
		}
		PointF2 point = (PointF2)a;

		// Example: x of 1.0 against 1.00000005 matches, but against 1.0000002 it does not; because
		// of this tolerance, equality is not transitive.
		return GetX() <= (point.GetX() + 0.0000001) && GetX() >= (point.GetX() - 0.0000001) && GetY() <= (point.GetY() + 0.0000001) && GetY() >= (point.GetY() - 0.0000001);
	}

	// Equals compares within a tolerance, so no hash of the exact coordinates can stay consistent
	// with it; every point therefore shares one hash code.
	[SuppressMessage("Microsoft.Usage", "CA2303:DoNotHardcodeLocaleSpecificStrings")]
	public override int GetHashCode()
	{
		return 0;
	}

	[SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider")]
	public override string ToString()
	{
		return string.Format(ResourceStrings.GetString(1626236391), GetX(), GetY());
	}

	public static bool operator ==(PointF2 h1, PointF2 h2)
	{
		return h1.Equals(h2);
	}

	public static bool operator !=(PointF2 h1, PointF2 h2)
	{
		return !(h1.Equals(h2));
	}
	#endregion
}
