using System;
using System.Xml;

/// <summary>
/// Creates DataSource objects for supported data sources kinds.
/// </summary>
internal static class DataSourceFactory
{
	/// <summary>
	/// Create a data source reference.
	/// </summary>
	/// <param name="kind"> Kind of Data source.</param>
	public static Cyledex.Word.Model.Data.DataSourceBase CreateDataSource(Cyledex.Word.Model.Data.DataKind kind)
	{
		// Only the three kinds listed here can be built; any other DataKind value, including an
		// undefined integer cast from XML, throws.
		switch (kind)
		{
			case Cyledex.Word.Model.Data.DataKind.DotNetObject:
				return new Cyledex.Word.Model.Data.DotNetObject.DataSource();
			case Cyledex.Word.Model.Data.DataKind.Xml:
				return new Cyledex.Word.Model.Data.Xml.DataSource();
			case Cyledex.Word.Model.Data.DataKind.DtsObject:
				return new Cyledex.Word.Model.Data.DtsObject.DataSource();
			default:
				throw new Exception(string.Format(StringDecoder.DecodeString(1680071605), kind.ToString()));
		}
	}

	/// <summary>
	/// Creates and initializes a data source reference.
	/// </summary>
	/// <param name="dataSourceNode">a data source node within the definition file.</param>
	/// <returns></returns>
	public static Cyledex.Word.Model.Data.DataSourceBase CreateDataSourceFromXml(XmlNode dataSourceNode)
	{
		//Creates data source
		Cyledex.Word.Model.Data.DataKind kind = (Cyledex.Word.Model.Data.DataKind)int.Parse(XmlAttributeHelpers.GetAttribute(dataSourceNode, "kind"));
		// The "kind" attribute must hold the numeric enum value; a missing or non-numeric value
		// makes int.Parse throw before any source is created.
		Cyledex.Word.Model.Data.DataSourceBase dataSource = DataSourceFactory.CreateDataSource(kind);
		//Initialize the data source reference.
		dataSource.LoadFromXml(dataSourceNode);
		// The returned source is already initialised from the node, so callers can read its Name
		// at once.
		return dataSource;
	}
}
