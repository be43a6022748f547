using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Linq;

namespace Cyledex.Documents.Reporting.TemplateManagement.Metadata.Xml
{
	/// <summary>
	/// Implements <see cref="IPreviewData"/> and stores sample XML defined as <see cref="XElement"/> together with its URL.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class PreviewData : IPreviewData
	{
		XElement m_sampleXml;
		string m_sampleXmlUrl;

		internal PreviewData()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PreviewData"/> class.
		/// </summary>
		/// <param name="sampleXml">The sample XML represented by <see cref="XElement"/>.</param>
		public PreviewData(XElement sampleXml)
		{
			SampleXml = sampleXml;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PreviewData"/> class.
		/// </summary>
		/// <param name="sampleXmlUrl">The URL or file path of the sample XML.</param>
		/// <param name="sampleXml">The sample XML represented by <see cref="XElement"/>.</param>
		public PreviewData(string sampleXmlUrl, XElement sampleXml)
		{
			SampleXml = sampleXml;
			SampleXmlUrl = sampleXmlUrl;
		}

		#region IPreviewData
		/// <summary>
		/// Gets or sets the sample XML.
		/// </summary>
		public XElement SampleXml
		{
			get
			{
				return m_sampleXml;
			}
			set
			{
				// Assigning the same instance does nothing; an equal but different element still
				// replaces the stored one.
				if(object.ReferenceEquals(m_sampleXml, value))
				{
					return;
				}

				m_sampleXml = value;
			}
		}

		/// <summary>
		/// Gets or sets URL or file path to the sample XML.
		/// </summary>
		public string SampleXmlUrl
		{
			get
			{
				return m_sampleXmlUrl;
			}
			set
			{
				m_sampleXmlUrl = value;
			}
		}

		/// <summary>
		/// Gets the sample XML used as preview data.
		/// </summary>
		public object Data
		{
			get
			{
				// Returns the stored element itself, the same reference SampleXml returns.
				return m_sampleXml;
			}
		}

		/// <summary>
		/// Writes the sample XML and its URL to the XML element provided.
		/// </summary>
		/// <param name="previewDataXElement">The template <see cref="PreviewData"/> related XML element.</param>
		public void Serialize(XElement previewDataXElement)
		{
			// With no sample XML nothing is written, so a URL set on its own is not saved either.
			if (SampleXml != null)
			{
				XElement el = XmlBuilder.GetOrAddElement(previewDataXElement, (XName)MetadataConstants.XML_DATA_SOURCE);
				// Add copies an element that already has a parent, such as one read back by
				// Deserialize; a parentless one is attached as is.
				el.Add(SampleXml);

				if (!string.IsNullOrEmpty(SampleXmlUrl))
				{
					XmlBuilder.SetAttribute(el, (XName)(MetadataConstants.XML_DATA_SOURCE_URL), SampleXmlUrl);
				}
			}
		}

		/// <summary>
		/// Loads <see cref="PreviewData"/> properties from XML.
		/// </summary>
		/// <param name="previewDataXElement">The <see cref="PreviewData"/> related XML element.</param>
		public void Deserialize(XElement previewDataXElement)
		{
			XElement el = (XElement)previewDataXElement.XPathSelectElement((string)MetadataConstants.XML_DATA_SOURCE);

			if (el != null)
			{
				// Only the first child element becomes the sample, and it stays attached to the
				// tree it was read from. If the element is missing, both properties keep their
				// current values.
				this.SampleXml = (XElement)el.Elements().FirstOrDefault();
				this.SampleXmlUrl = XmlBuilder.GetAttributeValue(el, (XName)(MetadataConstants.XML_DATA_SOURCE_URL));
			}
		}
		#endregion
	}
}
