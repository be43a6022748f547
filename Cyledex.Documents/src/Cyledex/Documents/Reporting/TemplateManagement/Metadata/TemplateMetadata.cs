using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Collections.ObjectModel;
using Cyledex.Documents.Reporting.TemplateManagement.AX;
using System.Reflection;

namespace Cyledex.Documents.Reporting.TemplateManagement.Metadata
{
	/// <summary>
	/// Contains metadata and settings for a template document. You need to call <see cref="TemplateDocument.MakeTemplate"/> 
    /// on an instance of <see cref="TemplateDocument"/> in order to create <see cref="TemplateMetadata"/>. 
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class TemplateMetadata
	{
		XDocument m_xMetadataDoc;
		TemplateType m_Type;
		ObservableCollection<DataSource> m_DataSources;
		AxDataSourcePackageInfo m_AxDataSourcePackageInfo;

		internal TemplateMetadata()
		{
		}

        internal TemplateType GetTemplateType()
        {
            return m_Type;
        }

		/// <summary>
		/// Gets the data source settings collection for a template. The collection consists of <see cref="Metadata.DataSource"/> objects 
        /// for each referenced data source in the template.
		/// </summary>
		/// <remarks>
		/// <para>
		/// You can set each <see cref="Metadata.DataSource"/> item as desired to control the data reporting process.
		/// </para>
		/// </remarks>
		public ObservableCollection<DataSource> DataSources
		{
			// Created on first access and the same instance is returned after that, so this never
			// returns null. Items added here are the ones ToXml writes.
			get
			{
				if (m_DataSources == null)
				{
					m_DataSources = new ObservableCollection<DataSource>();
				}

				return m_DataSources;
			}
		}

		internal AxDataSourcePackageInfo AxDataSourcePackageInfo
		{
			get { return m_AxDataSourcePackageInfo; }
		}

		/// <summary>
		/// Builds the XML saved into the document. With no stored metadata document a complete new
		/// one is built. Otherwise the stored one is reused and only its DataSources element is
		/// replaced, so the rest of its content is kept.
		/// </summary>
		/// <summary>
		/// Keeps the stored metadata (rewritten by ToXml) and reads its data sources: name, kind,
		/// whether it is the default, and the schema and preview data (XML ones, the only kind
		/// there is).
		/// </summary>
		internal void Load(XDocument doc)
		{
			m_xMetadataDoc = doc;
			XmlNamespaceManager nsm = new XmlNamespaceManager(new NameTable());
			nsm.AddNamespace(MetadataConstants.NS_PREFIX, MetadataConstants.NS);
			foreach (XElement item in doc.XPathSelectElements("/" + MetadataConstants.NS_PREFIX + ":DocumentTemplateMetadata/" + MetadataConstants.DATA_SOURCES + "/" + MetadataConstants.DATA_SOURCE, nsm))
			{
				DataKind kind = (DataKind)int.Parse((string)item.Attribute("dataKind"));
				DataSource dataSource = (string)item.Attribute("isDefault") == "true" ? new DataSource(kind) : new DataSource(kind, (string)item.Attribute("name"));
				if (item.Element("schema") != null)
				{
					Xml.Schema schema = new Xml.Schema();
					schema.ReadFromXml(item.Element("schema"));
					dataSource.Schema = schema;
				}
				if (item.Element("previewData") != null)
				{
					Xml.PreviewData previewData = new Xml.PreviewData();
					previewData.Deserialize(item.Element("previewData"));
					dataSource.PreviewData = previewData;
				}
				DataSources.Add(dataSource);
			}
		}

		internal XDocument ToXml()
		{
			if (m_xMetadataDoc == null)
			{
				return CreateNewXDocument();
			}
			else
			{
				return UpdateExistingXDocument();
			}
		}

		private XDocument CreateNewXDocument()
		{
			XDocument xMetadataDoc = new XDocument();

			// create root element
			XElement root = XmlBuilder.AddElement(xMetadataDoc, XName.Get("DocumentTemplateMetadata", MetadataConstants.NS));
			// Written only when the document is built from scratch; UpdateExistingXDocument leaves
			// the stored root attributes as they are.
			XmlBuilder.SetAttribute(root, (XName)"ArtifactType", 0);
			XmlBuilder.SetAttribute(root, (XName)"AssemblyVersion", Assembly.GetExecutingAssembly().GetName().Version.ToString());

			// add <DataSourceSettings>
			XElement dataSourceSettings = XmlBuilder.AddElement(root, (XName)(MetadataConstants.EXT_CHECKERS));
			if (true)
			{
				XElement xmlDataSourceSettings = XmlBuilder.AddElement(dataSourceSettings, (XName)(MetadataConstants.XML_DATA_SOURCE_SETTINGS));
				XmlBuilder.SetAttribute(xmlDataSourceSettings, (XName)("Enabled"), true);
				XmlBuilder.SetAttribute(xmlDataSourceSettings, (XName)("InvalidationPolicy"), 2);
				XmlBuilder.SetAttribute(xmlDataSourceSettings, (XName)("InvalidationTreshold"), 250);
				XmlBuilder.SetAttribute(xmlDataSourceSettings, (XName)("InvalidationTimeout"), 500);
			}
			if (true)
			{
				XElement cyledexDataSourceSettings = XmlBuilder.AddElement(dataSourceSettings, (XName)(MetadataConstants.CYLEDEX_AX_DATA_SOURCE_SETTINGS));
				XmlBuilder.SetAttribute(cyledexDataSourceSettings, (XName)("Enabled"), true);
				XmlBuilder.SetAttribute(cyledexDataSourceSettings, (XName)("InvalidationPolicy"), 2);
				XmlBuilder.SetAttribute(cyledexDataSourceSettings, (XName)("InvalidationTreshold"), 250);
				XmlBuilder.SetAttribute(cyledexDataSourceSettings, (XName)("InvalidationTimeout"), 500);
			}

			// add <DataSources> element
			XElement dataSources = XmlBuilder.AddElement(root, (XName)(MetadataConstants.DATA_SOURCES));

			// add data sources
			foreach (DataSource item in DataSources)
			{
				// One DATA_SOURCE element per item, in collection order; each item fills its own
				// element.
				XElement dataSource = XmlBuilder.AddElement(dataSources, (XName)MetadataConstants.DATA_SOURCE);
				item.SaveToXml(dataSource);
			}

			return xMetadataDoc;
		}

		private XDocument UpdateExistingXDocument()
		{
			// in case we have existing metadata
			XDocument xMetadataDoc = m_xMetadataDoc;

			XmlNamespaceManager rootNsm = new XmlNamespaceManager(new NameTable());
			rootNsm.AddNamespace(MetadataConstants.NS_PREFIX, MetadataConstants.NS);
			// The stored document must have the namespaced root and a DataSources child. Without
			// either one, this line, the next or Remove throws NullReferenceException.
			XElement root = xMetadataDoc.XPathSelectElement((string)("/" + MetadataConstants.NS_PREFIX + ":" + "DocumentTemplateMetadata"), rootNsm);
			// The old element is dropped and rebuilt rather than edited, so entries removed from
			// the collection do not survive. The new element is appended as the last child of the
			// root.
			XElement dataSourceSettings = root.XPathSelectElement((string)(MetadataConstants.DATA_SOURCES));

			// always re-write data sources
			dataSourceSettings.Remove();

			// add <DataSources>
			dataSourceSettings = XmlBuilder.AddElement(root, (XName)(MetadataConstants.DATA_SOURCES));

			// Update data sources
			foreach (DataSource item in m_DataSources)
			{
				XElement dataSource = XmlBuilder.AddElement(dataSourceSettings, (XName)MetadataConstants.DATA_SOURCE);
				item.SaveToXml(dataSource);
			}

			return xMetadataDoc;
		}
	}

}
