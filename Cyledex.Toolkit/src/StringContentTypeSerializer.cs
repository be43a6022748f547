/// <summary>
/// Serializes and deserializes Cyledex.Toolkit.Reporting.Data.Hdm.StringContentType instances as strings
/// </summary>
internal sealed class StringContentTypeSerializer : Cyledex.Xml.EnumSerialization<StringContentTypeSerializer, Cyledex.Toolkit.Reporting.Data.Hdm.StringContentType>
{
	/// <summary>
	/// Initializes a new instance of <see cref="StringContentTypeSerializer" />
	/// </summary>
	public StringContentTypeSerializer()
	{
	}

	/// <summary>Returns the string that represents <paramref name="value" /></summary>
	protected override string Map(Cyledex.Toolkit.Reporting.Data.Hdm.StringContentType value)
	{
		// Only PlainText and Html have string forms; any other value, including an undefined
		// number cast to the enum, throws rather than yielding a string.
		switch (value)
		{
		case Cyledex.Toolkit.Reporting.Data.Hdm.StringContentType.PlainText:
			return ResourceStrings2.GetString(1197423055);
		case Cyledex.Toolkit.Reporting.Data.Hdm.StringContentType.Html:
			return ResourceStrings2.GetString(1197423071);
		default:
			throw new Cyledex.InvalidValueException<Cyledex.Toolkit.Reporting.Data.Hdm.StringContentType>(value);
		}
	}
}
