using System;
using System.Globalization;

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Represents length units supported inside document.
    /// </summary>
    public struct Length
    {
        private const double PointsPerCentimeter = 28.346456692913385;
        private const double PointsPerInch = 72.0;
        /// <summary>
        /// This is one tenth of PointsPerCentimeter, so 10 mm and 1 cm give the same point value.
        /// </summary>
        private const double PointsPerMillimeter = 2.834645669291339;
        private const double PointsPerPica = 12.0;
        private const double TwipsPerPoint = 20.0;
        private const double HalfPointsPerPoint = 2.0;
        private const double EighthPointsPerPoint = 8.0;
        /// <summary>
        /// At 12700 EMUs per point, one inch is 72 × 12700 = 914400 EMUs.
        /// </summary>
        private const double EmusPerPoint = 12700.0;

        private Length(double length)
        {
            _length = length;
        }

        /// <summary>
        /// Gets a Length with zero value representing no offset.
        /// </summary>
        public static Length Zero
        {
            get
            {
                // The default struct value holds 0 points, the same as FromPoints(0).
                return new Length();
            }
        }

        /// <summary>
        /// Gets value in Points.
        /// </summary>
        public double Points
        {
            get
            {
                return _length;
            }
        }

        /// <summary>
        /// Gets value in Centimeters.
        /// </summary>
        public double Centimeters
        {
            get { return _length / PointsPerCentimeter; }
        }

        /// <summary>
        /// Gets value in Inches.
        /// </summary>
        public double Inches
        {
            get { return _length / PointsPerInch; }
        }

        /// <summary>
        /// Gets value in Millimeters.
        /// </summary>
        public double Millimeters
        {
            get { return _length / PointsPerMillimeter; }
        }

        /// <summary>
        /// Gets value in Picas.
        /// </summary>
        public double Picas
        {
            get { return _length / PointsPerPica; }
        }

        /// <summary>
        /// Creates a <see cref="Length"/> instance from a value specified in Points.
        /// </summary>
        /// <param name="value">Value in Points</param>
        public static Length FromPoints(double value)
        {
            return new Length(value);
        }

        /// <summary>
        /// Creates a <see cref="Length"/> instance from a value specified in Centimeters.
        /// </summary>
        /// <param name="value">Value in Centimeters</param>
        public static Length FromCentimeters(double value)
        {
            return new Length(value * PointsPerCentimeter);
        }

        /// <summary>
        /// Creates a <see cref="Length"/> instance from a value specified in Millimeters.
        /// </summary>
        /// <param name="value">Value in Millimeters</param>
        public static Length FromMillimeters(double value)
        {
            return new Length(value * PointsPerMillimeter);
        }

        /// <summary>
        /// Creates a <see cref="Length"/> instance from a value specified in Inches.
        /// </summary>
        /// <param name="value">Value in Inches</param>
        public static Length FromInches(double value)
        {
            return new Length(value * PointsPerInch);
        }

        /// <summary>
        /// Creates a <see cref="Length"/> instance from a value specified in Picas.
        /// </summary>
        /// <param name="value">Value in Picas</param>
        public static Length FromPicas(double value)
        {
            return new Length(value * PointsPerPica);
        }

        /// <inheritdoc cref="System.ValueType.ToString()"/>
        public override string ToString()
        {
            // Invariant culture keeps the decimal point culture-independent. For example, 12.5
            // points always gives "12.5pt".
            return _length.ToString(CultureInfo.InvariantCulture) + "pt";
        }

        internal static Length FromTwips(double twips)
        {
            // At 20 twips per point, 1440 twips gives 72 points, which is one inch.
            return new Length(twips / TwipsPerPoint);
        }

        internal static Length FromHalfPoints(double halfPoints)
        {
            // Values come in half-points, so 24 half-points gives 12 points.
            return new Length(halfPoints / HalfPointsPerPoint);
        }

        internal static Length FromEighthPoints(double eighthPoints)
        {
            return new Length(eighthPoints / EighthPointsPerPoint);
        }

        internal static Length FromEmus(double emu)
        {
            return new Length(emu / EmusPerPoint);
        }

        /// <summary>
        /// resolution is in units per inch. 96 pixels at 96 per inch gives 72 points. A resolution
        /// of 0 gives infinity or NaN, not an exception.
        /// </summary>
        internal static Length FromUnitsPerInch(double pixel, double resolution)
        {
            return new Length(pixel / resolution * 72.0);
        }

        /// <summary>
        /// Gets the <see cref="Length"/> in Points implicitly from an <c>integer</c>.
        /// </summary>
        /// <param name="value"></param>
        /// <returns><see cref="double"/> value representing the Length value in Points.</returns>
        public static implicit operator Length(int value)
        {
            return new Length(value);
        }

        /// <summary>
        /// Gets the <see cref="Length"/> in Points implicitly from a <c>float</c>.
        /// </summary>
        /// <param name="value"></param>
        /// <returns><see cref="double"/> value representing the Length value in Points.</returns>
        public static implicit operator Length(float value)
        {
            return new Length(value);
        }

        /// <summary>
        /// Gets the <see cref="Length"/> in Points implicitly from a <c>double</c>.
        /// </summary>
        /// <param name="value"></param>
        /// <returns><see cref="double"/> value representing the Length value in Points.</returns>
        public static implicit operator Length(double value)
        {
            return new Length(value);
        }

        /// <exclude />
        public static bool operator ==(Length length1, Length length2)
        {
            // This compares the doubles exactly, so lengths that reach the same size through
            // different conversions may not be equal. NaN is never == NaN here, but Equals treats
            // two NaN values as equal.
            return length1._length == length2._length;
        }

        /// <exclude />
        public static bool operator !=(Length length1, Length length2)
        {
            return !(length1 == length2);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (!(obj is Length))
                return false;
            return _length.Equals(((Length)obj)._length);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The hash comes from the same double that Equals compares, so equal lengths hash
            // alike.
            return _length.GetHashCode();
        }

        /// <exclude />
        public static Length operator +(Length length1, Length length2)
        {
            return new Length(length1._length + length2._length);
        }

        /// <exclude />
        public static Length operator -(Length length1, Length length2)
        {
            return new Length(length1._length - length2._length);
        }

        /// <exclude />
        public static Length operator *(Length length1, double k)
        {
            return new Length(length1._length * k);
        }

        /// <exclude />
        public static Length operator /(Length length1, double k)
        {
            return new Length(length1._length / k);
        }

        internal double ToTwips()
        {
            // The product is cut to an int toward zero before it is returned as a double. For
            // example, 0.99 points is 19.8 twips and becomes 19, and -0.99 becomes -19.
            return (int)(_length * TwipsPerPoint);
        }

        internal double ToHalfPoints()
        {
            return _length * HalfPointsPerPoint;
        }

        internal double ToEighthPoints()
        {
            return _length * EighthPointsPerPoint;
        }

        internal double ToEmus()
        {
            return _length * EmusPerPoint;
        }

        /// <summary>
        /// The length in EMUs rounded to a whole number, as DrawingML attributes take it.
        /// </summary>
        internal int ToWholeEmus()
        {
            return (int)Math.Round(ToEmus());
        }

        /// <summary>
        /// Reads an OOXML measure: a plain number in the given unit, or a number followed by one of
        /// the unit suffixes mm, cm, in, pt, pc, pi. An unreadable value gives zero.
        /// </summary>
        internal static Length FromString(string value, LengthUnits unit)
        {
            if (string.IsNullOrEmpty(value))
                return Zero;
            string text = value.Trim();
            double number;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                switch (unit)
                {
                    case LengthUnits.Twip: return FromTwips(number);
                    case LengthUnits.HalfPoint: return FromHalfPoints(number);
                    case LengthUnits.EighthPoint: return FromEighthPoints(number);
                    case LengthUnits.Emu: return FromEmus(number);
                    default: return FromPoints(number);
                }
            }
            if (text.Length > 2 && double.TryParse(text.Substring(0, text.Length - 2), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                switch (text.Substring(text.Length - 2).ToLowerInvariant())
                {
                    case "mm": return FromMillimeters(number);
                    case "cm": return FromCentimeters(number);
                    case "in": return FromInches(number);
                    case "pt": return FromPoints(number);
                    case "pc":
                    case "pi": return FromPicas(number);
                }
            }
            return Zero;
        }

        private readonly double _length;
    }

    /// <summary>
    /// The unit a plain number in an OOXML measure is given in.
    /// </summary>
    internal enum LengthUnits
    {
        Point,
        Twip,
        HalfPoint,
        EighthPoint,
        Emu,
    }
}
