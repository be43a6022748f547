using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Specifies spatial dimensions.
    /// </summary>
    [ComVisible(true)]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [SuppressMessage("ReSharper", "RedundantCast")]
    public struct Length
    {
        /// <summary>
        /// Every Length holds a single double in points. Other units are converted to points on
        /// creation and derived again on read, so lengths built from different units compare by
        /// their point value.
        /// </summary>
        static readonly Length zero = new Length(0.0f);

        /// <summary>
        /// Represents a <see cref="Length"/> struct that has zero value.
        /// </summary>
        public static Length Zero
        {
            get { return zero; }
        }

        /// <summary>
        /// Private, so instances come only from the From methods, the implicit conversions and the
        /// operators, and all of these pass points.
        /// </summary>
        Length(double points)
        {
            this.points = points;
        }

        double points;

        /// <summary>
        /// Gets the Points value of the size.
        /// </summary>
        /// <value>The Points value of the size.</value>
        public double Points
        {
            get { return points; }
        }

        /// <summary>
        /// Gets the Centimeters value of the size.
        /// </summary>
        /// <value>The Centimeters value of the size.</value>
        public double Centimeters
        {
            // 72 / 2.54 points per centimetre, so 72 pt reads as 2.54 cm.
            get { return points / 28.346456692913385; }
        }

        /// <summary>
        /// Gets the Inches value of the size.
        /// </summary>
        /// <value>The Inches value of the size.</value>
        public double Inches
        {
            // 72 points per inch, so 36 pt reads as 0.5. The float literal 72.0f is exact, so the
            // result is the same as dividing by 72.0.
            get { return points / 72.0f; }
        }

        /// <summary>
        /// Gets the Millimeters value of the size.
        /// </summary>
        /// <value>The Millimeters value of the size.</value>
        public double Millimeters
        {
            // 72 / 25.4 points per millimetre, one tenth of the centimetre factor, so 72 pt reads
            // as 25.4.
            get { return points / 2.834645669291339; }
        }

        /// <summary>
        /// Gets the Picas value of the size.
        /// </summary>
        /// <value>The Picas value of the size.</value>
        public double Picas
        {
            // 12 points per pica, so 30 pt reads as 2.5.
            get { return points / 12.0; }
        }

        internal int ToTwips()
        {
            // 20 twips per point. The cast truncates toward zero instead of rounding: 10.07 pt
            // gives 201.4, returned as 201, and -10.07 pt gives -201. Above about 107 million
            // points the product exceeds int.MaxValue, and the language leaves the unchecked cast
            // result unspecified.
            return (int)(points * 20.0);
        }

        internal double ToHalfPoints()
        {
            // Left as a double and not rounded: 10.25 pt gives 20.5.
            return points * 2.0;
        }

        internal double ToEighthPoints()
        {
            // 8 per point, so 0.75 pt gives 6. This is not rounded.
            return points * 8.0;
        }

        internal int ToEmu()
        {
            // 12700 EMU per point, which is 914400 per inch divided by 72. This truncates like
            // ToTwips, and anything above about 169093 pt exceeds int.MaxValue.
            return (int)(points * 12700.0);
        }

        /// <summary>
        /// Returns a <see cref="Length"/> structure from a value in Points.
        /// </summary>
        /// <param name="value">The value in Points.</param>
        /// <returns>A <see cref="Length"/> structure .</returns>
        public static Length FromPoints(double value)
        {
            return new Length(value);
        }

        /// <summary>
        /// Returns a <see cref="Length"/> structure from a value in Centimeters.
        /// </summary>
        /// <param name="value">The value in Centimeters.</param>
        /// <returns>A <see cref="Length"/> structure .</returns>
        public static Length FromCentimeters(double value)
        {
            // This is the inverse of Centimeters, so 1 cm becomes about 28.35 pt.
            return new Length(value * 28.346456692913385);
        }

        /// <summary>
        /// Returns a <see cref="Length"/> structure from a value in Millimeters.
        /// </summary>
        /// <param name="value">The value in Millimeters.</param>
        /// <returns>A <see cref="Length"/> structure .</returns>
        public static Length FromMillimeters(double value)
        {
            return new Length(value * 2.834645669291339);
        }

        /// <summary>
        /// Returns a <see cref="Length"/> structure from a value in Inches.
        /// </summary>
        /// <param name="value">The value in Inches.</param>
        /// <returns>A <see cref="Length"/> structure .</returns>
        public static Length FromInches(double value)
        {
            // 72.0f is exact, so the product matches multiplying by 72.0. For example, 0.5 in
            // becomes 36 pt.
            return new Length(value * 72.0f);
        }

        /// <summary>
        /// Returns a <see cref="Length"/> structure from a value in Picas.
        /// </summary>
        /// <param name="value">The value in Picas.</param>
        /// <returns>A <see cref="Length"/> structure .</returns>
        public static Length FromPicas(double value)
        {
            return new Length(value * 12.0f);
        }

        /// <summary>
        /// Converts a <see cref="Length"/> object to a <see cref="String"/> object.
        /// </summary>
        /// <returns>A <see cref="String"/> that represents the <see cref="Length"/> object.</returns>
        public override string ToString()
        {
            // Invariant culture keeps '.' as the decimal separator whatever the thread culture. So
            // 12.5 pt gives "12.5pt" everywhere, with no space before the unit.
            return points.ToString(CultureInfo.InvariantCulture) + "pt";
        }

        internal static Length FromTwips(double value)
        {
            // This is the inverse of ToTwips without truncation: 201 twips gives 10.05 pt.
            return new Length(value / 20.0);
        }

        internal static Length FromHalfPoints(double value)
        {
            return new Length(value / 2.0);
        }

        internal static Length FromEighthPoints(double value)
        {
            return new Length(value / 8.0);
        }

        internal static Length FromEmu(double value)
        {
            // 12700 EMU gives 1 pt, and 6350 gives 0.5 pt.
            return new Length(value / 12700.0);
        }

        internal static Length FromRatioToPoints(double value, double dpiX)
        {
            // value / dpiX gives inches, and times 72 gives points. For example, 96 at 96 dpi is
            // 72 pt, and 48 at 96 dpi is 36 pt. A dpiX of zero yields infinity or NaN, not an
            // exception.
            return new Length(value / dpiX * 72.0);
        }

        internal static Length Parse(string text, LengthUnit unit)
        {
            double valueInTargetType;

            // A bare number is read in the given unit, and this check comes first so "12" takes
            // that unit. NumberStyles.Any also accepts group separators, a currency symbol,
            // parentheses and exponents, so "1,000" reads as 1000 and "(5)" reads as -5.
            if (double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out valueInTargetType))
            {
                switch (unit)
                {
                    case LengthUnit.Centimeter:
                        return Length.FromCentimeters(valueInTargetType);

                    case LengthUnit.EighthPoint:
                        return Length.FromEighthPoints(valueInTargetType);

                    case LengthUnit.Emu:
                        return Length.FromEmu(valueInTargetType);

                    case LengthUnit.HalfPoint:
                        return Length.FromHalfPoints(valueInTargetType);

                    case LengthUnit.Inch:
                        return Length.FromInches(valueInTargetType);

                    case LengthUnit.Millimeter:
                        return Length.FromMillimeters(valueInTargetType);

                    case LengthUnit.Pica:
                        return Length.FromPicas(valueInTargetType);

                    case LengthUnit.Point:
                        return Length.FromPoints(valueInTargetType);

                    case LengthUnit.Twip:
                        return Length.FromTwips(valueInTargetType);

                    // An unlisted unit throws only when the text is a bare number. Other text
                    // never reaches this switch.
                    default:
                        throw new Exception(string.Format("Unknown size type - {0}", unit));
                }
            }

            Length sizeWithType;
            // Text that is not a bare number ignores the unit argument and is handed to
            // OnOffHelper.TryParseLength. A success is returned as it comes back.
            if (OnOffHelper.TryParseLength(text, null, out sizeWithType))
            {
                return sizeWithType;
            }

            // Neither route succeeded. Parse reports that by throwing, whereas TryParse returns
            // false.
            throw new Exception("Bad size format.");
        }

        internal static bool TryParse(string text, LengthUnit sizeType, out Length result)
        {
            double valueInTargetType;

            if (double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out valueInTargetType))
            {
                switch (sizeType)
                {
                    case LengthUnit.Centimeter:
                        result = Length.FromCentimeters(valueInTargetType);
                        return true;

                    case LengthUnit.EighthPoint:
                        result = Length.FromEighthPoints(valueInTargetType);
                        return true;

                    case LengthUnit.Emu:
                        result = Length.FromEmu(valueInTargetType);
                        return true;

                    case LengthUnit.HalfPoint:
                        result = Length.FromHalfPoints(valueInTargetType);
                        return true;

                    case LengthUnit.Inch:
                        result = Length.FromInches(valueInTargetType);
                        return true;

                    case LengthUnit.Millimeter:
                        result = Length.FromMillimeters(valueInTargetType);
                        return true;

                    case LengthUnit.Pica:
                        result = Length.FromPicas(valueInTargetType);
                        return true;

                    case LengthUnit.Point:
                        result = Length.FromPoints(valueInTargetType);
                        return true;

                    case LengthUnit.Twip:
                        result = Length.FromTwips(valueInTargetType);
                        return true;

                    // An unlisted unit fails with Zero. Unlike other failures, it never reaches
                    // the OnOffHelper fallback, because the text already parsed as a number.
                    default:
                        result = Zero;
                        return false;
                }
            }

            // On a false return, result holds whatever the helper assigned to its out parameter.
            if (OnOffHelper.TryParseLength(text, null, out result))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Converts an int value into a <see cref="Length"/> object.
        /// </summary>
        /// <param name="value">The size in points.</param>
        /// <returns>A <see cref="Length"/> object.</returns>
        public static implicit operator Length(int value)
        {
            // Plain numbers convert silently and always as points, so Length l = 10 is 10 pt.
            return new Length(value);
        }

        /// <summary>
        /// Converts an float value into a <see cref="Length"/> object.
        /// </summary>
        /// <param name="value">The size in points.</param>
        /// <returns>A <see cref="Length"/> object.</returns>
        public static implicit operator Length(float value)
        {
            return new Length(value);
        }

        /// <summary>
        /// Converts an double value into a <see cref="Length"/> object.
        /// </summary>
        /// <param name="value">The size in points.</param>
        /// <returns>A <see cref="Length"/> object.</returns>
        public static implicit operator Length(double value)
        {
            return new Length(value);
        }

        /// <summary>
        /// Compares two <see cref="Length"/> objects. The result specifies whether the values
        /// is equal to or not .
        /// </summary>
        /// <param name="length1">The first <see cref="Length"/>.</param>
        /// <param name="length2">The second <see cref="Length"/>.</param>
        /// <returns>true if the <see cref="Length"/> values are equal; otherwise, false.</returns>
        public static bool operator ==(Length length1, Length length2)
        {
            // This is an exact double comparison. Values reached through different conversions,
            // such as FromCentimeters(2.54) and FromInches(1), may differ in the last bit and
            // compare unequal. A NaN length is unequal to everything, itself included.
            return length1.points == length2.points;
        }

        /// <summary>
        /// Compares two <see cref="Length"/> objects. The result specifies whether the values
        /// is unequal or not.
        /// </summary>
        /// <param name="length1">The first <see cref="Length"/>.</param>
        /// <param name="length2">The second <see cref="Length"/>.</param>
        /// <returns>true if the <see cref="Length"/> values are unequal; otherwise, false.</returns>
        public static bool operator !=(Length length1, Length length2)
        {
            return !(length1 == length2);
        }

        /// <summary>
        /// Compares two <see cref="Length"/> objects. The result specifies whether the values
        /// is less or not.
        /// </summary>
        /// <param name="length1">The first <see cref="Length"/>.</param>
        /// <param name="length2">The second <see cref="Length"/>.</param>
        /// <returns>true if the target <see cref="Length"/> is less than the <paramref name="length2"/>; otherwise, false.</returns>
        public static bool operator <(Length length1, Length length2)
        {
            return length1.points < length2.points;
        }

        /// <summary>
        /// Compares two <see cref="Length"/> objects. The result specifies whether the values
        /// is less than or equal to or not.
        /// </summary>
        /// <param name="length1">The first <see cref="Length"/>.</param>
        /// <param name="length2">The second <see cref="Length"/>.</param>
        /// <returns>true if the target <see cref="Length"/> is less than or equal to the <paramref name="length2"/>; otherwise, false.</returns>
        public static bool operator <=(Length length1, Length length2)
        {
            return length1.points <= length2.points;
        }

        /// <summary>
        /// Compares two <see cref="Length"/> objects. The result specifies whether the values
        /// is more or not.
        /// </summary>
        /// <param name="length1">The first <see cref="Length"/>.</param>
        /// <param name="length2">The second <see cref="Length"/>.</param>
        /// <returns>true if the target <see cref="Length"/> is more than the <paramref name="length2"/>; otherwise, false.</returns>
        public static bool operator >(Length length1, Length length2)
        {
            return length1.points > length2.points;
        }

        /// <summary>
        /// Compares two <see cref="Length"/> objects. The result specifies whether the values
        /// is more than or equal to or not.
        /// </summary>
        /// <param name="length1">The first <see cref="Length"/>.</param>
        /// <param name="length2">The second <see cref="Length"/>.</param>
        /// <returns>true if the target <see cref="Length"/> is more than or equal to the <paramref name="length2"/>; otherwise, false.</returns>
        public static bool operator >=(Length length1, Length length2)
        {
            return length1.points >= length2.points;
        }

        /// <summary>
        /// Compares the specified object to this <see cref="Length"/> for equality.
        /// </summary>
        /// <param name="obj">The object to compare to.</param>
        /// <returns>true if <paramref name="obj"/> and this <see cref="Length"/> are the same type and represent the same value; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is Length))
            {
                return false;
            }

            // double.Equals, unlike ==, treats NaN as equal to NaN, so here a NaN length equals
            // itself.
            return points.Equals(((Length)obj).points);
        }

        /// <summary>
        /// Gets the hash code for this object.
        /// </summary>
        /// <returns>The hash code for this object.</returns>
        public override int GetHashCode()
        {
            // This uses the same field as Equals, so equal lengths always give equal hash codes.
            return points.GetHashCode();
        }

        /// <summary>
        /// Returns a new instance of the <see cref="Length"/> struct by adding it to another one
        /// </summary>
        /// <param name="length1">The first <see cref="Length"/> value to be added.</param>
        /// <param name="length2">The second <see cref="Length"/> value to be added with.</param>
        /// <returns>
        /// A new instance of <see cref="Length"/> struct.
        /// </returns>
        public static Length operator +(Length length1, Length length2)
        {
            return new Length(length1.points + length2.points);
        }

        /// <summary>
        /// Returns a new instance of the <see cref="Length"/> struct by subtracting it with another one.
        /// </summary>
        /// <param name="length1">The first <see cref="Length"/> value to subtract from.</param>
        /// <param name="length2">The second <see cref="Length"/> value to subtract.</param>
        /// <returns>
        /// A new instance of <see cref="Length"/> struct.
        /// </returns>
        public static Length operator -(Length length1, Length length2)
        {
            return new Length(length1.points - length2.points);
        }

        /// <summary>
        /// Returns a new instance of the <see cref="Length"/> struct by multiplying it with a ratio.
        /// </summary>
        /// <param name="length1">The <see cref="Length"/> value to multiply to.</param>
        /// <param name="k">The amount to multiply by.</param>
        /// <returns>
        /// A new instance of <see cref="Length"/> struct.
        /// </returns>
        public static Length operator *(Length length1, double k)
        {
            // Scales the point value, so 10 pt * 1.5 gives 15 pt.
            return new Length(length1.points * k);
        }

        /// <summary>
        /// Returns a new instance of the <see cref="Length"/> struct by dividing it with a ratio.
        /// </summary>
        /// <param name="length1">The <see cref="Length"/> value to divide.</param>
        /// <param name="k">The amount to divide by.</param>
        /// <returns>
        /// A new instance of <see cref="Length"/> struct.
        /// </returns>
        public static Length operator /(Length length1, double k)
        {
            // A k of zero gives infinity or NaN rather than an exception.
            return new Length(length1.points / k);
        }

        /// <summary>
        /// Returns the ratio of two <see cref="Length"/> values.
        /// </summary>
        /// <param name="length1">The <see cref="Length"/> value to divide.</param>
        /// <param name="length2">The <see cref="Length"/> value to divide by.</param>
        /// <returns>
        /// The ratio of the two values.
        /// </returns>
        public static double operator /(Length length1, Length length2)
        {
            // Unitless ratio: 36 pt / 72 pt is 0.5. Dividing by Zero gives infinity or NaN rather
            // than throwing.
            return length1.points / length2.Points;
        }

        /// <summary>
        /// Inverts the specified <see cref="Length"/>.
        /// </summary>
        /// <param name="length1">The <see cref="Length"/> value to invert.</param>
        /// <returns>
        /// An object that contains the same numeric value as the <paramref name="length1"/>, but the opposite sign.
        /// </returns>
        public static Length operator -(Length length1)
        {
            return new Length(-length1.points);
        }
    }
}
