using System;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// Defines the different font names of a composite font element.
	/// </summary>
	[ComVisible(true)]
	public partial class FontIdentifier : CompositeFormatPropertyObject
	{
		/// <summary>
		/// All four keys are registered under the same override that GetFormatKey returns. Their
		/// validators accept every value, so null and empty names are stored as given.
		/// </summary>
		internal static readonly PropertyKey<string> AsciiFontKey = new PropertyKey<string>(CharacterFormat.FontIdentifierProperty, ResourceStrings2.GetString(210386057), (string _) => true);

		internal static readonly PropertyKey<string> BidiFontKey = new PropertyKey<string>(CharacterFormat.FontIdentifierProperty, ResourceStrings2.GetString(210386436), (string _) => true);

		internal static readonly PropertyKey<string> EastAsiaFontKey = new PropertyKey<string>(CharacterFormat.FontIdentifierProperty, ResourceStrings2.GetString(210386319), (string _) => true);

		internal static readonly PropertyKey<string> OtherFontKey = new PropertyKey<string>(CharacterFormat.FontIdentifierProperty, ResourceStrings2.GetString(210386454), (string _) => true);

		// The same keys under the names the DOCX writer uses.
		internal static readonly PropertyKey<string> ASCIIFontNameProperty = AsciiFontKey;
		internal static readonly PropertyKey<string> ComplexScriptsFontNameProperty = BidiFontKey;
		internal static readonly PropertyKey<string> EastAsiaFontNameProperty = EastAsiaFontKey;
		internal static readonly PropertyKey<string> HighAnsiFontNameProperty = OtherFontKey;

		internal override FormatOverride GetPropertyDefinitions()
		{
			return CharacterFormat.FontIdentifierProperty;
		}

		/// <summary>
		/// A string value that specifies the font name for characters in the Unicode range 0x0000 to 0x007F.
		/// </summary>
		public string FontNameAscii
		{
			get { return GetValue(AsciiFontKey); }
			set
			{
				// The value is written only through the property store under AsciiFontKey. The
				// other setters follow the same pattern with their own keys.
				SetValue(AsciiFontKey, value);
			}
		}

		/// <summary>
		/// A string value that specifies the font name for characters in the Unicode range 0x0590 to 0x05FF or 0x0600 to 0x06FF.
		/// </summary>
		public string FontNameBidi
		{
			get { return GetValue(BidiFontKey); }
			set
			{
				SetValue(BidiFontKey, value);
			}
		}

		/// <summary>
		/// A string value that specifies the font name for characters 
		/// in the Unicode range 0x1100 to 0x11FF or 0x3000 to 0x9FFF or 0xAC00 to 0xD7AF or 0xF900 to 0xFAFF.
		/// </summary>
		public string FontNameEastAsia
		{
			get { return GetValue(EastAsiaFontKey); }
			set
			{
				SetValue(EastAsiaFontKey, value);
			}
		}

		/// <summary>
		/// A string value that specifies the font name for characters not included in the ranges 
		/// 0x0000 to 0x007F,
		/// 0x0590 to 0x05FF,
		/// 0x0600 to 0x06FF,
		/// 0x1100 to 11FF,
		/// 0x3000 to 0x9FFF,
		/// 0xAC00 to 0xD7AF,
		/// 0xF900 to 0xFAFF.
		/// </summary>
		public string FontNameOther
		{
			get { return GetValue(OtherFontKey); }
			set
			{
				SetValue(OtherFontKey, value);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Cyledex.Toolkit.Documents.FontIdentifier" /> class with default values.
		/// </summary>
		public FontIdentifier()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Cyledex.Toolkit.Documents.FontIdentifier" /> class that will be based on the specified font name for all types of fonts.
		/// </summary>
		/// <param name="fontName">The font name.</param>
		public FontIdentifier(string fontName)
		{
			// The value of each nested assignment is fontName itself, not a read of the property.
			// All four keys therefore receive the same value, assigned in the order Other,
			// EastAsia, Bidi, Ascii. A null fontName is stored in every slot.
			FontNameAscii = (FontNameBidi = (FontNameEastAsia = (FontNameOther = fontName)));
		}

		/// <summary>
		/// Returns a string that represents the current <see cref="T:Cyledex.Toolkit.Documents.FontIdentifier" />.
		/// </summary>
		/// <returns>
		/// This function always returns string "fonts: Ascii = FontNameAscii; EastAsia = FontNameEastAsia; Bidi = FontNameBidi; Other = FontNameOther".
		/// </returns>
		public override string ToString()
		{
			return StringTable.GetString(1197354013) + FontNameAscii + StringTable.GetString(1197354095) + FontNameEastAsia + StringTable.GetString(1197354098) + FontNameBidi + StringTable.GetString(1197354061) + FontNameOther;
		}

		/// <summary>
		/// Converts a font name to object of type <see cref="T:Cyledex.Toolkit.Documents.FontIdentifier" />.
		/// The value will be assigned to the <see cref="P:Cyledex.Toolkit.Documents.FontIdentifier.FontNameAscii" />,
		/// <see cref="P:Cyledex.Toolkit.Documents.FontIdentifier.FontNameBidi" />, <see cref="P:Cyledex.Toolkit.Documents.FontIdentifier.FontNameEastAsia" />,
		/// and <see cref="P:Cyledex.Toolkit.Documents.FontIdentifier.FontNameOther" /> simultaneously.
		/// </summary>
		/// <param name="fontName">The font name.</param>
		public static implicit operator FontIdentifier(string fontName)
		{
			// A null string still yields a non-null instance whose four names are null. So
			// assigning a null string never produces a null FontIdentifier reference.
			return new FontIdentifier(fontName);
		}

		/// <summary>
		/// Compares two <see cref="T:Cyledex.Toolkit.Documents.FontIdentifier" />s for equality.
		/// </summary>
		/// <param name="value1">A value to compare.</param>
		/// <param name="value2">A value to compare.</param>
		/// <returns>
		/// <c>true</c> if (1) value1.FontNameAscii equals value2.FontNameAscii, (2) value1.FontNameBidi equals value2.FontNameBidi,
		/// (3) value1.FontNameEastAsia equals value2.FontNameEastAsia, and (4) value1.FontNameOther equals value2.FontNameOther;
		/// otherwise <c>false</c>.
		/// </returns>
		public static bool operator ==(FontIdentifier value1, FontIdentifier value2)
		{
			// This check must come before any member access. When either side is null, the result
			// is true only if both are null.
			if (object.ReferenceEquals(value1, null) || object.ReferenceEquals(value2, null))
			{
				return object.ReferenceEquals(value1, value2);
			}
			// Names are compared with string ==, which is ordinal and case-sensitive, so "Arial"
			// and "arial" are not equal. All four names must match.
			return value1.FontNameAscii == value2.FontNameAscii && value1.FontNameBidi == value2.FontNameBidi && value1.FontNameEastAsia == value2.FontNameEastAsia && value1.FontNameOther == value2.FontNameOther;
		}

		/// <summary>
		/// Compares two <see cref="T:Cyledex.Toolkit.Documents.FontIdentifier" />s for inequality.
		/// </summary>
		/// <param name="value1">A value to compare.</param>
		/// <param name="value2">A value to compare.</param>
		/// <returns>
		/// <c>true</c> if (1) value1.FontNameAscii not equals value2.FontNameAscii, (2) value1.FontNameBidi not equals value2.FontNameBidi,
		/// (3) value1.FontNameEastAsia not equals value2.FontNameEastAsia, or (4) value1.FontNameOther not equals value2.FontNameOther;
		/// otherwise <c>false</c>.
		/// </returns>
		public static bool operator !=(FontIdentifier value1, FontIdentifier value2)
		{
			// Defined through == so that the two operators always agree, including on null
			// operands.
			return !(value1 == value2);
		}

		/// <summary>
		/// Compares this instance of <see cref="T:Cyledex.Toolkit.Documents.FontIdentifier" /> and the specified object for equality.
		/// The equal condition is (1) this.FontNameAscii equals <paramref name="obj" />.FontNameAscii, (2) this.FontNameBidi equals <paramref name="obj" />.FontNameBidi,
		/// (3) this.FontNameEastAsia equals <paramref name="obj" />.FontNameEastAsia, and (4) this.FontNameOther equals <paramref name="obj" />.FontNameOther.
		/// </summary>
		/// <param name="obj">A value to compare.</param>
		/// <returns>
		/// <c>true</c> if the condition from the above remarks is true; otherwise <c>false</c>.
		/// </returns>
		public override bool Equals(object obj)
		{
			// A null obj or an object of another type yields false. After this type test the cast
			// cannot fail.
			if (!(obj is FontIdentifier))
			{
				return false;
			}
			return this == (FontIdentifier)obj;
		}

		/// <summary>
		/// Returns the hash code for this instance of <see cref="T:Cyledex.Toolkit.Documents.FontIdentifier" />.
		/// </summary>
		/// <returns>
		/// Implementation is merely calls the base method (<see cref="M:System.Object.GetHashCode" />).
		/// </returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
