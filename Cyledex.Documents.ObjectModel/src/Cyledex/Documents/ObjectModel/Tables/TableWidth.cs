namespace Cyledex.Documents.ObjectModel.Tables
{
    /// <summary>
    /// A single table width specification. Is used to create instances of <see cref="PreferredWidth"/> structure for a given <see cref="Table"/>.
    /// </summary>
    public struct TableWidth
    {
        /// <summary>
        /// The constructor is private, so Auto, Fixed and Percentage are the only ways to build a
        /// value with a chosen rule.
        /// </summary>
        private TableWidth(TableWidthRule rule, double value)
        {
            _rule = rule;
            _value = value;
        }

        // singleton instance for "Auto"
        private static readonly TableWidth Automatic = new TableWidth(TableWidthRule.Auto, 0.0);

        /// <summary>
        /// Gets an instance of <see cref="TableWidth"/> structure which represnts "Auto" width.
        /// </summary>
        public static TableWidth Auto()
        {
            return Automatic;
        }

        /// <summary>
        /// Creates an instance of <see cref="TableWidth"/> structure with "Fixed" table width specification.
        /// </summary>
        /// <param name="value">Value of the fixed table width.</param>
        public static TableWidth Fixed(Length value)
        {
            // Fixed stores the length converted to points. A width stored as 72 points prints as
            // "Fixed 72 pt", and Value returns 72.
            return new TableWidth(TableWidthRule.Fixed, value.Points);
        }

        /// <summary>
        /// Creates an instance of <see cref="TableWidth"/> structure with "Percentage" table width specification.
        /// </summary>
        /// <param name="value">Percentage of the client area width which defines the table width.</param>
        public static TableWidth Percentage(double value)
        {
            // The percentage is stored exactly as given, with no range check. Passing 50 prints as
            // "Percentage of client area width: 50 %".
            return new TableWidth(TableWidthRule.Percentage, value);
        }

        /// <summary>
        /// Gets the rule of the preferred table width specification.
        /// </summary>
        public TableWidthRule Rule
        {
            get { return _rule; }
        }

        /// <summary>
        /// Returns the value of the preferred width.
        /// </summary>
        /// <returns>
        /// <para>For <see cref="TableWidth.Auto"/>, returns <see cref="TableWidthRule.Auto"/> value.</para>
        /// <para>For <see cref="TableWidth.Fixed"/>, returns value of the fixed table width.</para>
        /// <para>For <see cref="TableWidth.Percentage"/>, returns percentage of the client area width which defines the table width.</para>
        /// </returns>
        public double Value
        {
            get { return _value; }
        }

        /// <summary>
        /// Returns a string representation of the current <see cref="TableWidth"/> object.
        /// </summary>
        public override string ToString()
        {
            if (_rule == TableWidthRule.Auto)
                return "Auto";
            if (_rule == TableWidthRule.Fixed)
                return string.Format("Fixed {0} pt", _value);
            if (_rule == TableWidthRule.Percentage)
                return string.Format("Percentage of client area width: {0} %", _value);
            // This branch covers rule values outside the three named ones, such as an integer cast
            // to TableWidthRule.
            return string.Format("Undefined width rule '{0}'", _rule);
        }

        private readonly TableWidthRule _rule;
        private readonly double _value;

        /// <summary>
        /// Indicates whether two instances of <see cref="TableWidth"/> structure are equal.
        /// </summary>
        /// <param name="tw1">First instance of <see cref="TableWidth"/> structure to check for equality.</param>
        /// <param name="tw2">Second instance of <see cref="TableWidth"/> structure to check for equality.</param>
        /// <returns>true if both of the <see cref="TableWidth"/> instances have the same property values; otherwise, false.</returns>
        public static bool operator ==(TableWidth tw1, TableWidth tw2)
        {
            // Both fields must match, and doubles are compared exactly. Widths of 50 and
            // 50.0000001 percent are not equal.
            return tw1.Rule == tw2.Rule && tw1.Value == tw2.Value;
        }

        /// <summary>
        /// Indicates whether two instances of <see cref="TableWidth"/> structure are different.
        /// </summary>
        /// <param name="tw1">First instance of <see cref="TableWidth"/> structure to check for difference.</param>
        /// <param name="tw2">Second instance of <see cref="TableWidth"/> structure to check for difference.</param>
        /// <returns>true if both of the <see cref="TableWidth"/> instances have different property values; otherwise, false.</returns>
        public static bool operator !=(TableWidth tw1, TableWidth tw2)
        {
            return !(tw1 == tw2);
        }

        /// <summary>
        /// Indicates whether an object is equal to the current <see cref="TableWidth"/>.
        /// </summary>
        /// <param name="obj">The object to compare with the current <see cref="TableWidth"/>.</param>
        /// <returns>true if the passed object is of type <see cref="TableWidth"/> and has the same property values as the current one; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // A boxed value of any other type, or null, returns false instead of throwing.
            if (!(obj is TableWidth))
                return false;
            return (this == (TableWidth)obj);
        }

        /// <summary>
        /// Returns hash code (not guaranteed to be unique).
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
