namespace Cyledex.Documents.ObjectModel.Tables
{
    /// <summary>
    /// Defines the height configuration for a <see cref="TableRow"/>.
    /// </summary>
    public struct TableRowHeight
    {
        /// <summary>
        /// Default instance for auto-sized <see cref="TableRow"/>.
        /// </summary>
        private static readonly TableRowHeight AutoValue = new TableRowHeight(TableRowHeightRule.Auto, (Length)0);

        /// <summary>
        /// Represents not specified value of the <see cref="TableRow"/> height.
        /// </summary>
        public static TableRowHeight Auto()
        {
            // Always the same cached value, Auto paired with a zero length, so every Auto()
            // compares equal to every other.
            return AutoValue;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="TableRowHeight"/> structure with <see cref="TableRowHeightRule.AtLeast"/> value.
        /// </summary>
        /// <param name="value">The minimum height of a <see cref="TableRow"/>.</param>
        public static TableRowHeight AtLeast(Length value)
        {
            return new TableRowHeight(TableRowHeightRule.AtLeast, value);
        }

        /// <summary>
        /// Returns the exact height of a <see cref="TableRow"/>.
        /// </summary>
        /// <param name="value">The exact height of a <see cref="TableRow"/>.</param>
        public static TableRowHeight Exact(Length value)
        {
            return new TableRowHeight(TableRowHeightRule.Exact, value);
        }

        /// <summary>
        /// Private, so instances come only from Auto, AtLeast and Exact, each pairing one rule with
        /// one length. The length is stored as given, with no range check.
        /// </summary>
        private TableRowHeight(TableRowHeightRule rule, Length value)
        {
            _rule = rule;
            _value = value;
        }

        /// <summary>
        /// Gets the <see cref="TableRowHeightRule"/> used to calculate the height of a <see cref="TableRow"/>.
        /// </summary>
        public TableRowHeightRule Rule
        {
            get
            {
                return _rule;
            }
        }

        /// <summary>
        /// Gets the value of the <see cref="TableRow"/> height.
        /// </summary>
        public Length Value
        {
            get
            {
                return _value;
            }
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        public override string ToString()
        {
            if (_rule == TableRowHeightRule.Auto)
            {
                return "Auto";
            }

            if (_rule == TableRowHeightRule.AtLeast)
            {
                return string.Format("AtLeast({0})", _value);
            }

            if (_rule == TableRowHeightRule.Exact)
            {
                return string.Format("Exact({0})", _value);
            }

            // Reached only when _rule holds none of the three named rules, for example an integer
            // cast to the enum.
            return string.Format("Invallid({0})", _rule);
        }

        private readonly TableRowHeightRule _rule;
        private readonly Length _value;

        /// <summary>
        /// Determines whether two object instances are equal.
        /// </summary>
        public static bool operator ==(TableRowHeight trh1, TableRowHeight trh2)
        {
            // Both rule and length must match, so AtLeast(10) and Exact(10) are not equal, nor are
            // Exact(10) and Exact(12).
            return trh1._rule == trh2._rule && trh1._value == trh2._value;
        }

        /// <summary>
        /// Determines whether two object instances are not equal.
        /// </summary>
        public static bool operator !=(TableRowHeight trh1, TableRowHeight trh2)
        {
            return !(trh1 == trh2);
        }

        /// <summary>
        /// Determines whether the specified Object is equal to the current object (other instances of the 
        /// <see cref="TableRowHeight"/> structure).
        /// </summary>
        public override bool Equals(object obj)
        {
            // Null or any other type is unequal; a boxed TableRowHeight is unboxed and compared
            // with ==.
            if (!(obj is TableRowHeight))
            {
                return false;
            }

            return this == (TableRowHeight)obj;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
