/*
 * XML namespace plus element and attribute names, kept as constants so every use spells them
 * identically.
 */
namespace Cyledex.AX.Services.Contracts.Documents;

internal static class CyledexExtendedSimpleTypeNames
{
	public const string Namespace = "http://schemas.cyledex.com/data/simple-type-elements";
	public const string StringElement = "str";
	public const string DateTimeElement = "date-time";
	public const string ValueAttribute = "value";
	public const string IsListItemAttribute = "isListItem";
}
