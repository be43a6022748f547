/*
 * Holds a template's list of data sources and converts it to and from an XML metadata document.
 * LoadDocument keeps the loaded XDocument and turns each dataSources/dataSource element into a
 * DataSource. BuildDocument then takes one of two paths. If a document was loaded, it rewrites
 * only that document's dataSources element. Otherwise it builds a new document with version and
 * preview-mode settings. The list behind DataSources is created on first access, so it is never
 * null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Collections.ObjectModel;

namespace Cyledex.Documents.Reporting.TemplateManagement.Metadata
{
	/// <summary>
	/// Contains template metatadata.
	/// </summary>
	public class TemplateMetadata
	{
		private XDocument _xmlDocument;
		private ObservableCollection<DataSource> dataSources;


		internal TemplateMetadata()
		{
		}

		/// <summary>
		/// Populated list of data sources associated with the template.
		/// </summary>
		public ObservableCollection<DataSource> DataSources
		{
			get
			{
				if (dataSources == null)
					dataSources = new ObservableCollection<DataSource>();

				return dataSources;
			}
		}

		internal XDocument BuildDocument()
		{
			// Once LoadDocument has run, saving keeps every other part of the loaded document and
			// replaces only its data sources.
			if (_xmlDocument != null)
				return GetFromXmlDocToSave();
			else
				return GetFromScratchToSave();
		}

		private XDocument GetFromScratchToSave()
		{
			XDocument doc = new XDocument();

			XElement metadata = doc.GetOrAddElement(XName.Get("metadata", Constants.MetadataNS));
			metadata.SetAttribute("minimumVersion", 0);
			metadata.SetAttribute("initializedByVersion", Assembly.GetExecutingAssembly().GetName().Version.ToString());

			XElement previewMode = metadata.GetOrAddElement("previewMode");
			// Both preview flags are local constants set to true, so a new document always gets
			// both the sameDocument and otherDocument elements.
			bool enablePreviewMode = true;
			if (enablePreviewMode)
			{
				XElement sameDocument = previewMode.GetOrAddElement("sameDocument");
				sameDocument.SetAttribute("enabled", enablePreviewMode);
				sameDocument.SetAttribute("maximumVersion", 2);
				sameDocument.SetAttribute("originalUntilVersion", 250);
				sameDocument.SetAttribute("forwardUntilVersion", 500);
			}

			bool enablePreviewModeForAnotherDocument = true;
			if (enablePreviewModeForAnotherDocument)
			{
				XElement otherDocument = previewMode.GetOrAddElement("otherDocument");
				otherDocument.SetAttribute("enabled", enablePreviewModeForAnotherDocument);
				otherDocument.SetAttribute("maximumVersion", 2);
				otherDocument.SetAttribute("originalUntilVersion", 250);
				otherDocument.SetAttribute("forwardUntilVersion", 500);
			}

			XElement dataSourcesEl = metadata.GetOrAddElement("dataSources");

			foreach (var dSource in DataSources)
			{
				XElement dataSourceEl = new XElement("dataSource");
				dataSourcesEl.Add(dataSourceEl);

				dSource.WriteXml(dataSourceEl);
			}

			return doc;
		}

		private XDocument GetFromXmlDocToSave()
		{
			// Edits the loaded XDocument itself rather than a copy, so each build changes the same
			// instance.
			XDocument doc = _xmlDocument;

			XmlNamespaceManager nsManager = new XmlNamespaceManager(new NameTable());
			nsManager.AddNamespace("tp", Constants.MetadataNS);

			XElement metadataEl = doc.XPathSelectElement("/tp:metadata", nsManager);
			XElement dataSourcesEl = metadataEl.XPathSelectElement("dataSources");
			// Removing the old element first keeps data sources that were taken out of the list
			// from staying in the output. The loaded document must contain a dataSources element
			// under tp:metadata.
			dataSourcesEl.Remove();

			dataSourcesEl = metadataEl.GetOrAddElement("dataSources");

			foreach (var dSource in DataSources)
			{
				XElement dataSourceEl = new XElement("dataSource");
				dataSourcesEl.Add(dataSourceEl);

				dSource.WriteXml(dataSourceEl);
			}

			return doc;
		}

		internal void LoadDocument(XDocument doc)
		{
			// Kept so that BuildDocument can later save back into this document instead of
			// building a new one.
			_xmlDocument = doc;

			XmlNamespaceManager nsManager = new XmlNamespaceManager(new NameTable());
			nsManager.AddNamespace("tp", Constants.MetadataNS);

			DataSource dSource;
			var metadata = doc.XPathSelectElement("/tp:metadata", nsManager);
			// Elements are matched without a namespace, as the writer stores dataSource elements
			// unqualified.
			var dsNodes = metadata.XPathSelectElements("dataSources/dataSource");

			foreach (var dsNode in dsNodes)
			{
				bool isDefault = dsNode.GetBooleanAttribute("isDefault").Value;
				// The internal constructor sets nothing; ReadXml fills in the default flag, name,
				// kind and schema.
				dSource = new DataSource();
				DataSources.Add(dSource);
				dSource.ReadXml(dsNode);
			}
		}
	}
}
