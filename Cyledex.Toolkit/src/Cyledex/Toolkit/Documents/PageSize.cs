/*
 * Describes a page by width and height, each a Length, and offers preset sizes for common paper
 * and envelope formats. The constructor rejects a zero width or height. Every preset is built
 * through that constructor into a static readonly field, so the presets are checked once when the
 * type is initialized. The dimensions are read back only through Width and Height. Equality comes
 * in two forms: == compares both dimensions with Length's == operator, while Equals(object)
 * compares them with Length.Equals.
 */
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Represents values specifying the page dimensions.
    /// </summary>
    /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="M:Cyledex.Toolkit.Documents.PageSize.#ctor(Cyledex.Toolkit.Documents.Length,Cyledex.Toolkit.Documents.Length)"]/*' />
    [ComVisible(true)]
    public struct PageSize
    {
        /// <summary>
        /// Set only in the constructor; there are no setters, so a PageSize keeps its dimensions
        /// for its lifetime.
        /// </summary>
        private Length _width;
        private Length _height;

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="M:Cyledex.Toolkit.Documents.PageSize.#ctor(Cyledex.Toolkit.Documents.Length,Cyledex.Toolkit.Documents.Length)"]/*' />
        public PageSize(Length width, Length height)
        {
            // Width is tested first, so new PageSize(Length.Zero, Length.Zero) throws with the
            // width message. Only equality with Length.Zero is rejected, and that test uses
            // Length's == operator.
            if (width == Length.Zero)
                throw new System.Exception("Width cannot be zero.");

            if (height == Length.Zero)
                throw new System.Exception("Height cannot be zero.");

            // Fields are assigned only after both checks pass, so a constructor that throws never
            // yields a PageSize.
            _width = width;
            _height = height;
        }

        /// <summary>
        /// Every preset is given in inches with the shorter side as width, i.e. portrait. In the A
        /// series each size's width equals the next smaller size's height: A3's 11.69 width is A4's
        /// height, A4's 8.27 width is A5's height, and A5's 5.83 width is A6's height.
        /// </summary>
        private static readonly PageSize s_A3 = new PageSize(Length.FromInches(11.69), Length.FromInches(16.54));
        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="P:Cyledex.Toolkit.Documents.PageSize.A3"]/*' />
        public static PageSize A3 { get { return s_A3; } }

        private static readonly PageSize s_A4 = new PageSize(Length.FromInches(8.27), Length.FromInches(11.69));
        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="P:Cyledex.Toolkit.Documents.PageSize.A4"]/*' />
        public static PageSize A4 { get { return s_A4; } }

        private static readonly PageSize s_A5 = new PageSize(Length.FromInches(5.83), Length.FromInches(8.27));
        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="P:Cyledex.Toolkit.Documents.PageSize.A5"]/*' />
        public static PageSize A5 { get { return s_A5; } }

        private static readonly PageSize s_A6 = new PageSize(Length.FromInches(4.13), Length.FromInches(5.83));
        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="P:Cyledex.Toolkit.Documents.PageSize.A6"]/*' />
        public static PageSize A6 { get { return s_A6; } }

        /// <summary>
        /// B4's 9.84 width likewise reappears as B5's height.
        /// </summary>
        private static readonly PageSize s_B4 = new PageSize(Length.FromInches(9.84), Length.FromInches(13.9));
        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="P:Cyledex.Toolkit.Documents.PageSize.B4"]/*' />
        public static PageSize B4 { get { return s_B4; } }

        private static readonly PageSize s_B5 = new PageSize(Length.FromInches(6.93), Length.FromInches(9.84));
        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="P:Cyledex.Toolkit.Documents.PageSize.B5"]/*' />
        public static PageSize B5 { get { return s_B5; } }

        /// <summary>
        /// Letter and Legal share the 8.5 inch width and differ only in height, 11 against 14, so
        /// they compare unequal under both == and Equals.
        /// </summary>
        private static readonly PageSize s_Letter = new PageSize(Length.FromInches(8.5), Length.FromInches(11));
        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="P:Cyledex.Toolkit.Documents.PageSize.Letter"]/*' />
        public static PageSize Letter { get { return s_Letter; } }

        private static readonly PageSize s_Legal = new PageSize(Length.FromInches(8.5), Length.FromInches(14));
        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="P:Cyledex.Toolkit.Documents.PageSize.Legal"]/*' />
        public static PageSize Legal { get { return s_Legal; } }

        private static readonly PageSize s_Executive = new PageSize(Length.FromInches(7.25), Length.FromInches(10.5));
        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="P:Cyledex.Toolkit.Documents.PageSize.Executive"]/*' />
        public static PageSize Executive { get { return s_Executive; } }

        private static readonly PageSize s_11x17 = new PageSize(Length.FromInches(11), Length.FromInches(17));
        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="P:Cyledex.Toolkit.Documents.PageSize.Paper11x17"]/*' />
        public static PageSize Paper11x17 { get { return s_11x17; } }

        /// <summary>
        /// The two envelope presets keep the same width-before-height order: 4.33 by 8.66, and 6.38
        /// by 9.02.
        /// </summary>
        private static readonly PageSize s_DL = new PageSize(Length.FromInches(4.33), Length.FromInches(8.66));
        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="P:Cyledex.Toolkit.Documents.PageSize.EnvelopeDL"]/*' />
        public static PageSize EnvelopeDL { get { return s_DL; } }

        private static readonly PageSize s_C5 = new PageSize(Length.FromInches(6.38), Length.FromInches(9.02));
        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="P:Cyledex.Toolkit.Documents.PageSize.EnvelopeC5"]/*' />
        public static PageSize EnvelopeC5 { get { return s_C5; } }

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="P:Cyledex.Toolkit.Documents.PageSize.Width"]/*' />
        public Length Width { get { return _width; } }

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="P:Cyledex.Toolkit.Documents.PageSize.Height"]/*' />
        public Length Height { get { return _height; } }

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="M:Cyledex.Toolkit.Documents.PageSize.ToString"]/*' />
        public override string ToString()
        {
            // Produces text of the form "Width: w; Height: h", with each dimension rendered by
            // Length.ToString.
            return string.Format("Width: {0}; Height: {1}", _width.ToString(), _height.ToString());
        }

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="M:Cyledex.Toolkit.Documents.PageSize.op_Equality(Cyledex.Toolkit.Documents.PageSize,Cyledex.Toolkit.Documents.PageSize)"]/*' />
        public static bool operator ==(PageSize ps1, PageSize ps2)
        {
            // Both dimensions must match under Length's ==, so a page and its rotated counterpart,
            // e.g. 8.5 by 11 against 11 by 8.5, are not equal.
            return ps1._width == ps2._width && ps1._height == ps2._height;
        }
        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="M:Cyledex.Toolkit.Documents.PageSize.op_Inequality(Cyledex.Toolkit.Documents.PageSize,Cyledex.Toolkit.Documents.PageSize)"]/*' />
        public static bool operator !=(PageSize ps1, PageSize ps2)
        {
            return !(ps1 == ps2);
        }

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="M:Cyledex.Toolkit.Documents.PageSize.Equals(System.Object)"]/*' />
        public override bool Equals(object obj)
        {
            // Any non-PageSize object, including null, returns false here, before any cast is
            // attempted.
            if (!(obj is PageSize))
                return false;

            // Unlike the operator, this path compares with Length.Equals, so it agrees with ==
            // only as far as Length keeps its own Equals and == consistent.
            return (_width.Equals(((PageSize)obj)._width) && _height.Equals(((PageSize)obj)._height));
        }

        /// <include file='XmlCommentsForCS.xml' path='doc/members/member[@name="M:Cyledex.Toolkit.Documents.PageSize.GetHashCode"]/*' />
        public override int GetHashCode()
        {
            // Returns the runtime's default value-type hash instead of a hash computed from width
            // and height.
            return base.GetHashCode();
        }
    }
}
