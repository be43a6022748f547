using System.Xml.Linq;

namespace Cyledex.Xml
{
    /// <summary>
    /// XML names the add-in writes: the XML Schema (xs) elements and attributes, those of the toolkit's XN.xs
    /// (<c>Cyledex.Xml.Names.SchemaNames.XmlSchema2</c>).
    /// </summary>
    internal static class Names
    {
        internal static class XN
        {
            internal static class xs
            {
                public static readonly XNamespace NS = global::XN.xs.NS;
                public static readonly XName Schema = global::XN.xs.Schema;
                public static readonly XName Import = global::XN.xs.Import;
                public static readonly XName Element = global::XN.xs.Element;
                public static readonly XName Attribute = global::XN.xs.Attribute;
                public static readonly XName ComplexType = global::XN.xs.ComplexType;
                public static readonly XName SimpleType = global::XN.xs.SimpleType;
                public static readonly XName All = global::XN.xs.All;
                public static readonly XName Choice = global::XN.xs.Choice;
                public static readonly XName Restriction = global::XN.xs.Restriction;
                public static readonly XName Enumeration = global::XN.xs.Enumeration;
                public static readonly XName Union = global::XN.xs.Union;
                public static readonly XName Length = global::XN.xs.Length;
                public static readonly XName _Name = global::XN.xs._Name;
                public static readonly XName _Type = global::XN.xs._Type;
                public static readonly XName _Ref = global::XN.xs._Ref;
                public static readonly XName _Use = global::XN.xs._Use;
                public static readonly XName _Base = global::XN.xs._Base;
                public static readonly XName _Value = global::XN.xs._Value;
                public static readonly XName _Namespace = global::XN.xs._Namespace;
                public static readonly XName _TargetNamespace = global::XN.xs._TargetNamespace;
                public static readonly XName _MinOccurs = global::XN.xs._MinOccurs;
                public static readonly XName _MaxOccurs = global::XN.xs._MaxOccurs;
                public static readonly XName _MemberTypes = global::XN.xs._MemberTypes;
            }
        }
    }
}
