/*
 * Holds four Length values, one per side, as a value describing the margins of a document section.
 * The values are set only by the two constructors and read back through the Left, Top, Right and
 * Bottom properties. Equality is by value: == compares the four sides pairwise, != negates it, and
 * Equals(object) checks the boxed type before deferring to ==. None is a shared instance with
 * every side equal to Length.Zero.
 */
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Represents values that specify the margins for a document section.
    /// </summary>
    /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="M:Cyledex.Toolkit.Documents.Margin.#ctor(Cyledex.Toolkit.Documents.Length)"]/*' />
    [ComVisible(true)]
    public struct Margin
    {
        /// <summary>
        /// The four sides have no setters, so once constructed a Margin never changes; a different
        /// margin needs a new instance.
        /// </summary>
        private Length _left;
        private Length _top;
        private Length _right;
        private Length _bottom;

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="M:Cyledex.Toolkit.Documents.Margin.#ctor(Cyledex.Toolkit.Documents.Length)"]/*' />
        public Margin(Length all)
        {
            // Chained assignment gives all four sides the same value, so new Margin(x).ToString()
            // prints x four times.
            _left = _top = _right = _bottom = all;
        }

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="M:Cyledex.Toolkit.Documents.Margin.#ctor(Cyledex.Toolkit.Documents.Length,Cyledex.Toolkit.Documents.Length,Cyledex.Toolkit.Documents.Length,Cyledex.Toolkit.Documents.Length)"]/*' />
        public Margin(Length left, Length top, Length right, Length bottom)
        {
            _left = left;
            _top = top;
            _right = right;
            _bottom = bottom;
        }

        /// <summary>
        /// Built once when the type is initialized and returned by None; because Margin is a
        /// struct, each read of None hands out a copy.
        /// </summary>
        private static Margin s_None = new Margin(Length.Zero);

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="P:Cyledex.Toolkit.Documents.Margin.None"]/*' />
        public static Margin None
        {
            get { return s_None; }
        }

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="P:Cyledex.Toolkit.Documents.Margin.Left"]/*' />
        public Length Left
        {
            get { return _left; }
        }

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="P:Cyledex.Toolkit.Documents.Margin.Top"]/*' />
        public Length Top
        {
            get { return _top; }
        }

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="P:Cyledex.Toolkit.Documents.Margin.Right"]/*' />
        public Length Right
        {
            get { return _right; }
        }

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="P:Cyledex.Toolkit.Documents.Margin.Bottom"]/*' />
        public Length Bottom
        {
            get { return _bottom; }
        }

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="M:Cyledex.Toolkit.Documents.Margin.ToString"]/*' />
        public override string ToString()
        {
            // Sides print in constructor order (left, top, right, bottom), separated by a comma
            // and a space, each through Length's own formatting.
            return string.Format("{0}, {1}, {2}, {3}", _left, _top, _right, _bottom);
        }

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="M:Cyledex.Toolkit.Documents.Margin.op_Equality(Cyledex.Toolkit.Documents.Margin,Cyledex.Toolkit.Documents.Margin)"]/*' />
        public static bool operator ==(Margin m1, Margin m2)
        {
            // All four sides must match under Length's == operator; the && chain stops at the
            // first side that differs.
            return m1._left == m2._left && m1._top == m2._top && m1._right == m2._right && m1._bottom == m2._bottom;
        }
       /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="M:Cyledex.Toolkit.Documents.Margin.op_Inequality(Cyledex.Toolkit.Documents.Margin,Cyledex.Toolkit.Documents.Margin)"]/*' />
        public static bool operator !=(Margin m1, Margin m2)
        {
            return !(m1 == m2);
        }

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="M:Cyledex.Toolkit.Documents.Margin.Equals(System.Object)"]/*' />
        public override bool Equals(object obj)
        {
            // A null or any non-Margin object fails the is test and yields false, so the unboxing
            // cast below cannot throw.
            if (!(obj is Margin))
                return false;

            return (this == (Margin)obj);
        }

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="M:Cyledex.Toolkit.Documents.Margin.GetHashCode"]/*' />
        public override int GetHashCode()
        {
            // Defers to the runtime's default value-type hash instead of combining the four sides
            // itself.
            return base.GetHashCode();
        }
    }
}
