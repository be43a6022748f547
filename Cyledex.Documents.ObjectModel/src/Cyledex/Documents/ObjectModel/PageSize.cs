using Cyledex.Documents.ObjectModel.Properties;
using System;

namespace Cyledex.Documents.ObjectModel
{
	/// <summary>Represents a page size.</summary>
	public struct PageSize
	{
		#region Ctors
		/// <summary>Initializes a new instance of the PageSize structure with the specified width and height.</summary>
		/// <param name="width">The width of the page.</param>
		/// <param name="height">The height of the page.</param>
		/// <exception cref="System.Exception">
		/// Hmm... the <paramref name="width"/> or the <paramref name="height"/> is zero.
		/// </exception>
		public PageSize(Length width, Length height)
		{
			// Each component is checked separately, so either one being zero throws.
			// default(PageSize) skips this constructor, so the PageSetup.PageSize setter repeats
			// both checks.
			if (width == Length.Zero)
				throw new Exception(Resources.ValueNotEmptyError);

			if (height == Length.Zero)
				throw new Exception(Resources.ValueNotEmptyError);
			// Stored as given: width and height are never swapped or put into portrait order here,
			// so new PageSize(11 in, 8.5 in) stays 11 inches wide.
			m_width = width;
			m_height = height;
		}
		#endregion

		#region Const fields
		/// <summary>
		/// Static fields initialize in textual order through the checked constructor. Every value
		/// here has nonzero components, so initializing the type does not throw. All of these are
		/// given width first, in portrait order.
		/// </summary>
		static readonly PageSize p_A3 = new PageSize(Length.FromInches(11.69), Length.FromInches(16.54));
		static readonly PageSize p_A4 = new PageSize(Length.FromInches(8.27), Length.FromInches(11.69));
		static readonly PageSize p_A5 = new PageSize(Length.FromInches(5.83), Length.FromInches(8.27));
		static readonly PageSize p_A6 = new PageSize(Length.FromInches(4.13), Length.FromInches(5.83));
		static readonly PageSize p_B4 = new PageSize(Length.FromInches(9.84), Length.FromInches(13.9));
		static readonly PageSize p_B5 = new PageSize(Length.FromInches(6.93), Length.FromInches(9.84));
		static readonly PageSize p_Letter = new PageSize(Length.FromInches(8.5), Length.FromInches(11));
		static readonly PageSize p_Legal = new PageSize(Length.FromInches(8.5), Length.FromInches(14));
		static readonly PageSize p_Executive = new PageSize(Length.FromInches(7.25), Length.FromInches(10.5));
		static readonly PageSize p_Paper11x17 = new PageSize(Length.FromInches(11), Length.FromInches(17));
		static readonly PageSize p_EnvelopeDL = new PageSize(Length.FromInches(4.33), Length.FromInches(8.66));
		static readonly PageSize p_EnvelopeC5 = new PageSize(Length.FromInches(6.38), Length.FromInches(9.02));
		#endregion

		#region Public static members
		/// <summary>Returns the size of an A3 page.</summary>
		public static PageSize A3 { get { return p_A3; } }

		/// <summary>Returns the size of an A4 page.</summary>
		public static PageSize A4 { get { return p_A4; } }

		/// <summary>Returns the size of an A5 page.</summary>
		public static PageSize A5 { get { return p_A5; } }

		/// <summary>Returns the size of an A6 page.</summary>
		public static PageSize A6 { get { return p_A6; } }

		/// <summary>Returns the size of a B4 page.</summary>
		public static PageSize B4 { get { return p_B4; } }

		/// <summary>Returns the size of a B5 page.</summary>
		public static PageSize B5 { get { return p_B5; } }

		/// <summary>Returns the size of a Letter page.</summary>
		public static PageSize Letter { get { return p_Letter; } }

		/// <summary>Returns the size of a Legal page.</summary>
		public static PageSize Legal { get { return p_Legal; } }

		/// <summary>Returns the size of an Executive page.</summary>
		public static PageSize Executive { get { return p_Executive; } }

		/// <summary>Returns the size of an 11x17 page.</summary>
		public static PageSize Paper11x17 { get { return p_Paper11x17; } }

		/// <summary>Returns the size of an EnvelopeDL page.</summary>
		public static PageSize EnvelopeDL { get { return p_EnvelopeDL; } }

		/// <summary>Returns the size of an EnvelopeC5 page.</summary>
		public static PageSize EnvelopeC5 { get { return p_EnvelopeC5; } }

		#endregion

		#region Public members
		/// <summary>
		/// Gets the width of this <see cref="PageSize"/> i.e. the value of the <see cref="PageSize.Width"/> field;
		/// </summary>
		/// <remarks>
		/// <para>
		/// This value is not necessary in portrait orientation. 
		/// Refer to the other constructors or the <see cref="PageSize.PageSize"/> property for more information.
		/// </para>
		/// </remarks>
		public Length Width { get { return m_width; } }

		/// <summary>
		/// Gets the height of this <see cref="PageSize"/> i.e. the value of the <see cref="PageSize.Height"/> field;
		/// </summary>
		/// <remarks>
		/// <para>
		/// This value is not necessary in portrait orientation. 
		/// Refer to the other constructors or the <see cref="PageSize.PageSize"/> property for more information.
		/// </para>
		/// </remarks>
		public Length Height { get { return m_height; } }

		/// <summary>
		/// Returns a <see cref="String"/> that represents the current <see cref="PageSize"/>.
		/// </summary>
		/// <returns>A <see cref="String"/> that represents the current <see cref="PageSize"/>.</returns>
		public override string ToString()
		{
			// Doubled braces are literal braces in String.Format. The output looks like
			// {Width=..., Height=...}, with each Length formatted by its own ToString.
			return String.Format("{{Width={0}, Height={1}}}", m_width.ToString(), m_height.ToString());
		}

		/// <summary>Equality operator</summary>
		/// <param name="ps1">A structure to compare.</param>
		/// <param name="ps2">A structure to compare.</param>
		/// <returns><b>true</b> if the current instance and the specified object are the exact same values, <b>false</b> otherwise.</returns>
		public static bool operator ==(PageSize ps1, PageSize ps2)
		{
			// Width is compared with width and height with height, so orientation counts: Letter
			// (8.5 x 11 in) is not equal to an 11 x 8.5 in size.
			return ((ps1.m_width == ps2.m_width) && (ps1.m_height == ps2.m_height));
		}
		/// <summary>Inequality operator</summary>
		/// <param name="ps1">A structure to compare.</param>
		/// <param name="ps2">A structure to compare.</param>
		/// <returns><b>true</b> if the current instance and the specified object are not exact the same values, <b>false</b> otherwise.</returns>
		public static bool operator !=(PageSize ps1, PageSize ps2)
		{
			return !(ps1 == ps2);
		}
		/// <summary>Indicates whether the specified Object is equal to the current <see cref="PageSize"/> instance.</summary>
		/// <param name="obj">The object to compare with the current structure instance.</param>
		/// <returns><b>true</b> if the specified object is equal to the current instance, <b>false</b> otherwise.</returns>
		public override bool Equals(object obj)
		{
			// Only a boxed PageSize can match. Null or any other type returns false.
			if (!(obj is PageSize))
				return false;

			// Uses Length.Equals rather than the == used by the operator above.
			return this.m_width.Equals(((PageSize)obj).m_width) &&
				this.m_height.Equals(((PageSize)obj).m_height);
		}
		/// <summary>Returns the hash code for the current instance.</summary>
		/// <returns>The hash code for the current instance.</returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		#endregion

		#region Private declarations
		/// <summary>
		/// Not readonly, but only the constructor writes these fields, so a constructed PageSize
		/// never changes.
		/// </summary>
		private Length m_width;
		private Length m_height;
		#endregion
	}
}
