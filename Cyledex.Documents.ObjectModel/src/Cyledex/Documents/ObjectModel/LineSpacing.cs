using System;

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Represents line spacing properties of Paragraphs.
    /// </summary>
    public struct LineSpacing
    {
        private LineSpacing(LineSpacingRule rule, double value)
        {
            _rule = rule;
            _value = value;
        }

        /// <summary>
        /// Gets the line spacing rule.
        /// </summary>
        public LineSpacingRule Rule
        {
            get
            {
                return _rule;
            }
        }

        /// <summary>
        /// Gets the line spacing value.
        /// </summary>
        public double Value
        {
            get
            {
                return _value;
            }
        }

        /// <summary>
        /// These are shared static instances. Since LineSpacing is a struct, each read returns a
        /// copy.
        /// </summary>
        private static readonly LineSpacing SingleValue = new LineSpacing(LineSpacingRule.Multiple, 1.0);
        private static readonly LineSpacing SingleAndHalfValue = new LineSpacing(LineSpacingRule.Multiple, 1.5);
        private static readonly LineSpacing DoubleValue = new LineSpacing(LineSpacingRule.Multiple, 2.0);

        /// <summary>
        /// Gets number of lines for single line text spacing.
        /// </summary>
        public static LineSpacing Single
        {
            get { return SingleValue; }
        }

        /// <summary>
        /// Gets number of lines for single and half line text spacing.
        /// </summary>
        public static LineSpacing SingleAndHalf
        {
            get { return SingleAndHalfValue; }
        }

        /// <summary>
        /// Gets number of lines for double line text spacing.
        /// </summary>
        public static LineSpacing Double
        {
            get { return DoubleValue; }
        }

        /// <summary>
        /// Gets the representation of a minimum line spacing rule.
        /// </summary>
        public static LineSpacing AtLeast(Length space)
        {
            // The Length is stored as its point value, so AtLeast(Length.FromInches(1)) holds 72.
            return new LineSpacing(LineSpacingRule.AtLeast, space.Points);
        }

        /// <summary>
        /// Gets the representation of an exact line spacing rule.
        /// </summary>
        public static LineSpacing Exactly(Length space)
        {
            return new LineSpacing(LineSpacingRule.Exactly, space.Points);
        }

        /// <summary>
        /// Gets the representation of a line spacing value that is a multiple of a single line height.
        /// </summary>
        public static LineSpacing Multiple(double lines)
        {
            // The line count is stored as is. For example, 1.5 is equal to SingleAndHalf.
            return new LineSpacing(LineSpacingRule.Multiple, lines);
        }

        /// <inheritdoc cref="System.ValueType.ToString()"/>
        public override string ToString()
        {
            // string.Format is given no culture, so the number follows the current culture. For
            // example, 1.5 may print with a comma.
            switch (_rule)
            {
                case LineSpacingRule.AtLeast:
                    return string.Format("At Least {0}pt", _value);
                case LineSpacingRule.Exactly:
                    return string.Format("Exalty {0}pt", _value);
                case LineSpacingRule.Multiple:
                    return string.Format("{0} lines", _value);
                default:
                    // This is reached only for a rule value outside the three named members.
                    throw new Exception(String.Format("Unsupported LineSpacing Rule {0}.", _rule));
            }
        }

        /// <exclude />
        public static bool operator ==(LineSpacing ls1, LineSpacing ls2)
        {
            // Both rule and value must match, so Multiple(12) is not equal to Exactly(12 points).
            return ls1._rule == ls2._rule && ls1._value == ls2._value;
        }

        /// <exclude />
        public static bool operator !=(LineSpacing ls1, LineSpacing ls2)
        {
            return !(ls1 == ls2);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (!(obj is LineSpacing))
                return false;
            return this == (LineSpacing)obj;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        private readonly LineSpacingRule _rule;
        private readonly double _value;
    }
}
