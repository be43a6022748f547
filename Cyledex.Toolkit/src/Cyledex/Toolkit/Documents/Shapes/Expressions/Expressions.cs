using System;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Shapes.Expressions
{
	/// <summary>
	/// Describes an argument used for the formula executed at rendering time.
	/// </summary>
	[ComVisible(true)]
	public struct Argument
	{
		/// <summary>
		/// Sentinel for an unused argument slot: a Formula-kind argument with a null name.
		/// Formula(null) yields an equal value, so it is also treated as "none" by IsNone and by
		/// Formula.ToString.
		/// </summary>
		private static readonly Argument s_none = new Argument
		{
			m_kind = ArgumentKind.Formula,
			m_formulaName = null
		};

		/// <summary>
		/// Returns the shared sentinel. Argument is a struct, so each caller gets its own copy and
		/// cannot alter s_none.
		/// </summary>
		internal static Argument GetNone()
		{
			return s_none;
		}

		/// <summary>
		/// Kept separate from s_none: its kind is Literal, so it never compares equal to the
		/// sentinel and is still printed as an argument.
		/// </summary>
		private static readonly Argument s_literalZero = new Argument
		{
			m_kind = ArgumentKind.Literal,
			m_literal = 0.0
		};

		/// <summary>
		/// <para>Gets an <see cref="Argument"/> object with value of 0.</para>
		/// </summary>
		/// <returns>
		/// An <see cref="Argument"/> object with value of 0.
		/// </returns>
		public static Argument LiteralZero => s_literalZero;

        /// <summary>
        /// <para>Creates an <see cref="Argument"/> object with kind <see cref="ArgumentKind.Literal"/> and value <paramref name="value"/>.</para>
        /// </summary>
        /// <param name="value">
        /// <para>The value of the <see cref="Argument"/> object.</para>
        /// </param>
        /// <returns>
        /// <para>An initialized <see cref="Argument"/> object.</para>
        /// </returns>
        public static Argument Literal(double value)
        {
            // m_formulaName stays null, so FormulaName returns null for every literal argument.
            return new Argument
            {
                m_kind = ArgumentKind.Literal,
                m_literal = value
            };
        }

        /// <summary>
        /// <para>Creates an <see cref="Argument"/> object with kind <see cref="ArgumentKind.Formula"/> and formula name <paramref name="name"/>.</para>
        /// </summary>
        /// <param name="name">
        /// <para>The formula name of the object.</para>
        /// </param>
        /// <returns>
        /// <para>An initialized <see cref="Argument"/> object.</para>
        /// </returns>
        public static Argument Formula(string name)
        {
            // m_literal stays 0.0, so LiteralValue returns 0 for every formula reference. A null
            // name here produces the "none" sentinel, not a real reference.
            return new Argument
            {
                m_kind = ArgumentKind.Formula,
                m_formulaName = name
            };
        }

        /// <summary>
        /// The fields are only assigned in the initializers above, so an Argument never changes
        /// after it is created.
        /// </summary>
        private ArgumentKind m_kind;
		private double m_literal;
		private string m_formulaName;

        /// <summary>
        /// <para>Gets the kind of the <see cref="Argument"/> object.</para>
        /// </summary>
        /// <value>
        /// <para>One of the <see cref="ArgumentKind"/> values..</para>
        /// </value>
        public ArgumentKind Kind
		{
			get { return m_kind; }
		}

        /// <summary>
        /// <para>Gets the literal value of the <see cref="Argument"/> object.</para>
        /// </summary>
        /// <value>
        /// <para>The literal value.</para>
        /// </value>
        /// <remarks>
        /// <para>The value is applicable only if the kind of the object is <see cref="ArgumentKind.Literal"/>; otherwise it returns 0.</para>
        /// </remarks>
        public double LiteralValue
		{
			get { return m_literal; }
		}

        /// <summary>
        /// <para>Gets the name of the formula, represented by the <see cref="Argument"/> object.</para>
        /// </summary>
        /// <value>
        /// <para>The formula name.</para>
        /// </value>
        /// <remarks>
        /// <para>The value is applicable only if the kind of the object is <see cref="ArgumentKind.Formula"/>; otherwise it returns null.</para>
        /// </remarks>
        public string FormulaName
		{
			get { return m_formulaName; }
		}

        /// <summary>
        /// <para>Gets a boolean value indicating whether the formula is <c>none</c>.</para>
        /// </summary>
        /// <value>
        /// <para>A boolean value indicating whether the kind is formula and the name is null.</para>
        /// </value>
        public bool IsNone => m_kind == ArgumentKind.Formula && m_formulaName == null;

        /// <summary>
        /// <para>Returns a string that represents the current object.</para>
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
		{
			// The number is formatted with the current culture, so 1.5 may print as "1,5". A
			// "none" argument returns null.
			return (m_kind == ArgumentKind.Literal) ? m_literal.ToString() : m_formulaName;
		}
	}

    /// <summary>
    /// Describes a formula executed at rendering time.
    /// </summary>
    [ComVisible(true)]
    public class Formula
    {
        /// <summary>
        /// These fields are set once in the constructor and only exposed through getters, so a
        /// Formula cannot be changed after creation.
        /// </summary>
        private string m_name;
        private FormulaType m_type;
        private Argument m_arg1;
        private Argument m_arg2;
        private Argument m_arg3;

        /// <summary>
        /// Used by the one-argument kinds (Abs, Sqrt, Value). The unused slots are filled with the
        /// "none" sentinel rather than left as default(Argument), so the Equals checks in ToString
        /// can recognise them.
        /// </summary>
        private Formula(string name, FormulaType type, Argument argument1)
            : this(name, type, argument1, Argument.GetNone(), Argument.GetNone())
        { }

        /// <summary>
        /// Used by the two-argument kinds (ArcTan, Cos, Max, Min, Sin, Tan). The third slot is
        /// filled with the sentinel.
        /// </summary>
        private Formula(string name, FormulaType type, Argument argument1, Argument argument2)
            : this(name, type, argument1, argument2, Argument.GetNone())
        { }

        /// <summary>
        /// Name and arguments are stored as given. Nothing here checks that the name is non-null or
        /// that the referenced formulas exist.
        /// </summary>
        private Formula(string name, FormulaType type, Argument argument1, Argument argument2, Argument argument3)
        {
            m_name = name;
            m_type = type;
            m_arg1 = argument1;
            m_arg2 = argument2;
            m_arg3 = argument3;
        }

        /// <summary>
        /// <para>Creates a formula described by the arguments, defined in <see cref="FormulaType.MultiplyDivide"/> description.</para>
        /// </summary>
        /// <param name="name">
        /// <para>The formula name.</para>
        /// </param>
        /// <param name="argument1">
        /// <para>>The first argument of the formula.</para>
        /// </param>
        /// <param name="argument2">
        /// <para>>The second argument of the formula.</para>
        /// </param>
        /// <param name="argument3">
        /// <para>>The third argument of the formula.</para>
        /// </param>
        /// <returns>
        /// <para>An initialized <see cref="Formula"/> object.</para>
        /// </returns>
        public static Formula MultiplyDivide(string name, Argument argument1, Argument argument2, Argument argument3)
        {
            return new Formula(name, FormulaType.MultiplyDivide, argument1, argument2, argument3);
        }

        /// <summary>
        /// <para>Creates a formula described by the arguments, defined in <see cref="FormulaType.AddSubtract"/> description.</para>
        /// </summary>
        /// <param name="name">
        /// <para>The formula name.</para>
        /// </param>
        /// <param name="argument1">
        /// <para>The first argument of the formula.</para>
        /// </param>
        /// <param name="argument2">
        /// <para>The second argument of the formula.</para>
        /// </param>
        /// <param name="argument3">
        /// <para>The third argument of the formula.</para>
        /// </param>
        /// <returns>
        /// <para>An initialized <see cref="Formula"/> object.</para>
        /// </returns>
        public static Formula AddSubtract(string name, Argument argument1, Argument argument2, Argument argument3)
        {
            return new Formula(name, FormulaType.AddSubtract, argument1, argument2, argument3);
        }

        /// <summary>
        /// <para>Creates a formula described by the arguments, defined in <see cref="FormulaType.AddDivide"/> description.</para>
        /// </summary>
        /// <param name="name">
        /// <para>The formula name.</para>
        /// </param>
        /// <param name="argument1">
        /// <para>The first argument of the formula.</para>
        /// </param>
        /// <param name="argument2">
        /// <para>The second argument of the formula.</para>
        /// </param>
        /// <param name="argument3">
        /// <para>The third argument of the formula.</para>
        /// </param>
        /// <returns>
        /// <para>An initialized <see cref="Formula"/> object.</para>
        /// </returns>
        public static Formula AddDivide(string name, Argument argument1, Argument argument2, Argument argument3)
        {
            return new Formula(name, FormulaType.AddDivide, argument1, argument2, argument3);
        }

        /// <summary>
        /// <para>Creates a formula described by the arguments, defined in <see cref="FormulaType.IfElse"/> description.</para>
        /// </summary>
        /// <param name="name">
        /// <para>The formula name.</para>
        /// </param>
        /// <param name="argument1">
        /// <para>The first argument of the formula.</para>
        /// </param>
        /// <param name="argument2">
        /// <para>The second argument of the formula.</para>
        /// </param>
        /// <param name="argument3">
        /// <para>The third argument of the formula.</para>
        /// </param>
        /// <returns>
        /// <para>An initialized <see cref="Formula"/> object.</para>
        /// </returns>
        public static Formula IfElse(string name, Argument argument1, Argument argument2, Argument argument3)
        {
            return new Formula(name, FormulaType.IfElse, argument1, argument2, argument3);
        }

        /// <summary>
        /// <para>Creates a formula described by the arguments, defined in <see cref="FormulaType.Abs"/> description.</para>
        /// Creates a formula described by the input argument only.
        /// </summary>
        /// <param name="name">
        /// <para>The formula name.</para>
        /// </param>
        /// <param name="argument1">
        /// <para>The first argument of the formula.</para>
        /// </param>
        /// <returns>
        /// <para>An initialized <see cref="Formula"/> object.</para>
        /// </returns>
        public static Formula Abs(string name, Argument argument1)
        {
            return new Formula(name, FormulaType.Abs, argument1);
        }

        /// <summary>
        /// <para>Creates a formula described by the arguments, defined in <see cref="FormulaType.ArcTan"/> description.</para>
        /// </summary>
        /// <param name="name">
        /// <para>The formula name.</para>
        /// </param>
        /// <param name="argument1">
        /// <para>The first argument of the formula.</para>
        /// </param>
        /// <param name="argument2">
        /// <para>The second argument of the formula.</para>
        /// </param>
        /// <returns>
        /// <para>An initialized <see cref="Formula"/> object.</para>
        /// </returns>
        public static Formula ArcTan(string name, Argument argument1, Argument argument2)
        {
            return new Formula(name, FormulaType.ArcTan, argument1, argument2);
        }

        /// <summary>
        /// <para>Creates a formula described by the arguments, defined in <see cref="FormulaType.CosATang"/> description.</para>
        /// </summary>
        /// <param name="name">
        /// <para>The formula name.</para>
        /// </param>
        /// <param name="argument1">
        /// <para>The first argument of the formula.</para>
        /// </param>
        /// <param name="argument2">
        /// <para>The second argument of the formula.</para>
        /// </param>
        /// <param name="argument3">
        /// <para>The third argument of the formula.</para>
        /// </param>
        /// <returns>
        /// <para>An initialized <see cref="Formula"/> object.</para>
        /// </returns>
        public static Formula CosATang(string name, Argument argument1, Argument argument2, Argument argument3)
        {
            return new Formula(name, FormulaType.CosATang, argument1, argument2, argument3);
        }

        /// <summary>
        /// <para>Creates a formula described by the arguments, defined in <see cref="FormulaType.Cos"/> description.</para>
        /// </summary>
        /// <param name="name">
        /// <para>The formula name.</para>
        /// </param>
        /// <param name="argument1">
        /// <para>The first argument of the formula.</para>
        /// </param>
        /// <param name="argument2">
        /// <para>The second argument of the formula.</para>
        /// </param>
        /// <returns>
        /// <para>An initialized <see cref="Formula"/> object.</para>
        /// </returns>
        public static Formula Cos(string name, Argument argument1, Argument argument2)
        {
            return new Formula(name, FormulaType.Cos, argument1, argument2);
        }

        /// <summary>
        /// <para>Creates a formula described by the arguments, defined in <see cref="FormulaType.Max"/> description.</para>
        /// </summary>
        /// <param name="name">
        /// <para>The formula name.</para>
        /// </param>
        /// <param name="argument1">
        /// <para>The first argument of the formula.</para>
        /// </param>
        /// <param name="argument2">
        /// <para>The second argument of the formula.</para>
        /// </param>
        /// <returns>
        /// <para>An initialized <see cref="Formula"/> object.</para>
        /// </returns>
        public static Formula Max(string name, Argument argument1, Argument argument2)
        {
            return new Formula(name, FormulaType.Max, argument1, argument2);
        }

        /// <summary>
        /// <para>Creates a formula described by the arguments, defined in <see cref="FormulaType.Min"/> description.</para>
        /// </summary>
        /// <param name="name">
        /// <para>The formula name.</para>
        /// </param>
        /// <param name="argument1">
        /// <para>The first argument of the formula.</para>
        /// </param>
        /// <param name="argument2">
        /// <para>The second argument of the formula.</para>
        /// </param>
        /// <returns>
        /// <para>An initialized <see cref="Formula"/> object.</para>
        /// </returns>
        public static Formula Min(string name, Argument argument1, Argument argument2)
        {
            return new Formula(name, FormulaType.Min, argument1, argument2);
        }

        /// <summary>
        /// <para>Creates a formula described by the arguments, defined in <see cref="FormulaType.Mod"/> description.</para>
        /// </summary>
        /// <param name="name">
        /// <para>The formula name.</para>
        /// </param>
        /// <param name="argument1">
        /// <para>>The first argument of the formula.</para>
        /// </param>
        /// <param name="argument2">
        /// <para>>The second argument of the formula.</para>
        /// </param>
        /// <param name="argument3">
        /// <para>>The third argument of the formula.</para>
        /// </param>
        /// <returns>
        /// <para>An initialized <see cref="Formula"/> object.</para>
        /// </returns>
        public static Formula Mod(string name, Argument argument1, Argument argument2, Argument argument3)
        {
            return new Formula(name, FormulaType.Mod, argument1, argument2, argument3);
        }

        /// <summary>
        /// <para>Creates a formula described by the arguments, defined in <see cref="FormulaType.Pin"/> description.</para>
        /// </summary>
        /// <param name="name">
        /// <para>The formula name.</para>
        /// </param>
        /// <param name="argument1">
        /// <para>The first argument of the formula.</para>
        /// </param>
        /// <param name="argument2">
        /// <para>The second argument of the formula.</para>
        /// </param>
        /// <param name="argument3">
        /// <para>The third argument of the formula.</para>
        /// </param>
        /// <returns>
        /// <para>An initialized <see cref="Formula"/> object.</para>
        /// </returns>
        public static Formula Pin(string name, Argument argument1, Argument argument2, Argument argument3)
        {
            return new Formula(name, FormulaType.Pin, argument1, argument2, argument3);
        }

        /// <summary>
        /// <para>Creates a formula described by the arguments, defined in <see cref="FormulaType.SinATang"/> description.</para>
        /// </summary>
        /// <param name="name">
        /// <para>The formula name.</para>
        /// </param>
        /// <param name="argument1">
        /// <para>The first argument of the formula.</para>
        /// </param>
        /// <param name="argument2">
        /// <para>The second argument of the formula.</para>
        /// </param>
        /// <param name="argument3">
        /// <para>The third argument of the formula.</para>
        /// </param>
        /// <returns>
        /// <para>An initialized <see cref="Formula"/> object.</para>
        /// </returns>
        public static Formula SinATang(string name, Argument argument1, Argument argument2, Argument argument3)
        {
            return new Formula(name, FormulaType.SinATang, argument1, argument2, argument3);
        }

        /// <summary>
        /// <para>Creates a formula described by the arguments, defined in <see cref="FormulaType.Sin"/> description.</para>
        /// </summary>
        /// <param name="name">
        /// <para>The formula name.</para>
        /// </param>
        /// <param name="argument1">
        /// <para>The first argument of the formula.</para>
        /// </param>
        /// <param name="argument2">
        /// <para>The second argument of the formula.</para>
        /// </param>
        /// <returns>
        /// <para>An initialized <see cref="Formula"/> object.</para>
        /// </returns>
        public static Formula Sin(string name, Argument argument1, Argument argument2)
        {
            return new Formula(name, FormulaType.Sin, argument1, argument2);
        }


        /// <summary>
        /// <para>Creates a formula described by the arguments, defined in <see cref="FormulaType.Sqrt"/> description.</para>
        /// Creates a formula described by the input argument only.
        /// </summary>
        /// <param name="name">
        /// <para>The formula name.</para>
        /// </param>
        /// <param name="argument1">
        /// <para>The first argument of the formula.</para>
        /// </param>
        /// <returns>
        /// <para>An initialized <see cref="Formula"/> object.</para>
        /// </returns>
        public static Formula Sqrt(string name, Argument argument1)
        {
            return new Formula(name, FormulaType.Sqrt, argument1);
        }

        /// <summary>
        /// <para>Creates a formula described by the arguments, defined in <see cref="FormulaType.Tan"/> description.</para>
        /// </summary>
        /// <param name="name">
        /// <para>The formula name.</para>
        /// </param>
        /// <param name="argument1">
        /// <para>The first argument of the formula.</para>
        /// </param>
        /// <param name="argument2">
        /// <para>The second argument of the formula.</para>
        /// </param>
        /// <returns>
        /// <para>An initialized <see cref="Formula"/> object.</para>
        /// </returns>
        public static Formula Tan(string name, Argument argument1, Argument argument2)
        {
            return new Formula(name, FormulaType.Tan, argument1, argument2);
        }

        /// <summary>
        /// Creates a formula described by the arguments, defined in <see cref="FormulaType.Value"/> description.
        /// Creates a formula described by the input argument only.
        /// </summary>
        /// <param name="name">
        /// The formula name.
        /// </param>
        /// <param name="argument1">
        /// The first argument of the formula.
        /// </param>
        /// <returns>
        /// An initialized <see cref="Formula"/> object.
        /// </returns>
        public static Formula Value(string name, Argument argument1)
        {
            return new Formula(name, FormulaType.Value, argument1);
        }

        /// <summary>
        /// <para>Gets the formula name.</para>
        /// </summary>
        /// <value>
        /// <para>The formula name.</para>
        /// </value>
        public string Name
        {
            get { return m_name; }
        }

        /// <summary>
        /// <para>Gets the formula type.</para>
        /// </summary>
        /// <value>
        /// <para>The formula type.</para>
        /// </value>
        public FormulaType Type
        {
            get { return m_type; }
        }

        /// <summary>
        /// <para>Gets the first argument for the current formula.</para>
        /// </summary>
        /// <value>
        /// <para>The first argument.</para>
        /// </value>
        public Argument Argument1
        {
            get { return m_arg1; }
        }

        /// <summary>
        /// <para>Gets the second argument for the current formula.</para>
        /// </summary>
        /// <value>
        /// <para>The second argument.</para>
        /// </value>
        public Argument Argument2
        {
            get { return m_arg2; }
        }

        /// <summary>
        /// <para>Gets the third argument for the current formula.</para>
        /// </summary>
        /// <value>
        /// <para>The third argument.</para>
        /// </value>
        public Argument Argument3
        {
            get { return m_arg3; }
        }

        /// <summary>
        /// <para>Returns a string that represents the current formula.</para>
        /// </summary>
        /// <returns>
        /// A string that represents the current formula.
        /// </returns>
        public override string ToString()
        {
            string str = m_name + StringTable.DecodeString(1197406335) + m_type.ToString() + StringTable.DecodeString(1197405521);

            // Struct Equals compares every field, so only an argument that is exactly the sentinel
            // (Formula kind, null name, zero literal) is skipped. A literal 0 is still printed.
            if (!m_arg1.Equals(Argument.GetNone()))
                str += StringTable.DecodeString(1197405521) + m_arg1.ToString();

            // The second slot is tested on its own, so a caller that passes the sentinel
            // explicitly as the middle argument gets it omitted while the third is still printed.
            if (!m_arg2.Equals(Argument.GetNone()))
                str += StringTable.DecodeString(1197405521) + m_arg2.ToString();

            // The same rule applies to the third slot. The output therefore lists the name, the
            // type, and only the arguments that were actually supplied.
            if (!m_arg3.Equals(Argument.GetNone()))
                str += StringTable.DecodeString(1197405521) + m_arg3.ToString();

            return str;
        }
    }

    /// <summary>
    /// Represents a strongly typed collection of formulas to use in custom shapes.
    /// </summary>
    [ComVisible(true)]
    public class FormulaCollection : CollectionBase<Formula>
    {
        /// <overloads>
        /// <summary>
        /// Initializes a new instance of the <see cref="FormulaCollection"/> class. 
        /// </summary>
        /// </overloads>
        public FormulaCollection()
        {}

		/// <summary>
		/// Keeps names unique for formulas added through this method. A formula whose name is
		/// already present replaces the old one in the same position, so the order of the
		/// collection is unchanged. A new name is appended at the end.
		/// </summary>
		internal void AddOrReplace(Formula f)
		{
			// This is a linear scan, so each call costs O(Count). String == is an ordinal,
			// case-sensitive comparison, so "Adj" and "adj" are kept as two separate formulas. Two
			// null names are equal to each other.
			for (int i = 0; i < Count; i++)
			{
				// override the existing
				if (f.Name == this[i].Name)
				{
					// Only the first match is replaced and the method returns. If duplicates were
					// inserted by calling Add directly, any later entries with the same name stay
					// in the collection.
					this[i] = f;
					// Returning here stops the fall-through to Add, which would otherwise append a
					// second formula with the same name.
					return;
				}
			}

			// add new one
			Add(f);
		}
    }
}
