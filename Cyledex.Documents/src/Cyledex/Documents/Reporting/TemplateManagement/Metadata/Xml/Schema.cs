using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Collections.Generic;
using System.IO;
using Cyledex.Documents.Reporting.TemplateManagement.AX;

namespace Cyledex.Documents.Reporting.TemplateManagement.Metadata.Xml
{
	/// <summary>
	/// Stores information about XML schema definition.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
    public class Schema : SchemaBase
    {
		XmlSchemaSet m_xmlSchemaSet;
		string m_strSchemaUrl;
		SchemaOrigin origin;
		
		internal Schema(){}

		#region "From Sample XML"
		/// <summary>
		/// Builds a new <see cref="Schema"/> instance from sample XML <see cref="XElement"/>.
		/// </summary>
		/// <param name="sourceFilePath">The source XML name (used for preview purpose at the UI level).</param>
		/// <param name="sampleXml">Source sample XML.</param>
		/// <returns>New <see cref="Schema"/> instance initialized with sample XML.</returns>
		public static Schema FromSampleXml(string sourceFilePath, XElement sampleXml) 
		{
			Schema xmlSchema = new Schema();
			xmlSchema.SetOrigin(SchemaOrigin.SampleXml);
			xmlSchema.SourceFilePath = sourceFilePath;

			// The sample is written to memory and rewound so SchemaInferer reads it from the start;
			// without resetting Position the stream would appear empty.
			MemoryStream stream = new MemoryStream();
			using (XmlWriter writer = XmlWriter.Create(stream))
			{
				sampleXml.Save(writer);
			}

			stream.Position = 0;
           
			// A null set is turned into an exception here, so a Schema built by these factories
			// never holds a null set.
			xmlSchema.m_xmlSchemaSet = SchemaInferer.InferSchema(stream);

			if (xmlSchema.m_xmlSchemaSet == null)
			{
				throw new Exception(string.Format(ExceptionMessage.CantCreateXmlSchema));
			}

			return xmlSchema;
		}

		/// <summary>
		/// Builds a new <see cref="Schema"/> instance from sample XML <see cref="XElement"/>.
		/// </summary>
		/// <param name="sampleXml">Source sample XML.</param>
		/// <returns>New <see cref="Schema"/> instance initialized with sample XML.</returns>
		public static Schema FromSampleXml(XElement sampleXml)
		{
			return Schema.FromSampleXml(null, sampleXml);
		}
		
		/// <summary>
		/// Builds a new <see cref="Schema"/> instance from sample XML <see cref="Stream"/>.
		/// </summary>
		/// <param name="sourceFilePath">The source XML name (used for preview purpose at the UI level).</param>
		/// <param name="sampleXmlStream">Stream containing the sample XML.</param>
		/// <returns>New <see cref="Schema"/> instance initialized with sample XML.</returns>
		public static Schema FromSampleXml(string sourceFilePath, Stream sampleXmlStream)
		{
			Schema xmlSchema = new Schema();
			xmlSchema.SetOrigin(SchemaOrigin.SampleXml);
			xmlSchema.SourceFilePath = sourceFilePath;

			xmlSchema.m_xmlSchemaSet = SchemaInferer.InferSchema(sampleXmlStream);

			if (xmlSchema.m_xmlSchemaSet == null)
			{
				throw new Exception(string.Format(ExceptionMessage.CantCreateXmlSchema));
			}

			return xmlSchema;
		}

		/// <summary>
		/// Builds a new <see cref="Schema"/> instance from sample XML <see cref="Stream"/>.
		/// </summary>
		/// <param name="sampleXmlStream">Stream containing the sample XML.</param>
		/// <returns>New <see cref="Schema"/> instance initialized with sample XML.</returns>
		public static Schema FromSampleXml(Stream sampleXmlStream)
		{
			return Schema.FromSampleXml(null, sampleXmlStream);
		}
		#endregion

		#region "From XSD"
		/// <summary>
		/// Builds a new <see cref="Schema"/> instance from XSD and a collection of referenced XSDs <see cref="Stream"/>.
		/// </summary>
		/// <param name="sourceFilePath">The source XML name (used for preview purpose at the UI level).</param>
		/// <param name="xsdStream">Main XSD stream.</param>
		/// <param name="refrencedXsdStreams">Array of referenced XSD streams.</param>
		/// <returns>New <see cref="Schema"/> instance initialized with XSD.</returns>
		public static Schema FromXsd(string sourceFilePath, Stream xsdStream, params Stream[] refrencedXsdStreams)
		{
			Schema xmlSchema = new Schema();
			xmlSchema.SetOrigin(SchemaOrigin.Xsd);
			xmlSchema.SourceFilePath = sourceFilePath;

			xmlSchema.m_xmlSchemaSet = xmlSchema.GetSchemaSet(xsdStream, refrencedXsdStreams);

			if (xmlSchema.m_xmlSchemaSet == null)
			{
				throw new Exception(string.Format(ExceptionMessage.CantCreateXmlSchema));
			}

			return xmlSchema;
		}

		/// <summary>
		/// Builds a new <see cref="Schema"/> instance from XSD and a collection of referenced XSDs <see cref="Stream"/>.
		/// </summary>
		/// <param name="xsdStream">Main XSD stream.</param>
		/// <param name="refrencedXsdStreams">Array of referenced XSD streams.</param>
		/// <returns>New <see cref="Schema"/> instance initialized with XSD.</returns>
		public static Schema FromXsd(Stream xsdStream, params Stream[] refrencedXsdStreams)
		{
			// Called with no referenced streams, params passes an empty array, so only the main
			// XSD is added.
			return Schema.FromXsd(null, xsdStream, refrencedXsdStreams);
		}

		/// <summary>
		/// Builds a new <see cref="Schema"/> instance from XSD read from <see cref="XElement"/> and a collection of referenced XSDs read from <see cref="XElement"/>.
		/// </summary>
		/// <param name="sourceFilePath">The source XML name (used for preview purpose at the UI level).</param>
		/// <param name="xsd">Main XSD </param>
		/// <param name="refrencedXsds">Array of referenced XSDs .</param>
		/// <returns>New <see cref="Schema"/> instance initialized with XSD.</returns>
		public static Schema FromXsd(string sourceFilePath, XElement xsd, params XElement[] refrencedXsds)
		{
			MemoryStream xsdStream = new MemoryStream();
			using (XmlWriter writer = XmlWriter.Create(xsdStream))
			{
				xsd.Save(writer);
			}

			xsdStream.Position = 0;

			// A null array is passed on as null, which GetSchemaSet treats as no referenced
			// schemas; a null entry in the array throws NullReferenceException on Save.
			MemoryStream[] referencedXsdStream = null;

			if (refrencedXsds != null)
			{
				referencedXsdStream = new MemoryStream[refrencedXsds.Length];

				for ( int i = 0; i < referencedXsdStream.Length; i++ )
				{
					referencedXsdStream[i] = new MemoryStream();

					using (XmlWriter writer = XmlWriter.Create(referencedXsdStream[i]))
					{
						refrencedXsds[i].Save(writer);
					}

					referencedXsdStream[i].Position = 0;
				}
			}

			return Schema.FromXsd(sourceFilePath, xsdStream, referencedXsdStream);
		}

		/// <summary>
		/// Builds a new <see cref="Schema"/> instance from XSD read from <see cref="XElement"/> and a collection of referenced XSDs read from <see cref="XElement"/>.
		/// </summary>
		/// <param name="xsd">Main XSD </param>
		/// <param name="referencedXsds">Array of referenced XSDs .</param>
		/// <returns>New <see cref="Schema"/> instance initialized with XSD.</returns>
		public static Schema FromXsd(XElement xsd, params XElement[] referencedXsds)
		{
			return Schema.FromXsd(null, xsd, referencedXsds);
		}
		#endregion

		#region "Source path"
		public string SourceFilePath
		{
			get
			{
				return m_strSchemaUrl;
			}
			set
			{
				m_strSchemaUrl = value;
			}
		}

		public SchemaOrigin Origin
		{
			get
			{
				return origin;
			}
		}

		private void SetOrigin(SchemaOrigin origin)
		{
			this.origin = origin;
		}
		#endregion

        #region "Private Methods"
        /// <summary>
        /// Requires a non-null main stream. The main schema is added first, and WriteToXml writes
        /// the first schema of the set as the main one.
        /// </summary>
        private XmlSchemaSet GetSchemaSet(Stream xsdStream, Stream[] referencedXsdStreams)
        {
			if (xsdStream == null)
			{
				throw new Exception("The stream passed cannot be null.");
			}

			XmlSchemaSet rv = new XmlSchemaSet();

			XmlTextReader reader = new XmlTextReader(xsdStream);
			// The reader does not resolve external resources, such as a DTD referenced by the XSD.
			reader.XmlResolver = null;
			// The handler throws on errors, so a malformed XSD aborts the read; warnings are
			// ignored.
			XmlSchema uberSchema = XmlSchema.Read(reader, new ValidationEventHandler(ValidationEventHandler));
			reader.Close();

			rv.Add(uberSchema);

			if (referencedXsdStreams != null)
			{
				foreach (Stream stream in referencedXsdStreams)
				{
					XmlTextReader refReader = new XmlTextReader(stream);
					refReader.XmlResolver = null;
					XmlSchema refSchema = XmlSchema.Read(refReader, new ValidationEventHandler(ValidationEventHandler));
					refReader.Close();

					rv.Add(refSchema);
				}
			}

			// Compile resolves references between the added schemas, so every referenced XSD must
			// be among the streams. With this handler, a compile error throws a plain Exception
			// carrying the message.
			rv.ValidationEventHandler += new ValidationEventHandler(ValidationEventHandler);
			rv.Compile();

			return rv;
       }

		private void ValidationEventHandler(object sender, ValidationEventArgs args)
		{
			// Only errors throw; warnings pass without effect.
			if (args.Severity == XmlSeverityType.Error)
			{
				throw new Exception(string.Format("XSD validation error: '{0}'", args.Message));
			}
		}
		
		/// <summary>
		/// Returns a namespace prefix that is not yet declared in the specified namespace manager.
		/// </summary>
		private string GetNextNsPrefixOrDefault(XmlNamespaceManager nsm)
		{
			// Tries MetadataConstants.DXNS, then DXNS with 2, 3 and so on appended. If DXNS and
			// DXNS2 are taken, it returns DXNS3. It always returns, since the manager holds
			// finitely many prefixes.
			string prefix = MetadataConstants.DXNS;
			
			int i = 2;
			while (true)
			{				
				if(!nsm.HasNamespace(prefix))
				{
					return prefix;
				}
								
				prefix = MetadataConstants.DXNS + i.ToString();
				i++;
			}

		}

		/// <summary>
		/// Collects prefix-to-URI mappings in this order: the XSD prefix first, then the namespace
		/// declarations on each schema's root element, then a generated prefix for any target
		/// namespace still without one.
		/// </summary>
		private XmlNamespaceManager GetXmlNamespaces()
		{
			XmlNamespaceManager nsm  = new XmlNamespaceManager(new NameTable());
			nsm.AddNamespace(MetadataConstants.XSD_PREFIX, MetadataConstants.XSD_URI);

			foreach (XmlSchema schema in m_xmlSchemaSet.Schemas())
			{
				// Each schema is written and reloaded so its root's xmlns attributes can be read
				// as XAttributes.
				MemoryStream s = new MemoryStream();
				schema.Write(s);
				s.Position = 0;

				// iterate for all namespace declarations in the schema
				foreach (XAttribute xa in XElement.Load(XmlReader.Create(s)).Attributes())
				{
					if (xa.IsNamespaceDeclaration)
					{
						XName n = xa.Name;
						string value = xa.Value;

						// Only prefixed declarations have a namespace in their name; a default
						// xmlns declaration has an empty one and is skipped.
						if (!string.IsNullOrEmpty(n.NamespaceName))
						{
							// A URI already mapped keeps its first prefix; later prefixes declared
							// for the same URI are not added.
							string localNamespacePrefix = n.LocalName;

							// if the namespace is not already contained by our XmlNamespeceManager
							if (string.IsNullOrEmpty(nsm.LookupPrefix(value)))
							{
								// add it
								nsm.AddNamespace(localNamespacePrefix, value);
							}
						}
					}
				}

				// the schema declaration is based on a certain namespace
				if (!string.IsNullOrEmpty(schema.TargetNamespace) && string.IsNullOrEmpty(nsm.LookupPrefix(schema.TargetNamespace)))
				{
					// Gives an otherwise unprefixed target namespace a generated prefix, so every
					// schema's target namespace appears in the result.
					nsm.AddNamespace(this.GetNextNsPrefixOrDefault(nsm), schema.TargetNamespace);
				}
			}
			
			return nsm;
		}
		#endregion

		/// <summary>
		/// Reads back what <see cref="WriteToXml"/> stores: the origin, the source path and the
		/// schemas (the main one first); the namespace list is derived from the schemas again.
		/// </summary>
		internal override void ReadFromXml(XElement docTemplateXsdSchema)
		{
			SetOrigin((SchemaOrigin)int.Parse(XmlBuilder.GetAttributeValue(docTemplateXsdSchema, (XName)(MetadataConstants.ORIGIN))));
			this.m_strSchemaUrl = XmlBuilder.GetAttributeValue(docTemplateXsdSchema, (XName)(Origin == SchemaOrigin.Xsd ? MetadataConstants.SOURCE_PATH : MetadataConstants.ORIGINAL_FILE_PATH));

			XElement xsdDefinition = docTemplateXsdSchema.Element((XName)(MetadataConstants.XSD_DEFINITION));
			XElement[] importedSchemas = xsdDefinition.Elements((XName)(MetadataConstants.XML_IMPORT_SCHEMAS)).Elements().ToArray();
			this.m_xmlSchemaSet = FromXsd(xsdDefinition.Element((XName)(MetadataConstants.XML_SCHEMAS)).Elements().First(), importedSchemas).m_xmlSchemaSet;
		}

		/// <summary>
		/// Stores the origin, source path, schema XML and namespace list into the given element.
		/// </summary>
		internal override void WriteToXml(XElement docTemplateXsdSchema)
		{
			XmlBuilder.SetAttribute(docTemplateXsdSchema, (XName)(MetadataConstants.ORIGIN), (int)this.Origin);

			if (Origin == SchemaOrigin.Xsd)
			{
				// The path goes under SOURCE_PATH for XSD schemas and under ORIGINAL_FILE_PATH for
				// sample-XML schemas.
				XmlBuilder.SetAttribute(docTemplateXsdSchema, (XName)(MetadataConstants.SOURCE_PATH), this.m_strSchemaUrl);
			}
			else
			{
				XmlBuilder.SetAttribute(docTemplateXsdSchema, (XName)(MetadataConstants.ORIGINAL_FILE_PATH), this.m_strSchemaUrl);	
			}

			// write schemas definitions
			XElement xsdDefinition = XmlBuilder.GetOrAddElement(docTemplateXsdSchema, (XName)(MetadataConstants.XSD_DEFINITION));
			XElement xmlSchemas = XmlBuilder.GetOrAddElement(xsdDefinition, (XName)(MetadataConstants.XML_SCHEMAS));

			// write main schema
			MemoryStream s = new MemoryStream();
			// The first schema of the set is written as the main one under XML_SCHEMAS; an empty
			// set makes First throw InvalidOperationException.
			this.m_xmlSchemaSet.Schemas().Cast<XmlSchema>().First().Write(s);
			s.Position = 0;
			XmlReader reader = XmlReader.Create(s);

			xmlSchemas.Add(XElement.Load(reader));

			foreach (XmlSchema schema in this.m_xmlSchemaSet.Schemas().Cast<XmlSchema>().Skip(1))
			{
				// The import element is created only when the set holds a second schema.
				XElement xmlImportSchemas = XmlBuilder.GetOrAddElement(xsdDefinition, (XName)(MetadataConstants.XML_IMPORT_SCHEMAS));

				s = new MemoryStream();
				schema.Write(s);
				s.Position = 0;
				XmlReader rd = XmlReader.Create(s);

				xmlImportSchemas.Add(XElement.Load(rd));
			}

			// write declared namespaces 
			XmlNamespaceManager nsm = GetXmlNamespaces();

			XElement namespaces = XmlBuilder.GetOrAddElement(docTemplateXsdSchema, (XName)(MetadataConstants.DEFINED_NAMESPACES));

			foreach (KeyValuePair<string, string> kv in nsm.GetNamespacesInScope(XmlNamespaceScope.ExcludeXml))
			{
				// The XSD namespace is always added by GetXmlNamespaces and is left out of the
				// stored list.
				if (!kv.Value.Equals(MetadataConstants.XSD_URI))
				{
					XElement namespaceElement = XmlBuilder.AddElement(namespaces, (XName)MetadataConstants.DEFINED_NAMESPACE);
					XmlBuilder.SetAttribute(namespaceElement, (XName)(MetadataConstants.PREFIX), kv.Key);
					XmlBuilder.SetAttribute(namespaceElement, (XName)MetadataConstants.URI, kv.Value);
				}
			}
		}
	}
}
