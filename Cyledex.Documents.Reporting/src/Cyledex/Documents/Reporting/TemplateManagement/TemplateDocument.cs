using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using DocumentFormat.OpenXml.Packaging;
using Cyledex.Documents.Reporting.TemplateManagement.Metadata;

namespace Cyledex.Documents.Reporting.TemplateManagement
{
	/// <summary>
	/// Extends an opened Word document with template functionality.
	/// </summary>
	public class TemplateDocument : IDisposable
	{
		private WordprocessingDocument wordDocument;
		private bool _isDisposed;

		private TemplateMetadata _templateMetatada;

		private TemplateDocument()
		{
		}

		/// <summary>
		/// Opens a Word document and returns new instance of the <see cref="TemplateDocument"/> class.
		/// </summary>
		/// <param name="wordDocumentStream">A stream containing the Word document.</param>
		/// <returns>New instance of this class.</returns>
		public static TemplateDocument Open(Stream wordDocumentStream)
		{
			TemplateDocument document = new TemplateDocument();
			document.OpenInternal(wordDocumentStream);
			return document;
		}

		/// <summary>
		/// Returns <see lang="true"/> if the currently opened document has template metadata, otherwise retuns <see lang="false"/>;
		/// </summary>
		public bool IsTemplate
		{
			// True after MakeTemplate or when a metadata part was found on open.
			get { return _templateMetatada != null; }
		}

		/// <summary>
		/// Returns the <see cref="TemplateMetadata"/> or throws exception if the document is not a template.
		/// <seealso cref="IsTemplate"/>
		/// <seealso cref="MakeTemplate"/>
		/// </summary>
		public TemplateMetadata Metadata
		{
			get
			{
				if (_templateMetatada == null)
					throw new Exception(string.Format("The document is not a template"));

				return _templateMetatada;
			}
		}

		private void Set_templateMetadata(TemplateMetadata templateMetadata)
		{
			this._templateMetatada = templateMetadata;
		}

		/// <summary>
		/// Converts the currently opened document to a template, i.e. adds only template metadata.
		/// </summary>
		/// <seealso cref="IsTemplate"/>
		/// <seealso cref="Metadata"/>
		public void MakeTemplate()
		{
			// Any metadata that was already loaded is replaced by an empty set.
			_templateMetatada = new TemplateMetadata();
		}

		private XDocument GetMetadata()
		{
			var xmlPart = GetTemplateMetadataXmlPart();
			if (xmlPart != null)
			{
				using (var str = xmlPart.GetStream(FileMode.Open, FileAccess.Read))
				{
					var reader = XmlReader.Create(str);
					XDocument doc = XDocument.Load(reader);

					return doc;
				}
			}

			return null;
		}

		private CustomXmlPart GetTemplateMetadataXmlPart()
		{
			// The first custom XML part whose root element is in the metadata namespace is taken
			// as the template part.
			foreach (var xmlPart in wordDocument.MainDocumentPart.CustomXmlParts)
			{
				using (var str = xmlPart.GetStream(FileMode.Open, FileAccess.Read))
				using (var reader = new XmlTextReader(str))
				{
					reader.XmlResolver = null;
					reader.MoveToContent();
					bool isSystemNs = reader.NamespaceURI.Equals(Constants.MetadataNS);

					reader.Close();

					if (isSystemNs)
					{
						return xmlPart;
					}
				}
			}

			return null;
		}

		private void DeleteCurrentMetadataCustomXmlPart()
		{
			CustomXmlPart systemCustomXmlPart = GetTemplateMetadataXmlPart();
			if (systemCustomXmlPart == null)
				return;

			wordDocument.MainDocumentPart.DeletePart(systemCustomXmlPart);
		}

		private void AddNewMetadataCustomXmlPart()
		{
			// Throws if the document is not a template; WriteTemplateMetadata only calls this when
			// metadata exists.
			XDocument newMetadata = this.Metadata.BuildDocument();
			var newStream = new MemoryStream();

			using (var writer = XmlWriter.Create(newStream))
			{
				newMetadata.Save(writer);
			}

			newStream.Position = 0;

			CustomXmlPart xmlPart = wordDocument.MainDocumentPart.AddCustomXmlPart(CustomXmlPartType.CustomXml);
			xmlPart.FeedData(newStream);
		}

		private void OpenInternal(Stream wordDocumentStream)
		{
		    const bool isEditable = true;
            // Opened for editing because Dispose writes the metadata part back.
            wordDocument = WordprocessingDocument.Open(wordDocumentStream, isEditable);

			XDocument metadata = GetMetadata();

			if (metadata != null)
			{
				TemplateMetadata templateMetadata = new TemplateMetadata();
				templateMetadata.LoadDocument(metadata);
				Set_templateMetadata(templateMetadata);
			}
		}

		private void WriteTemplateMetadata()
		{
			// The old part is always removed first, so there is at most one metadata part and a
			// non-template ends up with none.
			DeleteCurrentMetadataCustomXmlPart();

			if (_templateMetatada != null)
			{
				AddNewMetadataCustomXmlPart();
			}
		}

		/// <summary>
		/// <seealso cref="Dispose()"/>
		/// </summary>
		public void Close()
		{
			// Unlike Dispose, Close throws when called a second time.
			if (_isDisposed)
				throw new Exception(string.Format("Document is closed"));

			Dispose();
		}

		/// <summary>
		/// Allows you to dispose this class if it was not initialized in a using block.
		/// </summary>
		public void Dispose()
		{
			if (_isDisposed)
				return;

			// Metadata is written before the package is disposed, since disposing saves the
			// package.
			WriteTemplateMetadata();
			wordDocument.Dispose();

			_isDisposed = true;
		}
	}
}
