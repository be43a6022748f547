using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.XPath;

namespace Cyledex.Documents.Reporting.TemplateManagement.Metadata.Xml
{
	/// <summary>
	/// Used to define the schema of an XML Data Source
	/// </summary>
	public class Schema : SchemaBase
	{
		private XmlSchemaSet schemaSet;

		internal Schema()
		{
		}

		/// <summary>
		/// Creates schema from sample xml.
		/// </summary>
		/// <param name="sampleXml">A sample xml.</param>
		/// <returns>New instance of this class.</returns>
		public static Schema FromSampleXml(XElement sampleXml)
		{
			Schema schema = new Schema();

			MemoryStream mem = new MemoryStream();
			using (var xmlWriter = XmlWriter.Create(mem))
			{
				sampleXml.Save(xmlWriter);
			}
			// The stream is rewound because the inferer reads from the current position.
			mem.Position = 0;
			schema.schemaSet = SchemaInferer.InferSchema(mem);

			if (schema.schemaSet == null)
				throw new Exception(string.Format("The specified XML file does not contain a valid schema definition."));

			return schema;
		}

		/// <summary>
		/// Creates schema from sample xml.
		/// </summary>
		/// <param name="sampleXmlStream">A stream containing the sample xml.</param>
		/// <returns>New instance of this class.</returns>
		public static Schema FromSampleXml(Stream sampleXmlStream)
		{
			Schema schema = new Schema();

			schema.schemaSet = SchemaInferer.InferSchema(sampleXmlStream);

			if (schema.schemaSet == null)
				throw new Exception(string.Format("The specified XML file does not contain a valid schema definition."));

			return schema;
		}

		/// <summary>
		/// Creates schema from xml schema document (an xsd stream).
		/// </summary>
		/// <param name="xsdStream">
		/// The main xsd. It should match the root element of the sample xml.
		/// </param>
		/// <param name="refrencedXsdStreams">
		/// The optional stream of additional xsds to be imported depending on the root xsd.
		/// </param>
		/// <returns>New instance of this class.</returns>
		public static Schema FromXsd(Stream xsdStream, params Stream[] refrencedXsdStreams)
		{
			Schema schema = new Schema();

			schema.schemaSet = schema.CreateSchemaSetFromXsd(xsdStream, refrencedXsdStreams);

			if (schema.schemaSet == null)
				throw new Exception(string.Format("The specified XML file does not contain a valid schema definition."));

			return schema;
		}

		/// <summary>
		/// Creates schema from xml schema document.
		/// </summary>
		/// <param name="xsd">
		/// The main xsd. It should match the root element of the sample xml.
		/// </param>
		/// <param name="refrencedXsds">
		/// The optional array of additional xsds to be imported depending on the root xsd.
		/// </param>
		/// <returns>New instance of this class.</returns>
		public static Schema FromXsd(XElement xsd, params XElement[] refrencedXsds)
		{
			MemoryStream mem = new MemoryStream();
			using (var xmlWriter = XmlWriter.Create(mem))
			{
				xsd.Save(xmlWriter);
			}
			mem.Position = 0;

			MemoryStream[] auxStreams = null;
			if (refrencedXsds != null)
			{
				auxStreams = new MemoryStream[refrencedXsds.Length];
				for (int i = 0; i < auxStreams.Length; i++)
				{
					auxStreams[i] = new MemoryStream();
					using (var xmlWriter = XmlWriter.Create(auxStreams[i]))
					{
						(refrencedXsds[i] ?? xsd).Save(xmlWriter);
					}
					auxStreams[i].Position = 0;
				}
			}

			return FromXsd(mem, auxStreams);
		}

		private XmlSchemaSet CreateSchemaSetFromXsd(Stream xsdStream, Stream[] refrencedXsdStreams)
		{
			if (xsdStream == null)
				throw new Exception("Root xsd should be provided");

			XmlSchemaSet schemaSet = new XmlSchemaSet();
			XmlTextReader reader = new XmlTextReader(xsdStream);
			// A null resolver stops the reader from loading external resources during parsing.
			reader.XmlResolver = null;

			XmlSchema schema = XmlSchema.Read(reader, OnValidationError);
			reader.Close();
			schemaSet.Add(schema);

			if (refrencedXsdStreams != null)
			{
				foreach (var item in refrencedXsdStreams)
				{
					reader = new XmlTextReader(item);
					reader.XmlResolver = null;
					var refSheema = XmlSchema.Read(reader, OnValidationError);
					reader.Close();

					schemaSet.Add(refSheema);
				}
			}

			// Errors raised while compiling go to OnValidationError, which turns them into
			// exceptions.
			schemaSet.ValidationEventHandler += new ValidationEventHandler(OnValidationError);
			schemaSet.Compile();

			return schemaSet;
		}

		private void OnValidationError(object sender, ValidationEventArgs args)
		{
			// Warnings are ignored; only errors abort loading.
			if (args.Severity == XmlSeverityType.Error)
				throw new Exception(string.Format("Invalid schema: {0}", args.Message));
		}

		internal override void WriteSchema(XElement source)
		{
			XElement schemaSetEl = source.GetOrAddElement("schemaSet");
			XElement schemasEl = schemaSetEl.GetOrAddElement("schemas");

			MemoryStream stream;

			stream = new MemoryStream();
			// The first schema in the set is treated as the main one and goes under "schemas"; any
			// others get a "schema" element.
			var firstSchema = schemaSet.Schemas().Cast<XmlSchema>().First();
			firstSchema.Write(stream);
			stream.Position = 0;

			var reader = XmlReader.Create(stream);
			schemasEl.Add(XElement.Load(reader));

			foreach (var item in schemaSet.Schemas().Cast<XmlSchema>().Skip(1))
			{
				XElement schemaEl = schemaSetEl.GetOrAddElement("schema");

				stream = new MemoryStream();
				item.Write(stream);
				stream.Position = 0;

				var reader1 = XmlReader.Create(stream);
				schemaEl.Add(XElement.Load(reader1));
			}
		}

		internal override void ReadSchema(XElement source)
		{
			MemoryStream mainSchemaStream;

			mainSchemaStream = new MemoryStream();
			XmlWriter con = XmlWriter.Create(mainSchemaStream);

			XElement schemaSetEl = source.GetOrAddElement("schemaSet");
			XElement schemasEl = schemaSetEl.GetOrAddElement("schemas");
			XmlElementHelper.Save(schemasEl.Elements().First(), con);
			// Flushing makes sure the bytes reach the stream before it is rewound and read.
			con.Flush();
			mainSchemaStream.Position = 0;

			// Every schema stored under the "schema" element is passed as a referenced schema.
			XElement[] refSchemasEl = schemaSetEl.Elements().Where(e => e.Name.LocalName == "schema").SelectMany(e => e.Elements()).ToArray();
			MemoryStream[] refSchemasStreamArray = new MemoryStream[refSchemasEl.Length];
			for (int i = 0; i < refSchemasEl.Length; i++)
			{
				refSchemasStreamArray[i] = new MemoryStream();
				XmlWriter con1 = XmlWriter.Create(refSchemasStreamArray[i]);
				XmlElementHelper.Save(refSchemasEl[i], con1);
				con1.Flush();
				refSchemasStreamArray[i].Position = 0;
			}


			schemaSet = CreateSchemaSetFromXsd(mainSchemaStream, refSchemasStreamArray);

			if (schemaSet == null)
				throw new Exception(string.Format("Loaded Xml schema is invalid."));
		}
	}
}
