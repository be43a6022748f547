namespace Cyledex.Documents.ObjectModel.Shapes.Expressions
{
    /// <summary>
    /// Represents the Formula that can be used to modify the height, the width of the shape, or to draw its Path.
    /// </summary>
    public class Formula
    {
        /// <summary>
        /// The name is the key that FormulaCollection.AddOrReplace matches on.
        /// </summary>
        private string name;
        private FormulaType formulaType;
        private Argument argument1;
        private Argument argument2;
        private Argument argument3;

        /// <summary>
        /// Argument slots a formula type does not use are filled with Unspecified, so that ToString
        /// can leave them out.
        /// </summary>
        private Formula(string name, FormulaType type, Argument argument1)
        {
            this.name = name;
            this.formulaType = type;
            this.argument1 = argument1;
            this.argument2 = Argument.Unspecified();
            this.argument3 = Argument.Unspecified();
        }

        private Formula(string name, FormulaType type, Argument argument1, Argument argument2)
        {
            this.name = name;
            this.formulaType = type;
            this.argument1 = argument1;
            this.argument2 = argument2;
            this.argument3 = Argument.Unspecified();
        }

        private Formula(string name, FormulaType type, Argument argument1, Argument argument2, Argument argument3)
        {
            this.name = name;
            this.formulaType = type;
            this.argument1 = argument1;
            this.argument2 = argument2;
            this.argument3 = argument3;
        }

        /// <summary>
        /// Factory for the Multiply and Divide formula type.
        /// </summary>
        public static Formula MultiplyDivide(string name, Argument argument1, Argument argument2, Argument argument3)
        {
            // Each factory takes as many arguments as its type uses. MultiplyDivide, AddSubtract,
            // AddDivide, IfElse, CosATang, Mod, Pin and SinATang take three. ArcTan, Cos, Max,
            // Min, Sin and Tan take two. Abs, Sqrt and Value take one. None of them validates the
            // name or the arguments.
            return new Formula(name, FormulaType.MultiplyDivide, argument1, argument2, argument3);
        }

        /// <summary>
        /// Factory for the Add and Subtract formula type.
        /// </summary>
        public static Formula AddSubtract(string name, Argument argument1, Argument argument2, Argument argument3)
        {
            return new Formula(name, FormulaType.AddSubtract, argument1, argument2, argument3);
        }

        /// <summary>
        /// Factory for the Add and Divide formula type.
        /// </summary>
        public static Formula AddDivide(string name, Argument argument1, Argument argument2, Argument argument3)
        {
            return new Formula(name, FormulaType.AddDivide, argument1, argument2, argument3);
        }

        /// <summary>
        /// Factory for the If Else formula type.
        /// </summary>
        public static Formula IfElse(string name, Argument argument1, Argument argument2, Argument argument3)
        {
            return new Formula(name, FormulaType.IfElse, argument1, argument2, argument3);
        }

        /// <summary>
        /// Factory for the Abs formula type.
        /// </summary>
        public static Formula Abs(string name, Argument argument1)
        {
            return new Formula(name, FormulaType.Abs, argument1);
        }

        /// <summary>
        /// Factory for the ArcTan formula type.
        /// </summary>
        public static Formula ArcTan(string name, Argument argument1, Argument argument2)
        {
            return new Formula(name, FormulaType.ArcTan, argument1, argument2);
        }

        /// <summary>
        /// Factory for the Cos-ArcTan formula type.
        /// </summary>
        public static Formula CosATang(string name, Argument argument1, Argument argument2, Argument argument3)
        {
            return new Formula(name, FormulaType.CosATang, argument1, argument2, argument3);
        }

        /// <summary>
        /// Factory for the Cos formula type.
        /// </summary>
        public static Formula Cos(string name, Argument argument1, Argument argument2)
        {
            return new Formula(name, FormulaType.Cos, argument1, argument2);
        }

        /// <summary>
        /// Factory for the Max formula type.
        /// </summary>
        public static Formula Max(string name, Argument argument1, Argument argument2)
        {
            return new Formula(name, FormulaType.Max, argument1, argument2);
        }

        /// <summary>
        /// Factory for the Min formula type.
        /// </summary>
        public static Formula Min(string name, Argument argument1, Argument argument2)
        {
            return new Formula(name, FormulaType.Min, argument1, argument2);
        }

        /// <summary>
        /// Factory for the Mod formula type.
        /// </summary>
        public static Formula Mod(string name, Argument argument1, Argument argument2, Argument argument3)
        {
            return new Formula(name, FormulaType.Mod, argument1, argument2, argument3);
        }

        /// <summary>
        /// Factory for the Pin formula type.
        /// </summary>
        public static Formula Pin(string name, Argument argument1, Argument argument2, Argument argument3)
        {
            return new Formula(name, FormulaType.Pin, argument1, argument2, argument3);
        }

        /// <summary>
        /// Factory for the Sin-ArcTan formula type.
        /// </summary>
        public static Formula SinATang(string name, Argument argument1, Argument argument2, Argument argument3)
        {
            return new Formula(name, FormulaType.SinATang, argument1, argument2, argument3);
        }

        /// <summary>
        /// Factory for the Sin formula type.
        /// </summary>
        public static Formula Sin(string name, Argument argument1, Argument argument2)
        {
            return new Formula(name, FormulaType.Sin, argument1, argument2);
        }

        /// <summary>
        /// Factory for the Sqrt formula type.
        /// </summary>
        public static Formula Sqrt(string name, Argument argument1)
        {
            return new Formula(name, FormulaType.Sqrt, argument1);
        }

        /// <summary>
        /// Factory for the Tan formula type.
        /// </summary>
        public static Formula Tan(string name, Argument argument1, Argument argument2)
        {
            return new Formula(name, FormulaType.Tan, argument1, argument2);
        }

        /// <summary>
        /// Factory for the Value formula type.
        /// </summary>
        public static Formula Value(string name, Argument argument1)
        {
            return new Formula(name, FormulaType.Value, argument1);
        }

        /// <summary>
        /// Gets the name of the Formula.
        /// </summary>
        public string Name => name;

        /// <summary>
        /// Gets the type of the Formula.
        /// </summary>
        public FormulaType Type => formulaType;

        /// <summary>
        /// Gets the formula argument 1.
        /// </summary>
        public Argument Argument1 => argument1;

        /// <summary>
        /// Gets the formula argument 2.
        /// </summary>
        public Argument Argument2 => argument2;

        /// <summary>
        /// Gets the formula argument 3.
        /// </summary>
        public Argument Argument3 => argument3;

        /// <summary>
        /// Returns the string with formula presentation.
        /// </summary>
        /// <returns>formula presentation string.</returns>
        public override string ToString()
        {
            // Example: Sqrt("r", Literal(4)) yields "r = Sqrt  4", with two spaces, because the
            // type is followed by a space and each argument adds another. The unused slots are
            // skipped.
            string result = name + " = " + formulaType + " ";
            // The comparison is field-wise. An argument deliberately passed as Formula(null) is
            // therefore also omitted from the text.
            if (!argument1.Equals(Argument.Unspecified()))
                result += " " + argument1.ToString();
            if (!argument2.Equals(Argument.Unspecified()))
                result += " " + argument2.ToString();
            if (!argument3.Equals(Argument.Unspecified()))
                result += " " + argument3.ToString();
            return result;
        }
    }
}
