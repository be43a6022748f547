/*
 * Gives the EnumSerialization base one fixed string per supported WordDocumentObjectPropertyCode
 * through the Map override.
 */
using Cyledex;
using Cyledex.Xml;
using Cyledex.Toolkit.Reporting.Word.Model;

internal sealed class WordPropertyCodeSerializer : EnumSerialization<WordPropertyCodeSerializer, WordDocumentObjectPropertyCode>
{
	public WordPropertyCodeSerializer()
	{
	}

	protected override string Map(WordDocumentObjectPropertyCode value)
	{
		switch (value)
		{
			// The cases cover text formatting, shape colours and table cell or column properties;
			// any enum member without a case here throws when mapped.
			case WordDocumentObjectPropertyCode.Bold:
				return ResourceStrings2.DecodeString(1197433796);
			case WordDocumentObjectPropertyCode.FontSize:
				return ResourceStrings2.DecodeString(1197412641);
			case WordDocumentObjectPropertyCode.Italic:
				return ResourceStrings2.DecodeString(1197433644);
			case WordDocumentObjectPropertyCode.TextColor:
				return ResourceStrings2.DecodeString(1197412801);
			case WordDocumentObjectPropertyCode.Underline:
				return ResourceStrings2.DecodeString(1197412817);
			case WordDocumentObjectPropertyCode.ShapeFillColor:
				return ResourceStrings2.DecodeString(1197339274);
			case WordDocumentObjectPropertyCode.ShapeOutlineColor:
				return ResourceStrings2.DecodeString(1197339295);
			case WordDocumentObjectPropertyCode.TableCellBackgroundColor:
				return ResourceStrings2.DecodeString(1197339367);
			case WordDocumentObjectPropertyCode.TableColumnVisible:
				return ResourceStrings2.DecodeString(1197339334);
			// Nine codes have strings; any other value, including an integer cast to the enum that
			// names no member, throws InvalidValueException rather than yielding a fallback
			// string.
			default:
				throw new InvalidValueException<WordDocumentObjectPropertyCode>(value);
		}
	}
}
