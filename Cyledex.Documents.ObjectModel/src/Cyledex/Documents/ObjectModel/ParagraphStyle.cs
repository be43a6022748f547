/*
 * Defines a named paragraph style that carries a CharacterFormat and a ParagraphFormat, each
 * registered as a TreeNode with a factory that makes a new empty format, plus a reference to a
 * linked character style.
 */
namespace Cyledex.Documents.ObjectModel
{
	public class ParagraphStyle : Style
	{
		/// <summary>
		/// Passes a null name to Style.
		/// </summary>
		internal ParagraphStyle()
		: base(null)
	{
		}

		public ParagraphStyle(string name)
			: base(name)
		{
		}

		static ParagraphStyle()
		{
			CharacterFormatProperty = DocumentObject.CreateProperty<ParagraphStyle, CharacterFormat>((ParagraphStyle a) => a.CharacterFormat, (ParagraphStyle a) => new CharacterFormat(), PropertyKind.TreeNode);
			// Both keys are TreeNode kinds. Their factories take the style but do not use it, and
			// each builds a fresh empty format.
			ParagraphFormatProperty = DocumentObject.CreateProperty<ParagraphStyle, ParagraphFormat>((ParagraphStyle a) => a.ParagraphFormat, (ParagraphStyle a) => new ParagraphFormat(), PropertyKind.TreeNode);
		}

		internal static readonly PropertyKey<CharacterFormat> CharacterFormatProperty;
		internal static readonly PropertyKey<ParagraphFormat> ParagraphFormatProperty;

		public CharacterFormat CharacterFormat
		{
			get { return GetValue<CharacterFormat>(CharacterFormatProperty); }
			set { SetValue(CharacterFormatProperty, value); }
		}

		public ParagraphFormat ParagraphFormat
		{
			get { return GetValue<ParagraphFormat>(ParagraphFormatProperty); }
			set { SetValue(ParagraphFormatProperty, value); }
		}

		/// <summary>
		/// The character style linked to this paragraph style (w:link); merged for Cyledex.Documents' reader
		/// and writer.
		/// </summary>
		internal CharacterStyle LinkedStyle
		{
			get { return GetValue(linkedStyleKey); }
			set { SetValue(linkedStyleKey, value); }
		}

		/// <summary>
		/// Set by a field initializer, which C# runs before the static constructor body, unlike the
		/// two format keys assigned there.
		/// </summary>
		internal static readonly PropertyKey<CharacterStyle> linkedStyleKey = DocumentObject.CreateProperty<ParagraphStyle, CharacterStyle>((ParagraphStyle a) => a.LinkedStyle, PropertyKind.Reference);
	}
}
