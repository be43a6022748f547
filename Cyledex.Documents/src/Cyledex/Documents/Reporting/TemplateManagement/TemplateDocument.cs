using System;
using System.Linq;

using Cyledex.Documents.Reporting.TemplateManagement.Metadata;
using DocumentFormat.OpenXml.Packaging;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace Cyledex.Documents.Reporting.TemplateManagement
{
	/// <summary>
	/// Represents a Word document that can hold template metadata.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
    public class TemplateDocument : IDisposable
    {
		#region "Private Members"
		/// <summary>
		/// Private member underlaying <see cref="TemplateDocument"/>
		/// </summary>
		WordprocessingDocument m_wordDocument;

		/// <summary>
		/// Set only after a complete Dispose, so Dispose runs once and a second Close throws.
		/// </summary>
		bool m_bIsClosed = false;
		Metadata.TemplateMetadata m_templateMetadata;
		#endregion

		#region "Ctor"
		/// <summary>
		/// Hidden constructor for <see cref="TemplateDocument"/>.
		/// </summary>
		private TemplateDocument()
		{
		}
		#endregion

		#region "API"
		/// <summary>
		/// Creates an instance of <see cref="TemplateDocument"/> from a Word document stream.
		/// </summary>
		/// <param name="wordDocumentStream">A stream to the Word document.</param>
		/// <returns>An instance of <see cref="TemplateDocument"/>.</returns>
		public static TemplateDocument Open(Stream wordDocumentStream)
		{
			TemplateDocument document = new TemplateDocument();
			// The package is opened as editable because Dispose writes the metadata part back into
			// it. The document becomes a template only if such a part is found.
			document.LoadDocument(wordDocumentStream);
			return document;
		}

		/// <summary>
		/// Gets a value indicating if the Word document is recognized as a Cyledex template.
		/// </summary>
		/// <remarks>
		/// Note that a template can be obtained only from a document which <see cref="TemplateDocument.IsTemplate"/> returns true.
		/// </remarks>
		/// <seealso cref="TemplateDocument.MakeTemplate">TemplateDocument.MakeTemplate</seealso>
		public bool IsTemplate
		{
			get
			{
				// True after a metadata part was loaded or MakeTemplate was called.
				return m_templateMetadata != null;
			}
		}

		internal bool IsCyledexAXTemplate
		{
			get
			{
				return (m_templateMetadata != null) && (m_templateMetadata.GetTemplateType() == TemplateType.CyledexAx) && (m_templateMetadata.AxDataSourcePackageInfo != null);
			}
		}

		/// <summary>
		/// Gets the template metadata associated with this document.
		/// </summary>
		/// <seealso cref="TemplateDocument.MakeTemplate">TemplateDocument.MakeTemplate</seealso>
		public Metadata.TemplateMetadata Metadata
		{
			get
			{
				// Throws for a non-template document instead of returning null; check IsTemplate
				// first.
				if (m_templateMetadata == null)
				{
					throw new Exception(ExceptionMessage.DocumentIsNotTemplate);
				}

				return m_templateMetadata;
			}
		}

		private void SetMetadata(Metadata.TemplateMetadata value)
		{			
			m_templateMetadata = value;
		}
		#endregion

		#region "Private implementation"
		
		/// <summary>
		/// Makes a template from this document
		/// </summary>
		public void MakeTemplate()
		{
			// Replaces any loaded metadata, including its data sources, with an empty instance
			// whose XML is built from scratch on save.
			m_templateMetadata = new TemplateMetadata();
		}

		/// <summary>
		/// Reads the template XML from the document to <see cref="XDocument"/>
		/// </summary>
		/// <returns><see cref="XDocument"/> containing the template XML</returns>
		private XDocument ReadDTMetadata()
		{
			CustomXmlPart part = GetDTMetadataPart();
			XDocument ret = null;

			if (part != null)
			{
				using (Stream s = part.GetStream(FileMode.Open, FileAccess.Read))
				{
					ret = XDocument.Load(XmlReader.Create(s));
				}
			}

			return ret;
		}

		/// <summary>
		/// Gets the <see cref="CustomXmlPart"/> containing the template XML or null if that part does not exist
		/// </summary>
		/// <returns>The <see cref="CustomXmlPart"/> containing the template XML or null if that part does not exist</returns>
		private CustomXmlPart GetDTMetadataPart()
		{
			foreach (CustomXmlPart part in m_wordDocument.MainDocumentPart.CustomXmlParts)
			{
				// Only the root element is read: a part is chosen by its root namespace, and the
				// first match wins. Malformed XML in any part checked before the match throws out
				// of this method.
				XmlTextReader tr = new XmlTextReader(part.GetStream(FileMode.Open, FileAccess.Read));
				tr.XmlResolver = null;

				try
				{
					tr.MoveToContent(); // when the Catalog part is removed from in Word the root node (Metadata) remains as empty XML with empty namespace 
					bool bHasNS = tr.NamespaceURI.Equals(MetadataConstants.NS);

					tr.Close();

					if (bHasNS)
					{
						return part;
					}
				}
				finally
				{
					((IDisposable)tr).Dispose();
				}
			}

			return null;
		}

		private void RemoveDTMetadataPart()
		{
			CustomXmlPart part = GetDTMetadataPart();

			if (part == null)
			{
				return;
			}

			// Only the first matching part is deleted.
			this.m_wordDocument.MainDocumentPart.DeletePart(part);
		}

		/// <summary>
		/// Writes the current template metadata to the document as a template XML
		/// </summary>
		private void WriteDTMetadata()
		{
			XDocument doc = this.Metadata.ToXml();

			MemoryStream ms = new MemoryStream();
			using (XmlWriter writer = XmlWriter.Create(ms))
			{
				doc.Save(writer);
			}

			// Rewound after writing so FeedData copies the whole XML.
			ms.Position = 0;
			// A new part is added on every write, which is why OnDocSaving removes the old one
			// first.
			CustomXmlPart part = (CustomXmlPart)this.m_wordDocument.MainDocumentPart.AddCustomXmlPart(CustomXmlPartType.CustomXml);
			part.FeedData(ms);
		}

		/// <summary>
		/// Internal method to open templates
		/// </summary>
		/// <param name="wordDocumentStream">The underlying stream</param>
		private void LoadDocument(Stream wordDocumentStream)
		{
			// read the template XML and instantiate the TemplateMetadata.
			// if we do not have metadata the document is not a template
			m_wordDocument = WordprocessingDocument.Open(wordDocumentStream, true);
			XDocument data = ReadDTMetadata();

			if (data != null)
			{
				Metadata.TemplateMetadata metaData = new TemplateMetadata();
				metaData.Load(data);
				this.SetMetadata(metaData);
			}
		}

		/// <summary>
		/// Called when saving a document to persist the template XML
		/// </summary>
		private void OnDocSaving()
		{
			// Removal comes first so the document never ends up with two metadata parts from one
			// save.
			RemoveDTMetadataPart();

			if (this.IsTemplate)
			{
				WriteDTMetadata();
			}
		}
		
		/// <summary>
		/// Close the underlying Word document
		/// </summary>
		public void Close()
		{
			if (m_bIsClosed)
			{
				throw new Exception(ExceptionMessage.DocumentIsClosed);
			}

			Dispose();
		}
		#endregion

		/// <summary>
		/// Close the underlying Word document
		/// </summary>
		public void Dispose()
		{
			if (m_bIsClosed)
			{
				return;
			}

			// The metadata is written while the package is still open. If this throws, the flag
			// stays false and the package stays open, so a later Dispose tries again.
			OnDocSaving();
			m_wordDocument.Dispose();

			m_bIsClosed = true;
		}
    }
}
