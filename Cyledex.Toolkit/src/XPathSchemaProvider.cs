using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.XPath.CyledexXmlSchema;
using Cyledex.Toolkit.Reporting.Model.XPath.ScriptingEngineData;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;

/// <summary>
/// Class <see cref="XPathSchemaProvider"/> providing methods for converting XML-based data sources
/// to the schema classes used by the XPath scripting engine.
/// </summary>
internal sealed class XPathSchemaProvider :
    DataValueMarshaller
{
    #region Singleton

    /// <summary>
    /// Gets the singleton instance of <see cref="XPathSchemaProvider"/> class.
    /// </summary>
    public static XPathSchemaProvider GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// Created eagerly when the type is initialized; the shown members keep no per-call state, so
    /// one instance serves all callers.
    /// </summary>
    private static readonly XPathSchemaProvider instance = new XPathSchemaProvider();

    /// <summary>
    /// Private singleton constructor.
    /// </summary>
    private XPathSchemaProvider() { }

    #endregion

    /// <summary>
    /// Converts a data source into an XPath scripting engine data source schema.
    /// </summary>
    /// <param name="dataSource">A <see cref="DataSourceBase"/>.</param>
    /// <returns>Converted data source schema.</returns>
    public XPathEngineDataSourceSchema CreateSchema(DataSourceBase dataSource)
    {
        // The generic schema is built first. The cast relies on the overload below returning an
        // XPathEngineDataSourceSchema for any non-null schema; a null schema passes through the
        // cast as null.
        DataSourceSchema schema = DataSourceSchema.FromSchemaObject(dataSource);
        return (XPathEngineDataSourceSchema)this.CreateSchema(schema);
    }

    /// <summary>
    /// Converts a data source schema into an XPath scripting engine data source schema.
    /// </summary>
    /// <param name="schema">A <see cref="DataSourceSchema"/> data source schema to convert.</param>
    /// <returns>Converted data source schema, or <see langword="null"/> if <paramref name="schema"/> is <see langword="null"/>.</returns>
    public override ScriptingEngineDataSourceSchema CreateSchema(DataSourceSchema schema)
    {
        if (schema == null)
        {
            return null;
        }

        (XmlSchemaSet item, IList<DxsElement> item2, XmlNamespaceManager item3) = this.GetSchemaParts(schema);
        return new XPathEngineDataSourceSchema(schema, item, item2, item3);
    }

    private (XmlSchemaSet, IList<DxsElement>, XmlNamespaceManager) GetSchemaParts(
        DataSourceSchema schema)
    {
        // Only XML schemas are supported. Any other schema type throws rather than producing null.
        if (schema is XmlDataSourceSchema xmlSchema)
        {
            return this.GetXmlSchemaParts(xmlSchema);
        }

        throw new Exception(
            string.Format(
                "Unsupported data source schema type of type - {0}",
                schema.GetType()));
    }

    private (XmlSchemaSet, IList<DxsElement>, XmlNamespaceManager) GetXmlSchemaParts(
        XmlDataSourceSchema schema)
    {
        (IList<DxsElement> item, XmlNamespaceManager item2) tuple = GetRootElements(schema.XmlSchemaSet);
        IList<DxsElement> item = tuple.item;
        XmlNamespaceManager item2 = tuple.item2;
        // The schema set is passed through as is; only the root elements and the namespace manager
        // are derived from it.
        return (schema.XmlSchemaSet, item, item2);
    }

    /// <summary>
    /// Both parts come from one DxsManager built over the schema set, so they are returned together
    /// as a pair.
    /// </summary>
    private static (IList<DxsElement>, XmlNamespaceManager) GetRootElements(XmlSchemaSet schemaSet)
    {
        DxsManager dxsManager = new DxsManager(schemaSet);
        XmlNamespaceManager xmlNamespaceManager = dxsManager.XmlNamespaceManager;
        return (dxsManager.GeRootDxsElements(), xmlNamespaceManager);
    }
}
