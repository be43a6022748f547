/*
 * Holds the XName constants for template model data XML, each a local name in one shared
 * namespace. Several fields carry the same name: ElementName04 and ElementName25 are both "type",
 * 13 and 22 are both "name", and 14 and 19 are both "expression". Because XName values are
 * atomized, each pair is equal and even the same object, so the two fields cannot be told apart by
 * comparison.
 */
using System.Xml.Linq;

internal static class XmlNames2
{
    /// <summary>
    /// Every name below is built on this namespace, so changing it changes the XML vocabulary that
    /// all of them match.
    /// </summary>
    public static readonly XNamespace ModelNamespace = (XNamespace) "http://www.carbone.io/office/template-model-data/v2";

    public static readonly XName ElementName01 = ModelNamespace + "model-data";
    public static readonly XName ElementName02 = ModelNamespace + "version";

    public static readonly XName ElementName03 = ModelNamespace + "element";
    public static readonly XName ElementName04 = ModelNamespace + "type";
    public static readonly XName ElementName05 = ModelNamespace + "id";
    public static readonly XName ElementName06 = ModelNamespace + "data-source-path";
    public static readonly XName ElementName07 = ModelNamespace + "model-name";
    public static readonly XName ElementName08 = ModelNamespace + "pattern";
    public static readonly XName ElementName09 = ModelNamespace + "is-editable";
    public static readonly XName ElementName10 = ModelNamespace + "default-value";

    public static readonly XName ElementName11 = ModelNamespace + "directive";

    public static readonly XName ElementName12 = ModelNamespace + "formatter";
    public static readonly XName ElementName13 = ModelNamespace + "name";
    public static readonly XName ElementName14 = ModelNamespace + "expression";
    public static readonly XName ElementName15 = ModelNamespace + "culture-name";

    public static readonly XName ElementName16 = ModelNamespace + "formatting";
    public static readonly XName ElementName17 = ModelNamespace + "actor";
    public static readonly XName ElementName18 = ModelNamespace + "format";

    public static readonly XName ElementName19 = ModelNamespace + "expression";
    public static readonly XName ElementName20 = ModelNamespace + "code";

    public static readonly XName ElementName21 = ModelNamespace + "parameter";
    public static readonly XName ElementName22 = ModelNamespace + "name";
    public static readonly XName ElementName23 = ModelNamespace + "value";

    public static readonly XName ElementName24 = ModelNamespace + "formatted";

    public static readonly XName ElementName25 = ModelNamespace + "type";
    public static readonly XName ElementName26 = ModelNamespace + "underlying-type";
    public static readonly XName ElementName27 = ModelNamespace + "has-error";
}
