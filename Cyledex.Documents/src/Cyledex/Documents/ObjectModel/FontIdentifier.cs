using System;
using System.Runtime.InteropServices;

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Identifies a font
    /// </summary>
    [ComVisible(true)]
	public class FontIdentifier : CompositeFormatPropertyObject
	{
		#region fields and constructors

		/// <summary>
		/// Each script family is stored in its own slot, so the four names can be set
		/// independently.
		/// </summary>
		internal static readonly PropertyKey<string> FontNameAsciiKey = CreateProperty<FontIdentifier, string>(p => p.FontNameAscii);

		internal static readonly PropertyKey<string> FontNameBidiKey = CreateProperty<FontIdentifier, string>(p => p.FontNameBidi);

		internal static readonly PropertyKey<string> FontNameEastAsiaKey = CreateProperty<FontIdentifier, string>(p => p.FontNameEastAsia);

		internal static readonly PropertyKey<string> FontNameOtherKey = CreateProperty<FontIdentifier, string>(p => p.FontNameOther);

		/// <summary>
		/// Initializes a new instance of the <see cref="FontIdentifier"/> class.
		/// </summary>
		public FontIdentifier()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FontIdentifier"/> class.
		/// </summary>
		/// <param name="fontName">Name of the font.</param>
		public FontIdentifier(string fontName)
		{
			// Every script family gets the same name, so an instance built this way equals any
			// other built from that same name.
			FontNameAscii = FontNameBidi = FontNameEastAsia = FontNameOther = fontName;
		}

		#endregion //fields and constructors

		#region internal methods

        /// <summary>
        /// The font slots resolve against the character format descriptors rather than a group of
        /// their own.
        /// </summary>
        internal override FormatContext GetFormatGroup()
        {
            return CharacterFormat.FontProperty;
        }

		#endregion //internal methods

		#region public properties

		/// <summary>
		/// The font name to be used for scripts marked as Latin.
		/// </summary>
		public string FontNameAscii
		{
			get { return GetFormatValue(FontNameAsciiKey); }
			set { SetValue(FontNameAsciiKey, value); }
		}
		/// <summary>
		/// The font name to be used for scripts marked as Complex Script.
		/// </summary>
		public string FontNameBidi
		{
			get { return GetFormatValue(FontNameBidiKey); }
			set { SetValue(FontNameBidiKey, value); }
		}
		/// <summary>
		/// The font name to be used for scripts marked as EastAsia.
		/// </summary>
		public string FontNameEastAsia
		{
			get { return GetFormatValue(FontNameEastAsiaKey); }
			set { SetValue(FontNameEastAsiaKey, value); }
		}
		/// <summary>
		/// The font name to be used for anything not specifically identified elsewhere as Latin, EastAsia or ComplexScript.
		/// </summary>
		public string FontNameOther
		{
			get { return GetFormatValue(FontNameOtherKey); }
			set { SetValue(FontNameOtherKey, value); }
		}

		#endregion //public properties

		#region public methods

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>
		/// A string that represents the current object.
		/// </returns>
		public override string ToString()
		{
			return "[FontNameAscii: " + FontNameAscii + ", FontNameEastAsia: " + FontNameEastAsia +
				", FontNameBidi: " + FontNameBidi + ", FontNameOther:" + FontNameOther;
		}

		#endregion //public methods

		#region public operators

		/// <summary>
		/// Converts a string into an instance of type <see cref="FontIdentifier"/>
		/// </summary>
		/// <param name="fontName">The name of the font to be converted to <see cref="FontIdentifier"/> instance</param>
		public static implicit operator FontIdentifier(string fontName)
		{
			// Each conversion builds a new instance. Two conversions of the same name are equal by
			// == but are never the same reference.
			return new FontIdentifier(fontName);
		}

		/// <summary>
		/// Compares two instances of <see cref="FontIdentifier"/> and returns true if all properties of the
		/// <see cref="FontIdentifier"/> objects are the same, false otherwise
		/// </summary>
		/// <param name="value1">The first instance of <see cref="FontIdentifier"/> to be compared</param>
		/// <param name="value2">The second instance of <see cref="FontIdentifier"/> to be compared</param>
		public static bool operator ==(FontIdentifier value1, FontIdentifier value2)
		{
			// Casting to object forces a reference comparison and avoids calling this operator
			// again. When either side is null, the result is true only if both are null.
			if ((object)value1 != null && (object)value2 != null)
			{
				// All four script families must match, each by ordinal string equality, for the
				// instances to count as equal.
				return value1.FontNameAscii == value2.FontNameAscii &&
					   value1.FontNameBidi == value2.FontNameBidi &&
					   value1.FontNameEastAsia == value2.FontNameEastAsia &&
					   value1.FontNameOther == value2.FontNameOther;
			}
			else
				return (object)value1 == (object)value2;
		}

		/// <summary>
		/// Compares two instances of <see cref="FontIdentifier"/> and returns true if any of the
		/// properties of the two <see cref="FontIdentifier"/> objects are different
		/// </summary>
		/// <param name="value1">The first instance of <see cref="FontIdentifier"/> to be compared</param>
		/// <param name="value2">The second instance of <see cref="FontIdentifier"/> to be compared</param>
		public static bool operator !=(FontIdentifier value1, FontIdentifier value2)
		{
			// This is defined through == so that the two operators can never disagree.
			return !(value1 == value2);
		}

		/// <summary>
		/// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
		/// <returns>
		/// 	<c>true</c> to return <c>true</c> if the specified <see cref="System.Object"/> is equal
		/// to this instance; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(object obj)
		{
			// A null argument fails the type test and yields false, so only another FontIdentifier
			// can compare equal.
			if (!(obj is FontIdentifier))
				return false;
			else
				return (this == (FontIdentifier)obj);
		}

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns>
		/// A 32-bit signed integer that is the hash code for this instance.
		/// </returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#endregion //public operators
	}
}
