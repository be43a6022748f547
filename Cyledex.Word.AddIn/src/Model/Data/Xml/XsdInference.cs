using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;

namespace Cyledex.Word.AddIn.Model.Data.Xml
{
    internal static class XsdInference
    {
        public static XmlSchemaSet Infer(Stream xmlStream)
        {
            // Rewinds so callers may pass a stream that has just been written to.
            xmlStream.Position = 0;
            XmlReader reader = XmlReader.Create(xmlStream);
            XmlSchemaSet schemaset = new XmlSchemaSet();
            XmlSchemaInference inference = new XmlSchemaInference();
            // Restricted type inference gives simple types such as xs:decimal or xs:date from the
            // sample's values, while relaxed occurrence lets elements be optional and repeat beyond
            // what the sample shows.
            inference.TypeInference = XmlSchemaInference.InferenceOption.Restricted;
            inference.Occurrence = XmlSchemaInference.InferenceOption.Relaxed;
            try
            {
                schemaset = inference.InferSchema(reader);
            }
            catch (Exception exc)
            {
                throw new Exception(string.Format("Schema inferring error {0}", exc.Message));
            }

            return schemaset;
        }
    }
}
