using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Schema;

namespace Cyledex.Toolkit.Reporting.Model
{
	internal class XmlSchemaLoader
	{
		private XmlSchemaLoader() { }

		/// <summary>
		/// Loads an XmlSchemaSet from an XSD source.
		/// </summary>
		/// <param name="mainXsdStream">The input stream containing the main XSD document.</param>
		/// <param name="referencedXsdStrem">The optional array of input streams containing additionally referenced XSD documents, dependant by the main XSD document</param>
		public static XmlSchemaSet Load(Stream mainXsdStream, IEnumerable<Stream> referencedXsdStrem)
		{
			var loader = new XmlSchemaLoader();
			return loader.Read(mainXsdStream, referencedXsdStrem);
		}

		/// <summary>
		/// Loads an XmlSchemaSet from an XSD source file.
		/// </summary>
		/// <param name="xsdFilepath">The location of the XSD file.</param>
		/// <param name="errors">The optional output parameter, containing the errors that have been encountered during the resolving process.</param>
		/// <remarks>In order for the method to succeed for schemas that import other schemas, the referenced schemas must be present</remarks>
		public static XmlSchemaSet Load(string xsdFilepath,
#if NET6_0_OR_GREATER
			[System.Diagnostics.CodeAnalysis.MaybeNullWhen(returnValue:false)]
#endif //NET6_0_OR_GREATER
			out List<string> errors)
		{
			var loader = new XmlSchemaLoader();
			return loader.Read(xsdFilepath, out errors);
		}

		/// <param name="schema">The XsdSchema object to resolve.</param>
		public static XmlSchemaSet Load(XmlSchema schema)
		{
			var loader = new XmlSchemaLoader();
			XmlSchemaSet result = loader.Read(schema, out var errors);

			if (errors != null && errors.Any())
			   throw new Exception(string.Format(
					"The XSD schema contains error(s). Please review the log of the report editor for more information." +
					Environment.NewLine + $"{string.Join(Environment.NewLine, errors)}"));

			return result;
		}

		private XmlSchemaSet Read(Stream mainXsdStream, IEnumerable<Stream> referencedXsdStreams)
		{
			if (mainXsdStream == null)
				throw new Exception("Main XSD stream can't be null.");

			var schemaSet = new XmlSchemaSet();
			schemaSet.XmlResolver = null;

			XmlTextReader reader = new XmlTextReader(mainXsdStream);
			reader.XmlResolver = null;
			XmlSchema schema = XmlSchema.Read(reader, SchemaValidationCallback);
			reader.Close();

			schemaSet.Add(schema);

			if (referencedXsdStreams != null)
			{
				foreach (Stream stream in referencedXsdStreams)
				{
					reader = new XmlTextReader(stream);
					reader.XmlResolver = null;
					XmlSchema ms = XmlSchema.Read(reader, SchemaValidationCallback);
					reader.Close();

					schemaSet.Add(ms);
				}
			}

			schemaSet.ValidationEventHandler += SchemaValidationCallback;
			schemaSet.Compile();

			return schemaSet;
		}

		private XmlSchemaSet Read(string xsdFilepath,
#if NET6_0_OR_GREATER
		[System.Diagnostics.CodeAnalysis.MaybeNullWhen(returnValue:false)]
#endif //NET6_0_OR_GREATER
		out List<string> errors)
		{
			XmlTextReader reader = new XmlTextReader(xsdFilepath);
			reader.XmlResolver = null;
			using (reader)
			{
				XmlSchema schema = XmlSchema.Read(reader, SchemaValidationCallback);
				reader.Close();

				return Read(schema, out errors);
			}
		}

		private XmlSchemaSet Read(XmlSchema schema,
#if NET6_0_OR_GREATER
	[System.Diagnostics.CodeAnalysis.MaybeNullWhen(returnValue:false)]
#endif //NET6_0_OR_GREATER
	out List<string> errors)
		{
			List<string> validationErrors = null;

			var xmlSchemaSet = new XmlSchemaSet();
			xmlSchemaSet.Add(schema);
			xmlSchemaSet.ValidationEventHandler += (sender, args) =>
			{
				if (validationErrors == null)
					validationErrors = new List<string>();

				string message = string.Empty;
				if (args.Severity == XmlSeverityType.Warning)
					message += "WARNING: ";

				message += args.Message;
				validationErrors.Add(message);
			};
			xmlSchemaSet.Compile();

			errors = validationErrors;
			return xmlSchemaSet;
		}

		private void SchemaValidationCallback(object sender, ValidationEventArgs args)
		{
			if (args.Severity == XmlSeverityType.Error)
			{
				throw new Exception(
					string.Format("The XSD schema is invalid. More details: {0}", args.Message));
			}
		}

		private sealed class NoOpUrlResolver : XmlUrlResolver
		{
			public override ICredentials Credentials { set { } }
			public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
			{
				return null;
			}

			public override Uri ResolveUri(Uri baseUri, string relativeUri)
			{
				return base.ResolveUri(baseUri, relativeUri);
			}

			public override bool SupportsType(Uri absoluteUri, Type type)
			{
				return base.SupportsType(absoluteUri, type);
			}
		}
	}
}
