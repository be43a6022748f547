/*
 * Holds the inputs shared by a formatting pass: a flat format provider, a paragraph-to-text map,
 * an element range, and a per-paragraph format map that starts empty. The three inputs are
 * assigned through private setters called from the constructor, and the getters expose them
 * without copying.
 */
using System.Collections.Generic;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Pagination;

internal sealed partial class FormatContext
{
	private FlatFormatProvider formatProvider;
	private Dictionary<Paragraph, string> paragraphTexts;
	private ElementRange options;
	private Dictionary<Paragraph, ParagraphFormat> paragraphFormats;

	/// <summary>
	/// paragraphFormats is created here before the setters so that it always exists, even when the
	/// arguments are null.
	/// </summary>
	public FormatContext(FlatFormatProvider formatProvider, Dictionary<Paragraph, string> paragraphTexts, ElementRange options)
	{
		paragraphFormats = new Dictionary<Paragraph, ParagraphFormat>();
		SetFormatProvider(formatProvider);
		SetParagraphTexts(paragraphTexts);
		SetOptions(options);
	}

	public FlatFormatProvider GetFormatProvider()
	{
		return formatProvider;
	}

	private void SetFormatProvider(FlatFormatProvider value)
	{
		formatProvider = value;
	}

	/// <summary>
	/// Returns the caller's own dictionary, not a copy, so changes made through either reference
	/// are seen by both.
	/// </summary>
	public Dictionary<Paragraph, string> GetParagraphTexts()
	{
		return paragraphTexts;
	}

	private void SetParagraphTexts(Dictionary<Paragraph, string> value)
	{
		paragraphTexts = value;
	}

	internal ElementRange GetOptions()
	{
		return options;
	}

	private void SetOptions(ElementRange value)
	{
		options = value;
	}
}
