/*
 * Maps each of the three supported icon colors to its serialized text for the generic enum
 * serializer.
 */
using Cyledex;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using Cyledex.Xml;

internal sealed class DataSourceIconColorSerializer : EnumSerialization<DataSourceIconColorSerializer, DataSourceIconColor>
{
	protected override string Map(DataSourceIconColor v)
	{
		string result;
		switch (v)
		{
		case DataSourceIconColor.Blue:
			result = ResourceStrings2.DecodeString(1197379652);
			break;
		case DataSourceIconColor.Green:
			result = ResourceStrings2.DecodeString(1197380971);
			break;
		case DataSourceIconColor.Orange:
			result = ResourceStrings2.DecodeString(1197386139);
			break;
		// Any other value, such as an integer cast to the enum, throws InvalidValueException.
		default:
			throw new InvalidValueException<DataSourceIconColor>(v);
		}
		return result;
	}
}
