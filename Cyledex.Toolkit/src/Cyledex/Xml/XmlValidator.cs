/*
 * Checks an XML file against a schema set by reading it to the end through a validating XmlReader.
 * The static Validate builds a fresh instance for each call, so the flag that the event handler
 * clears is never shared between calls.
 */
using System.IO;
using System.Xml.Schema;
using System.Xml;

namespace Cyledex.Xml
{
  internal class XmlValidator
  {
    private readonly string _xmlFilePath;
    private readonly XmlSchemaSet _xmlSchemaSet;
    private bool _isValid;

    private XmlValidator(string xmlFilePath, XmlSchemaSet xmlSchemaSet)
    {
      _xmlFilePath = xmlFilePath;
      _xmlSchemaSet = xmlSchemaSet;
    }

    public static bool Validate(string xmlFilePath, XmlSchemaSet xmlSchemaSet)
    {
      XmlValidator validator = new XmlValidator(xmlFilePath, xmlSchemaSet);
      validator.Validate_Implementation();

      return validator._isValid;
    }

    private void Validate_Implementation()
    {
      // ProcessInlineSchema and ProcessSchemaLocation also pull in schemas that the file embeds or
      // points to. ReportValidationWarnings raises the event for warnings too, so warnings also
      // count as invalid.
      XmlReaderSettings settings = new XmlReaderSettings
      {
        Schemas = _xmlSchemaSet,
        ValidationType = ValidationType.Schema,
        ValidationFlags = XmlSchemaValidationFlags.ProcessInlineSchema |
                          XmlSchemaValidationFlags.ProcessSchemaLocation |
                          XmlSchemaValidationFlags.ReportValidationWarnings |
                          XmlSchemaValidationFlags.AllowXmlAttributes,
      };

      settings.ValidationEventHandler += OnValidationErrorOccurred;
      // Starts as valid; any validation event during the read below flips it to false.
      _isValid = true;

      using XmlReader reader = XmlReader.Create(_xmlFilePath, settings);
      // Reading every node drives the validation; text that is not well-formed throws an
      // XmlException instead of raising the event.
      while (reader.Read()) { }
    }

    private void OnValidationErrorOccurred(object sender, ValidationEventArgs e)
    {
      _isValid = false;
    }
  }
}
