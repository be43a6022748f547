/*
 * Enumerations for XML content types, node kinds and schema origin. SchemaOrigin starts at 1, so 0
 * names no origin.
 */
namespace Cyledex.Word.AddIn.Model.Data.Xml
{
	public enum DxsElementContentType
	{
		ElementOnly = 0,
		TextOnly = 1,
		Mixed = 2,
		Empty = 3
	}

	public enum DxsType
	{
		Value = 0,
		Element = 1,
		Attribute = 2
	}

	internal enum SchemaOrigin
	{
		SampleXml = 1,
		Xsd = 2
	}
}
