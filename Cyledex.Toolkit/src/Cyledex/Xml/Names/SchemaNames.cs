/*
 * Holds the XName constants used to find XML Schema elements and their attributes in a schema
 * loaded into LINQ to XML. Qualified names and bare attribute names sit side by side in one nested
 * class.
 */
using System.Xml.Linq;

namespace Cyledex.Xml.Names
{
  internal static class SchemaNames
  {
    internal static class XmlSchema2
    {
      /// <summary>
      /// Element names are built by appending a local name to this namespace, so SchemaNamespace +
      /// "element" matches the element tag of an XSD document.
      /// </summary>
      public static readonly XNamespace SchemaNamespace = "http://www.w3.org/2001/XMLSchema";

      public static readonly XName Schema = SchemaNamespace + "schema";
      public static readonly XName Import = SchemaNamespace + "import";
      /// <summary>
      /// Names starting with an underscore have no namespace. They match the unprefixed attributes
      /// found on those elements, such as name, type, ref or minOccurs.
      /// </summary>
      public static readonly XName _Namespace = "namespace";
      public static readonly XName _TargetNamespace = "targetNamespace";
      public static readonly XName ComplexType = SchemaNamespace + "complexType";
      public static readonly XName SimpleType = SchemaNamespace + "simpleType";
      public static readonly XName _Name = "name";
      public static readonly XName _Final = "final";
      public static readonly XName Length = SchemaNamespace + "length";
      public static readonly XName Union = SchemaNamespace + "union";
      public static readonly XName _MemberTypes = "memberTypes";
      public static readonly XName Restriction = SchemaNamespace + "restriction";
      public static readonly XName _Base = "base";
      public static readonly XName Enumeration = SchemaNamespace + "enumeration";
      public static readonly XName _Value = "value";
      public static readonly XName Attribute = SchemaNamespace + "attribute";
      public static readonly XName _Ref = "ref";
      public static readonly XName _Use = "use";
      public static readonly XName _Type = "type";
      public static readonly XName All = SchemaNamespace + "all";
      public static readonly XName Choice = SchemaNamespace + "choice";
      public static readonly XName _MinOccurs = "minOccurs";
      public static readonly XName _MaxOccurs = "maxOccurs";
      public static readonly XName Element = SchemaNamespace + "element";
    }
  }
}
