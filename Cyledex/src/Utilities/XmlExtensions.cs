using System;
using System.Xml.Linq;

namespace Cyledex.Utilities
{
    /// <summary>
    /// LINQ to XML helpers used by the type system's serializers.
    /// </summary>
    internal static class XmlExtensions
    {
        public static XElement AddElement(this XElement parent, XName name)
        {
            XElement element = new XElement(name);
            parent.Add(element);
            return element;
        }

        /// <summary>
        /// A null value adds no attribute.
        /// </summary>
        public static void AddAttribute(this XElement element, XName name, object value)
        {
            if (value != null)
                element.Add(new XAttribute(name, value));
        }

        /// <summary>
        /// Returns null when the attribute is missing.
        /// </summary>
        public static string GetAttributeString(this XElement element, XName name)
        {
            XAttribute attribute = element.Attribute(name);
            return attribute == null ? null : attribute.Value;
        }

        /// <summary>
        /// Parses the attribute by member name or number; null when the attribute is missing.
        /// </summary>
        public static TEnum? GetAttributeEnum<TEnum>(this XElement element, XName name) where TEnum : struct
        {
            string value = element.GetAttributeString(name);
            return value == null ? (TEnum?)null : (TEnum)Enum.Parse(typeof(TEnum), value);
        }
    }
}
