/*
 * Extension methods for reading and writing XML in both the XmlDocument DOM and LINQ to XML.
 * Getters mostly come in pairs. The plain form returns null when the child element or attribute is
 * absent, and the OrThrow form throws instead; typed getters parse with XmlConvert or enum parsing
 * and throw on malformed text. AddAttribute with a null string adds nothing and returns null. Enum
 * overloads that take a second type parameter convert through the serializer instance that
 * GetEnumSerialization finds by reflection.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace Cyledex.Xml
{
  internal static class XmlExtensions
  {
    public static XDocument ToXDocument(this XmlDocument xmlDocument)
    {
      using (XmlNodeReader xmlNodeReader = new XmlNodeReader(xmlDocument))
      {
        // MoveToContent skips the declaration, comments, processing instructions and whitespace
        // before the root element, so none of them appear in the returned XDocument.
        xmlNodeReader.MoveToContent();
        return XDocument.Load(xmlNodeReader);
      }
    }

    public static XElement ToXElement(this XmlElement xmlElement)
    {
      // Reads only this element and its descendants through a subtree reader over its navigator,
      // producing a separate LINQ to XML tree.
      return XElement.Load(xmlElement.CreateNavigator()!.ReadSubtree());
    }

    public static string? GetAttributeString(this XmlNode xmlNode, XName xName)
    {
      // The lookup uses the local name and namespace URI. An XName with no namespace has an empty
      // NamespaceName, which matches unqualified attributes. A node with no Attributes collection,
      // such as a text node, gives null.
      XmlAttribute? xmlAttribute = (XmlAttribute?)xmlNode.Attributes?.GetNamedItem(xName.LocalName, xName.NamespaceName);

      if (xmlAttribute == null)
        return null;

      return xmlAttribute.InnerText;
    }

    public static string GetAttributeStringOrThrow(this XmlNode xmlNode, XName xName)
    {
      XmlAttribute? xmlAttribute = (XmlAttribute?)xmlNode.Attributes?.GetNamedItem(xName.LocalName, xName.NamespaceName);

      // Because the throw helper carries DoesNotReturn, the compiler treats xmlAttribute as
      // non-null after this check.
      if (xmlAttribute == null)
        ThrowXmlAttributeMissingException<string>(xName);

      return xmlAttribute.InnerText;
    }

    // ReSharper disable once UnusedTypeParameter
    [DoesNotReturn]
    private static void ThrowXmlAttributeMissingException<T>(XName xName)
    {
      throw new Exception($"XML attribute '{xName}' is missing.");
    }
  }

  internal static class XmlLinqExtensions
  {
    public static string? GetOuterXml(this XContainer xContainer)
    {
      XmlReader xmlReader = xContainer.CreateReader();
      // For an XDocument, this moves the reader to the root element, so the markup returned is the
      // root element with its content and leaves out the declaration and top-level comments.
      xmlReader.MoveToContent();

      return xmlReader.ReadOuterXml();
    }

    public static string? GetInnerXml(this XContainer xContainer)
    {
      XmlReader xmlReader = xContainer.CreateReader();
      xmlReader.MoveToContent();

      // Returns the markup of the first content node's children without that node's own tags; for
      // an element a holding b and some text, it gives b and the text but not a's tags.
      return xmlReader.ReadInnerXml();
    }

    public static void WriteContentTo(this XContainer xContainer, XmlWriter xmlWriter)
    {
      XmlReader xmlReader = xContainer.CreateReader();
      xmlReader.MoveToContent();

      // The inner markup is written as raw text, so the writer neither checks nor escapes it.
      xmlWriter.WriteRaw(xmlReader.ReadInnerXml());
    }

    public static XmlDocument ToXmlDocument(this XDocument xDocument)
    {
      XmlDocument xmlDocument = new XmlDocument();
      using (XmlReader xmlReader = xDocument.CreateReader())
      {
        xmlDocument.Load(xmlReader);
      }

      XDeclaration xDeclaration = xDocument.Declaration;
      if (xDeclaration != null)
      {
        // A declaration with no version is written as version 1.0.
        XmlDeclaration xmlDeclaration = xmlDocument.CreateXmlDeclaration(xDeclaration.Version ?? "1.0", xDeclaration.Encoding, xDeclaration.Standalone);
        xmlDocument.InsertBefore(xmlDeclaration, xmlDocument.FirstChild!);
      }

      return xmlDocument;
    }

    /// <summary>
    /// Converts the element's entire owning document, not only the element; an element that is not
    /// in a document throws.
    /// </summary>
    public static XmlDocument ToXmlDocument(this XElement xElement)
    {
      XmlDocument xmlDocument = new XmlDocument();
      XDocument? xDocument = xElement.Document;

      if (xDocument == null)
        throw new Exception("Null XML document (thisXNode.Document).");

      using (XmlReader xmlReader = xDocument.CreateReader())
      {
        xmlDocument.Load(xmlReader);
      }

      XDeclaration xDeclaration = xDocument.Declaration;
      if (xDeclaration != null)
      {
        XmlDeclaration xmlDeclaration = xmlDocument.CreateXmlDeclaration(xDeclaration.Version ?? "1.0", xDeclaration.Encoding, xDeclaration.Standalone);
        xmlDocument.InsertBefore(xmlDeclaration, xmlDocument.FirstChild!);
      }

      return xmlDocument;
    }

    public static XElement AddElement(this XContainer xContainer, XName name)
    {
      // The new empty element becomes the container's last child and is returned so that callers
      // can fill it.
      XElement element = new XElement(name);
      xContainer.Add(element);

      return element;
    }

    public static XElement AddElementWithValue(this XContainer xContainer, XName name, string? value)
    {
      var xElement = xContainer.AddElement(name);
      xElement.Value = value;
      return xElement;
    }

    public static XElement AddElementWithValue<TEnum, TSer>(this XElement element, XName name, TEnum value) 
      where TEnum : struct where TSer : EnumSerialization<TSer, TEnum>, new()
    {
      // The enum becomes text through the TSer serializer instance and is then set like any string
      // value.
      var ser = GetEnumSerialization<TSer, TEnum>();
      return element.AddElementWithValue(name, ser.GetString(value));
    }

    public static XAttribute? AddAttribute(this XElement element, XName name, string? value)
    {
      // A null value adds nothing and returns null, so callers can pass optional values without
      // checking first; the typed overloads below all end here.
      if (value == null)
      {
        return null;
      }

      XAttribute xAttribute = new XAttribute(name, value);
      element.Add(xAttribute);

      return xAttribute;
    }

    public static XAttribute? AddAttribute(this XElement element, XName name, int value)
    {
      // XmlConvert writes culture-independent text; for example, -1500 becomes "-1500" with no
      // group separators.
      return element.AddAttribute(name, XmlConvert.ToString(value));
    }

    public static XAttribute? AddAttribute(this XElement element, XName name, bool value)
    {
      // XmlConvert writes the lowercase words true or false.
      string str = XmlConvert.ToString(value);
      return element.AddAttribute(name, str);
    }

    public static XAttribute? Legacy_AddAttribute(this XElement element, XName name, bool value)
    {
      // Writes the single letters t or f instead of the XmlConvert form.
      string str = value ? "t" : "f";
      return element.AddAttribute(name, str);
    }

    public static XAttribute? AddAttribute<TEnum, TSer>(this XElement element, XName name, TEnum value)
      where TEnum : struct where TSer : EnumSerialization<TSer, TEnum>, new()
    {
      var ser = GetEnumSerialization<TSer, TEnum>();
      return element.AddAttribute(name, ser.GetString(value));
    }
    
    public static XAttribute AddDefaultEmptyNamespaceDeclarationAttribute(this XElement element)
    {
      // xmlns="" makes unprefixed names inside this element belong to no namespace, even when an
      // ancestor declares a default one.
      XAttribute xAttribute = new XAttribute(XName.Get("xmlns"), string.Empty);
      element.Add(xAttribute);

      return xAttribute;
    }

    public static XAttribute AddDefaultNamespaceDeclarationAttribute(this XElement element, XNamespace @namespace)
    {
      XAttribute xAttribute = new XAttribute(XName.Get("xmlns"), @namespace);
      element.Add(xAttribute);

      return xAttribute;
    }

    public static XAttribute AddNamespaceDeclarationAttribute(this XElement element, string prefix, XNamespace @namespace)
    {
      // XNamespace.Xmlns plus the prefix names the attribute xmlns:prefix; for example, prefix xs
      // gives xmlns:xs bound to the given namespace.
      XAttribute xAttribute = new XAttribute(XNamespace.Xmlns + prefix, @namespace);
      element.Add(xAttribute);

      return xAttribute;
    }
    
    public static string? GetElementString(this XElement xElement, XName xName)
    {
      // Element returns the first direct child with that name. Value is the concatenated text of
      // its descendants, so an empty child gives an empty string, not null.
      XElement? childXElement = xElement.Element(xName);

      if (childXElement == null)
        return null;

      return childXElement.Value;
    }

    public static string GetElementStringOrThrow(this XElement xElement, XName xName)
    {
      return xElement.GetElementOrThrow(xName).Value;
    }

    public static TEnum? GetElementEnum<TEnum, TSer>(this XElement xElement, XName name)
      where TEnum : struct where TSer : EnumSerialization<TSer, TEnum>, new()
    {
      // Returns null when the child element is absent; how its text maps to a value is left to the
      // serializer's GetValue.
      var childXElement = xElement.Element(name);
      if (childXElement == null)
        return null;

      var ser = GetEnumSerialization<TSer, TEnum>();
      return ser.GetValue(childXElement.Value);
    }

    public static TEnum GetElementEnumOrThrow<TEnum, TSer>(this XElement xElement, XName xName)
      where TEnum : struct where TSer : EnumSerialization<TSer,TEnum>, new()
    {
      var element = xElement.GetElementEnum<TEnum, TSer>(xName);
      // Any null from GetElementEnum throws, whether the element is missing or the serializer
      // produced null.
      if (element == null)
      {
        throw new Exception($"XML element '{xName}' is missing.");
      }

      return element.Value;
    }

    public static XElement GetElementOrThrow(this XElement xElement, XName xName)
    {
      XElement childXElement = xElement.Element(xName) ??
                               throw new Exception($"XML element '{xName}' is missing.");

      return childXElement;
    }

    public static bool TryGetElement(this XElement xElement, XName xName,
      [NotNullWhen(true)] out XElement? childXElement)
    {
      // NotNullWhen(true) lets callers use childXElement without a null check after a true result.
      childXElement = xElement.Element(xName);

      return childXElement != null;
    }

    public static string? GetAttributeString(this XElement xElement, XName xName)
    {
      XAttribute? xAttribute = xElement.GetAttribute(xName);

      if (xAttribute == null)
        return null;

      return xAttribute.Value;
    }

    public static string GetAttributeStringOrThrow(this XElement element, XName name)
    {
      XAttribute? xAttribute = element.GetAttribute(name);
      if (xAttribute == null)
        ThrowXmlAttributeMissingException<string>(name);

      return xAttribute.Value;
    }

    public static int? GetAttributeInteger(this XElement element, XName name)
    {
      XAttribute? xAttribute = element.GetAttribute(name);
      if (xAttribute == null)
        return null;

      string str = xAttribute.Value;
      // XmlConvert.ToInt32 uses invariant rules and throws on malformed or out-of-range text; for
      // example, "42" gives 42 and "4.2" throws.
      return XmlConvert.ToInt32(str);
    }

    public static int GetAttributeIntegerOrThrow(this XElement element, XName name)
    {
      int? nullable = element.GetAttributeInteger(name);
      if (nullable == null)
        ThrowXmlAttributeMissingException<int>(name);

      return nullable.Value;
    }

    public static double? GetAttributeDouble(this XElement element, XName name)
    {
      XAttribute? xAttribute = element.GetAttribute(name);
      if (xAttribute == null)
        return null;

      string str = xAttribute.Value;
      return XmlConvert.ToDouble(str);
    }

    public static double GetAttributeDoubleOrThrow(this XElement element, XName name)
    {
      double? nullable = element.GetAttributeDouble(name);
      if (nullable == null)
        ThrowXmlAttributeMissingException<double>(name);

      return nullable.Value;
    }

    public static bool? GetAttributeBoolean(this XElement element, XName name)
    {
      XAttribute? xAttribute = element.GetAttribute(name);
      if (xAttribute == null)
        return null;

      string str = xAttribute.Value;
      // XmlConvert.ToBoolean accepts true, false, 1 and 0; anything else, such as "yes", throws.
      return XmlConvert.ToBoolean(str);
    }

    public static bool GetAttributeBooleanOrThrow(this XElement element, XName name)
    {
      bool? nullable = element.GetAttributeBoolean(name);
      if (nullable == null)
        ThrowXmlAttributeMissingException<bool>(name);

      return nullable.Value;
    }

    public static TEnum? GetAttributeEnum<TEnum>(this XElement element, XName name) where TEnum : struct
    {
      XAttribute? xAttribute = element.GetAttribute(name);
      if (xAttribute == null)
        return null;

      string value = xAttribute.Value;

      TEnum result;
      try
      {
        // Enum.Parse is case-sensitive and accepts member names, comma-separated names for
        // combined flags, or numeric text, so "2" parses even when no member has the value 2.
        result = (TEnum) Enum.Parse(typeof(TEnum), value);
      }
      catch
      {
        // Any parse failure is rethrown as one message that names the value, the attribute and the
        // enum type.
        throw new Exception($"The value '{value}' is not valid for the attribute '{xAttribute.Name}' of type '{typeof(TEnum)}'.");
      }

      return result;
    }

    public static TEnum GetAttributeEnumOrThrow<TEnum>(this XElement element, XName name) where TEnum : struct
    {
      TEnum? value = element.GetAttributeEnum<TEnum>(name);
      if (value == null)
        ThrowXmlAttributeMissingException<TEnum>(name);

      return value.Value;
    }

    public static bool TryGetAttributeEnum<TEnum>(this XElement element, XName name, out TEnum value) where TEnum : struct
    {
      XAttribute? xAttribute = element.GetAttribute(name);
      if (xAttribute == null)
      {
        value = default;
        return false;
      }

      string valueAsString = xAttribute.Value;

      // Returns false only when the attribute is absent; a value that is present but cannot be
      // parsed throws instead of returning false.
      if (Enum.TryParse(valueAsString, out value)) 
        return true;

      throw new Exception($"The value '{valueAsString}' is not valid for the attribute '{xAttribute.Name}' of type '{typeof(TEnum)}'.");
    }

    public static TEnum? GetAttributeEnum<TEnum,TSer>(this XElement element, XName name)
      where TEnum : struct where TSer : EnumSerialization<TSer, TEnum>, new()
    {
      var xAttribute = element.GetAttribute(name);
      if (xAttribute == null)
        return null;

      var ser = GetEnumSerialization<TSer, TEnum>();
      return ser.GetValue(xAttribute.Value);
    }

    public static TEnum GetAttributeEnumOrThrow<TEnum, TSer>(this XElement element, XName name)
      where TEnum : struct where TSer : EnumSerialization<TSer, TEnum>, new()
    {
      var value = element.GetAttributeEnum<TEnum, TSer>(name);
      if (value == null)
      {
        ThrowXmlAttributeMissingException<TEnum>(name);
      }

      return value.Value;
    }

    public static bool TryGetAttributeEnum<TEnum,TSer>(this XElement element, XName name, out TEnum value)
      where TEnum : struct where TSer : EnumSerialization<TSer, TEnum>, new()
    {
      // Returns false when the attribute is absent or the serializer yields null; a missing
      // attribute never reaches the serializer lookup.
      var valueOrNull = element.GetAttributeEnum<TEnum, TSer>(name);
      if (valueOrNull != null)
      {
        value = valueOrNull.Value;
        return true;
      }

      value = default;
      return false;
    }
    
    private static XAttribute? GetAttribute(this XElement element, XName name)
    {
      XAttribute? xAttribute = element.Attribute(name);

      if (xAttribute == null)
        return null;

      return xAttribute;
    }

    [DoesNotReturn]
    private static void ThrowXmlElementMissingException<T>(XName xName)
    {
      throw new Exception($"XML element '{xName}' is missing.");
    }

    [DoesNotReturn]
    private static void ThrowXmlAttributeMissingException<T>(XName xName)
    {
      throw new Exception($"XML attribute '{xName}' is missing.");
    }

    private static TSer GetEnumSerialization<TSer,TEnum>() where TSer : EnumSerialization<TSer, TEnum>, new() where TEnum : struct
    {
      // Reflection runs on every call. FlattenHierarchy lets a public or protected static Instance
      // declared on a base class be found, and NonPublic also covers a private one on TSer itself.
      var enumSerInstanceProp = typeof(TSer).GetProperty(
          name: "Instance",
          bindingAttr: System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | 
                       System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.FlattenHierarchy) ??
                       throw new Exception("Invalid custom serializer type");
      
      var ser = (TSer?) enumSerInstanceProp.GetValue(null);
      // A property that exists but holds null fails here, separately from a missing property.
      if (ser == null)
      {
        throw new Exception("Missing enum serialization");
      }

      return ser;
    }
  }
}
