/*
 * Exposes an XmlSchemaSet as a named data source schema. It is built either from an
 * XmlSchemaSource, which supplies the name and creates the set, or from a given set with a
 * generated or supplied name.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Xml.Schema;

using Cyledex.Toolkit.Reporting.Office.Model;

namespace Cyledex.Toolkit.Reporting.Model
{
	/// <summary>
	/// XML data source schema.
	/// </summary>
	[ComVisible(true)]
	public class XmlDataSourceSchema : DataSourceSchema
	{
		private readonly XmlSchemaSet _xmlSchemaSet;

		private XmlDataSourceSchema(string name, XmlSchemaSet xmlSchemaSet) : base(name)
		{
			_xmlSchemaSet = xmlSchemaSet;
		}

		internal XmlDataSourceSchema(XmlSchemaSource xmlDataSource) : base(xmlDataSource)
		{
			_xmlSchemaSet = xmlDataSource.CreateXmlSchemaSet();
		}

		/// <summary>
		/// Creates data source schema from XML schema set object.
		/// </summary>
		public static XmlDataSourceSchema CreateFromXsd(XmlSchemaSet xmlSchemaSet)
		{
			if (xmlSchemaSet == null)
				throw new ArgumentNullException(nameof(xmlSchemaSet));

			// Each call gets a new random GUID string as its name, so schemas created this way
			// from the same set still differ in name.
			return new XmlDataSourceSchema(Guid.NewGuid().ToString(), xmlSchemaSet);
		}

		/// <summary>
		/// Unlike CreateFromXsd, the caller chooses the name, and the name itself is not checked.
		/// </summary>
		internal static XmlDataSourceSchema CreateWithName(string guid, XmlSchemaSet xmlSchemaSet)
		{
			if (xmlSchemaSet == null)
				throw new ArgumentNullException(nameof(xmlSchemaSet));

			return new XmlDataSourceSchema(guid, xmlSchemaSet);
		}

		/// <inheritdoc cref="XmlSchemaSet"/>
		public XmlSchemaSet XmlSchemaSet => _xmlSchemaSet;
	}
}
