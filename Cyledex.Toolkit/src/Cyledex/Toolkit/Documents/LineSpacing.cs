using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Specifies line spacing properties.
    /// </summary>
    [ComVisible(true)]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [SuppressMessage("ReSharper", "RedundantCast")]
    public struct LineSpacing
    {
        /// <summary>
        /// What value means depends on rule: points for AtLeast and Exactly, a count of lines for
        /// Multiple. Both fields are set only by the constructor, so an instance never changes
        /// after creation.
        /// </summary>
        private LineSpacingRule rule;
        private double value;

        LineSpacing(LineSpacingRule rule, double value)
        {
            this.rule = rule;
            this.value = value;
        }

        /// <summary>
        /// Gets the line spacing rule.
        /// </summary>
        /// <value>The line spacing rule.</value>
        public LineSpacingRule Rule
        {
            get { return rule; }
        }

        /// <summary>
        /// Gets the line spacing value in points if <see cref="Rule"/> is set to <see cref="LineSpacingRule.AtLeast"/> or <see cref="LineSpacingRule.Exactly"/> or times if <see cref="Rule"/> is set to <see cref="LineSpacingRule.Multiple"/>.
        /// </summary>
        /// <value>The line spacing value.</value>
        public double Value
        {
            get { return value; }
        }

        /// <summary>
        /// Single, SingleAndHalf and Double are all Multiple spacings, and they equal
        /// Multiple(1.0), Multiple(1.5) and Multiple(2.0) respectively.
        /// </summary>
        private static readonly LineSpacing single = new LineSpacing(LineSpacingRule.Multiple, 1.0);

        /// <summary>
        /// Returns a <see cref="LineSpacing"/> structure equivalent to single-line spacing.
        /// </summary>
        public static LineSpacing Single
        {
            get { return single; }
        }

        private static readonly LineSpacing singleAndHalf = new LineSpacing(LineSpacingRule.Multiple, 1.5);

        /// <summary>
        /// Returns a <see cref="LineSpacing"/> structure equivalent to single-and-half-line spacing.
        /// </summary>
        public static LineSpacing SingleAndHalf
        {
            get { return singleAndHalf; }
        }

        private static readonly LineSpacing donble = new LineSpacing(LineSpacingRule.Multiple, 2.0);

        /// <summary>
        /// Returns a <see cref="LineSpacing"/> structure equivalent to double-line spacing.
        /// </summary>
        public static LineSpacing Double
        {
            get { return donble; }
        }

        /// <summary>
        /// Returns a <see cref="LineSpacing"/> structure.
        /// </summary>
        /// <param name="space">The line spacing.</param>
        /// <returns>A <see cref="LineSpacing"/> structure.</returns>
        public static LineSpacing AtLeast(Length space)
        {
            // Only the point value is kept, so the unit the Length was built from is lost. For
            // example, AtLeast(Length.FromInches(0.25)) stores 18.
            return new LineSpacing(LineSpacingRule.AtLeast, space.Points);
        }

        /// <summary>
        /// Returns a <see cref="LineSpacing"/> structure.
        /// </summary>
        /// <param name="space">The line spacing.</param>
        /// <returns>A <see cref="LineSpacing"/> structure.</returns>
        public static LineSpacing Exactly(Length space)
        {
            // Stored in points as with AtLeast. Only the rule tells the two apart.
            return new LineSpacing(LineSpacingRule.Exactly, space.Points);
        }

        /// <summary>
        /// Returns a <see cref="LineSpacing"/> structure.
        /// </summary>
        /// <param name="lines">The line spacing.</param>
        /// <returns>A <see cref="LineSpacing"/> structure.</returns>
        public static LineSpacing Multiple(double lines)
        {
            // lines is stored as given, so Multiple(1.5) compares equal to SingleAndHalf.
            return new LineSpacing(LineSpacingRule.Multiple, lines);
        }

        /// <summary>
        /// Converts a <see cref="LineSpacing"/> object to a <see cref="String"/> object.
        /// </summary>
        /// <returns>A <see cref="String"/> that represents the <see cref="LineSpacing"/> object.</returns>
        public override string ToString()
        {
            // value is formatted with the current culture, unlike Length.ToString, so 1.5 may
            // print as "1,5".
            switch (rule)
            {
                case LineSpacingRule.AtLeast: return "\"At least\" " + value + "pt";
                case LineSpacingRule.Exactly: return "\"Exactly\" " + value + " pt";
                case LineSpacingRule.Multiple: return "\"Multiple\" " + value + " lines";
                default:
                    // Any rule other than the three listed throws instead of returning text.
                    throw new Exception("Unknown LineSpacing Type: " + rule);
            }
        }

        /// <summary>
        /// Compares two <see cref="LineSpacing"/> objects. The result specifies whether the values
        /// is equal to or not .
        /// </summary>
        /// <param name="ls1">The first <see cref="LineSpacing"/>.</param>
        /// <param name="ls2">The second <see cref="LineSpacing"/>.</param>
        /// <returns>true if the values are equal; otherwise, false.</returns>
        public static bool operator ==(LineSpacing ls1, LineSpacing ls2)
        {
            // Both rule and value must match, so Exactly(12) and AtLeast(12) are unequal even
            // though their values match.
            return ls1.rule == ls2.rule && ls1.value == ls2.value;
        }

        /// <summary>
        /// Compares two <see cref="LineSpacing"/> objects. The result specifies whether the values
        /// is unequal or not.
        /// </summary>
        /// <param name="ls1">The first <see cref="LineSpacing"/>.</param>
        /// <param name="ls2">The second <see cref="LineSpacing"/>.</param>
        /// <returns>true if the <see cref="LineSpacing"/> values are unequal; otherwise, false.</returns>        
        public static bool operator !=(LineSpacing ls1, LineSpacing ls2)
        {
            return !(ls1 == ls2);
        }

        /// <summary>
        /// Compares the specified object to this <see cref="LineSpacing"/> for <paramref name="obj"/>.
        /// </summary>
        /// <param name="obj">The object to compare to.</param>
        /// <returns>true if <paramref name="obj"/> and this <see cref="LineSpacing"/> are the same type and represent the same value; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is LineSpacing))
            {
                return false;
            }

            return this == (LineSpacing)obj;
        }

        /// <summary>
        /// Gets the hash code for this object.
        /// </summary>
        /// <returns>The hash code for this object.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
