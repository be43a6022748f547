/*
 * Turns a data kind into a new data-source object. It also rebuilds a saved source from XML: it
 * reads the kind from an attribute, creates the matching object and lets that object load the rest
 * of the node itself.
 */
using System;
using System.Xml;
using Cyledex.Documents.Reporting.Model.Data;

internal static class DataSourceFactory
{
    public static Cyledex.Documents.Reporting.Model.Data.DataSourceBase CreateSource(DataKind kind)
    {
        Cyledex.Documents.Reporting.Model.Data.DataSourceBase dataSource;
        switch (kind)
        {
            case DataKind.DotNetObject:
                dataSource = new Cyledex.Documents.Reporting.Model.Data.DotNetObject.DataSource();
                break;
            case DataKind.Xml:
                dataSource = new Cyledex.Documents.Reporting.Model.Data.Xml.DataSource();
                break;
            case DataKind.DtsObject:
                dataSource = new Cyledex.Documents.Reporting.Model.Data.DtsObject.DataSource();
                break;
            default:
                // Any kind without a case ends here, including an out-of-range number cast from
                // XML, for which ToString shows the bare number.
                throw new Exception(String.Format(StringResources.GetString(-1953181963), kind.ToString()));
        }
        return dataSource;
    }


    public static Cyledex.Documents.Reporting.Model.Data.DataSourceBase CreateSourceFromXml(XmlNode aProjection)
    {
        // Non-numeric attribute text makes Int32.Parse throw before any source is created.
        DataKind kind = (DataKind)(Int32.Parse(XmlValueReader.GetAttribute(aProjection, StringResources.GetString(-1953181940))));
        Cyledex.Documents.Reporting.Model.Data.DataSourceBase dataSource = CreateSource(kind);
        dataSource.LoadFromXmlNode(aProjection);
        return dataSource;
    }
}
