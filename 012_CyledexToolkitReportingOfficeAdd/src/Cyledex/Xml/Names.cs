using System.Xml.Linq;

namespace Cyledex.Xml
{
    /// <summary>
    /// XML names the add-in writes: the XML Schema (xs) elements and attributes.
    /// </summary>
    internal static class Names
    {
        internal static class XN
        {
            internal static class xs
            {
                public static readonly XNamespace NS = "http://www.w3.org/2001/XMLSchema";
                public static readonly XName Schema = NS + "schema";
                public static readonly XName Import = NS + "import";
                public static readonly XName Element = NS + "element";
                public static readonly XName Attribute = NS + "attribute";
                public static readonly XName ComplexType = NS + "complexType";
                public static readonly XName SimpleType = NS + "simpleType";
                public static readonly XName All = NS + "all";
                public static readonly XName Choice = NS + "choice";
                public static readonly XName Restriction = NS + "restriction";
                public static readonly XName Enumeration = NS + "enumeration";
                public static readonly XName Union = NS + "union";
                public static readonly XName Length = NS + "length";
                public static readonly XName _Name = "name";
                public static readonly XName _Type = "type";
                public static readonly XName _Ref = "ref";
                public static readonly XName _Use = "use";
                public static readonly XName _Base = "base";
                public static readonly XName _Value = "value";
                public static readonly XName _Namespace = "namespace";
                public static readonly XName _TargetNamespace = "targetNamespace";
                public static readonly XName _MinOccurs = "minOccurs";
                public static readonly XName _MaxOccurs = "maxOccurs";
                public static readonly XName _MemberTypes = "memberTypes";
            }
        }
    }
}
