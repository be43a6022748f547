/*
 * Stores the inner spacing between content and its borders as four Length values: left, top, right
 * and bottom. The values are fixed at construction and exposed through read-only properties. It
 * mirrors Margin member for member: == compares the sides pairwise, != negates it, Equals(object)
 * type-checks and then uses ==, and None supplies a zero-spacing instance.
 */
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Represents values that specify the internal paddings (i.e., between the content and the borders).
    /// </summary>
    /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="M:Cyledex.Toolkit.Documents.Padding.#ctor(Cyledex.Toolkit.Documents.Length)"]/*' />
    [ComVisible(true)]
    public struct Padding
    {
        /// <summary>
        /// No member assigns these after a constructor runs, so a Padding value keeps its four
        /// sides for its whole lifetime.
        /// </summary>
        private Length _left;
        private Length _top;
        private Length _right;
        private Length _bottom;

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="M:Cyledex.Toolkit.Documents.Padding.#ctor(Cyledex.Toolkit.Documents.Length)"]/*' />
        public Padding(Length all)
        {
            // One value fills all four sides, so new Padding(x) equals new Padding(x, x, x, x)
            // under ==.
            _left = _top = _right = _bottom = all;
        }

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="M:Cyledex.Toolkit.Documents.Padding.#ctor(Cyledex.Toolkit.Documents.Length,Cyledex.Toolkit.Documents.Length,Cyledex.Toolkit.Documents.Length,Cyledex.Toolkit.Documents.Length)"]/*' />
        public Padding(Length left, Length top, Length right, Length bottom)
        {
            // Each side is taken exactly as given; nothing here checks the lengths passed in.
            _left = left;
            _top = top;
            _right = right;
            _bottom = bottom;
        }

        /// <summary>
        /// Created once during type initialization by converting the integer 0 to a Length through
        /// Length's explicit conversion. It is marked readonly, so None always returns this zero
        /// padding.
        /// </summary>
        static readonly Padding s_None = new Padding((Length)0);

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="P:Cyledex.Toolkit.Documents.Padding.None"]/*' />
        public static Padding None
        {
            get { return s_None; }
        }

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="P:Cyledex.Toolkit.Documents.Padding.Left"]/*' />
        public Length Left
        {
            get { return _left; }
        }

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="P:Cyledex.Toolkit.Documents.Padding.Top"]/*' />
        public Length Top
        {
            get { return _top; }
        }

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="P:Cyledex.Toolkit.Documents.Padding.Right"]/*' />
        public Length Right
        {
            get { return _right; }
        }

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="P:Cyledex.Toolkit.Documents.Padding.Bottom"]/*' />
        public Length Bottom
        {
            get { return _bottom; }
        }

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="M:Cyledex.Toolkit.Documents.Padding.ToString"]/*' />
        public override string ToString()
        {
            // Produces the four sides in left, top, right, bottom order, joined by a comma and a
            // space.
            return string.Format("{0}, {1}, {2}, {3}", _left, _top, _right, _bottom);
        }

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="M:Cyledex.Toolkit.Documents.Padding.op_Equality(Cyledex.Toolkit.Documents.Padding,Cyledex.Toolkit.Documents.Padding)"]/*' />
        public static bool operator ==(Padding p1, Padding p2)
        {
            // Two paddings are equal only when each side matches its counterpart under Length's
            // ==; evaluation stops at the first mismatch.
            return p1._left == p2._left && p1._top == p2._top && p1._right == p2._right && p1._bottom == p2._bottom;
        }
        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="M:Cyledex.Toolkit.Documents.Padding.op_Inequality(Cyledex.Toolkit.Documents.Padding,Cyledex.Toolkit.Documents.Padding)"]/*' />
        public static bool operator !=(Padding p1, Padding p2)
        {
            return !(p1 == p2);
        }

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="M:Cyledex.Toolkit.Documents.Padding.Equals(System.Object)"]/*' />
        public override bool Equals(object obj)
        {
            // A null argument or an object of another type returns false before the cast, so the
            // unboxing below is reached only for a boxed Padding.
            if (!(obj is Padding))
                return false;

            return (this == (Padding)obj);
        }

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="M:Cyledex.Toolkit.Documents.Padding.GetHashCode"]/*' />
        public override int GetHashCode()
        {
            // Uses the runtime's default value-type hash for the struct rather than one built from
            // the four sides.
            return base.GetHashCode();
        }
    }
}
