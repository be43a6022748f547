using System;
using Cyledex.Documents.Reporting.Reporting.Resources;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Linq;

namespace Cyledex.Documents.Reporting.Model.Data.Xml
{
	/// <summary>
	/// Represents a data source that consists of a native XML object.
	/// </summary>
	[ComVisible(true)]
	public class DataSource : DataSourceBase
	{
		XmlNamespaceManager _xmlNamespaceManager;

		internal DataSource(): base()
		{
		}

		/// <exclude/>
		public override DataKind DataKind 
		{
			get { return DataKind.Xml; }
		}

		/// <summary>
		/// Represents a single instance of the <see cref="XmlNamespaceManager"/> class owned by the data source.
		/// </summary>
		/// <remarks>
		///		This instance contains the DST namespace and all XPath namespaces that have been declared in the data source definition.
		/// </remarks>
		public XmlNamespaceManager XmlNamespaceManager
		{
			get
			{
				return _xmlNamespaceManager;
			}
		}

		/// <summary>
		/// Called by the system during the process of setting the source's value in result of a data binding query execution or assignment.
		/// </summary>
		/// <param name="value">The value being set. The value should be if the one of the supported types for the kind of the data. Setting a value of an unsupported type will cause an exception.
		///		<list type="bullet">
		///			<item>For XML data: <see cref="XmlElement" qualifyHint="true"/>, <see cref="XmlDocument" qualifyHint="true"/>, <see cref="XDocument" qualifyHint="true"/> and <see cref="XElement" qualifyHint="true"/>.</item>
		///		</list>
		/// </param>
		/// <remarks>
		///		Documents and LINQ to XML objects are converted to their root <see cref="XmlElement"/>.
		/// </remarks>
		protected override internal void OnSetValue(ref object value)
		{
			// Null is passed through with no conversion or check.
			if (value == null)
			{
				return;
			}

			// Every accepted input becomes a single root XmlElement. A document with no root
			// element yields a null DocumentElement.
			if (value is XDocument || value is XElement)
			{
				XmlDocument doc = LinqToXml((XContainer)value);

				value = doc.DocumentElement;
			}
			else if (value is XmlDocument)
			{
				value = ((XmlDocument)value).DocumentElement;
			}
			else if (!(value is XmlElement))
			{
				throw new Exception(string.Format(ReportingTextResources.XmlDataSource_BadObjectType_1, value.GetType()));
			}
		}

		/// <summary>
		/// This creates a copy, so later changes to the XDocument or XElement are not seen by the
		/// data source.
		/// </summary>
		private static XmlDocument LinqToXml(XContainer container)
		{
			XmlDocument xd = new XmlDocument();
			using (var xr = container.CreateReader())
				xd.Load(xr);
			if (container is XDocument)
			{
				XDeclaration dec = ((XDocument)container).Declaration;
				if (dec != null)
				{
					// The declaration is not carried over by the reader, so it is added explicitly.
					XmlDeclaration xmldecl;
					xmldecl = xd.CreateXmlDeclaration(dec.Version,
						  dec.Encoding, dec.Standalone);
					xd.InsertBefore(xmldecl, xd.FirstChild);
				}
			}
			return xd;
		}

		/// <exclude/>
		internal override void LoadFromXmlNode(XmlNode containerNode)
		{
			base.LoadFromXmlNode(containerNode);
			XmlNode xpraxNode = containerNode.SelectSingleNode(Core.Consts.CyledexGroupPrefix_Prax + ":xpraxNamespaceMappingElement");
			// The manager is rebuilt on each load, and the DST prefix is always registered before
			// the declared mappings.
			_xmlNamespaceManager = new XmlNamespaceManager(new NameTable());
			_xmlNamespaceManager.AddNamespace(Core.Consts.DSTPrefix, Core.Consts.DSTNamespaceName);
			if (xpraxNode != null)
			{
				// Each mapping element adds its prefix and namespaceName attributes as one
				// prefix-to-namespace pair for XPath lookups.
				foreach (XmlElement node in xpraxNode.SelectNodes(Core.Consts.CyledexGroupPrefix_Prax + ":mapping"))
				{
					_xmlNamespaceManager.AddNamespace(XmlValueReader.GetAttribute(node, "prefix"), XmlValueReader.GetAttribute(node, "namespaceName"));
				}
			}
		}
	}
}
