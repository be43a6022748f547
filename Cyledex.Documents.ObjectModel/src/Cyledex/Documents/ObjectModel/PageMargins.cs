using Cyledex.Documents.ObjectModel.Properties;
using System;

namespace Cyledex.Documents.ObjectModel
{
	/// <summary>Defines page margins.</summary>
	public class PageMargins : DocumentObject
	{
		#region Ctors
		/// <summary>Initializes an instance of <see cref="PageMargins"/>.</summary>
		public PageMargins()
			: this(Length.FromCentimeters(2.5))
		{
		}

		/// <summary>Initializes an instance of <see cref="PageMargins"/>.</summary>
		/// <param name="allMargins">The value for all margins.</param>
		public PageMargins(Length allMargins)
		{
			// Chained assignment gives all four sides the same Length. The parameterless
			// constructor passes 2.5 cm, so a new PageMargins starts with 2.5 cm on every side.
			Left = Right = Top = Bottom = allMargins;
			// Header and footer distances do not follow allMargins. They always start at 1.25 cm,
			// half of the default side margin.
			Header = Footer = Length.FromCentimeters(1.25);
			GutterPosition = GutterPosition.Left;
			// A zero gutter adds no binding space, so GutterPosition has no effect until Gutter is
			// set.
			Gutter = Length.Zero;
		}
		#endregion

		#region reflection stuff
		/// <summary>
		/// Runs before the first instance constructor, so every key below is assigned before the
		/// constructors call the setters. No defaults are registered here. The instance constructor
		/// supplies the starting values for every key except MirrorMargins.
		/// </summary>
		static PageMargins()
		{
			p_Left = CreateProperty<PageMargins, Length>(m => m.Left);
			p_Top = CreateProperty<PageMargins, Length>(m => m.Top);
			p_Bottom = CreateProperty<PageMargins, Length>(m => m.Bottom);
			p_Right = CreateProperty<PageMargins, Length>(m => m.Right);
			p_MirrorMargins = CreateProperty<PageMargins, Boolean>(m => m.MirrorMargins);
			p_GutterPosition = CreateProperty<PageMargins, GutterPosition>(m => m.GutterPosition);
			p_Gutter = CreateProperty<PageMargins, Length>(m => m.Gutter);
			p_Header = CreateProperty<PageMargins, Length>(m => m.Header);
			p_Footer = CreateProperty<PageMargins, Length>(m => m.Footer);
		}

		private static readonly PropertyKey<Length> p_Left;
		private static readonly PropertyKey<Length> p_Top;
		private static readonly PropertyKey<Length> p_Bottom;
		private static readonly PropertyKey<Length> p_Right;
		private static readonly PropertyKey<Boolean> p_MirrorMargins;
		private static readonly PropertyKey<GutterPosition> p_GutterPosition;
		private static readonly PropertyKey<Length> p_Gutter;
		private static readonly PropertyKey<Length> p_Header;
		private static readonly PropertyKey<Length> p_Footer;
		#endregion

		/// <summary>Gets or sets the left margin.</summary>
		/// <value>An instance of <see cref="Length"/> that holds the value of the left margin.</value>
		public Length Left
		{
			get { return GetValue<Length>(p_Left); }
			set { SetValue(p_Left, value); }
		}

		/// <summary>Gets or sets the top margin.</summary>
		/// <value>An instance of <see cref="Length"/> that holds the value of the top margin.</value>
		public Length Top
		{
			get { return GetValue<Length>(p_Top); }
			set { SetValue(p_Top, value); }
		}

		/// <summary>Gets or sets the bottom margin.</summary>
		/// <value>An instance of <see cref="Length"/> that holds the value of the bottom margin.</value>
		public Length Bottom
		{
			get { return GetValue<Length>(p_Bottom); }
			set { SetValue(p_Bottom, value); }
		}

		/// <summary>Gets or sets the right margin.</summary>
		/// <value>An instance of <see cref="Length"/> that holds the value of the right margin.</value>
		public Length Right
		{
			get { return GetValue<Length>(p_Right); }
			set { SetValue(p_Right, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the page margins are mirrored.
		/// </summary>
		/// <value>
		/// <c>true</c> if the page margins are mirrored; <c>false</c> otherwise.
		/// </value>
		public bool MirrorMargins
		{
			get { return GetValue<Boolean>(p_MirrorMargins); }
			set { SetValue(p_MirrorMargins, value); }
		}

		/// <summary>
		/// Gets or sets the position of gutter margin relative to the page margins.
		/// </summary>
		/// <value>
		/// An instance of the <see cref="GutterPosition"/> enum that specifies the position of gutter margin relative to the page margins.
		/// </value>
		public GutterPosition GutterPosition
		{
			get { return GetValue<GutterPosition>(p_GutterPosition); }
			set { SetValue(p_GutterPosition, value); }
		}

		/// <summary>
		/// Gets or sets the gutter margin - extra spacing reserved for the binding.
		/// </summary>
		/// <value>An instance of <see cref="Length"/> that holds the gutter margin.</value>
		public Length Gutter
		{
			get { return GetValue<Length>(p_Gutter); }
			set { SetValue(p_Gutter, value); }
		}

		/// <summary>Gets or sets the top header margin.</summary>
		/// <value>An instance of <see cref="Length"/> that holds the value of the top header margin.</value>
		public Length Header
		{
			get { return GetValue<Length>(p_Header); }
			set { SetValue(p_Header, value); }
		}

		/// <summary>Gets or sets the bottom footer margin.</summary>
		/// <value>An instance of <see cref="Length"/> that holds the value of the bottom footer margin.</value>
		public Length Footer
		{
			get { return GetValue<Length>(p_Footer); }
			set { SetValue(p_Footer, value); }
		}
	}
}
