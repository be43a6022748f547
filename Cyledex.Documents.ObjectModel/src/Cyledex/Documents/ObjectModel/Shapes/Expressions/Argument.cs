namespace Cyledex.Documents.ObjectModel.Shapes.Expressions
{
    /// <summary>
    /// Represents the Argument used as an arguments in a formula calculation.
    /// </summary>
    public struct Argument
    {
        private ArgumentKind kind;
        private double argumentLiteralValue;
        /// <summary>
        /// One field holds either a variable name or a formula name, and Kind tells which.
        /// FormulaName also returns the variable name for Variable arguments.
        /// </summary>
        private string argumentVariableOrFormulaName;

        /// <summary>
        /// This is the marker for an absent argument: Formula kind with a null name. The default
        /// struct Equals compares it field by field, so Formula(null) is indistinguishable from it.
        /// </summary>
        private static readonly Argument emptyArgument = new Argument()
        {
            kind = ArgumentKind.Formula,
            argumentVariableOrFormulaName = null
        };

        /// <summary>
        /// This is field-for-field equal to Literal(0), so the two compare equal.
        /// </summary>
        private static readonly Argument literalZero = new Argument()
        {
            kind = ArgumentKind.Literal,
            argumentLiteralValue = 0
        };

        internal static Argument Unspecified()
        {
            return emptyArgument;
        }

        /// <summary>
        /// Returns a constant value with zero.
        /// </summary>
        public static Argument LiteralZero => literalZero;

        /// <summary>
        /// Returns a constant value.
        /// </summary>
        /// <param name="value">The constant value.</param>
        /// <returns>The instance constant argument.</returns>
        public static Argument Literal(double value)
        {
            return new Argument()
            {
                kind = ArgumentKind.Literal,
                argumentLiteralValue = value
            };
        }

        /// <summary>
        /// Returns a variable.
        /// </summary>
        /// <param name="name">The variable name.</param>
        /// <returns>The instance for specified variable.</returns>
        public static Argument Variable(string name)
        {
            return new Argument()
            {
                kind = ArgumentKind.Variable,
                argumentVariableOrFormulaName = name
            };
        }

        /// <summary>
        /// Returns a reference to a formula.
        /// </summary>
        /// <param name="name">Name of the formula.</param>
        /// <returns>The instance for specified formula.</returns>
        public static Argument Formula(string name)
        {
            return new Argument()
            {
                kind = ArgumentKind.Formula,
                argumentVariableOrFormulaName = name
            };
        }

        /// <summary>
        /// The argument kind.
        /// </summary>
        public ArgumentKind Kind => kind;

        /// <summary>
        /// The literal double value of the argument. Applies for <see cref="ArgumentKind.Literal"/> arguments.
        /// </summary>
        public double LiteralValue => argumentLiteralValue;

        /// <summary>
        /// The name of the formula. Applies for <see cref="ArgumentKind.Formula"/> arguments.
        /// </summary>
        public string FormulaName => argumentVariableOrFormulaName;

        /// <summary>
        /// Returns the string presentation of the argument.
        /// </summary>
        /// <returns>The literal value for literal arguments; otherwise the variable or formula name.</returns>
        public override string ToString()
        {
            if (kind == ArgumentKind.Literal)
            {
                // Formatting uses the current culture. For example, 0.5 may print as "0,5" where
                // the decimal separator is a comma.
                return argumentLiteralValue.ToString();
            }
            else
            {
                // This returns null for the Unspecified marker.
                return argumentVariableOrFormulaName;
            }
        }
    }
}
