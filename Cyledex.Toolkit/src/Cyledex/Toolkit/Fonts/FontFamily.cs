using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Fonts
{
	/// <summary>
	///     Contains information about the properties of a font family.
	/// </summary>
	[ComVisible(true)]
	public sealed class FontFamily
	{
		#region Instance Fields

		private string _name;
		private List<RecordSource> _fonts;

		#endregion

		#region Instance Properties

		/// <summary>
		///     Gets the typeface name for this <see cref="FontFamily" />.
		/// </summary>
		public string Name => _name;

		#endregion

		#region Constructors

		/// <summary>
		///     Initializes a new instance of the <see cref="FontFamily" /> class from the specified font family name.
		/// </summary>
		/// <param name="name">The name of the font family to initialize from.</param>
		public FontFamily(string name)
			: this(FontManager.GetDefault(), name, false)
		{
		}

		internal FontFamily(FontManager fontManager, string name, bool isFake)
		{
			// A fake family keeps only its name; _fonts stays null until AddFontFile is called,
			// and the typeface fields stay null.
			if (isFake)
			{
				_name = name;
				return;
			}

			FontFamily match;

			if (!fontManager.TryGetFamily(name, out match))
			{
				match = fontManager.FindFallbackFamily(name);
			}

			// Copies the matched family's state, so both instances share one font list. Typefaces
			// the match has not built yet are copied as null and are built again for this
			// instance.
			_name = match._name;
			_fonts = match._fonts;
			_regularTypeface = match._regularTypeface;
			_boldTypeface = match._boldTypeface;
			_italicTypeface = match._italicTypeface;
			_boldItalicTypeface = match._boldItalicTypeface;
		}

		#endregion

		#region Instance Methods

		internal Typeface GetRegularTypeface()
		{
			EnsureTypefaces();

			return _regularTypeface;
		}

		internal Typeface GetBoldTypeface()
		{
			EnsureTypefaces();

			return _boldTypeface;
		}

		internal Typeface GetItalicTypeface()
		{
			EnsureTypefaces();

			return _italicTypeface;
		}

		internal Typeface GetBoldItalicTypeface()
		{
			EnsureTypefaces();

			return _boldItalicTypeface;
		}

		/// <summary>
		///     Get information about the constituent Open Type font (OTF) or TrueType font (TTF) files that
		///     were used to compose the font family.
		/// </summary>
		public Typeface[] PhysicalTypefaces
		{
			get
			{
				List<Typeface> list = new List<Typeface>();

				// The regular face is always listed; the other faces are listed only when they
				// come from a real file rather than a simulation.
				list.Add(GetRegularTypeface());

				if (GetBoldTypeface().StyleSimulation == FontStyleSimulation.None)
				{
					list.Add(GetBoldTypeface());
				}

				if (GetItalicTypeface().StyleSimulation == FontStyleSimulation.None)
				{
					list.Add(GetItalicTypeface());
				}

				if (GetBoldItalicTypeface().StyleSimulation == FontStyleSimulation.None)
				{
					list.Add(GetBoldItalicTypeface());
				}

				return list.ToArray();
			}
		}

		internal void AddFontFile(RecordSource face)
		{
			if (_fonts == null)
			{
				_fonts = new List<RecordSource>();
			}

			_fonts.Add(face);
		}

		static readonly object _syncTypefaces = new object();
		Typeface _regularTypeface;
		Typeface _boldTypeface;
		Typeface _italicTypeface;
		Typeface _boldItalicTypeface;

		internal void EnsureTypefaces()
		{
			if (_boldItalicTypeface == null)
			{
				lock (_syncTypefaces)
				{
					if (_boldItalicTypeface == null)
					{
						// Bold-italic is assigned last on purpose: the outer unlocked check treats
						// a non-null value as proof that all four faces are set, so moving it
						// earlier would let other threads read null faces. The lock is static and
						// shared by every family.
						_regularTypeface = CreateTypeface(FontStyle.Regular);
						_boldTypeface = CreateTypeface(FontStyle.Bold);
						_italicTypeface = CreateTypeface(FontStyle.Italic);
						_boldItalicTypeface = CreateTypeface(FontStyle.BoldItalic);
					}
				}
			}
		}

		private Typeface CreateTypeface(FontStyle style)
		{
			bool requiresBold = (style & FontStyle.Bold) == FontStyle.Bold;
			bool requiresItalic = (style & FontStyle.Italic) == FontStyle.Italic;

			// Faces are chosen in this order: exact style, same weight with italic simulated, same
			// slant with bold simulated, then the first file with both simulated. For example, a
			// family with only regular and bold files gets its bold-italic from the bold file with
			// italic simulated.
			RecordSource face = _fonts.FirstOrDefault(f => f.OS2Table.IsBold() == requiresBold && f.OS2Table.IsItalic() == requiresItalic);

			if (face != null)
			{
				return new Typeface(face, this, style, FontStyleSimulation.None);
			}

			face = _fonts.FirstOrDefault(f => f.OS2Table.IsBold() == requiresBold);
			if (face != null)
			{
				if (requiresItalic)
				{
					return new Typeface(face, this, style, FontStyleSimulation.ItalicSimulation);
				}
				else
				{
					return new Typeface(face, this, style, FontStyleSimulation.None);
				}
			}

			face = _fonts.FirstOrDefault(f => f.OS2Table.IsItalic() == requiresItalic);
			if (face != null)
			{
				if (requiresBold)
				{
					return new Typeface(face, this, style, FontStyleSimulation.BoldSimulation);
				}
				else
				{
					return new Typeface(face, this, style, FontStyleSimulation.None);
				}
			}

			// Both flags can combine, e.g. a bold-italic request on a family holding only an
			// italic-less bold-less file is impossible here, but one holding only an italic bold
			// file for a regular request reaches this point with no simulation.
			FontStyleSimulation styleSimulation = (FontStyleSimulation)((requiresBold ? FontStyleSimulation.BoldSimulation : FontStyleSimulation.None) | (requiresItalic ? FontStyleSimulation.ItalicSimulation : FontStyleSimulation.None));

			//any face
			if (_fonts.Count > 0)
			{
				return new Typeface(_fonts[0], this, style, styleSimulation);
			}

			// Only reached when the family holds no font files.
			throw new Exception("Font Family " + Name + " does not contain any fonts");
		}

		internal byte[] GetPreferredFontBytes()
		{
			RecordSource face = _fonts.FirstOrDefault(f => !f.OS2Table.IsBold() && !f.OS2Table.IsItalic());
			//In case we can't find Regular font, return the first font in the family
			if (face == null)
			{
				// Throws if the family holds no font files.
				face = _fonts.First();
			}
			return face.GetFontFile().Bytes;
		}

		/// <summary>
		/// The PANOSE classification of the regular face; the font manager ranks fallback
		/// families by their distance to it.
		/// </summary>
		internal byte[] GetFingerPrintSignature()
		{
			return GetRegularTypeface().GetFace().OS2Table.Panose;
		}

		internal Typeface GetBestMatchingFamilyTypeface()
		{
			return GetRegularTypeface();
		}

		internal Typeface GetTypeface(FontStyle style)
		{
			EnsureTypefaces();

			// Bold-italic is tested first because it includes the bold and italic bits; testing
			// bold first would return the bold face for bold-italic requests.
			if ((style & FontStyle.BoldItalic) == FontStyle.BoldItalic)
			{
				return _boldItalicTypeface;
			}
			else if ((style & FontStyle.Bold) == FontStyle.Bold)
			{
				return _boldTypeface;
			}
			else if ((style & FontStyle.Italic) == FontStyle.Italic)
			{
				return _italicTypeface;
			}
			else
			{
				return _regularTypeface;
			}
		}

		/// <summary>
		/// Gets the font files of all font faces in this family.
		/// </summary>
		public byte[][] GetFontFiles()
		{
			return _fonts.Select(f => f.GetFontFile().Bytes).ToArray();
		}

		/// <summary>
		///     Returns the name <see cref="FontFamily.Name" /> of the font family.
		/// </summary>
		/// <returns>
		///     A <see cref="System.String" /> that represents the name of the font family.
		/// </returns>
		public override string ToString()
		{
			return _name;
		}

		/// <summary>
		/// Determines whether this font family has the same name as the specified object.
		/// </summary>
		/// <param name="obj">The font family to test.</param>
		/// <returns>This method returns true if obj is a Cyledex.Toolkit.Fonts.FontFamily that has the same name as
		/// this Cyledex.Toolkit.Fonts.FontFamily; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			if (!(obj is FontFamily))
			{
				return false;
			}

			// Equality and hashing use the name only, so families from different managers with the
			// same name compare equal.
			return _name.Equals(((FontFamily)obj)._name);
		}

		/// <summary>
		/// 	Computes a hash code for this <see cref="FontFamily" />.
		/// </summary>
		/// <returns>
		/// 	An integer suitable for hashing.
		/// </returns>
		public override int GetHashCode()
		{
			return _name.GetHashCode();
		}

		/// <summary>
		/// 	Determines whether the specified <see cref="FontFamily" />s are equal.
		/// </summary>
		/// <param name="ff1">
		/// 	The first <see cref="FontFamily" />.
		/// </param>
		/// <param name="ff2">
		/// 	The second <see cref="FontFamily" />.
		/// </param>
		/// <returns>
		/// 	<c>true</c> if the specified objects are equal; otherwise <c>false</c>.
		/// </returns>
		public static bool operator ==(FontFamily ff1, FontFamily ff2)
		{
			// Two nulls are equal; one null and one instance are not.
			if (!ReferenceEquals(ff1, null) && !ReferenceEquals(ff2, null))
			{
				return ff1.Equals(ff2);
			}

			if (ReferenceEquals(ff1, null) && ReferenceEquals(ff2, null))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// 	Determines whether the specified <see cref="FontFamily" />s are equal.
		/// </summary>
		/// <param name="ff1">
		/// 	The first <see cref="FontFamily" />.
		/// </param>
		/// <param name="ff2">
		/// 	The second <see cref="FontFamily" />.
		/// </param>
		/// <returns>
		/// 	<c>false</c> if the specified objects are equal; otherwise <c>true</c>.
		/// </returns>
		public static bool operator !=(FontFamily ff1, FontFamily ff2)
		{
			return !(ff1 == ff2);
		}
		#endregion
	}

}
