/*
 * Builds compiled XmlSchemaSet instances in two ways. From a main schema stream plus referenced
 * schema streams, any error becomes an exception. From a file path, compile messages are collected
 * and handed back. Each static Load creates a fresh instance and calls the matching Read, and both
 * Read methods parse through SchemaValidationCallback, which throws on errors and ignores
 * warnings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Ink;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using System.Net;

namespace Cyledex.Word.AddIn.Model.Data.Xml
{
    public class XmlSchemaLoader
    {
        private XmlSchemaLoader()
        {
        }

        public static XmlSchemaSet Load(Stream mainXsdStream, IEnumerable<Stream> refrencedXsdStrem)
        {
            var l = new XmlSchemaLoader();
            return l.Read(mainXsdStream, refrencedXsdStrem);
        }

        public static XmlSchemaSet Load(string xsdFilepath, out List<string> errors)
        {
            var l = new XmlSchemaLoader();
            return l.Read(xsdFilepath, out errors);
        }

        /// <summary>
        /// GetEntity returns null for every URI, so no external schema is fetched through this
        /// resolver. The other members defer to XmlUrlResolver, and any assigned credentials are
        /// discarded.
        /// </summary>
        class StreamXmlSchemaResolver : XmlUrlResolver
        {
            public override ICredentials Credentials
            {
                set
                {
                }
            }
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

        private XmlSchemaSet Read(Stream mainXsdStream, IEnumerable<Stream> refrencedXsdStrem)
        {
            if (mainXsdStream == null)
            {
                throw new Exception("Main XSD schema stream must not be 'Null'.");
            }

            var set = new XmlSchemaSet();
            // With no resolver, imports and includes are not fetched from outside, so referenced
            // schemas have to arrive through refrencedXsdStrem. That sequence must be non-null,
            // and an empty one adds only the main schema.
            set.XmlResolver = null;

            var mainXsdReader = new XmlTextReader(mainXsdStream);

            XmlSchema schema = XmlSchema.Read(mainXsdReader, SchemaValidationCallback);

            mainXsdReader.Close();

            set.Add(schema);

            foreach (var refXsdStream in refrencedXsdStrem)
            {
                var refXsdReader = new XmlTextReader(refXsdStream);

                XmlSchema refSchema = XmlSchema.Read(refXsdReader, SchemaValidationCallback);
                refXsdReader.Close();
                set.Add(refSchema);
            }

            // The handler is attached before Compile so that compile errors also throw through the
            // callback.
            set.ValidationEventHandler += new ValidationEventHandler(SchemaValidationCallback);
            set.Compile();

            return set;
        }

        private XmlSchemaSet Read(string xsdFilepath, out List<string> errors )
        {
            var set = new XmlSchemaSet();

            var xsdXmlReader = new XmlTextReader(xsdFilepath);

            XmlSchema schema = XmlSchema.Read(xsdXmlReader, SchemaValidationCallback);
            xsdXmlReader.Close();

            set.Add(schema);

            List<string> errorList = null;

            // Compile messages of every severity are gathered instead of thrown, with warnings
            // prefixed by "(warning) ". errors stays null when compiling reports nothing.
            set.ValidationEventHandler += delegate(object sender, ValidationEventArgs args)
            {
                if (errorList == null)
                {
                    errorList = new List<string>();
                }

                var message = String.Empty;
                if (args.Severity == XmlSeverityType.Warning)
                    message += "(warning) ";

                message += args.Message;

                errorList.Add(message);
            };

            set.Compile();

            errors = errorList;
            return set;
        }
        

        void SchemaValidationCallback(object sender, ValidationEventArgs args)
        {
            if (args.Severity == XmlSeverityType.Error)
            {
                throw new Exception(string.Format("Schema validation error {0}", args.Message));
            }
        }
    }
}
